/*
 * Passes the NOTIFY_ENUMERATING_DEVICES_DONE notification on to UIEvent when the item is first
 * processed. This plugin adds no response handling.
 */
using Aldavo.Common.Queueing;
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class EnumeratingDevicesDoneNtf : BaseNotifyPlugin
    {
        public EnumeratingDevicesDoneNtf()
            : base(ECommandNumber.NOTIFY_ENUMERATING_DEVICES_DONE)
        {
        }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
