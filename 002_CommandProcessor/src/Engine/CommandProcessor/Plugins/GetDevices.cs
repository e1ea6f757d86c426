/*
 * Routes DEVICE_GET_DEVICES: ProcessRequest sends the command item to the PhoneCommEvent
 * dispatcher and ProcessorResponse sends it to UIEvent, each together with the engine instance and
 * the settings. No filtering or change happens here.
 */
using Common;
using Aldavo.Common.Queueing;

namespace Engine.CommandProcessor.Plugins
{
    public class GetDevicesPlugin : BaseCommandPlugin
    {
        public GetDevicesPlugin()
            : base(ECommandNumber.DEVICE_GET_DEVICES)
        { }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.PhoneCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
