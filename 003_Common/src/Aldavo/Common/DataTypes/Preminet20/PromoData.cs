using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Promo data
    /// </summary>
    
    [Serializable]
    public class PromoData : LocalEntity
    {
        private Descriptor m_descriptor;
        /// <summary>
        /// This Uri is the Preminet20.Uri class, which takes precedence over System.Uri inside this
        /// namespace.
        /// </summary>
        private Uri m_download;

        /// <summary>
        /// Descriptor - header and body
        /// </summary>
        public Descriptor Descriptor
        {
            get { return m_descriptor; }
            set { m_descriptor = value; }
        }

        /// <summary>
        /// Download location, if any
        /// </summary>
        /// 
        public Uri Download
        {
            get { return m_download; }
            set { m_download = value; }
        }
    }
}
