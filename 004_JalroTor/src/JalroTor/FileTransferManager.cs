/*
 * Works out where transferred files go between the computer and a connected device, and queues
 * each batch for execution. Callers Add transfer descriptions. They may call SetAsOption to let a
 * single device-bound file trigger the ringtone and wallpaper prompts. Then they call Send, which
 * attaches a completion listener to every item and enqueues one command carrying the whole list.
 * Device folders come from a key-to-path map shared with the main form. Completion callbacks are
 * moved onto the UI thread, where a finished install or a failure is reported in a message dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Common;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.Queueing;

namespace JalroTor
{
    class FileTransferManager : FileContentHandlerQueries
    {
        #region members

        /// <summary>
        /// Maps location keys to device paths. It is taken from the main form at construction, so
        /// it is the same dictionary object unless the setter replaces it.
        /// </summary>
        private Dictionary<string, string> m_devicePaths;
        private List<BaseFileTransferInfo> m_transferList;
        /// <summary>
        /// Incremented by each Add call. It matches the list length only as long as items enter the
        /// list through Add.
        /// </summary>
        private int                        m_count;
        private MainForm m_parent;

        /// <summary>
        /// Fixed key names for content categories and storage roots.
        /// </summary>
        public static readonly string      Videos = "Videos";
        public static readonly string      Images = "Images";
        public static readonly string      Others = "Others";
        public static readonly string      Sounds = "Sounds";
        public static readonly string      Applications = "Applications";
        public static readonly string      DigitalSounds= "DigitalSounds";
        public static readonly string      SimpleSounds = "SimpleSounds";    
        public static readonly string      PhoneMemoryRoot = "PhoneMemoryRoot"; 
        public static readonly string      Games = "Games";
        public static readonly string      MemoryCardRoot = "MemoryCardRoot";
        public static readonly string      HardDriveRoot = "HardDriveRoot";
        
        #endregion

        #region properties

        public Dictionary<string, string> DevicePaths
        {
            get { return m_devicePaths; }
            set { m_devicePaths = value; }
        }

        public List<BaseFileTransferInfo> TransferList
        {
            get { return m_transferList; }
        }
        
        public int Count
        {
            get { return m_count; }
        }
        
        #endregion

        #region Ctor

        public FileTransferManager(MainForm parent)
        {
            m_parent = parent;
            m_devicePaths = parent.DevicePaths;
            m_transferList = new List<BaseFileTransferInfo>();
        }

        #endregion

        #region public methods

        /// <summary>
        /// The content handler parses the item first, then TargetLocation is filled in by
        /// direction. For the device direction, the hard drive root is used when one is mapped and
        /// has more free space than phone memory; otherwise phone memory is used. A confirmation
        /// can then switch to the memory card, and finally the subfolder named by the handler's
        /// Location is appended. For the computer direction, the folder comes from the settings for
        /// the active device.
        /// </summary>
        public Aldavo.Common.AldavoError TransferLocation(BaseFileTransferInfo transferInfo)
        {
            Aldavo.Common.AldavoError status = Aldavo.Common.AldavoError.ENoError;
            FileContentHandler fch = new FileContentHandler();
            fch.ParseContent(ref transferInfo);
            
            if (EFileTransferDirection.EToTerminal == transferInfo.Direction)
            {
                // GetDevicePath returns an empty string for a key that is not in the map, so an
                // empty path means no hard drive root is known.
                if ("" != GetDevicePath(LocContentStr.HardDriveRoot))
                {
                    // Only the first character of each path, the drive letter, is passed to the
                    // free-space queries.
                    String terminalLetter = GetDevicePath(LocContentStr.PhoneMemoryRoot).Substring(0, 1);
                    String hardDriveLetter = GetDevicePath(LocContentStr.HardDriveRoot).Substring(0, 1);
                    if (m_parent.DevicePanel.GetFreeSpace(hardDriveLetter) > m_parent.DevicePanel.GetFreeSpace(terminalLetter))
                    {
                        // The literal yields two backslash characters in front of the chosen root
                        // path.
                        transferInfo.TargetLocation = "\\\\" + GetDevicePath(LocContentStr.HardDriveRoot);
                    }
                    else
                    {
                        transferInfo.TargetLocation = "\\\\" + GetDevicePath(LocContentStr.PhoneMemoryRoot);
                    }
                }
                else
                {
                    transferInfo.TargetLocation = "\\\\" + GetDevicePath(LocContentStr.PhoneMemoryRoot);
                }

                // Asked only when the device reports external memory status. Confirming replaces
                // whichever root was chosen above with the memory card; declining keeps the
                // earlier choice.
                if (m_parent.ActiveDevice.ExternalMemoryStatus != null)
                {
                    LocalizationProvider localizer = m_parent.Lang;
                    ConfirmationDlg dlg = new ConfirmationDlg(m_parent, localizer.GetString("MessageBox.DeviceMemoryOrMemoryCard"), "Nokia Download!",localizer.GetString("DevicePanel.ExternalMemory"), localizer.GetString("MyDownloadsPanel.MobileContentTab.PhoneMemory"));
                    if (DialogResult.OK == dlg.ShowDialog())
                    {
                        transferInfo.TargetLocation = "\\\\" + GetDevicePath(LocContentStr.MemoryCardRoot);
                    }
                }
                // Appended after the root is settled. A key missing from the map appends an empty
                // string, which leaves the target at the root.
                transferInfo.TargetLocation += GetDevicePath(fch.Location());
            }

            if (EFileTransferDirection.EToComputer == transferInfo.Direction)
            {
                transferInfo.TargetLocation = Folders.GetTransferredFolder(m_parent.Settings, m_parent.ActiveDevice);
            }

            return status;
        }

        /// <summary>
        /// Query callbacks of the base type. Each shows a confirmation that names the file and
        /// returns true only when the dialog returns OK.
        /// </summary>
        public override Boolean SetAsRingingtone(IFileContentHandler fch)
        {
            LocalizationProvider localizer = m_parent.Lang;
            ConfirmationDlg dlg = new ConfirmationDlg(m_parent, String.Format(localizer.GetString("MessageBox.SetRingtone"), fch.Filename(), "Nokia Download!"));
            return DialogResult.OK == dlg.ShowDialog();
        }

        public override Boolean SetAsWallpaper(IFileContentHandler fch)
        {
            LocalizationProvider localizer = m_parent.Lang;
            ConfirmationDlg dlg = new ConfirmationDlg(m_parent, String.Format(localizer.GetString("MessageBox.SetWallpaper"), fch.Filename()), "Nokia Download!");
            return DialogResult.OK == dlg.ShowDialog();
        }

        /// <summary>
        /// Does anything only when exactly one item has been added. For a device-bound item, this
        /// object is registered as the handler's query provider before parsing, so the prompts
        /// above can run. The item is written back because ParseContent takes it by reference and
        /// may replace it.
        /// </summary>
        public Aldavo.Common.AldavoError SetAsOption()
        {
            Aldavo.Common.AldavoError status = Aldavo.Common.AldavoError.ENoError;
            if (1 == m_count)
            {
                FileContentHandler fch = new FileContentHandler();
                if (EFileTransferDirection.EToTerminal == m_transferList[0].Direction)
                {
                    fch.SetQueries(this);
                }
                BaseFileTransferInfo fti = m_transferList[0];
                fch.ParseContent(ref fti);
                m_transferList[0] = fti;
            }

            return status;
        }

        public void Add(BaseFileTransferInfo transferInfo)
        {
            m_transferList.Add(transferInfo);
            m_count++;
        }

        /// <summary>
        /// Listeners are attached before the command is queued, so no completion can arrive before
        /// its listener. The command holds a reference to this same list object.
        /// </summary>
        public Aldavo.Common.AldavoError Send()
        {
            Aldavo.Common.AldavoError status = Aldavo.Common.AldavoError.ENoError;
            CommandItem command = new CommandItem(ECommandNumber.ETransferFiles);
            foreach(BaseFileTransferInfo fti in m_transferList)
            {
                fti.AddProgressCompletedListener(OnTransferCompleted);
            }
            command.Object = m_transferList;
            m_parent.EnqueueCommand(command);
            return status;
        }

        /// <summary>
        /// Can be raised off the UI thread. In that case it re-invokes itself on the main form's
        /// thread and returns, so the dialogs below are only shown from the UI thread.
        /// </summary>
        void OnTransferCompleted(object sender, uint status, string fileName)
        {
            if (m_parent.InvokeRequired)
                m_parent.Invoke(new global::Common.ProgressCompletedHandler(OnTransferCompleted), new object[] { sender, status, fileName});
            else 
            {
                BaseFileTransferInfo fti = (BaseFileTransferInfo) sender;
                // The listener is removed on the first completion, so each item reports at most
                // once.
                fti.RemoveProgressCompletedListener(OnTransferCompleted);

                // A successful install of a non-dependency item shows the installation-complete
                // message. Other successful transfers show nothing.
                if (AldavoError.ENoError == (AldavoError)status && (EFileTransferAction.EInstall == fti.Action) && (!fti.Dependency))
                {
                    new MessageDlg(m_parent, m_parent.Lang.GetString("MessageBox.CompleteInstallation"), "Nokia Download!").ShowDialog();
                }
                else if (AldavoError.ENoError != (AldavoError)status)
                {
                    AldavoError stat = (AldavoError)status;
                    string msg = string.Empty;

                    // The uint status is cast to the error enum. In-progress and canceled statuses
                    // return silently; every other error shows a message, with specific text for a
                    // missing folder and for full memory.
                    if (AldavoError.ETransferInProgress == stat || AldavoError.ETransferCanceled == stat)
                    {
                        // no need to show message box, since it's obvious why it stopped
                        return;
                    }

                    switch (stat)
                    {
                        case AldavoError.EDeviceFolderNotFound:
                            msg = m_parent.Lang.GetString("ErrorMsg.DeviceFolderNotFound");
                            break;
                        case AldavoError.EDeviceMemoryFull:
                            msg = m_parent.Lang.GetString("ErrorMsg.DeviceMemoryFull");
                            break;
                        default:
                            msg = m_parent.Lang.GetString("ErrorMsg.Failed.TransferFile");
                            break;
                    }

                    new MessageDlg(m_parent, msg, "Nokia Download!").ShowDialog();
                }
            }
        }

        /// <summary>
        /// Returns the mapped path, or an empty string when the lookup throws. Because every
        /// exception is caught, this covers a missing key, a null key and a null map.
        /// </summary>
        public string GetDevicePath(String key)
        {
            String path = string.Empty;
            try
            {
                path = m_devicePaths[key];
            }
            catch (Exception)
            {
                path = "";
            }

            return path;
        }

        #endregion
    }
}
