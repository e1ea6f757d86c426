/*
 * Routes DEVICE_GET_MEMORY_STATUS: the request goes to the PhoneCommEvent dispatcher and the
 * response goes to the UIEvent dispatcher. Each call passes the command item unchanged, along with
 * the engine instance and the settings taken from the dispatcher argument.
 */
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class DeviceMemoryStatusPlugin : BaseCommandPlugin
    {
		public DeviceMemoryStatusPlugin() : base(Aldavo.Common.Queueing.ECommandNumber.DEVICE_GET_MEMORY_STATUS)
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
