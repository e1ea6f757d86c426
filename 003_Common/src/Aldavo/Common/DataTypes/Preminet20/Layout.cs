using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Layout hint of an entity.
    /// </summary>
    [Serializable]
    public class Layout
    {
        private string m_type = String.Empty;
        private string m_value = String.Empty;

        /// <summary>
        /// Type of the layout.
        /// </summary>
        public string Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        /// <summary>
        /// Value of the layout.
        /// </summary>
        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }
    }
}
