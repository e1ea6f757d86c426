using System;
using System.Collections.Generic;

namespace Aldavo.Common.DataTypes.Configuration10
{
    /// <summary>
    /// Custom detail of the configuration protocol: a value, or a group of details and contents.
    /// </summary>
    [Serializable]
    public class Custom10
    {
        private string m_id = String.Empty;
        private string m_value = String.Empty;
        private string m_groupId = String.Empty;
        private string m_label = String.Empty;
        private Dictionary<string, Content> m_contentDict = new Dictionary<string, Content>();
        private Dictionary<string, Custom10> m_detail = new Dictionary<string, Custom10>();
        private XmlFragment m_xmlFragment;

        /// <summary>
        /// Id of the detail.
        /// </summary>
        public string Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// Value of the detail.
        /// </summary>
        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        /// <summary>
        /// Group of the detail.
        /// </summary>
        public string GroupId
        {
            get { return m_groupId; }
            set { m_groupId = value; }
        }

        /// <summary>
        /// Label of the detail.
        /// </summary>
        public string Label
        {
            get { return m_label; }
            set { m_label = value; }
        }

        /// <summary>
        /// Contents of the detail.
        /// </summary>
        public Dictionary<string, Content> ContentDict
        {
            get { return m_contentDict; }
            set { m_contentDict = value; }
        }

        /// <summary>
        /// Sub-details of the detail.
        /// </summary>
        public Dictionary<string, Custom10> Detail
        {
            get { return m_detail; }
            set { m_detail = value; }
        }

        /// <summary>
        /// Free XML of the detail.
        /// </summary>
        public XmlFragment XmlFragment
        {
            get { return m_xmlFragment; }
            set { m_xmlFragment = value; }
        }
    }
}
