/*
 * Fetches the child nodes of a catalog for BaseBrowser. It sends the request built for the command
 * to the catalog's URI, passes any server information to CatalogManager, and stores the returned
 * Catalog20 as the result.
 */
using BrowseCatalogChildRequest = Aldavo.ServerComm.CatalogManager.CatalogManager.BrowseCatalogChildRequest;
using Aldavo.ServerComm.HTTPManager;
using System;
using Common;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Preminet20;

namespace Aldavo.ServerComm.CatalogManager
{
    public class CatalogBrowser : BaseBrowser
    {
        protected override void DoBrowseWork(BrowseCatalogState state, IHTTPManager2 httpMgr, IEngine engine, ISettings settings, IDevice device)
        {
            ICatalogBrowse catalogBrowse = state.CommandItem.Object as ICatalogBrowse;
            CatalogNode node = state.CommandItem.Object2 as CatalogNode;
            BrowseCatalogChildRequest request = state.RequestInstance as BrowseCatalogChildRequest;
            try
            {
                String uri = catalogBrowse.UriAddress;

                // A node's own Uri, when non-empty, overrides the browse object's address, so
                // child nodes come from where the selected node points.
                if (node != null && !String.IsNullOrEmpty(node.Value.Uri))
                {
                    uri = node.Value.Uri;
                }

                // Status takes the HTTP manager's result here; on any error the result data stays
                // unset.
                if ((state.Status = httpMgr.ProcessRequest(uri, request)) == AldavoError.None)
                {
                    Catalog20 cat = request.Catalog20;
                    if (cat != null)
                    {
                        CatalogManager.ProcessInformation(engine, (cat).Information);
                        state.ResultData = cat;
                        
                        // The catalog is still returned as ResultData, but any server-reported
                        // error marks the browse as failed.
                        if (cat.Error != null && cat.Error.Count > 0)
                        {
                            state.Status = AldavoError.ServerCommBrowseCatalogChildNodesFailed;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are kept on the state rather than thrown, so the completion handler
                // still runs.
                state.Exception = ex;
                state.Status = AldavoError.GeneralServerCommError;
            }
        }
    }
}
