/*
 * Contract for payment work on a device: fetching payment methods, making a payment and managing
 * subscriptions, each returning an AldavoError, with accessors for payment methods, the processed
 * purchase and subscription status.
 */
using System.Collections.Generic;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.ServerComm.HTTPManager;

namespace Aldavo.ServerComm.PurchaseManager
{
    /// <summary>
    /// PurchaseManager interface.
    /// </summary>
    public interface IPurchaseManager
    {
        AldavoError GetPaymentMethods(IDevice device, global::Common.CommandItem cmdItem);
        AldavoError MakePayment(IDevice device, global::Common.CommandItem cmdItem);
        /// <summary>
        /// Unlike the other two calls, this one takes the catalog node, purchase entities and
        /// catalog explicitly instead of a command item.
        /// </summary>
        AldavoError ManageSubscriptions(IDevice device, CatalogNode node, Dictionary<string, PurchaseEntity> purchaseEntity, ICatalogBrowse catalog);
        Dictionary<string, IPaymentMethods> PaymentMethods();
        IPaymentMethods ProcessedPurchase();
        void Shutdown();

        IHTTPManager2 HttpManager
        {
            get;
            set;
        }
        ISubscriptionStatus SubscriptionStatus
        {
            get;
        }
    }
}
