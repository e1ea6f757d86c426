/*
 * Groups a purchase's transaction id, query id, purchase information and processed result.
 * PaymentMethods reads Information.Payments and Prosessed.Entities from it. The strings start
 * empty; the two objects are null until set.
 */
using System;
using System.Xml.Serialization;


namespace Aldavo.Common.DataTypes.Preminet20
{
    [Serializable]
    public class Purchase
    {
        #region Attribute
        string m_transactionId = String.Empty;
        string m_queryId = String.Empty;
        PurchaseInformation m_information;
        PurchaseProcessed m_prosessed;
        #endregion

        /// <summary>
        /// Null until assigned; PaymentMethods.GetPurchasedDownload returns null in that case.
        /// </summary>
        public PurchaseProcessed Prosessed
        {
            get { return m_prosessed; }
            set { m_prosessed = value; }
        }

        public PurchaseInformation Information
        {
            get { return m_information; }
            set { m_information = value; }
        }

        public string QueryId
        {
            get { return m_queryId; }
            set { m_queryId = value; }
        }

        public string TransactionId
        {
            get { return m_transactionId; }
            set { m_transactionId = value; }
        }

    }
}
