/*
 * Holds one serializable favorite: catalog name, URI, description, folder and namespace
 * identifiers, and a user title. The icon is kept both as a Base64 string and as a decoded bitmap.
 * Only the string is serialized; the bitmap and the Tag object are not, so after deserialization
 * the icon is rebuilt from the string the first time Icon is read. SetIconData stores a new string
 * and decodes it at once, while SetIcon replaces only the bitmap.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Drawing;
using Aldavo.Common.DataTypes;

namespace Engine.EngineServices.Favorites
{
	[Serializable]
	public class Favorite : IFavorite 
	{
        #region IFavorite

        /// <summary>
        /// Text fields start as String.Empty, so their getters return empty text rather than null
        /// until set.
        /// </summary>
        private string m_catalogName = String.Empty;
        private string m_description = String.Empty;
        private string m_catalogID = String.Empty;
        private string m_catalogURI = String.Empty;
        private string m_userTitle = String.Empty;
        private string m_iconData = String.Empty;
        private string m_nameSpace = String.Empty;

        [NonSerialized]
        private Bitmap m_icon = null;

        [NonSerialized]
        private Object m_tag;

        public string CatalogURI
        {
            get { return m_catalogURI; }
            set { m_catalogURI = value;}
        }

        public string CatalogName
        {
            get { return m_catalogName; }
            set { m_catalogName = value; }
        }

        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }

        // Service folder identifider
        public string FolderID
        {
            get { return m_catalogID; }
            set { m_catalogID = value; }
        }

        // Service namespace identifier
        public string CatalogNamespace
        {
            // Shares m_nameSpace with NameSpace, so setting either property changes both.
            get { return m_nameSpace; }
            set { m_nameSpace = value; }
        }

        #region IFavorite Members

        public string UserTitle
        {
            get
            {
                return m_userTitle;
            }
            set
            {
                m_userTitle = value;
            }
        }

        public Object Tag
        {
            get
            {
                return m_tag;
            }
            set
            {
                m_tag = value;
            }
        }

        public string NameSpace
        {
            get
            {
                return m_nameSpace;
            }
            set
            {
                m_nameSpace = value;
            }
        }

        private Bitmap CreateBitmapFromIconData()
        {
            // Null or empty data leaves any existing bitmap in place and returns it, which may be
            // null. Text that is not valid Base64 makes Convert.FromBase64String throw a
            // FormatException.
            if (m_iconData != null && !m_iconData.Equals(string.Empty))
            {
                byte[] rawData = Convert.FromBase64String(m_iconData);
                MemoryStream stream = new MemoryStream(rawData);
                m_icon = (Bitmap)System.Drawing.Image.FromStream(stream);
            }
            return m_icon;
        }

        public Bitmap Icon
        {
            get
            {
                // Returns null when no bitmap is cached and m_iconData is null or empty.
                if (m_icon == null)
                {
                    CreateBitmapFromIconData();
                }
                return m_icon;
            }
        }

        public void SetIconData(string iconData)
        {
            m_iconData = iconData;
            CreateBitmapFromIconData();
        }

        public void SetIcon(Bitmap icon)
        {
            // m_iconData is not changed, so a serialized copy rebuilds its icon from the earlier
            // data rather than from this bitmap.
            m_icon = icon;
        }

        #endregion

        #endregion
	}
}
