/*
 * Holds one installation record of four strings, all starting empty; IsValid reports whether any
 * of them is filled.
 */
using System;

namespace Aldavo.Common.DataTypes.PurchaseSync
{
    [Serializable()]
    public class InstallationDetailElement
    {
        public bool IsValid
        {
            get
            {
                // Valid as soon as any one field has text; null and empty count alike. E.g. only
                // ThemeName set gives true, a fresh instance gives false.
                // PurchaseHistory.IsItemInDevice does not consult this, so entries that fail here
                // still count there.
                if (
                      ((m_Filename == null) || m_Filename.Equals(string.Empty)) &&
                      ((m_ApplicationUID == null) || m_ApplicationUID.Equals(string.Empty)) &&
                      ((m_ApplicationVersion == null) || m_ApplicationVersion.Equals(string.Empty)) &&
                      ((m_ThemeName == null) || m_ThemeName.Equals(string.Empty))
                    )
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }


        public string Filename
        {
            get { return m_Filename; }
            set { m_Filename = value; }
        }


        public string ApplicationUID
        {
            get { return m_ApplicationUID; }
            set { m_ApplicationUID = value; }
        }


        public string ApplicationVersion
        {
            get { return m_ApplicationVersion; }
            set { m_ApplicationVersion = value; }
        }


        public string ThemeName
        {
            get { return m_ThemeName; }
            set { m_ThemeName = value; }
        }


        private string m_Filename = string.Empty;
        private string m_ApplicationUID = string.Empty;
        private string m_ApplicationVersion = string.Empty;
        private string m_ThemeName = string.Empty;
    }
}
