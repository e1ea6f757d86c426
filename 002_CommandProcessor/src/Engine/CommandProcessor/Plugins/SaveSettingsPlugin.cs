/*
 * Handles SaveSettings commands in one direction only. Requests go to the engine's event
 * dispatcher and responses are ignored.
 */
using Aldavo.Common.Queueing;
using Common;
using Common.Generic;

namespace Engine.CommandProcessor.Plugins
{
    public class SaveSettingsPlugin : BaseCommandPlugin
    {
        public SaveSettingsPlugin()
            : base(ECommandNumber.SaveSettings)
        {
        }

        #region ICommandPlugin Members

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.EngineEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        /// <summary>
        /// No dispatcher is called for a response, so the UI gets no reply through this plugin.
        /// </summary>
        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            //intentionally left blank
        }

        #endregion
    }

}
