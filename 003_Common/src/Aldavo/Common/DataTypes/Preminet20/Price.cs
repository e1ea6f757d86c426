using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Price is a key-value pair (currency, value) c.f. Amount Value pair in XML Schemas
    /// </summary>
    [Serializable]
    public class Price
    {
        /// <summary>
        /// Value is kept as text, so no rounding happens here. Currency starts null while Value
        /// starts empty.
        /// </summary>
        private string m_value = String.Empty;
        private string m_currency;

        /// <summary>
        /// Value
        /// </summary>
        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        /// <summary>
        /// Currency
        /// </summary>
        public string Currency
        {
            get { return m_currency; }
            set { m_currency = value; }
        }
    }
}
