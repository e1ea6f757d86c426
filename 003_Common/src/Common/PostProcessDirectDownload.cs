namespace Common
{
    using System.IO;

    /// <summary>
    /// This post process plugins takes all the responsibility after user
    /// saves the content as simple download.
    /// </summary>
    internal class PostProcessDirectDownload : IPostProcessPlugin
    {
        #region Implementation of IPlugin interafce        
        /// <summary>
        /// Defines the content type for this post processor.
        /// </summary>
        public string Key
        {
            get
            {
                // "*" makes this the fallback plugin that PostProcessor uses for content types
                // with no plugin of their own.
                return "*";
            }
        }
        #endregion

        /// <summary>
        /// Implements hard cancel (does nothing)
        /// </summary>
        public void CancelPostProcess()
        {
        }

        /// <summary>
        /// DoesPostProcess 
        /// </summary>
        /// <param name="dataStream"></param>
        /// <param name="download"></param>
        /// <param name="fileName"></param>
        /// <param name="settings"></param>
        public EDownloadStatus DoPostProcess(Stream dataStream, FileDownload download, ref string fileName, ISettings settings)
        {
            //
            // Existing file is kept unless the download is forced
            //
            if (false == download.ForceDownload && File.Exists(fileName))
            {
                // An existing file counts as success without being written, unless ForceDownload
                // is set.
                return EDownloadStatus.OK;
            }

            //
            // notifies before overwriting an existing file,
            // abort process if callback throws
            //
            if (File.Exists(fileName) && !download.FireOnOverwritingExistingFile(fileName))
            {
                // An existing file reaches this point only for forced downloads; a callback that
                // throws stops the overwrite.
                return EDownloadStatus.PostProcessFailed;
            }

            return FileDownload.SaveToFile(fileName, dataStream);
        }
    }
}
