/*
 * Routes AddPurchaseToHistory commands. Requests are forwarded to the engine's event dispatcher
 * and responses to the UI's, with the command item, engine instance and settings passed on as
 * received at each hop.
 */
using Common;
using Common.Generic;

using Aldavo.Common.Queueing;

namespace Engine.CommandProcessor.Plugins
{
    public class AddPurchaseToHistoryPlugin : BaseCommandPlugin
    {
        /// <summary>
        /// The number given to the base names the command this plugin handles.
        /// </summary>
        public AddPurchaseToHistoryPlugin()
            : base(ECommandNumber.AddPurchaseToHistory)
        {
        }

        #region ICommandPlugin Members

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.EngineEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        #endregion
    }
}
