using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.Queueing;
using Common;
using PhoneConnectivity;

namespace Aldavo.Engine.Device
{
    /// <summary>
    /// Does the device commands that reach the phone module, one at a time on its thread, and gives each
    /// back to the engine with the answer its plugin's response phase expects.
    /// </summary>
    public class PhoneCommMessageHandler : IQueueMessageHandler
    {
        private readonly PhoneComm m_phoneComm;

        public PhoneCommMessageHandler(PhoneComm phoneComm)
        {
            m_phoneComm = phoneComm;
        }

        public void HandleQueueMessage(CommandItem cmdItem)
        {
            bool answer = true;
            try
            {
                switch (cmdItem.CommandNumber)
                {
                    case ECommandNumber.AllCreated:
                        m_phoneComm.StartMonitor();
                        answer = false;
                        break;
                    case ECommandNumber.UIInitialized:
                        m_phoneComm.EnumerateDevices();
                        answer = false;
                        break;
                    case ECommandNumber.FavoritesUpdated:
                        answer = false;
                        break;
                    case ECommandNumber.Shutdown:
                        m_phoneComm.ShutDown(false);
                        answer = false;
                        break;
                    case ECommandNumber.Quit:
                        m_phoneComm.ShutDown(true);
                        answer = false;
                        break;
                    case ECommandNumber.SettingsChanged:
                        m_phoneComm.SaveKnownDevices();
                        break;

                    case ECommandNumber.CreateDevice:
                        CreateDevice(cmdItem);
                        break;
                    case ECommandNumber.GetDeviceList:
                        cmdItem.Object = new List<IDevice>(m_phoneComm.Devices.ConvertAll(device => (IDevice)device));
                        break;
                    case ECommandNumber.GetActiveDevice:
                        cmdItem.Object = m_phoneComm.PreferredDevice;
                        if (cmdItem.Object == null)
                        {
                            cmdItem.ErrorCode = AldavoError.NotFound;
                        }
                        break;
                    case ECommandNumber.SetActiveDevice:
                        SetActiveDevice(cmdItem);
                        break;
                    case ECommandNumber.RemoveDevice:
                        RemoveDevice(cmdItem);
                        break;
                    case ECommandNumber.SetFriendlyName:
                        SetFriendlyName(cmdItem);
                        break;
                    case ECommandNumber.SyncDevice:
                        Connected(cmdItem.Object as IDevice);
                        break;

                    case ECommandNumber.GetClientInfo:
                        cmdItem.Object = Known(cmdItem.Object as IDevice).ClientInfo;
                        break;
                    case ECommandNumber.GetDeviceInfo:
                        cmdItem.Object = Known(cmdItem.Object as IDevice).DeviceInfo;
                        break;
                    case ECommandNumber.GetVersionInfo:
                        cmdItem.Object = Known(cmdItem.Object as IDevice).VersionInfo;
                        break;
                    case ECommandNumber.GetNetworkInfo:
                        cmdItem.Object = Known(cmdItem.Object as IDevice).NetworkInfo;
                        break;
                    case ECommandNumber.GetDeviceModel:
                        cmdItem.Object = Known(cmdItem.Object as IDevice).DeviceModel;
                        break;

                    case ECommandNumber.GetDeviceFileList:
                        GetDeviceFileList(cmdItem);
                        break;
                    case ECommandNumber.GetDevicePaths:
                        GetDevicePaths(cmdItem);
                        break;
                    case ECommandNumber.GetDeviceApplicationList:
                        GetDeviceApplicationList(cmdItem);
                        break;
                    case ECommandNumber.GetDeviceMemoryStatus:
                        cmdItem.Object = Connected(null).MemoryStatuses;
                        break;
                    case ECommandNumber.UninstallApplication:
                        UninstallApplication(cmdItem);
                        break;
                    case ECommandNumber.DeleteFile:
                        DeleteFile(cmdItem);
                        break;
                    case ECommandNumber.TransferFile:
                        TransferFile(cmdItem);
                        break;
                    case ECommandNumber.SetWallpaper:
                        Connected(null).Handset.SetWallpaper((string)cmdItem.Object);
                        break;
                    case ECommandNumber.SetRingtone:
                        Connected(null).Handset.SetRingtone((string)cmdItem.Object);
                        break;
                    case ECommandNumber.SetTheme:
                        Connected(null).Handset.SetTheme((string)cmdItem.Object);
                        break;
                    case ECommandNumber.DownloadDRM:
                        DownloadDRM(cmdItem);
                        break;

                    case ECommandNumber.SendSMS:
                        SendSMS(cmdItem);
                        break;
                    case ECommandNumber.ReceivePurchaseHistory:
                        answer = ReceivePurchaseHistory(cmdItem);
                        break;
                    case ECommandNumber.SendPurchaseHistory:
                        if (Known(cmdItem.Object as IDevice).SetPurchaseHistoryToDevice((string)cmdItem.Object2) != 0)
                        {
                            cmdItem.ErrorCode = AldavoError.DeviceOperationFailed;
                        }
                        break;

                    default:
                        cmdItem.ErrorCode = AldavoError.DeviceRequestUnsupported;
                        break;
                }
            }
            catch (HandsetException ex)
            {
                cmdItem.ErrorCode = ErrorOf(ex.Error);
                cmdItem.ErrorMsg = ex.Message;
            }
            catch (NotConnectedException ex)
            {
                cmdItem.ErrorCode = AldavoError.DeviceNotConnected;
                cmdItem.ErrorMsg = ex.Message;
            }
            catch (InvalidCastException ex)
            {
                cmdItem.ErrorCode = AldavoError.BadType;
                cmdItem.ErrorMsg = ex.Message;
            }
            catch (NullReferenceException ex)
            {
                cmdItem.ErrorCode = AldavoError.ObjectNull;
                cmdItem.ErrorMsg = ex.Message;
            }
            catch (Exception ex)
            {
                cmdItem.ErrorCode = AldavoError.DeviceOperationFailed;
                cmdItem.ErrorMsg = ex.Message;
            }

            if (answer)
            {
                m_phoneComm.Engine.EnqueueCommand(cmdItem);
            }
        }

