namespace Common
{
    using Aldavo.Common.Queueing;
    using System;
    using System.IO;
    using System.Net;
    using System.Web;

    /// <summary>
    /// Description   : The FileDownload class represents single downloadable object.
    /// Used by       : DownloadManager
    /// </summary>
    public class FileDownload : IProgressMonitor, ICancel
    {
        #region Member variables

        //
        // Post processor for converting svg files into png before saving to disk
        // or whatever else the session led us into doing.
        //
        private PostProcessor      m_postProcessor         = null;
        private bool               m_dontResolveFileName   = false;
        private bool               m_extensionRequired     = false;
        private bool               m_silentLoad            = false;
        private Uri                m_uri                   = null;
        private string             m_targetFile            = null;
        private IEngine            m_engine                = null;
        private ISettings          m_settings              = null;
        private string             m_targetPath            = null;
        private object             m_userData              = null;
        private object             m_userData2             = null;
        private object             m_userData3             = null;
        private EDownloadStatus    m_status                = EDownloadStatus.NotStarted;
        private string             m_errorMessage          = string.Empty;
        private PreForceDownloadCallback 
                                           m_onPreForceDownload    = null;
        private bool               m_forceDownload         = false;
        private long               m_downloadSize          = 0;
        private bool               m_allowConversion       = false;
        private bool               m_completed             = false;
        private string             m_name                  = string.Empty;
        private string             m_mimeType              = string.Empty;
        private string             m_contentPurpose        = string.Empty;
        private string             m_size                  = string.Empty;
        private string             m_id                    = string.Empty;
        private bool               m_isSlave               = false;
        private object             synchronization         = new object();

        //
        // m_downloadManager:
        //  This is for objects with known Uri
        //
        private DownloadManager    m_downloadManager       = null;

        //
        // Processor that does conversions on downloaded data when applicable
        //
        private IPostProcessPlugin m_postProcessPlugin     = null;

        //
        // struct that holds download descriptor, available only when downloading Dd content
        //
        private DownloadDescriptorParser.ParsedDescriptor 
                                   m_downloadDescriptor    = new DownloadDescriptorParser.ParsedDescriptor();

        //
        // User designated callback to finish renaming the file
        //
        private UserRenameFileCallback
                                   m_onUserRenameFile      = null;

        #endregion

        #region Accessors

        /// <summary>
        /// Created on first use, because building a PostProcessor scans the plugin assembly.
        /// </summary>
        internal PostProcessor PostProcessor
        {
            get
            {
                if (m_postProcessor == null)
                {
                    m_postProcessor = new PostProcessor();
                }

                return m_postProcessor;
            }
        }
        //
        // Get/set method for OnUserRenameFile
        //
        public UserRenameFileCallback OnUserRenameFile
        {
            get
            {
                return m_onUserRenameFile;
            }
            set
            {
                m_onUserRenameFile = value;
            }
        }

        //
        // Get/set method for allow conversion
        //
        public bool AllowConversion
        {
            get
            {
                return m_allowConversion;
            }
            set
            {
                m_allowConversion = value;
            }
        }

        //
        // Get/set method for download size
        //
        public long DownloadSize
        {
            get
            {
                return m_downloadSize;
            }
            set
            {
                m_downloadSize = value;
            }
        }

        //
        // Get method for completed
        //
        public bool IsCompleted
        {
            get
            {
                return m_completed;
            }
        }

        //
        // Get method for target file name
        //
        public string FileName
        {
            get
            {
                return m_targetFile;
            }
        }

        /// <summary>
        /// Null only when no manager exists; every constructor runs BaseInit, which creates one.
        /// </summary>
        public string ContentType
        {
            get
            {
                if (m_downloadManager != null)
                {
                    return m_downloadManager.ContentType;
                }

                return null;
            }
        }

        //
        // Method called just before overwriting an existing downloaded content file
        //
        public PreForceDownloadCallback OnPreForceDownload
        {
            get
            {
                return m_onPreForceDownload;
            }
            set
            {
                m_onPreForceDownload = value;
            }
        }
        
        //
        // Get/set method for download forcing mode
        //
        public bool ForceDownload
        {
            get
            {
                return m_forceDownload;
            }
            set
            {
                m_forceDownload = value;
            }
        }

