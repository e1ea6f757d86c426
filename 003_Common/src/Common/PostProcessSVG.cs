namespace Common
{
    using System;
    using System.Drawing;
    using System.Threading;
    using System.ComponentModel;
    using System.IO;

    using SVGRasterizer;
    
    /// <summary>
    /// Helper class for transforming .svg images into .png format and saving the results to
    /// designated file.
    /// </summary>
    internal class PostProcessSVG : IPostProcessPlugin
    {
        #region Class member variables
        private Bitmap                  m_bitmap            = null;
        private ManualResetEvent        m_resetEvent        = new ManualResetEvent(false);
        private SVGRasterizer.Rasterizer         m_svgRasterizer     = null;
        private bool                    m_cancelled         = false;
        private bool                    m_completed         = false;
        private object                  m_synchronization   = new object();
        #endregion

        #region Implementation of IPlugin interafce        
        /// <summary>
        /// Defines the content type for this post processor.
        /// </summary>
        public string Key
        {
            get
            {
                return "image/svg+xml";
            }
        }
        #endregion

        /// <summary>
        /// Does post processing conversion from .svg to .png if needed.
        /// </summary>
        /// <param name="dataStream">stream of data downloaded</param>
        /// <param name="download">download object that triggered the procedure</param>
        /// <param name="fileName">name of the file which should hold the end result</param>
        /// <param name="settings">interface for program settings</param>
        public EDownloadStatus DoPostProcess(Stream dataStream,
                                             FileDownload download,
                                             ref string fileName,
                                             ISettings settings)
        {
            EDownloadStatus dlStatus = EDownloadStatus.OK;

            if (!download.AllowConversion)
            {
                if (false == download.ForceDownload && File.Exists(fileName))
                {
                    return EDownloadStatus.OK;
                }
 
                if (File.Exists(fileName) && !download.FireOnOverwritingExistingFile(fileName))
                {
                    return EDownloadStatus.PostProcessFailed;
                }
 
                dlStatus = FileDownload.SaveToFile(fileName, dataStream);
 
                return dlStatus;
            }

            //
            // We should never get this far, but to override outside controls we
            // want to proceed only if the file does not exist
            //
            if (File.Exists(fileName))
            {
                return EDownloadStatus.OK;
            }

            dlStatus = ProcessConversion(dataStream, download, ref fileName, settings);

            return dlStatus;
        }

        /// <summary>
        /// Finally does the code for .svg to .png conversion.
        /// </summary>
        /// <param name="dataStream">stream of data downloaded</param>
        /// <param name="download">download object that triggered the procedure</param>
        /// <param name="fileName">name of the file which should hold the end result</param>
        /// <param name="settings">interface for program settings</param>
        private EDownloadStatus ProcessConversion(Stream dataStream,
                                                  FileDownload download,
                                                  ref string fileName,
                                                  ISettings settings)
        {
            EDownloadStatus status = EDownloadStatus.OK;
            FileStream fileStream  = null;

            try
            {
                int x = 79;
                int y = 79;

                if (settings.MaxIconSize != null && !settings.MaxIconSize.Equals(string.Empty))
                {
                    string[] sizes = settings.MaxIconSize.ToLower().Split('x');
                    x = int.Parse(sizes[0]);
                    y = int.Parse(sizes[1]);
                }

                m_cancelled = false;
                m_completed = false;
                m_bitmap = null;
                m_resetEvent.Reset();
                m_svgRasterizer = new Rasterizer();
                m_svgRasterizer.AddWorkerCompletedListener(new RunWorkerCompletedEventHandler(OnConversionCompleted));
                m_svgRasterizer.ConvertSvgToBitmap(dataStream, x, y);

                m_resetEvent.WaitOne();

                string targetFile = string.Empty;

                // Just to be safe, even though checks are done elsewhere
                targetFile = fileName;

                if (m_bitmap != null)
                {
                    fileStream = FileDownload.GetFileStream(targetFile);

                    m_bitmap.Save(fileStream, System.Drawing.Imaging.ImageFormat.Png);
                    fileStream.Flush();
                    fileName = targetFile;
                }
                else
                {
                    status = EDownloadStatus.PostProcessFailed;
                }
                download.MimeType = "image/x-png";
            }
            catch (Exception ex)
            {
                download.ErrorMessage = ex.Message;
                status = EDownloadStatus.PostProcessFailed;
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Close();
            }

            return status;
        }

        /// <summary>
        /// Svg to Png converter's completion listener
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnConversionCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                lock (m_synchronization)
                {
                    if (e.Error == null && !e.Cancelled && !m_cancelled && !m_completed)
                    {
                        if (e.Result != null)
                        {
                            m_bitmap = e.Result as Bitmap;
                        }
                    }
                    m_completed = true;
                }
            }
            catch (Exception)
            {
                //
                // intentionally eaten, a missing m_bitmap is
                // reported as a conversion failure by the caller
                //
            }
            finally
            {
                m_completed = true;
                m_resetEvent.Set();
            }
        }

        /// <summary>
        /// Cancels a running conversion
        /// </summary>
        public void CancelPostProcess()
        {
            try
            {
                if (!m_completed)
                {
                    m_cancelled = true;
                    if (m_svgRasterizer != null)
                    {
                        m_svgRasterizer.CancelOperation();
                    }
                }
            }
            catch (Exception)
            { }
        }
    }
}
