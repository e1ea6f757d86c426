/*
 * Holds the data shared by purchase requests: purchase entities keyed by string, a transaction id
 * and a cancel flag. The data comes either straight from an entity dictionary or from a
 * payment-methods result, whose transaction id and entities are copied in.
 */
using System.Collections.Generic;

using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.DataTypes.Configuration10;

namespace Aldavo.ServerComm.Preminet20.Request
{
    public class BasePurchaseWrapper
    {
        protected string m_transactionId = string.Empty;
        protected bool m_cancel;
        Dictionary<string, PurchaseEntity> m_purchaseEntity;
        IPaymentMethods m_confirmationInfo;

        public BasePurchaseWrapper(Dictionary<string, PurchaseEntity> purchaseEntity)
        {
            m_purchaseEntity = purchaseEntity;
        }

        /// <summary>
        /// confirmationInfo must not be null. SetTransactionId tolerates null, but the following
        /// PurchaseEntity read does not.
        /// </summary>
        public BasePurchaseWrapper(IPaymentMethods confirmationInfo)
        {
            m_confirmationInfo = confirmationInfo;
            SetTransactionId();
            m_purchaseEntity = confirmationInfo.PurchaseEntity;
        }

        void SetTransactionId()
        {
            // If any link in this chain is null, the transaction id stays the empty string.
            if (m_confirmationInfo != null && m_confirmationInfo.Purchase != null && m_confirmationInfo.Purchase.TransactionId != null)
            {
                m_transactionId = m_confirmationInfo.Purchase.TransactionId;
            }
        }

        #region Properties

        public string TransactionId
        {
            get { return m_transactionId; }
            set { m_transactionId = value; }
        }

        public bool Cancel
        {
            get { return m_cancel; }
            set { m_cancel = value; }
        }

        public Dictionary<string, PurchaseEntity> PurchaseEntity
        {
            get { return m_purchaseEntity; }
            set { m_purchaseEntity = value; }
        }
        #endregion
    }
}
