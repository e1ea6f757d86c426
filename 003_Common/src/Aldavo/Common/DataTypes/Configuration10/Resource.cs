using System;

namespace Aldavo.Common.DataTypes.Configuration10
{
    /// <summary>
    /// Resource holds a handful of information about resource.
    /// </summary>
    [Serializable]
    public class Resource
    {
        /// <summary>
        /// Both default to empty strings. Mime is a plain string, and nothing here checks its
        /// format.
        /// </summary>
        private string m_uri = String.Empty;
        private string m_mime = String.Empty;

        /// <summary>
        /// Uri of the resource.
        /// </summary>
        public string Uri
        {
            get { return m_uri; }
            set { m_uri = value; }
        }

        /// <summary>
        /// Used application mime type to utilize this resource
        /// </summary>
        public string Mime
        {
            get { return m_mime; }
            set { m_mime = value; }
        }
    }
}