        //
        // For regular files we use staff object Uri to generate a filename
        // named downloads are just given a name while unnamed downloads are
        // encoded into file names.
        //                    
        private string UrlEncodedFileName(string uri, string id)
        {

            if (string.IsNullOrEmpty(uri))
            {
                return HttpUtility.UrlEncode(id);
            }

            return HttpUtility.UrlEncode(uri + "_" + id);
        }
        
        //
        // Get/set methodfor DontResolveFileName property
        //                    
        public bool DontResolveFileName
        {
            get
            {
                return m_dontResolveFileName;
            }
            // Setting true replaces the target file with targetPath + id and stops
            // ProcessDownloadedData from taking a name from Content-Disposition. Setting false
            // does not bring back the earlier name.
            set
            {
                m_dontResolveFileName = value;
                if (m_dontResolveFileName)
                {
                    m_targetFile = m_targetPath + m_id;
                }
            }
        }

        //
        // Get/set method for ExtensionRequired property
        //                    
        public bool ExtensionRequired
        {
            get
            {
                return m_extensionRequired;
            }
            set
            {
                m_extensionRequired = value;
            }
        }

        //
        // For fetching m_status.
        //         
        public EDownloadStatus DownloadStatus
        {
            get
            {
                return m_status;
            }
        }

        //
        // Get/set method for setting downloads in silent downloading mode.
        //         
        public bool Silent
        {
            get
            {
                return m_silentLoad;
            }

            set
            {
                m_silentLoad = value;
            }
        }

        //
        // For fetching Uri.
        //         
        public Uri Uri
        {
            get
            {
                return m_uri;
            }
        }

        //
        // Get/set method for setting content size.
        //         
        public string Size 
        {
            get
            {
                return m_size;
            }

            set
            {
                m_size = value;
            }
        }

        //
        // Get/set method for setting content name.
        // Name used for IDownload interface purpouses only, doesn't have anything
        // to do with streamed file name.
        //         
        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        //
        // Get/set method for setting content purpose.
        // Name used for IDownload interface purpouses only, doesn't have anything
        // to do with streamed file name.
        //         
        public string ContentPurpose
        {
            get
            {
                return m_contentPurpose;
            }
            set
            {
                m_contentPurpose = value;
            }
        }

        //
        // Content specific mimetype
        //
        public string MimeType
        {
            get
            {
                return m_mimeType;
            }
            set
            {
                m_mimeType = value;
            }
        }
        //
        // For fetching m_id.
        //         
        public string Identifier
        {
            get
            {
                return m_id;
            }
        }

        //
        // For getting/setting user's data.
        //         
        public object UserData
        {
            get
            {
                return m_userData;
            }

            set
            {
                m_userData = value;
            }
        }

        //
        // For getting/setting user's data.
        //         
        public object UserData2
        {
            get
            {
                return m_userData2;
            }

            set
            {
                m_userData2 = value;
            }
        }

        //
        // For getting/setting user's third data item.
        //         
        public object UserData3
        {
            get
            {
                return m_userData3;
            }

            set
            {
                m_userData3 = value;
            }
        }

        /// <summary>
        /// For IProgressMonitor interface
        /// </summary>
        public string ActionDescription
        {
            get
            {
                return "DownloadsPanel.Downloading";
            }
        }

        /// <summary>
        /// For IProgressMonitor interface
        /// </summary>
        public bool Monitorable
        {
            get
            {
                // True only before completion: FireDownloadCompleted sets a final status, and no
                // code here sets NotStarted or Started again.
                return (m_status == EDownloadStatus.NotStarted ||
                        m_status == EDownloadStatus.Started);
            }
        }

        /// <summary>
        /// For Error Message
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return m_errorMessage;
            }

