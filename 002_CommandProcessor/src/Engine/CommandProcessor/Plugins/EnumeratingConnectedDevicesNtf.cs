/*
 * Forwards NOTIFY_ENUMERATING_CONNECTED_DEVICES notifications to UIEvent on the request pass. The
 * response step inherited from the notify base does nothing.
 */
using Aldavo.Common.Queueing;
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class EnumeratingConnectedDevicesNtf : BaseNotifyPlugin
    {
        public EnumeratingConnectedDevicesNtf()
            : base(ECommandNumber.NOTIFY_ENUMERATING_CONNECTED_DEVICES)
        {
        }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
