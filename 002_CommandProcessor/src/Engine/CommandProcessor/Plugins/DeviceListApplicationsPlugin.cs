/*
 * Routes a device application-list command. The request goes to the phone communication channel,
 * and the response is handed only to the UI channel.
 */
using Common;
using Aldavo.Common.Queueing;

namespace Engine.CommandProcessor.Plugins
{
    public class DeviceListApplicationsPlugin : BaseCommandPlugin
    {
        public DeviceListApplicationsPlugin() : base(ECommandNumber.DeviceListApplications)
        {
        }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.PhoneCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        /// <summary>
        /// Unlike the file delete plugin, this one never passes the response to the engine or
        /// server channel.
        /// </summary>
        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
