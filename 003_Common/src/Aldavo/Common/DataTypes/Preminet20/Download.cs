using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Represenatation of a Uri with additional parameters.
    /// A Download is always starts with the tag tag "Download".
    /// </summary>
    [Serializable]
    public class Download : Uri
    {
        #region Private members

        private EDownloadTarget m_target;
        private int m_chunkSize;
        private bool m_launchable;
        private string m_installNotificationUri = string.Empty;
        /// <summary>
        /// Counted in bytes, so int caps it at 2,147,483,647. It defaults to 0.
        /// </summary>
        private int m_size = 0;
        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Download()
        { }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="uri">Object to copy from</param>
        public Download(Uri uri)
        {
            // A null uri throws NullReferenceException inside SetUri.
            SetUri(uri);
        }
        #endregion

        #region Implementation

        /// <summary>
        /// Copies a Uri to this object.
        /// </summary>
        /// <param name="uri">Uri to copy from</param>
        public void SetUri(Uri uri)
        {
            // Copies only the nine base members. Target, ChunkSize, Launchable,
            // InstallNotificationUri and Size keep their current values.
            UriAddress = uri.UriAddress;
            AutoDownload = uri.AutoDownload;
            DelayDelta = uri.DelayDelta;
            DeliveryMethod = uri.DeliveryMethod;
            ValidityDelta = uri.ValidityDelta;
            Mime = uri.Mime;
            Message = uri.Message;
            FingerPrint = uri.FingerPrint;
            Descriptor = uri.Descriptor;
        }
        #endregion

        #region Public members

        /// <summary>
        /// Specifies the chunksize of the download.
        /// </summary>
        public int ChunkSize
        {
            get { return m_chunkSize; }
            set { m_chunkSize = value; }
        }

        /// <summary>
        /// Specifies the target folder on the hosting device for this download
        /// </summary>
        public EDownloadTarget Target
        {
            get { return m_target; }
            set { m_target = value; }
        }

        /// <summary>
        /// defines whether a downloaded file is launchable
        /// </summary>
        public bool Launchable
        {
            get 
            { 
                return m_launchable; 
            }
            set 
            { 
                m_launchable = value; 
            }
        }

        /// <summary>
        /// specifies an uri to be informed that an installation was finished
        /// </summary>
        public string InstallNotificationUri
        {
            get { return m_installNotificationUri; }
            set { m_installNotificationUri = value; }
        }

        /// <summary>
        /// Size of the file in Byte
        /// </summary>
        public int Size
        {
            get { return m_size; }
            set {m_size = value;}
        }
        #endregion
    }
}
