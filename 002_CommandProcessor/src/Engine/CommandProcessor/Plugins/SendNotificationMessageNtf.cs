/*
 * Handles the SendNotificationMessage notification by passing the item straight to the UI
 * dispatcher. Engine enqueues such items when it cannot start an external process.
 */
using Aldavo.Common.Queueing;
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class SendNotificationMessageNtf : BaseNotifyPlugin
    {
        public SendNotificationMessageNtf()
            : base(ECommandNumber.SendNotificationMessage)
        {
        }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
