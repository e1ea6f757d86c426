/*
 * Forwards the NOTIFY_DEVICE_ADD notification to UIEvent on the request pass. The inherited empty
 * response step means a later pass does nothing.
 */
using Aldavo.Common.Queueing;
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class DeviceAddeddNtf : BaseNotifyPlugin
    {
        public DeviceAddeddNtf()
            : base(ECommandNumber.NOTIFY_DEVICE_ADD)
        {
        }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
