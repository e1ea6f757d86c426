/*
 * Passes NOTIFY_DEVICE_PROGRESS notifications straight to UIEvent. As a notify plugin it has no
 * response handling of its own.
 */
using Aldavo.Common.Queueing;
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class DeviceProgressNtf : BaseNotifyPlugin
    {
        public DeviceProgressNtf()
            : base(ECommandNumber.NOTIFY_DEVICE_PROGRESS)
        {
        }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
