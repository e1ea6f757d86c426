using Common;
using Aldavo.Common.Queueing;
using Aldavo.Common.Queueing.Command;

namespace Engine.CommandProcessor.Plugins
{
    public class DeletePCFilePlugin : Engine.CommandProcessor.Plugins.BaseCommandPlugin
    {
        public DeletePCFilePlugin()
            : base(ECommandNumber.Command_DeleteFile)
        {

        }

        public override void ProcessRequest(Common.CommandItem cmdItem, Common.IEngineDispatcher engineDispatcher, Common.ISettings settings)
        {
            engineDispatcher.EngineEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
