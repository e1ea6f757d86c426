/*
 * Forwards NOTIFY_DIRECT_CONNECTIONS_NTF items to UIEvent on the request pass only, and relies on
 * the notify base for a response step that does nothing.
 */
using Aldavo.Common.Queueing;
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class DeviceListUpdatedNtf : BaseNotifyPlugin
    {
        public DeviceListUpdatedNtf()
            : base(ECommandNumber.NOTIFY_DIRECT_CONNECTIONS_NTF)
        {
        }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
