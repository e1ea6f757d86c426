using System;
using System.IO;
using System.Net;
using System.Threading;

namespace Common
{
    /// <summary>
    /// Fetches one URI over HTTP on a thread of its own, for a FileDownload.
    /// Progress listeners get the percentage as the data arrives (when the length is known);
    /// completion listeners get the data (null unless DownloadStatus is OK) and the user data given to RunDownload.
    /// </summary>
    public class DownloadManager
    {
        private ProgressChangedHandler m_progressChanged;
        private DownloadCompletedHandler m_downloadCompleted;
        private IWebProxy m_proxy;
        private string m_contentType = String.Empty;
        private string m_contentDisposition = String.Empty;
        private string m_contentLength = String.Empty;
        private EDownloadStatus m_status = EDownloadStatus.NotStarted;
        private HttpWebRequest m_request;
        private volatile bool m_cancelled;
        private object m_lock = new object();

        public string ContentType
        {
            get { return m_contentType; }
        }

        public string ContentDisposition
        {
            get { return m_contentDisposition; }
        }

        public string ContentLength
        {
            get { return m_contentLength; }
        }

        public EDownloadStatus DownloadStatus
        {
            get { return m_status; }
        }

        public IWebProxy Proxy
        {
            get { return m_proxy; }
            set { m_proxy = value; }
        }

        public void AddEventHadler(ProgressChangedHandler handler)
        {
            lock (m_lock) { m_progressChanged += handler; }
        }

        public void RemoveEventHadler(ProgressChangedHandler handler)
        {
            lock (m_lock) { m_progressChanged -= handler; }
        }

        public void AddEventHadler(DownloadCompletedHandler handler)
        {
            lock (m_lock) { m_downloadCompleted += handler; }
        }

        /// <summary>
        /// Starts fetching the URI and returns at once.
        /// </summary>
        public void RunDownload(Uri uri, object userData)
        {
            m_status = EDownloadStatus.Started;
            Thread thread = new Thread(delegate() { Download(uri, userData); });
            thread.IsBackground = true;
            thread.Start();
        }

        private void Download(Uri uri, object userData)
        {
            byte[] result = null;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                if (m_proxy != null)
                {
                    request.Proxy = m_proxy;
                }
                m_request = request;
                if (m_cancelled)
                {
                    throw new WebException("Cancelled", WebExceptionStatus.RequestCanceled);
                }

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    m_contentType = response.ContentType;
                    m_contentDisposition = response.Headers["Content-Disposition"];
                    m_contentLength = response.Headers["Content-Length"];

                    MemoryStream data = new MemoryStream();
                    byte[] buffer = new byte[8192];
                    int read, percentage = -1;
                    while (!m_cancelled && 0 < (read = stream.Read(buffer, 0, buffer.Length)))
                    {
                        data.Write(buffer, 0, read);
                        if (response.ContentLength > 0 && percentage != (int)(data.Length * 100 / response.ContentLength))
                        {
                            percentage = (int)(data.Length * 100 / response.ContentLength);
                            FireProgressChanged(percentage, userData);
                        }
                    }
                    if (!m_cancelled)
                    {
                        result = data.ToArray();
                        m_status = EDownloadStatus.OK;
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                m_request = null;
            }

            if (m_status != EDownloadStatus.OK)
            {
                m_status = m_cancelled ? EDownloadStatus.Cancelled : EDownloadStatus.Failed;
            }

            DownloadCompletedHandler completed = m_downloadCompleted;
            if (completed != null)
            {
                completed(this, result, userData);
            }
        }

        private void FireProgressChanged(int percentage, object userData)
        {
            ProgressChangedHandler progressChanged = m_progressChanged;
            if (progressChanged != null)
            {
                progressChanged(this, percentage, userData);
            }
        }

        /// <summary>
        /// Stops a running fetch; it completes with the status Cancelled.
        /// </summary>
        public void CancelOperation()
        {
            m_cancelled = true;
            HttpWebRequest request = m_request;
            if (request != null)
            {
                request.Abort();
            }
        }

        /// <summary>
        /// Ends the use of this fetch: its completion listeners are dropped.
        /// </summary>
        public void CloseDownload()
        {
            lock (m_lock) { m_downloadCompleted = null; }
        }
    }
}
