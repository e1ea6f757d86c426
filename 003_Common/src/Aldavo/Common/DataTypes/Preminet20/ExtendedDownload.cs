using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Enhancement of a download element. Used to notify the device about succesful installs.
    /// </summary>
    [Serializable]
    public class ExtendedDownload : Download
    {
        #region Private members
        /// <summary>
        /// Null until set. Neither constructor fills it.
        /// </summary>
        private Rights m_rightsDetails = null;
        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public ExtendedDownload()
        { }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="download">object to copy from</param>
        public ExtendedDownload(Download download)
            : base(download)
        {
            Target = download.Target;
            ChunkSize = download.ChunkSize;
            Launchable = download.Launchable;
            InstallNotificationUri = download.InstallNotificationUri;
            Size = download.Size;
        }
        #endregion

        #region  Public members

        /// <summary>
        /// holds additional information about one right object, e.g. renewalMethod for mobile client downloads.
        /// </summary>
        public Rights RightsDetails
        {
            get { return m_rightsDetails; }
            set { m_rightsDetails = value; }
        }
        #endregion
    }
}
