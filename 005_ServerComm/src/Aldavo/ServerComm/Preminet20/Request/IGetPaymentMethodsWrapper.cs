/*
 * Internal read-only contract exposing a transaction id, a cancel flag and purchase entities keyed
 * by string, with no setters.
 */
using System.Collections.Generic;
using Aldavo.Common.DataTypes.Preminet20;

using Purchase = Aldavo.Common.DataTypes.Preminet20;

namespace Aldavo.ServerComm.Preminet20.Request
{
    internal interface IGetPaymentMethodsWrapper
    {
        string TransactionId
        {
            get;
        }
        bool Cancel
        {
            get;
        }
        Dictionary<string, PurchaseEntity> PurchaseEntity
        {
            get;
        }
    }
}
