using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// An entity to purchase, with the purchase option chosen.
    /// </summary>
    [Serializable]
    public class PurchaseEntity : Entity
    {
        private string m_purchaseOptionId = String.Empty;
        private bool m_gift;
        private EOperation m_operation;

        /// <summary>
        /// The purchase option.
        /// </summary>
        public string PurchaseOptionId
        {
            get { return m_purchaseOptionId; }
            set { m_purchaseOptionId = value; }
        }

        /// <summary>
        /// The purchase is a gift.
        /// </summary>
        public bool Gift
        {
            get { return m_gift; }
            set { m_gift = value; }
        }

        /// <summary>
        /// Operation on a subscription.
        /// </summary>
        public EOperation Operation
        {
            get { return m_operation; }
            set { m_operation = value; }
        }
    }
}
