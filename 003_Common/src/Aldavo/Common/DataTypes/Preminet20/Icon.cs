using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    [Serializable()]
    public class Icon
    {
        private string m_id = string.Empty;
        /// <summary>
        /// identifier of the icon
        /// </summary>
        public string Id
        {
            get { return m_id; }
            set { m_id = value; }
        }
        private string m_dataBlock = string.Empty;

        /// <summary>
        /// Image data if Uri element is missing
        /// </summary>
        public string DataBlock
        {
            get { return m_dataBlock; }
            set { m_dataBlock = value; }
        }
        private string m_uri = string.Empty;

        /// <summary>
        /// Absolute uri of the image
        /// </summary>
        public string Uri
        {
            get { return m_uri; }
            set { m_uri = value; }
        }

        private string m_mime = string.Empty;

        /// <summary>
        /// Mimetype of the image
        /// </summary>
        public string Mime
        {
            get { return m_mime; }
            set { m_mime = value; }
        }

        private string m_inlineIcon = string.Empty;

        /// <summary>
        /// Inline presented icon
        /// </summary>
        public string InlineIcon
        {
            get { return m_inlineIcon; }
            set { m_inlineIcon = value; }
        }

        /// <summary>
        /// Returns if an icon is inline presented
        /// </summary>
        public bool IsInline
        {
            get { return !string.IsNullOrEmpty(m_inlineIcon); }
        }


    }
}
