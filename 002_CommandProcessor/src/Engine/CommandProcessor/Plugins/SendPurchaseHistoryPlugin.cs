/*
 * Routes SendPurchaseHistory commands. The request goes to the phone-communication dispatcher and
 * the response to the engine's dispatcher rather than the UI's.
 */
using Common;
using Common.Generic;

using Aldavo.Common.Queueing;

namespace Engine.CommandProcessor.Plugins
{
    /// <summary>
    /// With no access modifier the class is internal, so only its own assembly can name it.
    /// </summary>
    class SendPurchaseHistoryPlugin : BaseCommandPlugin
    {
        public SendPurchaseHistoryPlugin()
            : base(ECommandNumber.SendPurchaseHistory)
        {
        }

        #region ICommandPlugin Members

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.PhoneCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.EngineEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        #endregion
    }
}
