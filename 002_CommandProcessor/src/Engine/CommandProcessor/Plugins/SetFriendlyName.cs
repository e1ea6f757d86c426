/*
 * Routes DEVICE_SET_FRIENDLY_NAME: the request goes to PhoneCommEvent and the response goes to
 * UIEvent, passing the command item, the engine instance and the settings. The class has no access
 * modifier, so it is internal to its assembly.
 */
using Common;

namespace Engine.CommandProcessor.Plugins
{
    class SetFriendlyNamePlugin : BaseCommandPlugin
    {
        public SetFriendlyNamePlugin()
            : base(Aldavo.Common.Queueing.ECommandNumber.DEVICE_SET_FRIENDLY_NAME)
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
