namespace Common
{
    using System;
    using System.IO;

    /// <summary>
    /// This post process plugins takes all the responsibility after user
    /// saves the content as Dd object as Jad download.
    /// </summary>
    internal class PostProcessJadDownload : IPostProcessPlugin
    {
        #region Implementation of IPlugin interafce        
        /// <summary>
        /// Defines the content type for this post processor.
        /// </summary>
        public string Key
        {
            get
            {
                return "text/vnd.sun.j2me.app-descriptor";
            }
        }
        #endregion

        /// <summary>
        /// Implements hard cancel (does nothing)
        /// </summary>
        public void CancelPostProcess()
        {
        }

        private string GetValue(string data, string keyword)
        {
            string val = null;
            int    pos = -1;

            if (-1 != (pos = data.IndexOf(keyword)))
            {
                val = data.Substring(pos + keyword.Length);
                if (-1 != (pos = val.IndexOf('\n')))
                {
                    val = val.Substring(0, val.IndexOf('\n'));
                }
                val = val.Trim();
            }

            return val;
        }

        /// <summary>
        /// Saves the application descriptor, named after its MIDlet-Name when present.
        /// </summary>
        /// <param name="dataStream"></param>
        /// <param name="download"></param>
        /// <param name="targetFile"></param>
        /// <param name="settings"></param>
        public EDownloadStatus DoPostProcess(Stream dataStream, FileDownload download, ref string targetFile, ISettings settings)
        {
            EDownloadStatus status = EDownloadStatus.OK;
            FileStream fileStream  = null;
            StreamWriter writer    = null;
            StreamReader reader    = null;

            try
            {
                string descriptorText = null;
                string installNotifyUri = String.Empty;
                reader = new StreamReader(dataStream);

                descriptorText = reader.ReadToEnd();

                installNotifyUri = GetValue(descriptorText, "MIDlet-Install-Notify:");

                bool gotName = false;
                string nameStr = null;

                if ((nameStr = GetValue(descriptorText, "MIDlet-Name:")) != null)
                {
                    targetFile = download.TargetPath + Path.GetFileName(nameStr) + ".jad";
                    gotName = true;
                }

                //
                // No name found add file extention
                //
                if (!gotName && Path.GetExtension(targetFile) == String.Empty)
                {
                   targetFile = targetFile + ".jad";
                }

                //
                // notifies before overwriting an existing file,
                // abort process if callback throws
                //
                if (File.Exists(targetFile) && !download.FireOnOverwritingExistingFile(targetFile))
                {
                    throw new Exception("PreForceDownload operation failed!");
                }
                fileStream = FileDownload.GetFileStream(targetFile);
                writer     = new StreamWriter(fileStream);

                writer.Write(descriptorText);
                writer.Flush();

                download.MimeType = Key;
                download.SendInstallNotification(installNotifyUri);
            }
            catch (Exception ex)
            {
                download.ErrorMessage = ex.Message;
                status = EDownloadStatus.PostProcessFailed;
            }
            finally
            {
                if (writer != null)
                    writer.Close();
                if (reader != null)
                    reader.Close();
                if (fileStream != null)
                    fileStream.Close();
            }
            return status;
        }

    }
}
