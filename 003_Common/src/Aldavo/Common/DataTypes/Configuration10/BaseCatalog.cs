using System;
using System.Collections.Generic;

namespace Aldavo.Common.DataTypes.Configuration10
{
    /// <summary>
    /// Base of every catalog and response of the server: its namespace, address, version and errors.
    /// </summary>
    [Serializable]
    public class BaseCatalog
    {
        private string m_namespace = String.Empty;
        private string m_uriAddress = String.Empty;
        private string m_version = String.Empty;
        private Dictionary<string, Error> m_error = new Dictionary<string, Error>();

        /// <summary>
        /// Namespace of the catalog.
        /// </summary>
        public string Namespace
        {
            get { return m_namespace; }
            set { m_namespace = value; }
        }

        /// <summary>
        /// Address the catalog was fetched from.
        /// </summary>
        public string UriAddress
        {
            get { return m_uriAddress; }
            set { m_uriAddress = value; }
        }

        /// <summary>
        /// Protocol version of the catalog.
        /// </summary>
        public string Version
        {
            get { return m_version; }
            set { m_version = value; }
        }

        /// <summary>
        /// Errors the server reported.
        /// </summary>
        public Dictionary<string, Error> Error
        {
            get { return m_error; }
            set { m_error = value; }
        }
    }
}
