/*
 * Routes a device file delete command. The request goes only to the phone communication channel,
 * and the processor's response is passed to the UI channel and then to the engine channel.
 */
using Common;
using Aldavo.Common.Queueing;

namespace Engine.CommandProcessor.Plugins
{
    public class DeviceFileDeletePlugin : BaseCommandPlugin
    {
        public DeviceFileDeletePlugin() : base(ECommandNumber.DeviceFileDelete)
        {
        }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.PhoneCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        /// <summary>
        /// The UI channel is called before the engine channel, so swapping these lines changes
        /// which side is handed the result first.
        /// </summary>
        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
            engineDispatcher.EngineEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
