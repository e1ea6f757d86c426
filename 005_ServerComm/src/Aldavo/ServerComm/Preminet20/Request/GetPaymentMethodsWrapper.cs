/*
 * Payment-methods request wrapper that passes only the purchase entities to BasePurchaseWrapper.
 * The catalog node argument is not stored.
 */
using System.Collections.Generic;

using Aldavo.Common.DataTypes.Preminet20;

namespace Aldavo.ServerComm.Preminet20.Request
{
    public class GetPaymentMethodsWrapper : BasePurchaseWrapper, IGetPaymentMethodsWrapper
    {

        string m_id = string.Empty;

        public GetPaymentMethodsWrapper(CatalogNode node, Dictionary<string, PurchaseEntity> purchaseEntity)
            : base(purchaseEntity)
        {
        }
    }
}