        /// <summary>
        /// There is no such phone, or it is not connected.
        /// </summary>
        private class NotConnectedException : Exception
        {
            public NotConnectedException(string message)
                : base(message)
            {
            }
        }

        private static AldavoError ErrorOf(HandsetError error)
        {
            switch (error)
            {
                case HandsetError.NotConnected:
                    return AldavoError.DeviceConnectionLost;
                case HandsetError.FileNotFound:
                    return AldavoError.NotFound;
                case HandsetError.FolderNotFound:
                    return AldavoError.DeviceFolderNotFound;
                case HandsetError.MemoryFull:
                    return AldavoError.DeviceMemoryFull;
                default:
                    return AldavoError.CancelOperation;
            }
        }

        /// <summary>
        /// The module's own phone for a phone of the engine's (the active one when null).
        /// </summary>
        private MobileDevice Known(IDevice device)
        {
            MobileDevice known = device == null ? m_phoneComm.ActiveDevice : m_phoneComm.Find(device.SerialNumber);
            if (known == null)
            {
                throw new NotConnectedException("No such phone");
            }
            return known;
        }

        /// <summary>
        /// The phone (the active one when null), which must be connected.
        /// </summary>
        private MobileDevice Connected(IDevice device)
        {
            MobileDevice known = Known(device);
            if (!known.IsConnected)
            {
                throw new NotConnectedException("The phone " + known.FriendlyName + " is not connected");
            }
            return known;
        }

        private void CreateDevice(CommandItem cmdItem)
        {
            IDevice device = cmdItem.Object as IDevice;
            MobileDevice created = m_phoneComm.Create(device != null ? device.SerialNumber : (string)cmdItem.Object);
            cmdItem.Object = created;
            if (created == null)
            {
                cmdItem.ErrorCode = AldavoError.DeviceNotConnected;
                return;
            }
            m_phoneComm.Notify(ECommandNumber.DeviceListUpdatedNtf, null);
        }

        private void SetActiveDevice(CommandItem cmdItem)
        {
            IDevice device = cmdItem.Object as IDevice;
            if (device == null)
            {
                m_phoneComm.ActiveDevice = null;
                return;
            }
            MobileDevice active = Known(device);
            m_phoneComm.ActiveDevice = active;
            cmdItem.Object = active;
            if (!active.IsConnected)
            {
                cmdItem.ErrorCode = AldavoError.DeviceNotConnected;
            }
            else if (!active.IsCatalogsCompatible)
            {
                cmdItem.ErrorCode = AldavoError.IncompatibleClient;
            }
            else
            {
                // the phone's folders for the UI, and its purchase history for the engine
                m_phoneComm.Engine.EnqueueCommand(new CommandItem(ECommandNumber.GetDevicePaths));
                CommandItem history = new CommandItem(ECommandNumber.ReceivePurchaseHistory);
                history.Object = active;
                m_phoneComm.Engine.EnqueueCommand(history);
            }
        }

