/*
 * Routes ManageSettings commands. The request is handed to the engine's event dispatcher and the
 * response to the UI's, under the BaseNotifyPlugin base rather than BaseCommandPlugin.
 */
using Aldavo.Common.Queueing;
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class ManagePlugin : BaseNotifyPlugin
    {
        /// <summary>
        /// The base is given ECommandNumber.ManageSettings, the command this plugin serves.
        /// </summary>
        public ManagePlugin()
            : base(ECommandNumber.ManageSettings)
        {
        }

        public override void ProcessRequest(
            CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            //Write the settings on engine
            engineDispatcher.EngineEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        public override void ProcessorResponse(
            CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            //Write the settings on UI
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
