/*
 * Routes a ClearCache command item. A request goes to the server communication dispatcher and a
 * response goes to the UI dispatcher. Each call passes the item, the engine instance and the
 * settings on unchanged.
 */
using Common;
using Aldavo.Common.Queueing;

namespace Engine.CommandProcessor.Plugins
{
    public class ClearCachePlugin : BaseCommandPlugin
    {
        public ClearCachePlugin()
            : base(ECommandNumber.ClearCache)
        {
        }

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.ServerCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }
    }
}
