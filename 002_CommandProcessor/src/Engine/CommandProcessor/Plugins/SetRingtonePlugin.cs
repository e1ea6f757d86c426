/*
 * Sends a set-ringtone request to the phone communication channel and hands the response only to
 * the UI channel. The class is internal, so only code inside this assembly can register it.
 */
using Common;
using Aldavo.Common.Queueing;

namespace Engine.CommandProcessor.Plugins
{
    internal class SetRingtonePlugin : BaseCommandPlugin
    {
        public SetRingtonePlugin() : base(ECommandNumber.SetRingtone)
        {
        }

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
