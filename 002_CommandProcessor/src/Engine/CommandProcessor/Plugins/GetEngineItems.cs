/*
 * Routes DEVICE_GET_ENGINE_ITEM within the engine: the request goes to the EngineEvent dispatcher,
 * not to PhoneCommEvent, and the response goes to UIEvent. Each call passes the command item, the
 * engine instance and the settings.
 */
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class GetFavoritesPlugin : BaseCommandPlugin
    {
        public GetFavoritesPlugin()
            : base(Aldavo.Common.Queueing.ECommandNumber.DEVICE_GET_ENGINE_ITEM)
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
