using System;
using Aldavo.Common.DataTypes.Preminet20;

namespace Aldavo.Common.DataTypes.Configuration10
{
    /// <summary>
    /// Configuration envelope used to transform catalog and configuration from server to client
    /// </summary>
    [Serializable]
    public class ConfigurationResponse : BaseCatalog
    {
        private int m_expirationDelta;
        private System.Collections.Generic.Dictionary<string, QueryRequest> m_queryRequest;
        private ServerDetails m_serverDetails;
        private ClientConfiguration m_clientConfiguration;
        private System.Collections.Generic.Dictionary<string, Action> m_actionRequest;
        private System.Collections.Generic.Dictionary<string, Custom10> m_details;

        /// <summary>
        /// Period / TTL in seconds before client should request a new one.
        /// </summary>
        public int ExpirationDelta
        {
            get { return m_expirationDelta; }
            set { m_expirationDelta = value; }
        }

        /// <summary>
        /// Queries sent to the client and handled in client side
        /// </summary>
        public System.Collections.Generic.Dictionary<string, QueryRequest> Messages
        {
            get { return m_queryRequest; }
            set { m_queryRequest = value; }
        }

        /// <summary>
        /// Details of the server
        /// </summary>
        public ServerDetails ServerDetails
        {
            get { return m_serverDetails; }
            set { m_serverDetails = value; }
        }

        /// <summary> Client configuration  </summary>
        /// 
        public ClientConfiguration ClientConfiguration
        {
            get { return m_clientConfiguration; }
            set { m_clientConfiguration = value; }
        }

        /// <summary>
        /// Actions sent to the client and handled in client side
        /// </summary>
        public System.Collections.Generic.Dictionary<string, Action> ActionRequest
        {
            get { return m_actionRequest; }
            set { m_actionRequest = value; }
        }

        /// <summary>
        /// Details of the configuration
        /// </summary>
        public System.Collections.Generic.Dictionary<string, Custom10> Details
        {
            get { return m_details; }
            set { m_details = value; }
        }
    }
}
