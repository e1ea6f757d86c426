/*
 * DoBrowseWork fetches the payment methods offered for a catalog node. It sends the state's
 * GetPaymentMethodsRequest to the node's catalog URI through the HTTP manager. On success it
 * stores the parsed payment methods as the state's result and passes their server information and
 * errors to CatalogManager. Any exception is recorded on the state as a general error instead of
 * being thrown.
 */
using GetPaymentMethodsRequest = Aldavo.ServerComm.PurchaseManager.PurchaseManager.GetPaymentMethodsRequest;
using System;
using Common;
using Aldavo.ServerComm.CatalogManager;
using Aldavo.ServerComm.HTTPManager;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Preminet20;
using System.ComponentModel;
using System.Threading;
using System.Management;
using System.Windows.Forms;

namespace Aldavo.ServerComm.PurchaseManager
{
	/// <summary>
	/// Class that browses the available catalognodes for purchase options.
	/// </summary>
	public class ManageSubscriptionsBrowser : AbstractBrowser
	{
		// <inheritdoc />
        protected override void BrowseWorker(global::Common.CommandItem cmdItem,
            ICatalogManager catalogMgr, IHTTPManager2 httpMgr,
            IEngine engine, ISettings settings, IDevice device,
            AsyncOperation asyncOp, SendOrPostCallback completionMethodDelegate, string catalogAccessKey)
        {
		}

		private void DoBrowseWork(BrowseCatalogState state, CatalogNode node, IHTTPManager2 httpMgr, IEngine engine, ISettings settings,
			IDevice device)
		{
			// The as cast yields null when the state holds a request of another type.
			GetPaymentMethodsRequest request = state.RequestInstance as GetPaymentMethodsRequest;

			try
			{
				// The status is assigned inside the condition, so the state keeps the HTTP result
				// even when it is not NO_ERROR.
				if ((state.Status = httpMgr.ProcessRequest(node.Catalog.UriAddress, request)) == AldavoError.NO_ERROR)
				{
					state.ResultData = request.PaymentMethods;
					CatalogManager.CatalogManager.ProcessInformation(engine, request.PaymentMethods.Information);
					CatalogManager.CatalogManager.ProcessServerErrors(engine, request.PaymentMethods.Error, node.Catalog.UriAddress);
				}
			}
			catch (Exception ex)
			{
				// Exceptions do not leave this method; the caller must read Status and Exception
				// from the state.
				state.Status = AldavoError.ALDAVO_GENERAL_ERROR;
				state.Exception = ex;
			}
		}
	}
}
