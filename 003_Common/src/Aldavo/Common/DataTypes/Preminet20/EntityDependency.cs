using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// An entity that another one depends on or upgrades.
    /// </summary>
    [Serializable]
    public class EntityDependency
    {
        private EDependency m_type;
        private string m_name = String.Empty;
        private string m_contentId = String.Empty;
        private string m_contentVersion = String.Empty;
        private Entity m_entity;
        private ExtendedDownload m_downloadDetails;

        /// <summary>
        /// Dependency or upgrade.
        /// </summary>
        public EDependency Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        /// <summary>
        /// Name of the dependency.
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// Content id.
        /// </summary>
        public string ContentId
        {
            get { return m_contentId; }
            set { m_contentId = value; }
        }

        /// <summary>
        /// Content version.
        /// </summary>
        public string ContentVersion
        {
            get { return m_contentVersion; }
            set { m_contentVersion = value; }
        }

        /// <summary>
        /// The entity.
        /// </summary>
        public Entity Entity
        {
            get { return m_entity; }
            set { m_entity = value; }
        }

        /// <summary>
        /// Its download.
        /// </summary>
        public ExtendedDownload DownloadDetails
        {
            get { return m_downloadDetails; }
            set { m_downloadDetails = value; }
        }
    }
}
