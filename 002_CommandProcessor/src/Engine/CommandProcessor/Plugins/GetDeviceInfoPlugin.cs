/*
 * Routes DEVICE_GET_DEVICE_INFO: the request goes to the PhoneCommEvent dispatcher, and the
 * response goes to ServerCommEvent rather than to the UI. In each case the dispatcher gets the
 * unchanged command item, the engine instance and the settings.
 */
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class GetDeviceInfoPlugin : BaseCommandPlugin
    {
        public GetDeviceInfoPlugin()
            : base(Aldavo.Common.Queueing.ECommandNumber.DEVICE_GET_DEVICE_INFO)
        { }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.PhoneCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.ServerCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
