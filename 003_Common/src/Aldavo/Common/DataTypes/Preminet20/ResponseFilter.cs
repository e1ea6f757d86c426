using System;
using System.Collections.Generic;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// How much of the catalog a response should hold.
    /// </summary>
    [Serializable]
    public class ResponseFilter
    {
        private int m_pageSize;
        private int m_pageStart;
        private int m_structureDepth;
        private int m_metadataDepth;
        private int m_metadataPerLevel;
        private Dictionary<string, IncludeElement> m_includeElement = new Dictionary<string, IncludeElement>();
        private Dictionary<string, ExcludeElement> m_excludeElement = new Dictionary<string, ExcludeElement>();

        /// <summary>
        /// Size of a page.
        /// </summary>
        public int PageSize
        {
            get { return m_pageSize; }
            set { m_pageSize = value; }
        }

        /// <summary>
        /// First page.
        /// </summary>
        public int PageStart
        {
            get { return m_pageStart; }
            set { m_pageStart = value; }
        }

        /// <summary>
        /// Depth of the structure.
        /// </summary>
        public int StructureDepth
        {
            get { return m_structureDepth; }
            set { m_structureDepth = value; }
        }

        /// <summary>
        /// Depth of the metadata.
        /// </summary>
        public int MetadataDepth
        {
            get { return m_metadataDepth; }
            set { m_metadataDepth = value; }
        }

        /// <summary>
        /// Metadata per level.
        /// </summary>
        public int MetadataPerLevel
        {
            get { return m_metadataPerLevel; }
            set { m_metadataPerLevel = value; }
        }

        /// <summary>
        /// Elements to include.
        /// </summary>
        public Dictionary<string, IncludeElement> IncludeElement
        {
            get { return m_includeElement; }
            set { m_includeElement = value; }
        }

        /// <summary>
        /// Elements to exclude.
        /// </summary>
        public Dictionary<string, ExcludeElement> ExcludeElement
        {
            get { return m_excludeElement; }
            set { m_excludeElement = value; }
        }
    }
}
