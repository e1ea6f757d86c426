/*
 * Requests the payment methods for a catalog node's purchase entities and reports the outcome.
 * BrowseWorker builds a BrowseCatalogState and gets a request from RequestFactory for the command
 * number. It runs that request synchronously through DoBrowseWork, then passes the state to
 * onCompletionMethodDelegate. DoBrowseWork sends the request and stores the PaymentMethods result.
 * It passes information and errors to the catalog and purchase managers, and turns server errors
 * or exceptions into a status on the state.
 */
using RequestFactory = Aldavo.ServerComm.PurchaseManager.PurchaseManager.RequestFactory;
using GetPaymentMethodsRequest = Aldavo.ServerComm.PurchaseManager.PurchaseManager.GetPaymentMethodsRequest;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Threading;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.ServerComm.CatalogManager;
using Aldavo.ServerComm.HTTPManager;
using Aldavo.ServerComm.Preminet20.Request;
using Common;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Configuration10;

namespace Aldavo.ServerComm.PurchaseManager
{
    public class PurchaseOptionsBrowser : AbstractBrowser
    {
        public PurchaseOptionsBrowser()
        {
        }

        protected override void BrowseWorker(CommandItem cmdItem, ICatalogManager catalogMgr, 
			IHTTPManager2 httpMgr, IEngine engine, ISettings settings, IDevice device, AsyncOperation asyncOp, 
			SendOrPostCallback completionMethodDelegate, string catalogAccessKey)
        {
			BrowseCatalogState state = new BrowseCatalogState(asyncOp);
			// A non-CatalogNode Object gives null here. The later node.Catalog access happens
			// inside DoBrowseWork's try, so it ends as a connection-failure status.
			CatalogNode node = cmdItem.Object as CatalogNode;
			// Object2 must be a Dictionary<string, PurchaseEntity> or null; any other type makes
			// this cast throw.
			Dictionary<string, PurchaseEntity> purchaseEntity = (Dictionary<string, PurchaseEntity>)cmdItem.Object2;

			state.CommandItem = cmdItem;
			state.RequestInstance = RequestFactory.CreateInstance(cmdItem.CommandNumber, catalogMgr, settings, 
															device, null, node, purchaseEntity,null);

			DoBrowseWork(state, node, httpMgr, engine, settings, device);
			// The completion hook runs whatever the outcome, with the status and any exception
			// recorded on the state.
			onCompletionMethodDelegate(state);
        }
        private void DoBrowseWork(BrowseCatalogState state, CatalogNode node, IHTTPManager2 httpMgr, IEngine engine, 
									ISettings settings, IDevice device)
        {
            GetPaymentMethodsRequest request = state.RequestInstance as GetPaymentMethodsRequest;
            try
            {
                // The status is stored first and then compared. Only ALDAVO_ERROR_OK leads to
                // processing the result; any other value stays as returned.
                if((state.Status = httpMgr.ProcessRequest(node.Catalog.UriAddress, 
                    request)) == AldavoError.ALDAVO_ERROR_OK)
                {
                    state.ResultData = request.PaymentMethods;
                    CatalogManager.CatalogManager.ProcessInformation(engine, request.PaymentMethods.Information);
                    //process the error element
                    CatalogManager.CatalogManager.ProcessServerErrors(engine, request.PaymentMethods.Error, 
																		node.Catalog.UriAddress);
                    //process the specific error element for the purchase
                    PurchaseManager.ProcessPurchaseServerErrors(engine, request.PaymentMethods.Error, 
                                                                node.Catalog.UriAddress);

                    // Even after a successful exchange, any error element changes the status to
                    // SERVER_ERROR_CODE_PRESENT while ResultData still holds the payment methods.
                    if(request.PaymentMethods.Error != null && request.PaymentMethods.Error.Count >0)
                    {
                        state.Status = AldavoError.ALDAVO_ERROR_SERVER_ERROR_CODE_PRESENT;
                    }
                }
            }
            catch(Exception excep)
            {
                // Any exception, including one thrown while processing the response, is reported
                // as UNABLE_TO_CONNECT_TO_URL, with the exception kept on the state.
                state.Status = AldavoError.ALDAVO_ERROR_UNABLE_TO_CONNECT_TO_URL;
                state.Exception = excep;
            }
        }
    }
}
