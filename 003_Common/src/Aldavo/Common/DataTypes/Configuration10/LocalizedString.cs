using System;

namespace Aldavo.Common.DataTypes.Configuration10
{
    /// <summary>
    /// A text in the language of the client, with its key.
    /// </summary>
    [Serializable]
    public class LocalizedString
    {
        private string m_key = String.Empty;
        private string m_value = String.Empty;

        /// <summary>
        /// Key of the text.
        /// </summary>
        public string Key
        {
            get { return m_key; }
            set { m_key = value; }
        }

        /// <summary>
        /// The text.
        /// </summary>
        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }
    }
}
