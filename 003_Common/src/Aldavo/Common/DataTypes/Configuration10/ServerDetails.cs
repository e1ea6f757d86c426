using System;

namespace Aldavo.Common.DataTypes.Configuration10
{
    /// <summary>
    /// Currently only disabled queries are listed in order to support devices which cannot handle
    /// all the queries.
    /// </summary>
    [Serializable]
    public class ServerDetails
    {
        /// <summary>
        /// Version is an opaque string and is not parsed or compared here.
        /// </summary>
        private string m_version = String.Empty;

        /// <summary>
        /// Capabilities starts null while Detail starts as an empty dictionary. Only Capabilities
        /// needs a null check, unless a caller assigns null to Detail.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, Capability> m_capabilities;
        private System.Collections.Generic.Dictionary<string, Custom10> m_detail = new System.Collections.Generic.Dictionary<string, Custom10>();

        /// <summary>
        /// Version of server in use
        /// </summary>
        public string Version
        {
            get { return m_version; }
            set { m_version = value; }
        }

        /// <summary>
        /// Capabilities
        /// </summary>
        public System.Collections.Generic.Dictionary<string, Capability> Capabilities
        {
            get { return m_capabilities; }
            set { m_capabilities = value; }
        }

        /// <summary>
        /// Details of some sort. Some details about the server in use, for example if a specific
        /// server is expecting some specific header to be sent then we could send it here.
        /// </summary>
        /// 
        public System.Collections.Generic.Dictionary<string, Custom10> Detail
        {
            get { return m_detail; }
            set { m_detail = value; }
        }
    }
}
