/*
 * Handles the sync-status update by sending its request to the phone communication channel; with
 * no access modifier, the class is internal to its assembly.
 */
using Aldavo.Common.Queueing;
using Common;

namespace Engine.CommandProcessor.Plugins
{
    class SyncDevicePlugin: BaseCommandPlugin
    {
        public SyncDevicePlugin()
            : base(ECommandNumber.Command_UpdateSyncStatus)
        {

        }

        public override void ProcessRequest(Common.CommandItem cmdItem, Common.IEngineDispatcher engineDispatcher, Common.ISettings settings)
        {
            engineDispatcher.PhoneCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        /// <summary>
        /// The body is empty, so responses for this command are not passed on to the UI channel.
        /// </summary>
        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
        }
    }
}