            set
            {
                m_errorMessage = value;
            }
        }

        public string TargetPath
        {
            get
            {
                return m_targetPath;
            }

        }

        public bool IsSlave
        {
            get
            {
                return m_isSlave;
            }

        }

        /// <summary>
        /// Returns the proxy that StartDownload handed to the manager.
        /// </summary>
        public IWebProxy Proxy
        {
            get
            {
                IWebProxy proxy = null;
                if (m_downloadManager != null)
                {
                    proxy = m_downloadManager.Proxy;
                }

                return proxy;
            }
        }
        #endregion 

        #region Event handling classes
        //
        // Event declaration for the progress listeners
        //
        private ProgressCompletedHandler    DownloadCompletedEvent      = null;
        private DownloadCompletedHandler    DownloadManagerCompletedEvent=null;
        private ProgressChangedHandler      DownloadProgressChanged     = null;
       
        //
        // Registers plugin as a progress change listener.
        // Listeners are served in FIFO mode.
        //
        public void AddProgressChangedListener(ProgressChangedHandler progressHandler)
        {
            // The handler is kept here and also registered on the current manager. The lock keeps
            // the two registrations in step with RemoveProgressChangedListener.
            lock (synchronization)
            {
                DownloadProgressChanged += progressHandler;

                if (m_downloadManager != null)
                {
                    m_downloadManager.AddEventHadler(progressHandler);
                }
            }
        }

        /// <summary>
        /// Attach download progress event handler to downlaod manager
        /// </summary>
        /// <param name="aDownloadManager"></param>
        public void AttachProgressHandler(DownloadManager aDownloadManager)
        {
            // Passes all handlers added so far as one combined delegate, or null if none were
            // added.
            aDownloadManager.AddEventHadler(DownloadProgressChanged);
        }

        //
        // Unregisters plugin as a progress change listener.
        //
        public void RemoveProgressChangedListener(ProgressChangedHandler progressHandler)
        {
            lock (synchronization)
            {
                DownloadProgressChanged -= progressHandler;

                if (m_downloadManager != null)
                {
                    m_downloadManager.RemoveEventHadler(progressHandler);
                }
            }
        }
  
        //
        // Registers plugin as a progress completed listener.
        // Listeners are served in FIFO mode.
        //
        public void AddProgressCompletedListener(ProgressCompletedHandler progressHandler)
        {
            lock (synchronization)
            {
                DownloadCompletedEvent += progressHandler;
            }
        }

        //
        // Unregisters plugin as a progress completed listener.
        //
        public void RemoveProgressCompletedListener(ProgressCompletedHandler progressHandler)
        {
            lock (synchronization)
            {
                DownloadCompletedEvent -= progressHandler;
            }
        }

        #endregion

        //
        // PreForceDownloadCallback declaration
        //
        public delegate void PreForceDownloadCallback(FileDownload dl, string fileName);
        //
        // UserRenameFileCallback declaration
        //
        public delegate bool UserRenameFileCallback(FileDownload dl, ref string fileName);

        //
        // Default constructor
        //         
        public FileDownload(Uri uri, string id, IEngine engine, ISettings settings, string targetPath)
        {
            Initialize(uri, id, engine, settings, targetPath);
        }

        //
        // Common init for download
        //
        private void BaseInit(IEngine engine, ISettings settings, string targetPath)
        {
            m_engine                   = engine;
            m_settings                 = settings;
            m_targetPath               = targetPath;
            // Only stored here; StartDownload registers it with the manager on each run.
            DownloadManagerCompletedEvent   += new DownloadCompletedHandler(OnDownloadManagerCompletedEvent);
            m_downloadManager = new DownloadManager();
        }

        //
        // URI based init for download.
        //  the file name defaults to a UrlEncoded file name, 
        //  if something else can be detected it will becom the new file name.
        //
        public void Initialize(Uri uri, string id, IEngine engine, ISettings settings, string targetPath)
        {
            // BaseInit must run first, because the target file below is built from m_targetPath,
            // which BaseInit sets.
            BaseInit(engine, settings, targetPath);
            
            m_uri                      = uri;
            // Uses the id argument, not m_id, which is only assigned afterwards.
            m_targetFile               = m_targetPath + FileNameFromUri(m_uri, id);
            
            //
            // Generate object id based on uri and given id
            //
            if (string.IsNullOrEmpty(id))
            {
                m_id = UrlEncodedFileName(m_uri.ToString(), id);
            }
            else
            {
                m_id = id;
            }
        }

        //
        // Stream based init for download.
        //  the file name is never based on the stream, a random
        //  filename will be created for the file, this is because
        //  all streams are tdd data containing uri description to
        //  some remote, unique content, no matter what we have for
        //  this stream abstraction, per ce, streams have no file name.
        //
        public void Initialize(Stream downloadDescriptor, string id, IEngine engine, ISettings settings, string targetPath)
        {
            BaseInit(engine, settings, targetPath);
            string fileName = string.Empty;
            // The constructors set Name before calling this, so a given name becomes the file
            // name; otherwise a random one is used.
            if (string.IsNullOrEmpty(Name))
            {
                fileName = Path.GetRandomFileName();
            }
            else
            {
                fileName =  Name;
            }

            m_targetFile = m_targetPath + fileName;
            m_id = id;
            // The descriptor must be parsed before m_uri is set, since the uri comes from its
            // objectURI. An empty objectURI makes the Uri constructor throw.
            m_downloadDescriptor       = DownloadDescriptorParser.Parse(downloadDescriptor);
            m_uri                      = new Uri(m_downloadDescriptor.m_objectUri);
        }

        //
        //
        // Default constructor
        //         
        public FileDownload(string uri, string id, IEngine engine, ISettings settings, string targetPath)
            : this(new Uri(uri), id, engine, settings, targetPath)
            {
            }
        
        //
        // Default constructor
        //         
        public FileDownload(string uri, string id, IEngine engine, ISettings settings, string targetPath, string name)
        {
            // Name is set before Initialize so FileNameFromUri can fall back to it when the uri
            // gives no name.
            Name = name;
            Initialize(new Uri(uri), id, engine, settings, targetPath);
        }

        //
        // Stream constructor
        //         
        public FileDownload(Stream dowloadDescriptor, string id, IEngine engine, ISettings settings, string targetPath, string name)
        {
            Name = name;
            Initialize(dowloadDescriptor, id, engine, settings, targetPath);
        }

        //
        //
        // For blind downloads file extension is not specified in the URI
        // so we take the provided id as the new file name, or pick up a name 
        // from the URI.
        //
        private string FileNameFromUri(Uri uri, string id)
        {
            string name = string.Empty;

            if (string.IsNullOrEmpty(uri.Query))
            {
                name = Path.GetFileName(uri.AbsolutePath);
            }
            else if (!string.IsNullOrEmpty(id))
            {
                name = id;
            }
            else
            {
                name = Path.GetFileName(uri.AbsolutePath);

                if (Path.GetExtension(name).Equals(string.Empty))
                    name = Path.GetRandomFileName();
            }

            // No random names when downloading stream based content.
            if (string.IsNullOrEmpty(name))
            {
                name = Name;
            }

            if (string.IsNullOrEmpty(name))
            {
                name = Path.GetRandomFileName();
            }

            return name;
        }

        /// <summary>
        /// Makes this download a slave of downloadToJoinWith, which must have the same Identifier
        /// and Uri. On a mismatch nothing changes and the current slave flag is returned.
        /// </summary>
        public bool Join(FileDownload downloadToJoinWith)
        {
            //
            // For joining two download objects they must share both URI and ID
            //
            if (!Identifier.Equals(downloadToJoinWith.Identifier) || !Uri.Equals(downloadToJoinWith.Uri))
            {
                string debug = string.Format("ArgumentException : Cannot join downloads [MASTER_ID = {0}, MASTER_URI = {1}; SLAVE_ID = {2}, SLAVE_URI = {3}]",
                                              downloadToJoinWith.Identifier,
                                              downloadToJoinWith.Uri,
                                              m_id,
                                              m_uri);
                return m_isSlave;
            }

            //
            // declare pasive state on this download
            //
            m_isSlave = true;

            //
            // if the download is done pass the results up the chain
            //
            if (downloadToJoinWith.IsCompleted)
            {
                // The other download has already finished, so its status and file name are
                // reported at once instead of waiting.
                FireDownloadCompleted(this, downloadToJoinWith.DownloadStatus, downloadToJoinWith.FileName);
            }
            else
            {
                //
                // Set a completed callback to catch the progress when done
                //
                downloadToJoinWith.AddProgressCompletedListener(new ProgressCompletedHandler(OnJoinedProgressCompleted));
            }

            return m_isSlave;
        }

            //
            // Put back progress, we're no longer interested in competed condition
            //
        private void OnJoinedProgressCompleted(object sender, uint status, string fileName)
        {
            FileDownload dl = sender as FileDownload;
            
            // Delegates compare equal by target and method, so this new delegate removes the one
            // added in Join and the listener runs only once.
            dl.RemoveProgressCompletedListener(new ProgressCompletedHandler(OnJoinedProgressCompleted));
            
            // Reports the master's status with the file name it passed, so both downloads end with
            // the same result.
            FireDownloadCompleted(this, dl.DownloadStatus, fileName);
        }
            
            
        //
        // Closes download.
        // 
        public void CloseDownload()
        {
            if (m_downloadManager != null)
            {
                m_downloadManager.CloseDownload();
            }
        }

        public void SendInstallNotification(string aNotificationUri)
        {
            if (!string.IsNullOrEmpty(aNotificationUri))
            {
                // The notification is queued on the engine rather than sent here; an empty uri
                // queues nothing.
                CommandItem cmd = new CommandItem(ECommandNumber.SendInstallNotify);
                cmd.Object = aNotificationUri;
                m_engine.EnqueueCommand(cmd);
            }
        }
        //
        // RunDownload initiates the actual downloading process
        // m_downloadManager does the work on another thread,
        // monitor this object's state to follow downloding thread
        // actives.
        //          
        public void StartDownload(IWebProxy proxy)
        {
            // A slave never downloads; its result comes from the download it joined.
            if (m_isSlave)
            {
                return;
            }

            try
            {
                // Any earlier transfer is closed before the manager is reused.
                m_downloadManager.CloseDownload();
                m_downloadManager.AddEventHadler(DownloadManagerCompletedEvent);
                m_downloadManager.Proxy = proxy;
                // The carrier's Id must be non-null for OnDownloadManagerCompletedEvent to report
                // completion.
                m_downloadManager.RunDownload(m_uri, new DownloadCarrier(this, Identifier, null));
            }
            catch (Exception ex)
            {
                m_errorMessage = ex.Message;
                // A failure to start is reported to completion listeners as Failed instead of
                // being thrown.
                FireDownloadCompleted(this, EDownloadStatus.Failed, m_targetFile);
            }
        }

        //
        // For calling permission purpouses.
        // Cancels user operation on downloaded content.
        //         
        public void CancelOperation()
        {
            // Cancels both the transfer and any post-processing already under way.
            if (m_downloadManager != null)
            {
                m_downloadManager.CancelOperation();
            }

            if (m_postProcessPlugin != null)
            {
                m_postProcessPlugin.CancelPostProcess();
            }
        }

        //
        // For calling permission purpouses.
        // Cancels user operation on downloaded content.
        //         
        public void CancelOperationInterrupted()
        {
            // Same as CancelOperation, but also reports the download as Failed to completion
            // listeners.
            CancelOperation();
            
            FireDownloadCompleted(this, EDownloadStatus.Failed, m_targetFile);
        }

        //
        // fires an event when m_forceDownload is false and the specified file 
        // does exist, returns true for positive conditions and false for negative 
        //
        public bool FireOnOverwritingExistingFile(string fileName)
        {
            // Returns false only when the callback throws, which is how a callback vetoes the
            // overwrite. With no callback the result is true.
            bool result = true;

            try
            {
                if (m_onPreForceDownload != null)
                {
                    m_onPreForceDownload(this, fileName);
                }
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }
       
        //
        // For firing progress completed events for listeners.
        //
        private void FireDownloadCompleted(object sender, EDownloadStatus status, string fileName)
        {
            try
            {
                // The completed flag and status are set before listeners run, so a listener or a
                // joined slave reading them sees the final state.
                m_completed = true;
                m_status = status;

                if (status == EDownloadStatus.OK)
                {
                    // Only stream-based downloads fill the install-notify uri; for others it is
                    // null and SendInstallNotification does nothing.
                    SendInstallNotification(m_downloadDescriptor.m_installNotifyUri);
                }

                if (DownloadCompletedEvent != null)
                {
                    // In a multicast delegate an exception stops the remaining handlers; the catch
                    // below only keeps it from reaching the caller.
                    DownloadCompletedEvent(sender,
                                           (uint)status,
                                           fileName);
                }
            }
            catch (Exception)
            { }
        }

        //
        // Lets the user rename a successfully downloaded file.
        //
        private EDownloadStatus RenameDownloadedFile(EDownloadStatus aStatus)
        {
            // Non-OK statuses pass through unchanged. The callback gets m_targetFile by ref and
            // may change it; returning true moves the file from the old name to the new one. Any
            // exception gives RenameFailure.
            if (aStatus != EDownloadStatus.OK)
            {
                return aStatus;
            }

            try
            {
                if (m_onUserRenameFile != null)
                {
                    string currentFileName = m_targetFile;
                    if (m_onUserRenameFile(this, ref m_targetFile))
                    {
                        File.Move(currentFileName, m_targetFile);
                    }
                }
            }
            catch (Exception)
            {
                return EDownloadStatus.RenameFailure;
            }

            return EDownloadStatus.OK;
        }

        //
        // Called when m_downloadManager's thread finishes its work.
        //
        public void OnDownloadManagerCompletedEvent(object sender, byte[] result, object userData)
        {
            // Runs when the manager finishes. On success the data is saved and post-processed,
            // then renamed; otherwise the manager's status is passed on.
            EDownloadStatus downloadStatus  = EDownloadStatus.NotStarted;
            DownloadManager downloadManager = sender as DownloadManager;
            DownloadCarrier userValue       = userData as DownloadCarrier;
            EDownloadStatus dlStatus        = downloadManager.DownloadStatus;

            if (dlStatus == EDownloadStatus.OK)
            {
                downloadStatus = ProcessDownloadedData(downloadManager, result);
                downloadStatus = RenameDownloadedFile(downloadStatus);
            }
            else 
            {
                downloadStatus = downloadManager.DownloadStatus;
            }

            // Completion is reported only with a carrier that has a non-null Id.
            if (userValue != null && userValue.Id != null)
            {
                FireDownloadCompleted(this, downloadStatus, m_targetFile);
            }
        }

        //
        // Saves downloaded data to file if needed, runs downloaded content through converting process if needed
        // and returns resulting status values.
        //
        private EDownloadStatus ProcessDownloadedData(DownloadManager downloadManger,
                                                      byte[] result)
        {
            // Turns the received bytes into the target file and returns the resulting status. It
            // also updates the mime type, the target file name and the size.
            MemoryStream dataStream     = null;
            EDownloadStatus dlStatus    = EDownloadStatus.OK;

            try
            {
                dataStream = new MemoryStream(result); 
                m_mimeType = downloadManger.ContentType;
                
                //
                // if applicable extract file name from content disposition
                //
                if (!m_dontResolveFileName)
                {
                    // Replaces the name with targetPath plus the Content-Disposition file name,
                    // when one is given.
                    m_targetFile = ResolveFileName(downloadManger.ContentDisposition, m_targetFile, m_targetPath);
                }
 
                //
                // if we have no extention we'll add one
                //
                string targetFileExt = Path.GetExtension(m_targetFile);
                // GetExtension includes the dot, so ".png" has length 4; up to four characters
                // after the dot are kept as they are.
                if (targetFileExt.Length < 1 || targetFileExt.Length > 5)
                {
                    //
                    // try to extract extension from content disposition first
                    //                    
                    if (!string.IsNullOrEmpty(downloadManger.ContentDisposition))
                    {
                        // Takes the extension of the name Content-Disposition suggests; without
                        // one, the extension found above is used.
                        targetFileExt = Path.GetExtension(ResolveFileName(downloadManger.ContentDisposition, m_targetFile, m_targetPath));
                    }

                    //
                    // take the shortest version if too long
                    //
                    if (targetFileExt.Length > 5)
                    {
                        // E.g. ".backup" becomes ".back", so "a.backup" ends up as
                        // "a.backup.back".
                        targetFileExt = targetFileExt.Substring(0, 5);
                    }

                    // An empty extension appends nothing, so the name stays without one.
                    m_targetFile += targetFileExt;
                }

                //
                // Find out wheter the downloaded content requires post processing
                //
                m_postProcessPlugin = PostProcessor.FindPostProcessPlugin(downloadManger.ContentType);
                // The plugin is stored so CancelOperation can stop it, and it may change
                // m_targetFile through the ref argument. Unknown content types get the "*" plugin.
                dlStatus = m_postProcessPlugin.DoPostProcess(dataStream, this, ref m_targetFile, m_settings);

                // Size is only replaced when the server sent a Content-Length; otherwise the
                // earlier value stays.
                string contentLength = downloadManger.ContentLength;
                if (!string.IsNullOrEmpty(contentLength))
                {
                    m_size = contentLength;
                }
            }
            catch (IOException ex)
            {
                // I/O errors fail the download without cancelling; any other exception also
                // cancels the transfer and the post-processing.
                dlStatus = EDownloadStatus.Failed;
                m_errorMessage = ex.Message;
            }
            catch (Exception ex)
            {
                CancelOperation();
                dlStatus = EDownloadStatus.Failed;
                m_errorMessage = ex.Message;
            }
            finally 
            {
                dataStream.Close();
                dataStream.Dispose();
            }

            return dlStatus;
        }

        /// <summary>
        /// Returns a FileStream object for writing to a file.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static FileStream GetFileStream(string fileName)
        {
            // FileMode.Create truncates an existing file; FileShare.None keeps others from opening
            // it until it is closed.
            return new FileStream(fileName,
                                  FileMode.Create,
                                  FileAccess.Write,
                                  FileShare.None);
        }

        /// <summary>
        /// Copies the stream from its current position in 1024-byte chunks. Any failure, including
        /// opening the file, gives PostProcessFailed, and a partly written file may stay on disk.
        /// </summary>
        public static EDownloadStatus SaveToFile(string fileName, Stream dataStream)
        {
            EDownloadStatus status = EDownloadStatus.OK;
            FileStream fileStream = null;
            BinaryWriter writer = null;

            try
            {
                fileStream = GetFileStream(fileName);

                writer     = new BinaryWriter(fileStream);
                byte[] readBuf = new byte[1024];
                int read = 0;
                // Read returns 0 only at the end of the stream; a shorter count is written as it
                // is.
                while (0 < (read = dataStream.Read(readBuf, 0, 1024)))
                {
                    fileStream.Write(readBuf, 0, read);
                }

                fileStream.Flush();
            }
            catch (Exception)
            {
                status = EDownloadStatus.PostProcessFailed;
            }
            finally 
            {
                // Closing the writer also closes fileStream; closing it again is harmless.
                if (writer != null)
                    writer.Close();

                if (fileStream != null)
                    fileStream.Close();
            }
            return status;
        }



        /// <summary>
        /// Extracts a filename for a file type content from given content disposition string.
        /// </summary>
        /// <param name="contentDisposition">Whole content disposition string</param>
        /// <returns>File name, or the given file name if invalid content disposition string</returns>
        private string ResolveFileName(string contentDisposition, string fileName, string targetPath)
        {
            // Returns targetPath plus the last usable filename attribute, e.g. attachment;
            // filename="a.png" gives targetPath, a separator and "a.png". Path.GetFileName drops
            // any directory part, so "../x.png" gives "x.png". Only the text up to the next '=' is
            // used, so "a=b.png" gives "a".
            if (string.IsNullOrEmpty(contentDisposition))
            {
                return fileName;
            }

            string[] attributes = contentDisposition.Split(';');
            if (attributes == null && attributes.Length == 0)
            {
                return fileName;
            }

            foreach (string attribute in attributes)
            {
                string attr = attribute.Trim();

                // The match is case-sensitive and also takes "filename*", whose value is used as
                // the name as it stands, e.g. "UTF-8''a.png".
                if (attr.StartsWith("filename"))
                {
                    string[] nameFragments = attr.Split('=');
                    if (nameFragments != null && nameFragments.Length > 1)
                    {
                        string suggestedName = Path.GetFileName(nameFragments[1].Trim('\"'));
                        if (string.IsNullOrEmpty(suggestedName))
                        {
                            // An empty name, e.g. from filename="", leaves the current name.
                            continue;
                        }

                        fileName = targetPath;
                        
                        // Adds the separator only when targetPath lacks one, so no separator is
                        // doubled.
                        if (!fileName.EndsWith(Path.DirectorySeparatorChar.ToString()))
                            fileName += Path.DirectorySeparatorChar;
                        
                        fileName += suggestedName;
                    }
                }
            }
            
            return fileName;
        }
    }
}
