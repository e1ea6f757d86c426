/*
 * Handles PART_CMD_GWREQUEST. The request pass goes to PhoneCommEvent, and the response pass goes
 * to EngineEvent and then to UIEvent.
 */
using Aldavo.Common.Queueing;
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class SendSMSPlugin : BaseCommandPlugin
    {
        public SendSMSPlugin()
            : base(ECommandNumber.PART_CMD_GWREQUEST)
        {
        }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.PhoneCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.EngineEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
            // Reached only if the EngineEvent dispatch above returns without throwing.
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
