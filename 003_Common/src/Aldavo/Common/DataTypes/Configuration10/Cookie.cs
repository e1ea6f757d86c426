using System;

namespace Aldavo.Common.DataTypes.Configuration10
{
    /// <summary>
    /// Cookie
    /// </summary>
    [Serializable]
    public class Cookie
    {
        /// <summary>
        /// Both members start null. CookieOperation(Cookie) copies the Values reference, so one
        /// dictionary may be shared between cookies.
        /// </summary>
        private string m_key;
        private System.Collections.Generic.Dictionary<string, string> m_values;

        /// <summary>
        /// Key of the cookie
        /// </summary>
        public string Key
        {
            get { return m_key; }
            set { m_key = value; }
        }

        /// <summary>
        /// Values in the cookie
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> Values
        {
            get { return m_values; }
            set { m_values = value; }
        }
    }
}
