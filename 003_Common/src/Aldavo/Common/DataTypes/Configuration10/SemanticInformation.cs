using System;

namespace Aldavo.Common.DataTypes.Configuration10
{
    /// <summary>
    /// An element with an id and a server opaque semantic link.
    /// </summary>
    [Serializable]
    public class SemanticInformation
    {
        private string m_id = String.Empty;
        private string m_semantics = String.Empty;

        /// <summary>
        /// Id of the element.
        /// </summary>
        public string Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// Semantics of the element.
        /// </summary>
        public string Semantics
        {
            get { return m_semantics; }
            set { m_semantics = value; }
        }
    }
}
