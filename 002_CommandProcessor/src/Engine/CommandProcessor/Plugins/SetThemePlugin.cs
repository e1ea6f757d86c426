/*
 * Routes SetTheme commands. The request is passed to the phone-communication dispatcher and the
 * response to the UI's dispatcher.
 */
using Aldavo.Common.Queueing;
using Common;
using Common.Generic;

namespace Engine.CommandProcessor.Plugins
{
    /// <summary>
    /// Internal, so only code in this assembly can refer to the type directly.
    /// </summary>
    internal class SetThemePlugin : BaseCommandPlugin
    {
        public SetThemePlugin()
            : base(ECommandNumber.SetTheme)
        {
        }

        #region ICommandPlugin Members

        public override void ProcessRequest(CommandItem cmdItem,
                                            IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.PhoneCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        /// <summary>
        /// The response is forwarded to UI listeners with the engine instance it was given.
        /// </summary>
        public override void ProcessorResponse(
            CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        #endregion
    }
}
