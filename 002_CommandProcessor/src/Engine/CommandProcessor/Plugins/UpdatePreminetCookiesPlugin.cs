/*
 * Handles PART_CMD_UPDATE_PREMIENT_COOKIES by sending the request to ServerCommEvent. The response
 * step is empty, so a second pass only sets ResponseHandled.
 */
using Aldavo.Common.Queueing;
using Common;

namespace Engine.CommandProcessor.Plugins
{
    /// <summary>
    /// No access modifier, so the class is internal to its assembly.
    /// </summary>
    class UpdatePreminetCookiesPlugin : BaseCommandPlugin
    {
        public UpdatePreminetCookiesPlugin()
            : base(ECommandNumber.PART_CMD_UPDATE_PREMIENT_COOKIES)
        {
        }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.ServerCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
        }
    }
}
