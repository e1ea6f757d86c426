using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// May have children information such as album etc. 
    /// </summary>
    [Serializable]
    public class SubscribableContent : DownloadableContent
    {
        /// <summary>
        /// Type starts empty and ChildAccessibility starts null. The inherited dictionaries start
        /// empty.
        /// </summary>
        private string m_type = String.Empty;
        private ChildAccessibility m_childAccessibility;

        /// <summary>
        /// Type of info of content such as album, collection etc.
        /// </summary>
        /// 
        public string Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        /// <summary>
        /// Types of child accessibility
        /// </summary>
        public ChildAccessibility ChildAccessibility
        {
            get { return m_childAccessibility; }
            set { m_childAccessibility = value; }
        }
    }
}
