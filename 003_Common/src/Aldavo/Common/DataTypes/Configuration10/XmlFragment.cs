using System;

namespace Aldavo.Common.DataTypes.Configuration10
{
    /// <summary>
    /// Xml fragment gateway to pass compositions from queries, actions etc.
    /// </summary>
    [Serializable]
    public class XmlFragment 
    {
        private string m_id = String.Empty;
        private string m_version = String.Empty;
        /// <summary>
        /// Fragment is held as raw text and is neither parsed nor checked for well-formedness here.
        /// All three members default to empty strings.
        /// </summary>
        private string m_fragment = String.Empty;

        /// <summary>
        /// Id of the xml fragment
        /// </summary>
        public string Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// Version
        /// </summary>
        public string Version
        {
            get { return m_version; }
            set { m_version = value; }
        }

        /// <summary>
        /// The actual xml fragment
        /// </summary>
        public string Fragment
        {
            get { return m_fragment; }
            set { m_fragment = value; }
        }
    }
}
