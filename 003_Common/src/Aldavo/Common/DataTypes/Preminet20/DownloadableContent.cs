using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Format and optionally download location
    /// </summary>
    [Serializable]
    public class DownloadableContent
    {
        /// <summary>
        /// TimeStamp starts null, while Mime, Id and Version start empty.
        /// </summary>
        private string m_timeStamp;
        /// <summary>
        /// Size is an int, so the largest value it can hold is 2,147,483,647.
        /// </summary>
        private int m_size;
        private string m_mime = String.Empty;
        private string m_id = String.Empty;
        private string m_version = String.Empty;

        /// <summary>
        /// The three dictionaries start empty, so they can be enumerated without a null check.
        /// Their setters still accept null.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, ContentPurpose> m_contentPurposes =
            new System.Collections.Generic.Dictionary<string, ContentPurpose>();

        private System.Collections.Generic.Dictionary<string, EntityDependency> m_dependencies =
            new System.Collections.Generic.Dictionary<string, EntityDependency>();

        private System.Collections.Generic.Dictionary<string, Preview> m_preview =
            new System.Collections.Generic.Dictionary<string, Preview>();

        /// <summary>
        /// Review and ValidUntil start null.
        /// </summary>
        private Review m_review;
        private ValidUntil m_validUntil;

        /// <summary>
        /// TimeStamp
        /// </summary>
        public string TimeStamp
        {
            get { return m_timeStamp; }
            set { m_timeStamp = value; }
        }

        /// <summary>
        /// Size of the content body
        /// </summary>
        public int Size
        {
            get { return m_size; }
            set { m_size = value; }
        }

        /// <summary>
        /// Mime type of the content
        /// </summary>
        public string Mime
        {
            get { return m_mime; }
            set { m_mime = value; }
        }

        /// <summary>
        /// Unique identification of content
        /// </summary>
        public string Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// Unique (specific) version of the content
        /// </summary>
        public string Version
        {
            get { return m_version; }
            set { m_version = value; }
        }

        /// <summary>
        /// Purpose option. This may be used in client engineering (special purpose ... to differentiate content which are difficual otherwise to distinguish by mime)
        /// </summary>
        /// 
        public System.Collections.Generic.Dictionary<string, ContentPurpose> ContentPurposes
        {
            get { return m_contentPurposes; }
            set { m_contentPurposes = value; }
        }

        /// <summary>
        /// Dependencies to ensure picking related content with the content.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, EntityDependency> Dependencies
        {
            get { return m_dependencies; }
            set { m_dependencies = value; }
        }

        /// <summary>
        /// Preview
        /// </summary>
        public System.Collections.Generic.Dictionary<string, Preview> Preview
        {
            get { return m_preview; }
            set { m_preview = value; }
        }

        /// <summary>
        /// Comments, etc. for this level
        /// </summary>
        public Review Review
        {
            get { return m_review; }
            set { m_review = value; }
        }

        /// <summary>
        /// ValidUntil data
        /// </summary>
        public ValidUntil ValidUntil
        {
            get { return m_validUntil; }
            set { m_validUntil = value; }
        }
    }
}
