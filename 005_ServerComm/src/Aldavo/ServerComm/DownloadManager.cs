using System;
using System.Collections.Generic;
using System.IO;
using Aldavo.Common;
using Aldavo.Common.Queueing;
using Aldavo.ServerComm.HTTPManager;
using Aldavo.Common.DataTypes;
using Common;


namespace Aldavo.ServerComm
{
    public class DownloadManager
    {
        private ISettings m_settings;
        private IEngine m_engine;
        private IHTTPManager2 m_httpMgr;
        private Dictionary<string, FileDownload> m_downloadsInProgress = new Dictionary<string, FileDownload>();

        #region Public Properties

        public IHTTPManager2 HttpManager
        {
            get { return m_httpMgr; }
            set { m_httpMgr = value; }
        }

        /// <summary>
        /// The downloads that are running.
        /// </summary>
        public List<FileDownload> DownloadsInProgress
        {
            get
            {
                lock (m_downloadsInProgress)
                {
                    return new List<FileDownload>(m_downloadsInProgress.Values);
                }
            }
        }

        #endregion

        public DownloadManager(IEngine engine,
            ISettings settings)
        {
            m_engine = engine;
            m_settings = settings;
        }

        /// <summary>
        /// Downloads a file from http server
        /// </summary>
        /// <param name="download">Object where information about this download is kept</param>
        /// <param name="device">Client device</param>
        /// <returns></returns>
        public AldavoError Download(FileDownload download, IDevice device)
        {
            AldavoError status = AldavoError.NO_ERROR;

            lock (m_downloadsInProgress)
            {
                // Check does this file already exist in download dictionary as
                // a master (= not slave) download
                if (!m_downloadsInProgress.ContainsKey(download.Identifier))
                {
                    download.AddProgressCompletedListener(OnDownloadCompletedEvent);

                    m_downloadsInProgress.Add(download.Identifier, download);
                }
                else if (!download.Join(m_downloadsInProgress[download.Identifier]))
                {
                    download.AddProgressCompletedListener(OnDownloadCompletedEvent);
                }
            }

            status = m_httpMgr.ProcessDownload(download);

            return status;
        }

        /// <summary>
        /// This method is  called when download is completed.
        /// This is master download.
        /// </summary>
        /// <param name="sender">Who throw this event</param>
        /// <param name="status">Status of completion</param>
        /// <param name="fileName">File name of downloaded file (full path)</param>
        private void OnDownloadCompletedEvent(object sender, uint status, string fileName)
        {
            FileDownload download = sender as FileDownload;

            //if I'm a  slave download, then I do nothing
            if (download.IsSlave)
                return;

            lock (m_downloadsInProgress)
            {
                m_downloadsInProgress.Remove(download.Identifier);
                download.CloseDownload();
            }
        }

        public void ShutDown()
        {
            foreach (FileDownload item in DownloadsInProgress)
            {
                if (item != null)
                    item.CancelOperation();
            }
        }
    }
}
