/*
 * Handles the delete-file command: its request goes to the engine's own event channel and its
 * response goes to the UI channel.
 */
using Common;
using Aldavo.Common.Queueing;

namespace Engine.CommandProcessor.Plugins
{
    public class DeletePCFilePlugin : BaseCommandPlugin
    {
        public DeletePCFilePlugin()
            : base(ECommandNumber.Command_DeleteFile)
        {

        }

        public override void ProcessRequest(Common.CommandItem cmdItem, Common.IEngineDispatcher engineDispatcher, Common.ISettings settings)
        {
            // Unlike the device plugins, this request stays inside the engine rather than going to
            // the phone or server channels.
            engineDispatcher.EngineEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
