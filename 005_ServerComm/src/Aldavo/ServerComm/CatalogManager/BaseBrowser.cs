/*
 * Template for asynchronous browse jobs. BrowseWorker packs the command item, the access key and a
 * request that RequestFactory builds from the command number into a BrowseCatalogState. It then
 * lets the subclass do the HTTP work in DoBrowseWork and hands the state to the completion
 * delegate.
 */
using RequestFactory = Aldavo.ServerComm.CatalogManager.CatalogManager.RequestFactory;
using Aldavo.ServerComm.HTTPManager;
using Common;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Configuration10;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.Queueing;
using System;
using System.ComponentModel;
using System.Threading;

namespace Aldavo.ServerComm.CatalogManager
{
    public abstract class BaseBrowser : AbstractBrowser
    {
        protected override void BrowseWorker(CommandItem cmdItem, ICatalogManager catalogMgr, IHTTPManager2 httpMgr, IEngine engine, ISettings settings, IDevice device, AsyncOperation asyncOp, SendOrPostCallback completionMethodDelegate, string catalogAccessKey)
        {
            BrowseCatalogState state = new BrowseCatalogState(asyncOp);

            ICatalogBrowse catalogBrowse = cmdItem.Object as ICatalogBrowse;
            CatalogNode node = cmdItem.Object2 as CatalogNode;
            state.CatalogAccessKey = catalogAccessKey;
            state.CommandItem = cmdItem;
            state.RequestInstance = RequestFactory.CreateInstance(cmdItem.CommandNumber, catalogMgr, settings, device, catalogBrowse, node);

            DoBrowseWork(state, httpMgr, engine, settings, device);

            onCompletionMethodDelegate.Invoke(state);
        }

        /// <summary>
        /// Implementations fill Status, ResultData and Exception on state; whatever they leave
        /// unset reaches the completion handler as it is.
        /// </summary>
        protected abstract void DoBrowseWork(BrowseCatalogState state, IHTTPManager2 httpMgr, IEngine engine, ISettings settings, IDevice device);
    }
}
