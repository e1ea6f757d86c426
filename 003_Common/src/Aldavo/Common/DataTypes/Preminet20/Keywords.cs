using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// KeyWords
    /// </summary>
    [Serializable]
    public class Keywords
    {
         /// <summary>
        /// Case sensitiveness on, off
        /// </summary>
        private bool m_caseSensitive = false;

        /// <summary>
        /// All match
        /// </summary>
        private bool m_all = false;

        /// <summary>
        /// List of keywords
        /// </summary>
        private System.Collections.Generic.Dictionary<string, Keyword> m_keyword 
            = new System.Collections.Generic.Dictionary<string, Keyword>();

        #region Public properties

        /// <summary>
        /// List of keywords
        /// </summary>
        public System.Collections.Generic.Dictionary<string, Keyword> Keyword
        {
            get { return m_keyword; }
            set { m_keyword = value; }
        }

        /// <summary>
        /// Case sensitive search on/off
        /// </summary>
        public bool CaseSensitive
        {
            // Both flags start false, so a fresh Keywords is a case-insensitive search that
            // matches any keyword, by the rules given on the properties.
            get { return m_caseSensitive; }
            set { m_caseSensitive = value; }
        }

        /// <summary>
        /// All on/off. If this is on, keywords are bound with AND operator (default is or)
        /// </summary>
        public bool All
        {
            get { return m_all; }
            set { m_all = value; }
        }
        #endregion
    }
}
