/*
 * Handles PART_CMD_RD_PURCHASE_HISTORY. The request goes to PhoneCommEvent, and the answered item
 * is given to EngineEvent on the response pass.
 */
using Aldavo.Common.Queueing;
using Common;

namespace Engine.CommandProcessor.Plugins
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal to its assembly.
    /// </summary>
    class ReceivePurchaseHistoryPlugin : BaseCommandPlugin
    {
        public ReceivePurchaseHistoryPlugin()
            : base(ECommandNumber.PART_CMD_RD_PURCHASE_HISTORY)
        {
        }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.PhoneCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.EngineEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
