/*
 * Sends a DownloadDRM request to the phone communication channel and passes the response back to
 * the engine channel alone.
 */
using Common;
using Aldavo.Common.Queueing;

namespace Engine.CommandProcessor.Plugins
{
    public class DownloadDRMPlugin : BaseCommandPlugin
    {
        public DownloadDRMPlugin() : base(ECommandNumber.DownloadDRM)
        {
        }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.PhoneCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        /// <summary>
        /// Neither the UI nor the server channel is called for this response, so any on-screen
        /// result must come through the engine.
        /// </summary>
        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.EngineEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
