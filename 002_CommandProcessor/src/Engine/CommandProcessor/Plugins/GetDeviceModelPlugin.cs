/*
 * Routes GetDeviceModel commands. The request goes to the phone-communication dispatcher, and the
 * response is forwarded to the server-communication dispatcher instead of the UI.
 */
using Aldavo.Common.Queueing;
using Common;
using Common.Generic;

namespace Engine.CommandProcessor.Plugins
{
    public class GetDeviceModelPlugin : BaseCommandPlugin
    {
        public GetDeviceModelPlugin()
            : base(ECommandNumber.GetDeviceModel)
        {
        }

        #region ICommandPlugin Members

        public override void ProcessRequest(
            CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.PhoneCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        /// <summary>
        /// The response goes on to the server side, and nothing in this plugin passes it to the UI
        /// or engine dispatcher.
        /// </summary>
        public override void ProcessorResponse(
            CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.ServerCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        #endregion
    }

}
