namespace Common
{
    using System;
    using System.Threading;
    using System.IO;

    /// <summary>
    /// Post processor for dynamic oma v1.0 downloads. When post proccessor gets here, it has a http stream
    /// with third content type that is vnd.oma.dd+xml. It then start a new download from the 
    /// uri contained in the stream.
    /// </summary>
    internal class PostProcessVndOmaDd : IPostProcessPlugin
    {
        #region Class member variables
        private byte[]                  m_downloadResult    = null;
        private ManualResetEvent        m_resetEvent        = new ManualResetEvent(false);
        private DownloadManager         m_downloadManager   = null;
        #endregion

        #region Implementation of IPlugin interafce        
        /// <summary>
        /// Defines the content type for this post processor.
        /// </summary>
        public string Key
        {
            get
            {
                return "application/vnd.oma.dd+xml";
            }
        }
        #endregion

        /// <summary>
        /// Cancels execution by closing the actual download
        /// </summary>
        public void CancelPostProcess()
        {
            if (m_downloadManager != null)
            {
                m_downloadManager.CancelOperation();
            }
        }

        /// <summary>
        ///  This method parses the xml, which is passed as a stream.
        /// </summary>
        /// <param name="dataStream"></param>
        /// <param name="download"></param>
        /// <param name="targetFile"></param>
        /// <param name="settings"></param>
        public EDownloadStatus DoPostProcess(Stream dataStream,
                                             FileDownload download,
                                             ref string targetFile,
                                             ISettings settings)
        {
            DownloadCarrier carrier= new DownloadCarrier(download, null, null);
            try
            {
                DownloadDescriptorParser.ParsedDescriptor descriptor = DownloadDescriptorParser.Parse(dataStream);

                //
                // If we're resolving file names and the download
                // descriptor has a specified name change targetFile
                //
                string descriptorName = Path.GetFileName(descriptor.m_name);
                if (!download.DontResolveFileName && !string.IsNullOrEmpty(descriptorName))
                {
                    targetFile = download.TargetPath + descriptorName;
                }

                if(Path.GetExtension(targetFile) == String.Empty)
                {
                    targetFile = targetFile + descriptor.m_extension;
                }

                download.MimeType = descriptor.m_type;

                //
                // Prepare the data for our little secondary download:
                //  Setup local(!) things used for downloading and a few 
                //  seething things
                //
                m_resetEvent = new ManualResetEvent(false);
                m_downloadManager = new DownloadManager();
                m_downloadManager.Proxy = download.Proxy;
                download.AttachProgressHandler(m_downloadManager);
                m_downloadManager.AddEventHadler(new DownloadCompletedHandler(OnDownloadDataCompleted));

                //
                // Start the running, hold the witch!
                //
                m_downloadManager.RunDownload(new Uri(descriptor.m_objectUri), carrier);

                //
                // .. wait for the results
                //
                m_resetEvent.WaitOne();

                //
                // Tired of trying to reuse well proven code so we'll do it
                // brute force this time: we do twice as much work as we
                // have to, as we process the mime type the second downloaded
                // object twice.
                //
                download.OnDownloadManagerCompletedEvent(m_downloadManager, 
                                                         m_downloadResult,
                                                         carrier);
                m_downloadManager.CloseDownload();

                download.SendInstallNotification(descriptor.m_installNotifyUri);
            }
            catch (Exception ex)
            {
                carrier.Status = EDownloadStatus.PostProcessFailed;
                download.ErrorMessage = ex.Message;
            }

            return carrier.Status;
        }

        /// <summary>
        /// Http post download transfer completion.
        /// </summary>
        /// <param name="sender">Should be DownloadManager</param>
        /// <param name="result">Byte array with the posted data</param>
        /// <param name="userData">Our carrier context</param>
        private void OnDownloadDataCompleted(object sender, byte[] result, object userData)
        {
            try
            {
                DownloadManager downloadManager = sender as DownloadManager;
                DownloadCarrier dataCarrier     = userData as DownloadCarrier;

                if (downloadManager != null && dataCarrier != null)
                {
                    dataCarrier.Status = downloadManager.DownloadStatus;
                }

                m_downloadResult = result;
            }
            catch (Exception)
            {}
            finally
            {
                if (m_resetEvent != null)
                {
                    m_resetEvent.Set();
                }
            }
        }
    }
}
