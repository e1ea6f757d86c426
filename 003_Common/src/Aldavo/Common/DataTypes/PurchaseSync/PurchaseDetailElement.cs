/*
 * Holds the purchase details of one item. Option name, ID and price, final price, payment method
 * name and validity time are strings starting empty; the purchase time is a DateTime.
 */
using System;

namespace Aldavo.Common.DataTypes.PurchaseSync
{
    [Serializable()]
    public class PurchaseDetailElement
    {
        public string PurchaseOptionName
        {
            get { return m_PurchaseOptionName; }
            set { m_PurchaseOptionName = value; }
        }


        public string PurchaseOptionID
        {
            get { return m_PurchaseOptionID; }
            set { m_PurchaseOptionID = value; }
        }

        /// <summary>
        /// Prices are kept as the text given; nothing here parses, checks or compares them.
        /// </summary>
        public string PurchaseOptionPrice
        {
            get { return m_PurchaseOptionPrice; }
            set { m_PurchaseOptionPrice = value; }
        }


        public string FinalPrice
        {
            get { return m_FinalPrice; }
            set { m_FinalPrice = value; }
        }


        public string PaymentMethodName
        {
            get { return m_PaymentMethodName; }
            set { m_PaymentMethodName = value; }
        }


        /// <summary>
        /// Stays default(DateTime) until set. PurchaseHistory.Key appends its ToString() text, so
        /// changing it changes the owning item's key.
        /// </summary>
        public DateTime TimeOfPurchase
        {
            get { return m_TimeOfPurchase; }
            set { m_TimeOfPurchase = value; }
        }


        public string ValidityTime
        {
            get { return m_ValidityTime; }
            set { m_ValidityTime = value; }
        }


        private string m_PurchaseOptionName = string.Empty;
        private string m_PurchaseOptionID = string.Empty;
        private string m_PurchaseOptionPrice = string.Empty;
        private string m_FinalPrice = string.Empty;
        private string m_PaymentMethodName = string.Empty;
        private DateTime m_TimeOfPurchase;
        private string m_ValidityTime = string.Empty;
    }
}
