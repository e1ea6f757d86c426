/*
 * Internal read-only contract exposing a transaction id, a cancel flag and a purchase
 * confirmation.
 */
using Aldavo.Common.DataTypes.Preminet20;

namespace Aldavo.Request
{
    internal interface IMakePaymentWrapper
    {
        string TransactionId
        {
            get;
        }
        bool Cancel
        {
            get;
        }
        PurchaseConfirmation PurchaseConfirmation
        {
            get;
        }
    }
}
