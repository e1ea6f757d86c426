/*
 * Routes DEVICE_CREATE: ProcessRequest passes the command item, the engine instance and the
 * settings to the PhoneCommEvent dispatcher, and ProcessorResponse passes the same three to the
 * UIEvent dispatcher. Nothing is changed or checked here.
 */
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class CreateDevicePlugin : BaseCommandPlugin
    {
        public CreateDevicePlugin()
            : base(Aldavo.Common.Queueing.ECommandNumber.DEVICE_CREATE)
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
