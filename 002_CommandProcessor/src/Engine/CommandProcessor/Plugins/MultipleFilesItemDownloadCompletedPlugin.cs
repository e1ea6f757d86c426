/*
 * Routes a MultipleFilesItemDownloadCompleted command item. A request goes to the UI dispatcher
 * and a response to the engine dispatcher. That engine dispatcher is the one Engine's
 * OnEngineEvent listens on. The item, engine instance and settings pass through unchanged.
 */
using Aldavo.Common.Queueing;
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class MultipleFilesItemDownloadCompletedPlugin : BaseCommandPlugin
    {
        public MultipleFilesItemDownloadCompletedPlugin()
            : base(ECommandNumber.MultipleFilesItemDownloadCompleted)
        {
        }


        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }


        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.EngineEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
