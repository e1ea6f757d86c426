/*
 * Keeps a downloaded file's name, MIME type and lock MIME type. The constructor sets them once and
 * only get accessors exist, so an instance cannot change after creation. No argument is checked,
 * and null is stored as given.
 */
using System;

namespace Aldavo.Common.DataTypes.PurchaseSync
{
    public class DownloadedPurchase
    {
        public DownloadedPurchase(string fileName, string mimeType, string lockMimeType)
        {
            m_Filename = fileName;
            m_MimeType = mimeType;
            m_lockMimeType = lockMimeType;
        }

        private String m_Filename;
        private String m_MimeType;
        private String m_lockMimeType;

        public String Filename
        {
            get 
            {
                return m_Filename;
            }
        }

        public String MimeType
        {
            get
            {
                return m_MimeType;
            }
        }

        public String LockMimeType
        {
            get
            {
                return m_lockMimeType;
            }
        }
    }
}
