using System;

namespace Aldavo.Common.DataTypes.Configuration10
{
    /// <summary>
    /// Cookie operation
    /// </summary>
    [Serializable]
    public class CookieOperation : Cookie
    {
        /// <summary>
        /// ExpirationDelta defaults to 0, and the three strings default to empty, not null.
        /// </summary>
        private int m_expirationDelta;
        private string m_type = String.Empty;
        private string m_scope = String.Empty;
        private string m_sourceUri = String.Empty;

        /// <summary>
        /// An empty "simple" cookie operation
        /// </summary>
        public CookieOperation(){}

        /// <summary>
        /// A cookie operation built from a simple cookie
        /// </summary>
        public CookieOperation(Cookie cookie) 
        {
            //Copy simple cookie fields
            Key = cookie.Key;
            // Assigns the same dictionary reference, not a copy, so changes made through either
            // cookie show in both. A null cookie throws NullReferenceException here.
            Values = cookie.Values;
        }

        /// <summary>
        /// Uri of the source
        /// </summary>
        public string SourceUri
        {
            get { return m_sourceUri; }
            set { m_sourceUri = value; }
        }

        /// <summary>
        /// Type of cookie operation. Solid or lapsing
        /// </summary>
        public string Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        /// <summary>
        /// Validity or Expiration delta value
        /// </summary>
        public int ExpirationDelta
        {
            get { return m_expirationDelta; }
            set { m_expirationDelta = value; }
        }

        /// <summary>
        /// Cookie operation scope (either by session, device or something else. Devicewise is a good practice!)
        /// </summary>
        public string Scope
        {
            get { return m_scope; }
            set { m_scope = value; }
        }
    }
}
