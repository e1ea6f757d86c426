/*
 * Forwards PurchaseHistoryNotify requests straight to the UI's event dispatcher. No response
 * handler is overridden here, so responses get whatever BaseNotifyPlugin does.
 */
using Aldavo.Common.Queueing;
using Common;
using Common.Generic;

namespace Engine.CommandProcessor.Plugins
{
    public class PurchaseHistorySyncNtf : BaseNotifyPlugin
    {
        public PurchaseHistorySyncNtf()
            : base(ECommandNumber.PurchaseHistoryNotify)
        {
        }

        #region ICommandPlugin Members

        /// <summary>
        /// The engine's dispatcher is bypassed entirely.
        /// </summary>
        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        #endregion
    }

}
