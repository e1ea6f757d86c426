/*
 * Handles CompletedPreminetCookieSync commands in one direction only. Requests are passed to the
 * engine's event dispatcher and responses go nowhere.
 */
using Aldavo.Common.Queueing;
using Common;
using Common.Generic;

namespace Engine.CommandProcessor.Plugins
{
    public class PreminetCookiesReceivedPlugin : BaseCommandPlugin
    {
        /// <summary>
        /// The base receives ECommandNumber.CompletedPreminetCookieSync.
        /// </summary>
        public PreminetCookiesReceivedPlugin()
            : base(ECommandNumber.CompletedPreminetCookieSync)
        {
        }

        #region ICommandPlugin Members

        public override void ProcessRequest(CommandItem cmdItem,
                                            IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.EngineEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        /// <summary>
        /// The empty body means a response for this command stops here.
        /// </summary>
        public override void ProcessorResponse(
            CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            //intentionally left blank
        }

        #endregion
    }

}
