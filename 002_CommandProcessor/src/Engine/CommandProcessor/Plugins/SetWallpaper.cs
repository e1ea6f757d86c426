/*
 * Routes DEVICE_SET_WALLPAPER: the request goes to the PhoneCommEvent dispatcher and the response
 * goes to UIEvent, passing the command item, the engine instance and the settings unchanged.
 * Declared without an access modifier, the class is internal.
 */
using Common;

namespace Engine.CommandProcessor.Plugins
{
    class SetWallpaperPlugin : BaseCommandPlugin
    {
        public SetWallpaperPlugin()
            : base(Aldavo.Common.Queueing.ECommandNumber.DEVICE_SET_WALLPAPER)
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
