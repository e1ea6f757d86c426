using System;
using System.Collections.Generic;
using Aldavo.Common.DataTypes.Configuration10;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Information of a response: messages, server details, expired cache data, cookies, details and when to ask again.
    /// </summary>
    [Serializable]
    public class Information
    {
        private Dictionary<string, QueryRequest> m_messages;
        private ServerDetails m_serverDetails;
        private ExpiredCacheData m_expiredCacheData;
        private Dictionary<string, CookieOperation> m_cookies;
        private InformationDetail m_details;
        private ResendAfter m_resendAfter;

        /// <summary>
        /// Messages to show.
        /// </summary>
        public Dictionary<string, QueryRequest> Messages
        {
            get { return m_messages; }
            set { m_messages = value; }
        }

        /// <summary>
        /// Details of the server.
        /// </summary>
        public ServerDetails ServerDetails
        {
            get { return m_serverDetails; }
            set { m_serverDetails = value; }
        }

        /// <summary>
        /// Cached data that has expired.
        /// </summary>
        public ExpiredCacheData ExpiredCacheData
        {
            get { return m_expiredCacheData; }
            set { m_expiredCacheData = value; }
        }

        /// <summary>
        /// Cookies to set.
        /// </summary>
        public Dictionary<string, CookieOperation> Cookies
        {
            get { return m_cookies; }
            set { m_cookies = value; }
        }

        /// <summary>
        /// Detail of the information.
        /// </summary>
        public InformationDetail Details
        {
            get { return m_details; }
            set { m_details = value; }
        }

        /// <summary>
        /// When to send the request again.
        /// </summary>
        public ResendAfter ResendAfter
        {
            get { return m_resendAfter; }
            set { m_resendAfter = value; }
        }
    }
}
