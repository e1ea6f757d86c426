/*
 * Runs the payment-methods request for a purchase. BrowseWorker builds a GetPaymentMethodsRequest
 * through the purchase RequestFactory from the IPaymentMethods in the command item. DoBrowseWork
 * sends it to the catalog address of that object's catalog node, and the filled BrowseCatalogState
 * goes to the completion delegate.
 */
using RequestFactory = Aldavo.ServerComm.PurchaseManager.PurchaseManager.RequestFactory;
using GetPaymentMethodsRequest = Aldavo.ServerComm.PurchaseManager.PurchaseManager.GetPaymentMethodsRequest;
using Aldavo.ServerComm.CatalogManager;
using Aldavo.ServerComm.HTTPManager;
using Common;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.Queueing;
using System;
using System.ComponentModel;
using System.Threading;

namespace Aldavo.ServerComm.PurchaseManager
{
    public class ConfirmationBrowser : AbstractBrowser
    {
        protected override void BrowseWorker(CommandItem cmdItem, ICatalogManager catalogMgr, IHTTPManager2 httpMgr, IEngine engine, ISettings settings, IDevice device, AsyncOperation asyncOp, SendOrPostCallback completionMethodDelegate, string catalogAccessKey)
        {
            BrowseCatalogState state = new BrowseCatalogState(asyncOp);
            // Object must be an IPaymentMethods; otherwise the dereference on the next line throws
            // before DoBrowseWork's try block, and the exception leaves BrowseWorker without
            // invoking completion.
            IPaymentMethods paymentMethods = cmdItem.Object as IPaymentMethods;
            CatalogNode catalogNode = paymentMethods.CatalogNode;
            state.CommandItem = cmdItem;
            state.RequestInstance = RequestFactory.CreateInstance(cmdItem.CommandNumber, catalogMgr, settings, device, paymentMethods, paymentMethods.CatalogNode, null, null);

            DoBrowseWork(state, catalogNode, httpMgr, engine, settings, device);

            onCompletionMethodDelegate.Invoke(state);
        }

        private void DoBrowseWork(BrowseCatalogState state, CatalogNode node, IHTTPManager2 httpMgr, IEngine engine, ISettings settings, IDevice device)
        {
            GetPaymentMethodsRequest request = state.RequestInstance as GetPaymentMethodsRequest;
            try
            {
                if ((state.Status = httpMgr.ProcessRequest(node.Catalog.UriAddress, request)) == AldavoError.None)
                {
                    // The result is stored before errors are inspected, so callers get the payment
                    // methods even when the status later turns to failure.
                    state.ResultData = request.PaymentMethods;

                    CatalogManager.CatalogManager.ProcessInformation(engine, request.PaymentMethods.Information);

                    // Server information and errors are handed to the engine through
                    // CatalogManager before the status is decided.
                    CatalogManager.CatalogManager.ProcessServerErrors(engine, request.PaymentMethods.Error, node.Catalog.UriAddress);

                    if (request.PaymentMethods.Error != null && request.PaymentMethods.Error.Count > 0)
                    {
                        // Any server-reported error turns an otherwise successful request into
                        // ServerCommMakePaymentFailed.
                        state.Status = AldavoError.ServerCommMakePaymentFailed;
                    }

                }
            }
            catch (Exception ex)
            {
                // Exceptions are recorded on the state, not rethrown, so the completion delegate
                // still receives it.
                state.Status = AldavoError.GeneralServerCommError;
                state.Exception = ex;
            }
        }
    }
}
