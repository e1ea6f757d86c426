/*
 * Bundles a FileDownload, an identifier and an optional wait event so they can travel through a
 * DownloadManager run as its user data and come back to the completion handlers.
 */
namespace Common
{
    using System.Threading;

    /// <summary>
    /// Helps Download Manager to pass along information needed
    /// </summary>
    public class DownloadCarrier
    {
        private string m_id;
        private FileDownload m_download;
        private ManualResetEvent m_resetEvent;
        private EDownloadStatus m_status;

        /// <summary>
        /// When Id is null, FileDownload.OnDownloadManagerCompletedEvent does not fire its
        /// completed event.
        /// </summary>
        public string Id
        {
            get
            {
                return m_id;
            }
        }
        public FileDownload Download
        {
            get
            {
                return m_download;
            }
        }

        public ManualResetEvent ResetEvent
        {
            get
            {
                return m_resetEvent;
            }
        }

        /// <summary>
        /// PostProcessVndOmaDd sets this from the manager's status when the download completes,
        /// then returns it as its own result.
        /// </summary>
        public EDownloadStatus Status
        {
            get
            {
                return m_status;
            }
            set
            {
                m_status = value;
            }
        }

        public DownloadCarrier(FileDownload download, string id, ManualResetEvent resetEvent)
        {
            m_download = download;
            m_id = id;
            m_resetEvent = resetEvent;
        }
    }

}
