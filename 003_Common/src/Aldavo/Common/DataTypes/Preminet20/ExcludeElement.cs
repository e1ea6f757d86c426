using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// An element to leave out of a response.
    /// </summary>
    [Serializable]
    public class ExcludeElement
    {
        private string m_name = String.Empty;

        /// <summary>
        /// Name of the element.
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
    }
}
