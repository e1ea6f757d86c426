/*
 * Serializable holder for an icon's data text and its MIME type. Both start as empty strings, and
 * the setters store any value, including null.
 */
using System;

namespace Aldavo.Common.DataTypes.PurchaseSync
{
    [Serializable()]
    public class IconElement
    {
        public string Icondata
        {
            get { return m_IconData; }
            set { m_IconData = value; }
        }


        /// <summary>
        /// Optional
        /// </summary>
        public string MimeType
        {
            get { return m_MimeType; }
            set { m_MimeType = value; }
        }

        private string m_IconData = string.Empty;
        private string m_MimeType = string.Empty;
    }
}
