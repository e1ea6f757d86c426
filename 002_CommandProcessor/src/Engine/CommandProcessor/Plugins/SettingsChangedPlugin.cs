/*
 * Handles PART_CMD_UI_SETTINGSCHANGED. The request pass sends the item to PhoneCommEvent, and the
 * response pass passes it back to UIEvent.
 */
using Aldavo.Common.Queueing;
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class SettingsChangedPlugin : BaseCommandPlugin
    {
        public SettingsChangedPlugin()
            : base(ECommandNumber.PART_CMD_UI_SETTINGSCHANGED)
        {
        }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.PhoneCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        /// <summary>
        /// Reached once CommandItemProcessor finds the item already marked processed.
        /// </summary>
        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
