/*
 * Sends NOTIFY_DEVICE_REMOVE notifications to both ServerCommEvent and UIEvent on the request
 * pass. The inherited response step does nothing.
 */
using Aldavo.Common.Queueing;
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class DeviceRemovedNtf : BaseNotifyPlugin
    {
        public DeviceRemovedNtf()
            : base(ECommandNumber.NOTIFY_DEVICE_REMOVE)
        {
        }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            //This is for Capability Cache
            engineDispatcher.ServerCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
            // If the ServerCommEvent dispatch above throws, this UIEvent dispatch is skipped.
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
