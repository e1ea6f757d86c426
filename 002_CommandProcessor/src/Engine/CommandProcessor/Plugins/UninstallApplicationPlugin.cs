/*
 * Routes UninstallApplicationResponse commands to two dispatchers on each path. A request goes to
 * the phone-communication dispatcher and then to the UI's, and a response goes to the UI's and
 * then to the engine's.
 */
using Aldavo.Common.Queueing;
using Common;
using Common.Generic;

namespace Engine.CommandProcessor.Plugins
{
    public class UninstallApplicationPlugin : BaseCommandPlugin
    {
        /// <summary>
        /// The command number given to the base is ECommandNumber.UninstallApplicationResponse, and
        /// it covers the request path too.
        /// </summary>
        public UninstallApplicationPlugin()
            : base(ECommandNumber.UninstallApplicationResponse)
        {
        }

        #region ICommandPlugin Members

        public override void ProcessRequest(
            CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.PhoneCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);

            //notify UI that the item is being uninstalled
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        public override void ProcessorResponse(
            CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            // UI listeners are called before engine listeners, both on the same cmdItem.
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
            engineDispatcher.EngineEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        #endregion
    }
}
