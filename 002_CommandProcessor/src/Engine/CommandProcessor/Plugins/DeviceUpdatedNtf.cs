/*
 * Relays NOTIFY_DEVICE_UPDATE notifications to UIEvent when an item is first processed. The notify
 * base makes any later response pass a no-op.
 */
using Aldavo.Common.Queueing;
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class DeviceUpdatedNtf : BaseNotifyPlugin
    {
        public DeviceUpdatedNtf()
            : base(ECommandNumber.NOTIFY_DEVICE_UPDATE)
        {
        }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
