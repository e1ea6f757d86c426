/*
 * Handles PART_CMD_SVCDOWNLOAD. The request pass first gives the item to UIEvent and then to
 * ServerCommEvent, and the response pass gives it to UIEvent again.
 */
using Aldavo.Common.Queueing;
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class DownloadPlugin : BaseCommandPlugin
    {
        public DownloadPlugin()
            : base(ECommandNumber.PART_CMD_SVCDOWNLOAD)
        {
        }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
            // Runs after the UIEvent dispatch, so an exception there keeps the item from reaching
            // ServerCommEvent.
            engineDispatcher.ServerCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
