using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Serializable so instances can be copied or stored through the runtime's serialization.
    /// </summary>
    [Serializable()]
    public class Descriptor
    {
        private string m_type = string.Empty;

        /// <summary>
        /// Type of the descriptor
        /// </summary>
        public string Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        private string m_name = string.Empty;

        /// <summary>
        /// Name of the descriptor
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        private string m_uri = string.Empty;

        /// <summary>
        /// Uri of the descriptor
        /// </summary>
        public string Uri
        {
            get { return m_uri; }
            set { m_uri = value; }
        }

        /// <summary>
        /// Unlike Type, Name and Uri, this field starts as null rather than empty, so readers of
        /// Value must allow for null.
        /// </summary>
        private string m_value;

        /// <summary>
        /// Value of the descriptor. MAC or signature value
        /// </summary>
        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }
    }
}
