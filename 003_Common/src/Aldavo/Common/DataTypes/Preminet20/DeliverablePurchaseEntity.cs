using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// A purchase entity with the way it is delivered.
    /// </summary>
    [Serializable]
    public class DeliverablePurchaseEntity : PurchaseEntity
    {
        private Delivery m_delivery;

        /// <summary>
        /// How the purchase is delivered.
        /// </summary>
        public Delivery Delivery
        {
            get { return m_delivery; }
            set { m_delivery = value; }
        }
    }
}
