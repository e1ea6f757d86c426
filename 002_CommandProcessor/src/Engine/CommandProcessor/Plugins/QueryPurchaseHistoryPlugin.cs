/*
 * Handles PART_CMD_REQ_PURCHASE_HISTORY. The request is sent to EngineEvent, and the processed
 * item is then returned through UIEvent.
 */
using Aldavo.Common.Queueing;
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class QueryPurchaseHistoryPlugin : BaseCommandPlugin
    {
        public QueryPurchaseHistoryPlugin()
            : base(ECommandNumber.PART_CMD_REQ_PURCHASE_HISTORY)
        {
        }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.EngineEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        /// <summary>
        /// Runs on the item's second pass, after ProcessRequest returned and CommandItemProcessor
        /// set Processed.
        /// </summary>
        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
