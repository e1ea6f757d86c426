/*
 * Broadcasts the quit notification to four channels: phone, server, UI and engine. As a notify
 * plugin, it overrides only the request path.
 */
using Aldavo.Common.Queueing;
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class QuitPlugin : BaseNotifyPlugin
    {
        public QuitPlugin()
            : base(ECommandNumber.Command_NotifyQuit)
        {

        }

        public override void ProcessRequest(Common.CommandItem cmdItem, Common.IEngineDispatcher engineDispatcher, Common.ISettings settings)
        {
            // Every channel receives the same cmdItem in this fixed order, with the engine's own
            // channel last.
            engineDispatcher.PhoneCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
            engineDispatcher.ServerCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
            engineDispatcher.EngineEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
