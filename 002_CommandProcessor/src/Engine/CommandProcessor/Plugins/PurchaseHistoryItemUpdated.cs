/*
 * Forwards a purchase-history-item update notification to the UI channel only. As a notify plugin
 * it has no response handler.
 */
using Common;
using Aldavo.Common.Queueing;

namespace Engine.CommandProcessor.Plugins
{
    public class PurchaseHistoryItemUpdated : BaseNotifyPlugin
    {
        public PurchaseHistoryItemUpdated() : base(ECommandNumber.PurchaseHistoryItemUpdated)
        {
        }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
