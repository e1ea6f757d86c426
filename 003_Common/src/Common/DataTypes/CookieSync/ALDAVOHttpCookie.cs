using System;

namespace Common.DataTypes.CookieSync
{
    /// <summary>
    /// A cookie seen by one of the client's browsers, with where it came from.
    /// </summary>
    public class ALDAVOHttpCookie
    {
        private string m_cookieString = String.Empty;
        private string m_sourceUrl = String.Empty;
        private ECookieSource m_eSource;

        /// <summary>
        /// The cookie, as name=value.
        /// </summary>
        public string CookieString
        {
            get { return m_cookieString; }
            set { m_cookieString = value; }
        }

        /// <summary>
        /// The site that set the cookie.
        /// </summary>
        public string SourceUrl
        {
            get { return m_sourceUrl; }
            set { m_sourceUrl = value; }
        }

        /// <summary>
        /// The browser that saw the cookie.
        /// </summary>
        public ECookieSource ESource
        {
            get { return m_eSource; }
            set { m_eSource = value; }
        }
    }
}
