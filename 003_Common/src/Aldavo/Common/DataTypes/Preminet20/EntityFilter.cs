using System;
using System.Collections.Generic;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Which entities a request wants.
    /// </summary>
    [Serializable]
    public class EntityFilter
    {
        private bool m_subscribableContent;
        private bool m_freeContent;
        private Keywords m_keywords;
        private Dictionary<string, Mime> m_mimes;
        private Dictionary<string, ContentPurpose> m_contentPurposes;
        private string m_reviewScore = String.Empty;
        private Dictionary<string, Detail> m_details;

        /// <summary>
        /// Only subscribable content.
        /// </summary>
        public bool SubscribableContent
        {
            get { return m_subscribableContent; }
            set { m_subscribableContent = value; }
        }

        /// <summary>
        /// Only free content.
        /// </summary>
        public bool FreeContent
        {
            get { return m_freeContent; }
            set { m_freeContent = value; }
        }

        /// <summary>
        /// Keywords.
        /// </summary>
        public Keywords Keywords
        {
            get { return m_keywords; }
            set { m_keywords = value; }
        }

        /// <summary>
        /// MIME types.
        /// </summary>
        public Dictionary<string, Mime> Mimes
        {
            get { return m_mimes; }
            set { m_mimes = value; }
        }

        /// <summary>
        /// Content purposes.
        /// </summary>
        public Dictionary<string, ContentPurpose> ContentPurposes
        {
            get { return m_contentPurposes; }
            set { m_contentPurposes = value; }
        }

        /// <summary>
        /// Review score.
        /// </summary>
        public string ReviewScore
        {
            get { return m_reviewScore; }
            set { m_reviewScore = value; }
        }

        /// <summary>
        /// Details.
        /// </summary>
        public Dictionary<string, Detail> Details
        {
            get { return m_details; }
            set { m_details = value; }
        }
    }
}