        private void RemoveDevice(CommandItem cmdItem)
        {
            MobileDevice device = Known(cmdItem.Object as IDevice);
            cmdItem.Object = device;
            if (device.IsConnected)
            {
                cmdItem.ErrorCode = AldavoError.AlreadyInUse;
                return;
            }
            m_phoneComm.Forget(device);
            m_phoneComm.Notify(ECommandNumber.DeviceListUpdatedNtf, null);
        }

        private void SetFriendlyName(CommandItem cmdItem)
        {
            MobileDevice device = Known(cmdItem.Object as IDevice);
            device.Rename((string)cmdItem.Object2);
            m_phoneComm.SaveKnownDevices();
            cmdItem.Object = device;
            m_phoneComm.Notify(ECommandNumber.DeviceUpdatedNtf, device);
        }

        private void GetDeviceFileList(CommandItem cmdItem)
        {
            Handset handset = Connected(null).Handset;
            string[] folders = (string[])cmdItem.Object;
            List<IDeviceFileInfo>[] files = new List<IDeviceFileInfo>[folders.Length];
            for (int i = 0; i < folders.Length; i++)
            {
                try
                {
                    files[i] = new List<IDeviceFileInfo>();
                    foreach (HandsetFile file in handset.ListFiles(folders[i]))
                    {
                        FileContentHandler content = new FileContentHandler();
                        content.SetFilename(file.Name);
                        content.ParseContent();
                        files[i].Add(new DeviceFileInfo(file.Name, (uint)file.Size, content.MimeType(), folders[i]));
                    }
                }
                catch (HandsetException)
                {
                    // a folder that the phone lacks holds no files (a null list would leave the last phone's files in the tree)
                }
            }
            cmdItem.Object2 = folders;
            cmdItem.Object = files;
        }

        private void GetDevicePaths(CommandItem cmdItem)
        {
            Dictionary<string, string> paths = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> path in Connected(null).Handset.Paths)
            {
                paths[path.Key] = path.Value;
            }
            cmdItem.Object = paths;
        }

        private void GetDeviceApplicationList(CommandItem cmdItem)
        {
            List<ApplicationInfo> applications = new List<ApplicationInfo>();
            foreach (HandsetApplication installed in Connected(null).Handset.Applications)
            {
                ApplicationInfo application = new ApplicationInfo();
                application.Uid = installed.Uid;
                application.Name = installed.Name;
                application.Version = installed.Version;
                applications.Add(application);
            }
            cmdItem.Object = applications;
        }

        private void UninstallApplication(CommandItem cmdItem)
        {
            Handset handset = Connected(null).Handset;
            List<ApplicationInfo> applications = (List<ApplicationInfo>)cmdItem.Object;
            for (int i = 0; i < applications.Count; i++)
            {
                ApplicationInfo application = applications[i];
                application.Uninstalled = handset.Uninstall(application.Uid);
                applications[i] = application;
                if (!application.Uninstalled)
                {
                    cmdItem.ErrorCode = AldavoError.DeviceOperationFailed;
                }
            }
        }

        private void DeleteFile(CommandItem cmdItem)
        {
            Handset handset = Connected(null).Handset;
            List<DeleteFileInfo> files = (List<DeleteFileInfo>)cmdItem.Object;
            for (int i = 0; i < files.Count; i++)
            {
                DeleteFileInfo file = files[i];
                try
                {
                    handset.DeleteFile(file.FileName);
                    file.Deleted = true;
                }
                catch (HandsetException ex)
                {
                    cmdItem.ErrorCode = ErrorOf(ex.Error);
                    cmdItem.ErrorMsg = ex.Message;
                }
                files[i] = file;
            }
        }

