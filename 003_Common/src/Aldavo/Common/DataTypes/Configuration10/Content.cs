/*
 * Holds three independent strings (key, value and data), each starting as an empty string, with no
 * logic tying them together.
 */
using System;
using System.Xml.Serialization;
using Aldavo.Common.DataTypes.Configuration10;

namespace Aldavo.Common.DataTypes.Configuration10
{
    [Serializable]
    public class Content
    {
        #region members

        /// <summary>
        /// All three start as empty strings, so getters return non-null text unless a caller
        /// explicitly stores null.
        /// </summary>
        string m_key   = String.Empty;
        string m_value = String.Empty;
        string m_data  = String.Empty;

        #endregion


        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        public string Key
        {
            get { return m_key; }
            set { m_key = value; }
        }

        public string Data
        {
            get { return m_data; }
            set { m_data = value; }
        }

    }

}
