using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;

namespace Aldavo.Common.DataTypes
{
    /// <summary>
    /// Transfer description that also acts as its own progress monitor and cancel handle.
    /// OnFileTransferNotify turns raw progress callbacks into the progress and completion events.
    /// </summary>
    public class BaseFileTransferInfo : global::Common.IProgressMonitor, global::Common.ICancel
    {
        #region ITransferInfo Members
        /// <summary>
        /// Specifies where the file is located on the own device.
        /// </summary>
        public string SourceFile
        {
            get { return m_sourceFile;}
            set { m_sourceFile = value;}
        }
        
        /// <summary>
        /// The filename of the file to transfer. The file will have this name when the transaction is successfully completed.
        /// </summary>
        public string Filename
        {
            get { return m_filename;}
            set { m_filename = value;}
        }
        
        /// <summary>
        /// Specifies the target location on the own device.
        /// </summary>
        public string TargetLocation
        {
            get { return m_targetLocation; }
            set { m_targetLocation = value;}
        }
        
        /// <summary>
        ///  Specifies the direction of the transfer.
        /// </summary>
        public DataTypes.EFileTransferDirection Direction
        {
            get { return m_direction;}
            set { m_direction = value;}
        }
        
        /// <summary>
        /// Specifies the action of the transfer.
        /// </summary>
        public DataTypes.EFileTransferAction Action
        {
            get { return m_action;}
            set { m_action = value;}
        }
        
        /// <summary>
        /// Specifies the Options of the transfer
        /// </summary>
        public DataTypes.EFileTransferOption Options
        {
            get { return m_option; }
            set { m_option = value;}
        }
        
        /// <summary>
        /// If true the file will be moved to it's destination.
        /// </summary>
        public bool Move
        {
            get { return m_move; }
            set { m_move = value;}
        }
        
        /// <summary>
        /// Denotes the Media Type of the file.
        /// </summary>
        public string MIMEType
        {
            get { return m_MIMEType;}
            set { m_MIMEType = value;}
        }

        /// <summary>
        /// The transfer response if the transfer was initiated with the option of an expected response.
        /// </summary>
        public String TransferResponse
        {
            get { return m_transferResponse;}
            set { m_transferResponse = value;}
        }

        public String ThemeName
        {
            get { return m_themeName;}
            set { m_themeName = value;}
        }

        public String ApplicationUid
        {
            get { return m_applicationUid;}
            set { m_applicationUid = value;}
        }

        /// <summary>
        /// The file to transfer will have this name on the target device once the transfer was successful completed.
        /// </summary>
        public String TargetFilename
        {
            get { return m_targetFilename; }
            set { m_targetFilename = value;}
        }

        /// <summary>
        /// Specifies whether the transaction should be visible to the user with ui.
        /// </summary>
        public bool Silent
        {
            get { return m_silent; }
            set { m_silent = value;}
        }

        /// <summary>
        /// The user is able to see this transfer transaction.
        /// </summary>
        public bool Monitorable
        {
            // Always true, so every transfer counts as monitorable whatever Silent says.
            get {return true;}
        }

        /// <summary>
        /// User data pointer that can be used to send data to the event handler.
        /// </summary>
        public object UserData
        {
            get {return m_userData;}
            set{m_userData=value;}
        }
        
        /// <summary>
        /// User data pointer that can be used to send data to the event handler.
        /// </summary>
        public object UserData2
        {
            get {return m_userData2;}
            set{m_userData2=value;}
        }

        /// <summary>
        /// A dependecy has to be fulfilled by some other file transfer to 
        /// succeed. If this file transfer should stall, because the dependecy transfer is active, 
        /// this flag has to be set.
        /// </summary>
        public bool Dependency
        {
            get{return m_dependency;}
            set{m_dependency = value;}
        }

        /// <summary>
        /// Defines the type of content that will be transfered.
        /// C.f. aldavo.software.ContentType10.xsd
        /// </summary>
        public string ContentType
        {
            get { return m_contentType; }
            set { m_contentType = value; }
        }

        /// <summary>
        /// Defines the fileType of the downloaded file
        /// </summary>
        public string DeliveryMIME
        {
            get { return m_deliveryMIME; }
            set { m_deliveryMIME = value; }
        }

        /// <summary>
        /// Enhanced member of FileTransferInfo.
        /// </summary>
        public List<RightsObject> RightsObjects
        {
            get { return m_rightsObjects; }
            set { m_rightsObjects = value; }
        }

        public bool DirectMobileClientUpdate
        {
            get { return m_directMobileClientUpdate; }
            set { m_directMobileClientUpdate = value; }
        }

        #endregion

