using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Parameter is a key-value pair
    /// </summary>
    [Serializable]
    public class Parameter
    {
        /// <summary>
        /// Key and Value start as empty strings; they are null only if a caller assigns null.
        /// </summary>
        private string m_key = String.Empty;
        private string m_value = String.Empty;

        /// <summary>
        /// Value
        /// </summary>
        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        /// <summary>
        /// Key
        /// </summary>
        public string Key
        {
            get { return m_key; }
            set { m_key = value; }
        }
    }
}
