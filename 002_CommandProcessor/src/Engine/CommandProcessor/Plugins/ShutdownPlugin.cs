/*
 * Handles PART_CMD_SHUTODWN by giving the same item to every receiver on the request pass, in the
 * order PhoneCommEvent, ServerCommEvent, UIEvent, EngineEvent. An exception from any of them skips
 * the rest.
 */
using Aldavo.Common.Queueing;
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class ShutdownPlugin : BaseCommandPlugin
    {
        public ShutdownPlugin()
            : base(ECommandNumber.PART_CMD_SHUTODWN)
        {
        }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.PhoneCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
            engineDispatcher.ServerCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
            engineDispatcher.EngineEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        /// <summary>
        /// Left empty, so a second pass of a shutdown item does nothing beyond CommandItemProcessor
        /// setting ResponseHandled.
        /// </summary>
        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
        }
    }
}
