/*
 * Handles PART_CMD_TRANSFER_MULTI_FILES_ITEM. The request goes to EngineEvent, and once the item
 * has been marked processed, the response is forwarded to UIEvent.
 */
using Aldavo.Common.Queueing;
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class TransferMultipleFilesItemPlugin : BaseCommandPlugin
    {
        public TransferMultipleFilesItemPlugin()
            : base(ECommandNumber.PART_CMD_TRANSFER_MULTI_FILES_ITEM)
        {
        }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.EngineEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        /// <summary>
        /// Uses the same EngineEvent-then-UIEvent routing as the favorite and purchase history
        /// query plugins.
        /// </summary>
        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
