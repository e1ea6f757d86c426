using System;
using System.Collections.Generic;

namespace Aldavo.Common.DataTypes.Configuration10
{
    /// <summary>
    /// Extended catalog implementation of the Configuration protocol v 1.0 .
    /// </summary>
    [Serializable]
    public class Catalog10 : BaseCatalog, Aldavo.Common.DataTypes.Preminet20.ICatalogBrowse, Aldavo.Common.DataTypes.Preminet20.IBasePreminetResponse20
    {
        #region Private members
        /// <summary>
        /// String fields start empty rather than null, and the two maps start empty, so a fresh
        /// catalog can be read without null checks.
        /// </summary>
        private String m_id = string.Empty;
        /// <summary>
        /// Zero until set. This class does not interpret the delta.
        /// </summary>
        private int m_expirationDelta = 0;
        private bool m_transparent = false;
        private String m_provider = string.Empty;
        private Dictionary<string, QueryRequest> m_queryRequest = new Dictionary<string, QueryRequest>();
        private ServerDetails m_serverDetails = new ServerDetails();
        private Dictionary<string, Action> m_actionRequest = new Dictionary<string, Action>();
        private string m_rootDetailsId = String.Empty;
        private string m_preminetResponseId = string.Empty;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for a Catalog10 element.
        /// </summary>
        public Catalog10(String ns)
        { this.Namespace = ns; }

        #endregion

        #region Public members
        
        #region ICatalogBrowse members
        /// <summary>
        /// Delta time when this catalog expires.
        /// </summary>
        public int ExpirationDelta
        {
            get { return m_expirationDelta; }
            set { m_expirationDelta = value; }
        }
        #endregion

        /// <summary>
        /// Specifies the actual catalog query.
        /// </summary>
        public Dictionary<string, QueryRequest> Message
        {
            // The setter accepts any map, including null, so the non-null default holds only until
            // it is replaced.
            get { return m_queryRequest; }
            set { m_queryRequest = value; }
        }

        /// <summary>
        /// Specifies how to contact the PreminetServer later, must follow the anonymous policy
        /// </summary>
        public ServerDetails ServerDetails
        {
            get { return m_serverDetails; }
            set { m_serverDetails = value; }
        }

        /// <summary>
        /// Actions to call the preminet engine via query strings
        /// </summary>
        public Dictionary<string, Action> ActionRequest
        {
            get { return m_actionRequest; }
            set { m_actionRequest = value; }
        }

        /// <summary>
        /// Id of the catalog.
        /// </summary>
        public String Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// Defines if it is a transparent catalog.
        /// </summary>
        public bool Transparent
        {
            get { return m_transparent; }
            set { m_transparent = value; }
        }

        /// <summary>
        /// Name of the content provider providing this catalog.
        /// </summary>
        public String Provider
        {
            get { return m_provider; }
            set { m_provider = value; }
        }

        /// <summary>
        /// Property needed to implement the PreminetResponse20 extension interface,
        /// normal configuration catalogs don't support sessions. So the property "Session" is null.
        /// </summary>
        public string Session
        {
            // Always null, and values written here are discarded, because these catalogs carry no
            // session.
            get { return null; }
            set { ;}
        }

        /// <summary>
        /// Property needed to implement the PreminetResponse20 extension interface,
        /// normal configuration catalogs don't support sessions. So the property "IgnoreSession" is false.
        /// </summary>
        public bool IgnoreSession
        {
            // Always false. Written values are discarded.
            get { return false; }
            set { ;}
        }

        /// <summary>
        /// Property needed to implement the PreminetResponse20 extension interface
        /// </summary>
        public String PreminetResponseId
        {
            get { return m_preminetResponseId; }
            set { m_preminetResponseId = value; }
        }

        /// <summary>
        /// Empty implementation of the PreminetResponse20 extension interface.
        /// </summary>
        /// <returns>always null</returns>
        public Aldavo.Common.DataTypes.Preminet20.Catalog20 GetCatalog20()
        {
            // Callers must handle null, because no version 2.0 catalog ever exists for this type.
            return null;
        }

        #endregion
    }
}
