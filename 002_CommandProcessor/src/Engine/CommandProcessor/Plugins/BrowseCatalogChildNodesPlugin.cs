/*
 * Routes BrowseCatalogChildNodes commands. A request leaves through the server-communication
 * dispatcher rather than the engine, and the response is handed to the UI's dispatcher.
 */
using Aldavo.Common.Queueing;
using Common;
using Common.Generic;

namespace Engine.CommandProcessor.Plugins
{
    public class BrowseCatalogChildNodesPlugin : BaseCommandPlugin
    {
        /// <summary>
        /// The constructor ties the plugin to ECommandNumber.BrowseCatalogChildNodes.
        /// </summary>
        public BrowseCatalogChildNodesPlugin()
            : base(
                ECommandNumber.BrowseCatalogChildNodes)
        {
        }

        #region ICommandPlugin Members

        /// <summary>
        /// Only the server-side dispatcher gets the request, so the engine's own dispatcher is not
        /// called on this path.
        /// </summary>
        public override void ProcessRequest(CommandItem cmdItem,
                                            IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.ServerCommEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        public override void ProcessorResponse(CommandItem cmdItem,
                                               IEngineDispatcher engineDispatcher, ISettings settings)
        {
            engineDispatcher.UIEvent.DispatchCommand(cmdItem, engineDispatcher.EngineInstance, settings);
        }

        #endregion
    }
}
