using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// A detail: an identifier and its value.
    /// </summary>
    [Serializable]
    public class Detail
    {
        private string m_identifier = String.Empty;
        private string m_value = String.Empty;

        /// <summary>
        /// Identifier of the detail.
        /// </summary>
        public string Identifier
        {
            get { return m_identifier; }
            set { m_identifier = value; }
        }

        /// <summary>
        /// Value of the detail.
        /// </summary>
        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }
    }
}