        /// <summary>
        /// Copies each file to the phone (then installs it or sets it as wallpaper, ringtone or theme, as its
        /// action says) or from the phone to the PC, telling the progress and the end of each on its transfer info.
        /// </summary>
        private void TransferFile(CommandItem cmdItem)
        {
            Handset handset = Connected(null).Handset;
            List<BaseFileTransferInfo> transfers = (List<BaseFileTransferInfo>)cmdItem.Object;
            foreach (BaseFileTransferInfo transfer in transfers)
            {
                Progress(transfer, 0);
            }
            foreach (BaseFileTransferInfo transfer in transfers)
            {
                try
                {
                    if (transfer.SourceFile.StartsWith("\\\\") || transfer.Direction == EFileTransferDirection.ToPC)
                    {
                        string name = transfer.SourceFile.Substring(transfer.SourceFile.LastIndexOf('\\') + 1);
                        handset.CopyFromPhone(transfer.SourceFile, Path.Combine(transfer.TargetLocation, name), percentage => Progress(transfer, percentage));
                        transfer.Filename = name;
                    }
                    else
                    {
                        string name = String.IsNullOrEmpty(transfer.Filename) ? Path.GetFileName(transfer.SourceFile) : transfer.Filename;
                        transfer.Filename = handset.CopyToPhone(transfer.SourceFile, transfer.TargetLocation, name, percentage => Progress(transfer, percentage));
                        string phoneFile = transfer.TargetLocation + transfer.Filename;
                        switch (transfer.Action)
                        {
                            case EFileTransferAction.Install:
                                bool theme = transfer.ContentType == LocContentStr.LocContentTheme;
                                HandsetApplication installed = handset.Install(phoneFile, theme);
                                if (theme)
                                    transfer.ThemeName = installed.Name;
                                else
                                    transfer.ApplicationUid = installed.Uid;
                                break;
                            case EFileTransferAction.SetWallPaper:
                                handset.SetWallpaper(phoneFile);
                                break;
                            case EFileTransferAction.SetRingTone:
                                handset.SetRingtone(phoneFile);
                                break;
                            case EFileTransferAction.SetTheme:
                                handset.SetTheme(phoneFile);
                                break;
                        }
                    }
                    bool cancel = false;
                    transfer.OnFileTransferNotify(ref cancel, 0, 100, 0, 0);
                }
                catch (HandsetException ex)
                {
                    transfer.FireTransferCompleted((uint)ErrorOf(ex.Error), transfer.SourceFile);
                    if (ex.Error == HandsetError.NotConnected)
                    {
                        cmdItem.ErrorCode = AldavoError.DeviceConnectionLost;
                    }
                }
                catch (IOException ex)
                {
                    transfer.FireTransferCompleted((uint)AldavoError.DeviceFileSystemError, transfer.SourceFile);
                    cmdItem.ErrorMsg = ex.Message;
                }
            }
        }

        private static bool Progress(BaseFileTransferInfo transfer, int percentage)
        {
            bool cancel = false;
            transfer.OnFileTransferNotify(ref cancel, 0, (uint)percentage, 0, 0);
            return !cancel;
        }

        /// <summary>
        /// Fetches each rights object and puts it on the phone, in the Rights folder of its phone memory.
        /// </summary>
        private void DownloadDRM(CommandItem cmdItem)
        {
            Handset handset = Connected(null).Handset;
            string folder = handset.Drives[0].Letter + ":\\Rights\\";
            foreach (RightsObject rights in (List<RightsObject>)cmdItem.Object)
            {
                string file = Path.GetTempFileName();
                try
                {
                    using (WebClient client = new WebClient())
                    {
                        client.DownloadFile(rights.Uri, file);
                    }
                    handset.CopyToPhone(file, folder, Path.GetFileName(new System.Uri(rights.Uri).AbsolutePath) + ".dr", percentage => true);
                }
                finally
                {
                    File.Delete(file);
                }
            }
        }

        /// <summary>
        /// Sends the payment SMS through the phone and tells the one who waits for it.
        /// </summary>
        private void SendSMS(CommandItem cmdItem)
        {
            try
            {
                Dictionary<string, SMSDetail> messages = (Dictionary<string, SMSDetail>)cmdItem.Object;
                if (messages == null || messages.Count == 0)
                {
                    cmdItem.ErrorCode = AldavoError.ObjectNull;
                }
                else
                {
                    Handset handset = Connected(null).Handset;
                    foreach (SMSDetail message in messages.Values)
                    {
                        handset.SendSms(message.Address, message.Message);
                    }
                }
            }
            catch (HandsetException ex)
            {
                cmdItem.ErrorCode = ErrorOf(ex.Error);
                cmdItem.ErrorMsg = ex.Message;
            }
            catch (NotConnectedException ex)
            {
                cmdItem.ErrorCode = AldavoError.DeviceNotConnected;
                cmdItem.ErrorMsg = ex.Message;
            }
            cmdItem.FireCommandExecutedEvent(null);
        }

        /// <summary>
        /// Reads the phone's purchase history into the phone's folder on the PC; answered only when read.
        /// </summary>
        private bool ReceivePurchaseHistory(CommandItem cmdItem)
        {
            MobileDevice device = Connected(cmdItem.Object as IDevice);
            string path = Path.Combine(Folders.GetDeviceFolder(m_phoneComm.Settings, device), "history.xml");
            if (device.GetPurchaseHistoryFromDevice(path) != 0)
            {
                return false;
            }
            cmdItem.Object = device;
            cmdItem.Object2 = path;
            return true;
        }
    }
}
