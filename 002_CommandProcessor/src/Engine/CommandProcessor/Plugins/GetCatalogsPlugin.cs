/*
 * Routes GetCatalogs commands. The request goes to the server-communication dispatcher, and the
 * response is fanned out to two dispatchers, the engine's first and then the UI's.
 */
using Aldavo.Common.Queueing;
using Common;
using Common.Generic;

namespace Engine.CommandProcessor.Plugins
{
    public class GetCatalogsPlugin : BaseCommandPlugin
    {
        public GetCatalogsPlugin()
            : base(ECommandNumber.GetCatalogs)
        {
        }

        #region ICommandPlugin Members

        public override void ProcessRequest(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.ServerCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        public override void ProcessorResponse(CommandItem cmdItem, IEngineDispatcher engineDispatcher, ISettings settings)
        {
            // Both dispatchers receive the same cmdItem object, the engine's dispatcher first and
            // then the UI's.
            engineDispatcher.EngineEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        #endregion
    }

}
