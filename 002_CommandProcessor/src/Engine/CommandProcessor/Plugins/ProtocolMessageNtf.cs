/*
 * Forwards NOTIFY_PROTOCOL_MESSAGE notifications to UIEvent on the request pass. The notify base
 * leaves the response step empty.
 */
using Aldavo.Common.Queueing;
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class ProtocolMessageNtf : BaseNotifyPlugin
    {
        public ProtocolMessageNtf()
            : base(ECommandNumber.NOTIFY_PROTOCOL_MESSAGE)
        {
        }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
