/*
 * Handles device removal: the request is sent to the phone communication channel and the response
 * to the UI channel.
 */
using Aldavo.Common.Queueing;
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class RemoveDevicePlugin : BaseCommandPlugin
    {
        public RemoveDevicePlugin()
            : base(ECommandNumber.Command_DeleteDevice)
        {

        }

        public override void ProcessRequest(Common.CommandItem cmdItem, Common.IEngineDispatcher engineDispatcher, Common.ISettings settings)
        {
            // Within this method only the phone channel sees the request; the server and engine
            // channels are not involved.
            engineDispatcher.PhoneCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
