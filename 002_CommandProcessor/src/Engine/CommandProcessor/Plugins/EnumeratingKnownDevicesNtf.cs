/*
 * Sends NOTIFY_ENUMERATING_KNOWN_DEVICES notifications to UIEvent during the request pass. Like
 * the other notify plugins, it ignores any response pass.
 */
using Aldavo.Common.Queueing;
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class EnumeratingKnownDevicesNtf : BaseNotifyPlugin
    {
        public EnumeratingKnownDevicesNtf()
            : base(ECommandNumber.NOTIFY_ENUMERATING_KNOWN_DEVICES)
        {
        }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
