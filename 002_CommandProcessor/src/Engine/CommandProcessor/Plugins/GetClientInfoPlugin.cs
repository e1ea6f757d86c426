/*
 * Handles PART_CMD_GETCLIENTINFO. The request goes to PhoneCommEvent, and the answered item goes
 * on to ServerCommEvent.
 */
using Aldavo.Common.Queueing;
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class GetClientInfoPlugin : BaseCommandPlugin
    {
        public GetClientInfoPlugin()
            : base(ECommandNumber.PART_CMD_GETCLIENTINFO)
        {
        }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.PhoneCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        /// <summary>
        /// UIEvent is not involved on either pass of this command; the result goes only to
        /// ServerCommEvent.
        /// </summary>
        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.ServerCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
