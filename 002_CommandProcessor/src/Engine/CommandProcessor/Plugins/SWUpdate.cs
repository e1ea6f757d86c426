/*
 * Routes DEVICE_INITIATE_SW_UPDATE: ProcessRequest hands the command item to the EngineEvent
 * dispatcher and ProcessorResponse hands it to UIEvent. Each call also passes the engine instance
 * and the settings taken from the dispatcher.
 */
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class ClientUpdatePlugin : BaseCommandPlugin
    {
        public ClientUpdatePlugin()
            : base(Aldavo.Common.Queueing.ECommandNumber.DEVICE_INITIATE_SW_UPDATE)
        { }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.EngineEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
