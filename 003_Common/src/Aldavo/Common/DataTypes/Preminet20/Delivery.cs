using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// How a purchase is delivered.
    /// </summary>
    [Serializable]
    public class Delivery
    {
        private EDeliveryMethod m_deliveryMethod;

        /// <summary>
        /// The delivery method.
        /// </summary>
        public EDeliveryMethod DeliveryMethod
        {
            get { return m_deliveryMethod; }
            set { m_deliveryMethod = value; }
        }
    }
}
