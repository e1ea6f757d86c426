/*
 * Broadcasts the UIInitialized notification to the engine, phone, server and UI channels in that
 * order, the same fan-out and order that AllCreated uses.
 */
using Common;
using Aldavo.Common.Queueing;

namespace Engine.CommandProcessor.Plugins
{
    public class UIInitializedPlugin : BaseNotifyPlugin
    {
        public UIInitializedPlugin() : base(ECommandNumber.UIInitialized)
        {
        }

        /// <summary>
        /// Every channel, including the UI channel, receives the same command item, engine instance
        /// and settings. The UI channel is called last.
        /// </summary>
        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.EngineEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
            engineDispatcher.PhoneCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
            engineDispatcher.ServerCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
