/*
 * Handles PART_CMD_BROWSE_PC_CLIENT_CFGS. The request pass hands the item to ServerCommEvent, and
 * the response pass hands it to UIEvent.
 */
using Aldavo.Common.Queueing;
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class BrowsePCClientConfigurationsPlugin : BaseCommandPlugin
    {
        public BrowsePCClientConfigurationsPlugin()
            : base(ECommandNumber.PART_CMD_BROWSE_PC_CLIENT_CFGS)
        {
        }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.ServerCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        /// <summary>
        /// Reached once CommandItemProcessor finds the item already marked processed, that is,
        /// after the ServerCommEvent dispatch returned.
        /// </summary>
        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
