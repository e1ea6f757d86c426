/*
 * Routes ENGINE_CANCEL_FILETRANSFER to two dispatchers in each direction: the request reaches
 * UIEvent before PhoneCommEvent, and the response reaches UIEvent before EngineEvent. Every call
 * passes the same command item object with the engine instance and settings, so both receivers of
 * a step get the identical item.
 */
using Common;

namespace Engine.CommandProcessor.Plugins
{
    public class FileTransferPlugin : BaseCommandPlugin
    {
        public FileTransferPlugin()
            : base(Aldavo.Common.Queueing.ECommandNumber.ENGINE_CANCEL_FILETRANSFER)
        { }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
            engineDispatcher.PhoneCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }


        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
            engineDispatcher.EngineEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
