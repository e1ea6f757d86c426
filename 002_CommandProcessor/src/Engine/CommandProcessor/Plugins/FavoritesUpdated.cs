/*
 * Broadcasts DEVICE_FAVORITES_UPDATED, the command Favorites enqueues after each load or save, to
 * the Engine, PhoneComm, ServerComm and UI dispatchers in that order. It extends BaseNotifyPlugin
 * and overrides only ProcessRequest, so it defines no response routing.
 */
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class FavoritesUpdatedPlugin : BaseNotifyPlugin
    {
        public FavoritesUpdatedPlugin()
            : base(Aldavo.Common.Queueing.ECommandNumber.DEVICE_FAVORITES_UPDATED)
        { }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.EngineEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
            engineDispatcher.PhoneCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
            engineDispatcher.ServerCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