        #region Private Members
        /// <summary>
        /// Assigned once per instance. Identifier therefore stays the same for the life of the
        /// object and differs between instances.
        /// </summary>
        private Guid m_guid = Guid.NewGuid();
        private String m_sourceFile;
        private String m_filename;
        private String m_targetLocation;
        private DataTypes.EFileTransferDirection m_direction;
        private DataTypes.EFileTransferAction m_action;
        private DataTypes.EFileTransferOption m_option;
        private Boolean m_move;
        private String m_MIMEType;
        private String m_transferResponse;
        private String m_themeName;
        private String m_applicationUid;
        private String m_targetFilename;
        private Boolean m_silent;
        private Object m_userData;
        private Object m_userData2;
        /// <summary>
        /// Set by CancelOperation and read only by OnFileTransferNotify, which hands it back to the
        /// caller through requestCancel.
        /// </summary>
        private Boolean m_cancelled = false;
        private Boolean m_dependency;
        private String m_contentType;
        private bool m_interrupted = false;
        private bool m_directMobileClientUpdate = false;
        private String m_deliveryMIME;
        private List<RightsObject> m_rightsObjects;

        #endregion

        #region IProgressMonitor Members

        public string Identifier
        {
            get {  return m_guid.ToString(); }
        }

        public string Name
        {
            // Derived from SourceFile, not Filename or TargetFilename. For example,
            // "\Temp\song.mp3" gives "song". A null SourceFile gives null.
            get { return System.IO.Path.GetFileNameWithoutExtension(this.SourceFile); }
        }

        public string Size
        {
            // Always this literal, because no byte count is tracked here.
            get { return "Unknown"; }
        }

        public string ActionDescription
        {
            // Returns a key such as "DownloadsPanel.Copying" rather than display text, chosen by
            // Move.
            get { return (m_move == false) ? "DownloadsPanel.Copying" : "DownloadsPanel.Moving"; }
        }        

        public void AddProgressChangedListener(global::Common.ProgressChangedHandler progressHandler)
        {
            // This shares one delegate field with FileTransferProgressEvent. A handler added
            // through both routes runs twice per notification.
            m_progressChanged += progressHandler;
        }

        public void RemoveProgressChangedListener(global::Common.ProgressChangedHandler progressHandler)
        {
            m_progressChanged -= progressHandler;

        }

        /// <summary>
        /// This shares one delegate field with FileTransferCompletedEvent. A handler added through
        /// both routes runs twice.
        /// </summary>
        public void AddProgressCompletedListener(global::Common.ProgressCompletedHandler progressHandler)
        {
            m_progressCompleted += progressHandler;
        }

        public void RemoveProgressCompletedListener(global::Common.ProgressCompletedHandler progressHandler)
        {
            m_progressCompleted -= progressHandler;
        }

        private global::Common.ProgressChangedHandler m_progressChanged;
        private global::Common.ProgressCompletedHandler m_progressCompleted;

        #endregion

        #region ICancel members

        public void CancelOperation()
        {
            // Repeated calls have no further effect. Cancelling only sets the flag; the transfer
            // learns of it on the next OnFileTransferNotify call with dwS below 100.
            if (m_cancelled == true)
            {
                return;
            }
            m_cancelled = true;                        
        }

        public void CancelOperationInterrupted()
        {
            // Repeated calls have no further effect. This flag is kept apart from the one set by
            // CancelOperation.
            if (m_interrupted == true)
            {
                return;
            }
            m_interrupted = true;                        
        }
        #endregion

        #region public FileTransferInfo

        /// <summary>
        /// Raised when the progress of the transfer changes.
        /// </summary>
        public event global::Common.ProgressChangedHandler FileTransferProgressEvent
        {
            // Synchronized accessors lock on this instance while the delegate is combined or
            // removed.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_progressChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_progressChanged -= value; }
        }

        /// <summary>
        /// Raised when the transfer is completed.
        /// </summary>
        public event global::Common.ProgressCompletedHandler FileTransferCompletedEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_progressCompleted += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_progressCompleted -= value; }
        }

        /// <summary>
        /// Does nothing when no completion listener is attached. The status is passed to listeners
        /// unchanged.
        /// </summary>
        public void FireTransferCompleted(uint status, String sourceFile)
        {
            if (null != m_progressCompleted)
            {
                m_progressCompleted(this, status, sourceFile);
            }
        }

        public void OnFileTransferNotify(ref bool requestCancel, uint dwF, uint dwS, uint dwT, uint dwA)
        {
            // Values of dwS below 100 count as progress. 100 and above raise completion instead,
            // always with status 0 and SourceFile.
            if (dwS < 100)
            {
                // When the caller has not yet asked to cancel and a cancel is pending, the cancel
                // is reported and this notification raises no progress event.
                if ((false == requestCancel) && (m_cancelled == true))
                {
                    requestCancel = m_cancelled;
                    return;
                }
                if (null != m_progressChanged)
                {
                    // dwS is cast to int as the progress value. For example, 42 is reported as 42.
                    // No third argument is sent.
                    m_progressChanged(this, (int)dwS, null);
                }
            }
            else
            {
                if (null != m_progressCompleted)
                {
                    m_progressCompleted(this, 0, this.SourceFile);
                }
            }
        }

        #endregion
    }
}
