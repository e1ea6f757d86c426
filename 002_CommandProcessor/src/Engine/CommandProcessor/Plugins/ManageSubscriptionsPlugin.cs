/*
 * Routes ManageSubscriptions commands. A request goes to the server-communication dispatcher and
 * the reply is handed to the UI's dispatcher, with the engine instance passed along each time.
 */
using Aldavo.Common.Queueing;
using Common;
using Common.Generic;

namespace Engine.CommandProcessor.Plugins
{
    public class ManageSubscriptionsPlugin : BaseCommandPlugin
    {
        public ManageSubscriptionsPlugin()
            : base(ECommandNumber.ManageSubscriptions)
        {
        }

        #region ICommandPlugin Members

        /// <summary>
        /// The engine's own dispatcher is not called on either path in this plugin.
        /// </summary>
        public override void ProcessRequest(
            CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.ServerCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        public override void ProcessorResponse(
            CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        #endregion
    }
}
