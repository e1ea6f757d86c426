/*
 * Handles the downloading-status query: the request is forwarded to the server communication
 * channel and the response to the UI channel, and the plugin keeps no state of its own.
 */
using Common;
using Aldavo.Common.Queueing;

namespace Engine.CommandProcessor.Plugins
{
    public class GetDownloadingStatusPlugin : BaseCommandPlugin
    {
        public GetDownloadingStatusPlugin()
            : base(ECommandNumber.Command_GetDownloadingStatus)
        {

        }

        public override void ProcessRequest(Common.CommandItem cmdItem, Common.IEngineDispatcher engineDispatcher, Common.ISettings settings)
        {
            // The same cmdItem object and settings are handed over unchanged.
            engineDispatcher.ServerCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
