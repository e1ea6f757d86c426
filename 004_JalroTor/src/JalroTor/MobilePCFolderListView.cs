/*
 * Lists the files kept on the PC for the active mobile device in a two-column view (file name and
 * localized content type) and lets the user import, delete or send them to the device from a
 * context menu. UpdateList, ImportFile and transfer-complete commands all pass each path to
 * AddFileToList, which classifies the file by name and appends a row. The context menu is rebuilt
 * when it opens and when a device is found or removed, based on device state and whether any rows
 * are checked. Delete and transfer act on the checked rows and enqueue history commands on the
 * main form for rows backed by history data.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Common;
using Microsoft.Win32;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.Queueing;
using Aldavo.Common.DataTypes.PurchaseSync;
using System.IO;

namespace JalroTor
{
    /// <summary>
    /// A list panel whose rows are either plain files found on disk or history entries added
    /// through AddNotificationItem. The row's DataTag tells the two apart later.
    /// </summary>
    public class MobilePCFolderListView : SkinListViewNew
    {
        /// <summary>
        /// Owning panel. It receives the focus notifications and is the owner of the context menu.
        /// </summary>
        private MobileTabPCSubPanel m_parent;

        /// <summary>
        /// Paths gathered by UpdateList. The non-copy branch of ImportFile also adds to it and
        /// checks it to skip duplicates.
        /// </summary>
        private List<string> m_fileNames;

        private SkinContextMenu m_contextMenu;
        /// <summary>
        /// These item instances live for the control's lifetime. Menu contents change by removing
        /// and re-adding the same objects, never by creating new ones.
        /// </summary>
        private SkinToolStripMenuItem m_importFile;
        private SkinToolStripMenuItem m_delete;
        private SkinToolStripMenuItem m_installCopy;
        private SkinToolStripMenuItem m_refresh;

        public MobilePCFolderListView(MobileTabPCSubPanel parent)
            : base(parent)
        {
            m_parent = parent;
            m_bIsNotificationsList = true;
            // The control, its inner list and its column header all forward mouse-enter to
            // FirePanelFocusedEvent, so hovering over any part reports the panel as focused.
            MouseEnter += new System.EventHandler(MobilePCFolderListView_MouseEnter);
            m_fileNames = new List<string>();
        }

        private void MobilePCFolderListView_MouseEnter(object sender, System.EventArgs e)
        {
            m_parent.FirePanelFocusedEvent();
        }

        ~MobilePCFolderListView()
        {
            // Detaches the command handler that Initialize attached to the main form's event.
            m_skinOptions.MainForm.UICommandReceivedEvent -= MainForm_CommandReceivedEvent;
        }

        /// <summary>
        /// Builds localized Name and Content type headers and turns on selection in the inner list.
        /// It then builds the context menu, subscribes to main-form commands and creates the list
        /// manager. The returned value is whatever InitializeContextMenu returns.
        /// </summary>
        public override AldavoError Initialize()
        {
            AldavoError nRetVal = AldavoError.NO_ERROR;

            LocalizationProvider oLocMan = m_skinOptions.MainForm.Lang;

            string[] oHeaderTexts = { oLocMan.GetString("Column.Name"), oLocMan.GetString("Column.ContentType") };

            Initialize(true, oHeaderTexts, 337, false);

            List<CommandItem> oButtons = new List<CommandItem>();
            CommandItem oTempCmdItem = new CommandItem();
            oButtons.Add(oTempCmdItem);

            m_list.IsListView = true;
            m_list.IsSelectionEnabled = true;
            m_list.MouseEnter += new EventHandler(m_list_MouseEnter);
            m_columnHeader.MouseEnter += new EventHandler(m_columnHeader_MouseEnter);
            m_skinOptions.IsBorders = true;

            // The menu must exist before it is assigned as ContextMenuStrip and before its Closed
            // and Opened events are hooked just below.
            nRetVal = InitializeContextMenu();
            ContextMenuStrip = m_contextMenu;

            m_contextMenu.Closed += new ToolStripDropDownClosedEventHandler(m_contextMenu_Closed);
            m_contextMenu.Opened += new System.EventHandler(m_contextMenu_Opened);
            // From here on, device found, device removed and transfer-complete commands reach
            // MainForm_CommandReceivedEvent.
            m_skinOptions.MainForm.UICommandReceivedEvent += MainForm_CommandReceivedEvent;

            historyListManager = new MobilePCListViewManager(this);

            return nRetVal;
        }

        /// <summary>
        /// Empty override, so history data never changes button visibility in this list.
        /// </summary>
        public override void SetButtonVisible(HistoryData historyData)
        {
        }


        protected override void UpdateNotificationsHeader()
        {
            // Passes the singular and plural localization keys. The base class chooses between
            // them for the header text.
            UpdateNotificationsHeader("Notification.NewItemMobile", "Notification.NewItemsMobile");
        }

        /// <summary>
        /// Picks the mobile-content entry from the filter dictionary. A null dictionary yields an
        /// empty list. A dictionary without the MobileContent key makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        public override List<HistoryData> SelectHistoryDataList(Dictionary<EContentFilter, List<HistoryData>> historyDataDic)
        {
            List<HistoryData> historyDataList = new List<HistoryData>();
            if (historyDataDic != null) {
                historyDataList = historyDataDic[EContentFilter.MobileContent];
                    }
            return historyDataList;
        }

        /// <summary>
        /// Keeps only the first two fields of the history array, matching the two columns. The
        /// second field is passed through the localization provider first. ToArray must return at
        /// least two entries.
        /// </summary>
        protected override string[] HistoryDataToArray(HistoryData aHistoryData)
        {
            string[] retVal = null;

            string[] itemTable = aHistoryData.ToArray();
            itemTable[1] = m_locProvider.GetString(itemTable[1]);//ContentType

            retVal = new string[2];

            for (int i = 0; i < 2; i++) {
                retVal[i] = itemTable[i];
            }

            return retVal;
        }

        private void MainForm_CommandReceivedEvent(CommandItem cmdItem)
        {
            // Commands carrying any error code are ignored.
            if (cmdItem.ErrorCode == AldavoError.NO_ERROR) {
                switch (cmdItem.CommandNumber) {
                    // Found and removed share one path: both refresh the menu for the device
                    // carried in cmdItem.Object.
                    case ECommandNumber.CommandNumberDeviceRemoved:
                    //fall through
                    case ECommandNumber.CommandNumberDeviceFound:
                        UpdateContextMenu((IDevice)(cmdItem.Object));
                        break;

                    case ECommandNumber.CommandNumberTransferComplete:
                        // Rows are added only for transfers marked as processed. Object must then
                        // be a list of BaseFileTransferInfo.
                        if (cmdItem.Processed) {
                            UpdatePCListInTransfer((List<BaseFileTransferInfo>)(cmdItem.Object));
                        }
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Hands out the inner list's checked-item collection as is.
        /// </summary>
        public List<VirtualItem> GetCheckedItems()
        {
            return m_list.CheckedItems;
        }

        /// <summary>
        /// Each row's path is TargetLocation joined with Filename. For example, "C:\Imported" and
        /// "a.jpg" give "C:\Imported\a.jpg". After all rows are added, Recalculate and a forced
        /// Invalidate/Update make the new rows show at once.
        /// </summary>
        public void UpdatePCListInTransfer(List<BaseFileTransferInfo> bfti)
        {
            foreach (BaseFileTransferInfo bfInfo in bfti) {
                AddFileToList(Path.Combine(bfInfo.TargetLocation, bfInfo.Filename));
            }
            Recalculate();
            m_list.Invalidate(true);
            m_list.Update();
        }

        /// <summary>
        /// Refills m_fileNames from the active device's imported folder and then its transferred
        /// folder, and appends a row for each file. With no active device the name list stays empty
        /// and no rows are added.
        /// </summary>
        public override void UpdateList()
        {
            m_fileNames.Clear();

            if (m_skinOptions.MainForm.ActiveDevice != null) {
                // Directory.GetFiles throws if a folder is missing, so both folders must exist
                // whenever a device is active.
                m_fileNames.AddRange(Directory.GetFiles(Folders.GetImportedFolder(m_skinOptions.MainForm.Settings, m_skinOptions.MainForm.ActiveDevice)));
                m_fileNames.AddRange(Directory.GetFiles(Folders.GetTransferredFolder(m_skinOptions.MainForm.Settings, m_skinOptions.MainForm.ActiveDevice)));
            }
            foreach (string s in m_fileNames) {
                AddFileToList(s);
            }
        }

        /// <summary>
        /// Adds a row keyed by the history entry's absolute PC paths. Any result other than
        /// UNDEFINED counts as success.
        /// </summary>
        public override AldavoError AddNotificationItem(string[] itemTexts, List<CommandItem> buttons, HistoryData aHistoryData)
        {
            AldavoError nRetVal = AldavoError.UNDEFINED;

            nRetVal = AddNotificationItem(aHistoryData.AbsolutePCPaths, itemTexts, buttons);
            if (nRetVal != AldavoError.UNDEFINED) {
                // Relies on the base method appending the new row at the end: the last item is the
                // one just added. It gets the history data as its DataTag.
                m_notificationsList.Items[(m_notificationsList.Items.Count - 1)].DataTag = aHistoryData;
                if (aHistoryData.IsProtected) {
                    // Index 1, DRM
                    m_notificationsList.Items[m_notificationsList.Items.Count - 1].EnableOverlayIcon(1);
                }
            }
            return nRetVal;
        }

        /// <summary>
        /// Creates the four items in the order import, delete, install/copy, refresh. Each Name is
        /// a fixed identifier and each Text comes from the localization provider.
        /// </summary>
        public AldavoError InitializeContextMenu()
        {
            AldavoError nRetVal = AldavoError.NO_ERROR;
            LocalizationProvider oLocProvider = m_skinOptions.MainForm.Lang;

            m_contextMenu = new SkinContextMenu(m_parent);
            m_importFile = new SkinToolStripMenuItem(m_contextMenu, false);
            m_importFile.Name = "Import file";
            m_importFile.Text = oLocProvider.GetString("ContextMenu.ImportFile");
            m_importFile.Click += new System.EventHandler(importFile_Click);

            m_delete = new SkinToolStripMenuItem(m_contextMenu, false);
            m_delete.Name = "Delete";
            m_delete.Text = oLocProvider.GetString("ContextMenu.Delete");
            m_delete.Click += new System.EventHandler(delete_Click);

            m_installCopy = new SkinToolStripMenuItem(m_contextMenu, false);
            m_installCopy.Name = "Install/Copy to Device";
            m_installCopy.Text = oLocProvider.GetString("ContextMenu.InstallCopyToDevice");
            m_installCopy.Click += new System.EventHandler(installCopy_Click);

            m_refresh = new SkinToolStripMenuItem(m_contextMenu, false);
            m_refresh.Name = "Refresh";
            m_refresh.Text = oLocProvider.GetString("ContextMenu.Refresh");

            ToolStripItem[] items = { m_importFile, m_delete, m_installCopy, m_refresh };

            m_contextMenu.Items.AddRange(items);

            return nRetVal;
        }

        /// <summary>
        /// Adds files to the list. With copy set, each file is copied into the active device's
        /// import folder; without it, each path is listed in place. Both branches end with
        /// Recalculate and a repaint, and the method returns NO_ERROR.
        /// </summary>
        public AldavoError ImportFile(string[] paths, bool copy)
        {
            AldavoError nRetVal = AldavoError.NO_ERROR;

            if (copy) {
                // An exception from any file skips the rest of the batch with no message. Files
                // handled before it stay copied and listed.
                try {
                    foreach (string s in paths) {
                        // The target keeps only the source file name. For example, "D:\pics\a.jpg"
                        // becomes "<import folder>\a.jpg". Two sources with the same name in
                        // different folders therefore collide, and the second one triggers the
                        // overwrite prompt.
                        string importFolderPath = Path.Combine(Folders.GetImportedFolder(m_skinOptions.MainForm.Settings, m_skinOptions.MainForm.ActiveDevice), Path.GetFileName(s));
                        if (!File.Exists(importFolderPath)) {
                            // Copy Path to target folder ...
                            File.Copy(s, importFolderPath);
                            AddFileToList(importFolderPath);
                        }
                        else {
                            LocalizationProvider locMan = m_skinOptions.MainForm.Lang;

                            string text = string.Format(locMan.GetString("MessageBox.FileExist"), Path.GetFileName(s));
                            ConfirmationDlg dialog = new ConfirmationDlg(m_skinOptions.MainForm);
                            dialog.SetText(text);
                            // Only OK overwrites the existing file. Any other answer leaves it
                            // untouched and adds no row.
                            if (DialogResult.OK == dialog.ShowDialog()) {
                                File.Copy(s, importFolderPath, true);
                                AddFileToList(importFolderPath);
                            }
                        }
                    }
                }
                catch (Exception) {
                }
            }
            else {
                // Paths already in m_fileNames are skipped, so importing the same file twice
                // without copying adds only one row.
                foreach (string s in paths) {
                    if (!m_fileNames.Contains(s)) {
                        m_fileNames.Add(s);
                        AddFileToList(s);
                    }
                }
            }
            Recalculate();
            m_list.Invalidate(true);
            m_list.Update();
            return nRetVal;
        }

        /// <summary>
        /// Returns false when the list or its checked collection is null. Otherwise it returns true
        /// only if at least one row is checked.
        /// </summary>
        public bool IsItemsChecked()
        {
            if (m_list == null || m_list.CheckedItems == null) {
                return false;
            }
            else if (m_list.CheckedItems.Count > 0) {
                return true;
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// With nothing checked, nothing happens and NO_ERROR is returned. Otherwise the user
        /// confirms, the files of each checked row are deleted, the rows are removed and history
        /// commands are queued. A failure on one row shows a message and moves on to the next row.
        /// </summary>
        public AldavoError DeleteFileFromPC()
        {
            AldavoError nRetVal = AldavoError.NO_ERROR;
            LocalizationProvider locMan = m_skinOptions.MainForm.Lang;

            List<VirtualItem> checkedItems = m_list.CheckedItems;
            int count = checkedItems.Count;

            if (count > 0) {
                ConfirmationDlg dialog = new ConfirmationDlg(m_skinOptions.MainForm);
                // Several rows: the prompt shows only the count, for example 3 in the many-files
                // text.
                if (count > 1) {
                    string text = string.Format(locMan.GetString("MessageBox.DeletePC.Many"), count);
                    dialog.SetText(text);
                }
                else {
                    string text = null;
                    string deviceName = string.Empty;
                    // For one row, the prompt names the history entry when DataTag is HistoryData.
                    // Otherwise it uses the file name of the first path.
                    if (checkedItems[0].DataTag != null && checkedItems[0].DataTag is HistoryData)
                        deviceName = ((HistoryData)checkedItems[0].DataTag).Name;
                    else
                        deviceName = Path.GetFileName(checkedItems[0].AbsolutePath[0]);

                    if (checkedItems[0].AbsolutePath != null && 0 < checkedItems[0].AbsolutePath.Count) {
                        text = string.Format(locMan.GetString("MessageBox.DeletePC.One"), deviceName);
                    }
                    else {
                        nRetVal = AldavoError.INDEX_ERROR;
                        MessageDlg dlg = new MessageDlg(m_skinOptions.MainForm, string.Format(locMan.GetString("ErrorMsg.Failed.DeleteFile.PC"), checkedItems[0].Tag), "Nokia Download!");
                        dlg.ShowDialog();
                        return nRetVal;
                    }
                    dialog.SetText(text);
                }

                if (DialogResult.OK == dialog.ShowDialog()) {
                    for (int i = 0; i < count; ++i) {
                        try {
                            // Rows without paths show the failure message and stay in the list.
                            if (checkedItems[i].AbsolutePath != null && 0 < checkedItems[i].AbsolutePath.Count) {
                                foreach (string s in checkedItems[i].AbsolutePath) {
                                    // Every path of a row is deleted before the row is removed. If
                                    // a later path fails, earlier ones are already gone and the
                                    // row remains.
                                    File.Delete(s);
                                }
                                if (checkedItems[i].DataTag != null) {
                                    // For history-backed rows, SetIsTransferredPC is queued, the
                                    // row is removed, then SetIsTransferredMobile is queued, both
                                    // keyed by the entry's Key. DataTag must be HistoryData here
                                    // or the cast throws and the generic failure message appears.
                                    CommandItem cmd = new CommandItem(ECommandNumber.CommandNumberHistorySetIsTransferredPC);
                                    cmd.Object2 = ((HistoryData)checkedItems[i].DataTag).Key;
                                    m_skinOptions.MainForm.EnqueueCommand(cmd);
                                    checkedItems[i].LastCommand = ECommandNumber.CommandNumberHistorySetIsTransferredPC;

                                    m_list.RemoveItem(checkedItems[i]);

                                    cmd = new CommandItem(ECommandNumber.CommandNumberHistorySetIsTransferredMobile);
                                    cmd.Object2 = ((HistoryData)checkedItems[i].DataTag).Key;
                                    m_skinOptions.MainForm.EnqueueCommand(cmd);
                                }
                                else {
                                    m_list.RemoveItem(checkedItems[i]);
                                }
                            }
                            else {
                                MessageDlg dlg = new MessageDlg(m_skinOptions.MainForm, string.Format(locMan.GetString("ErrorMsg.Failed.DeleteFile.PC"), checkedItems[i].Tag), "Nokia Download!");
                                dlg.ShowDialog();
                            }
                        }
                        catch (System.IO.IOException) {
                            MessageDlg dlg = new MessageDlg(m_skinOptions.MainForm, string.Format(locMan.GetString("ErrorMsg.Failed.DeleteFile.FileInUse"), checkedItems[i].Tag), "Nokia Download!");
                            dlg.ShowDialog();
                        }
                        catch (Exception) {
                            MessageDlg dlg = new MessageDlg(m_skinOptions.MainForm, string.Format(locMan.GetString("ErrorMsg.Failed.DeleteFile.PC"), checkedItems[i].Tag), "Nokia Download!");
                            dlg.ShowDialog();
                        }
                    }
                    // Runs only after the user confirmed, once all rows have been tried.
                    m_list.ClearCheckedItems();
                }
            }
            return nRetVal;
        }

        /// <summary>
        /// Returns DEVICE_NOT_CONNECTED_ERROR when there is no active device or it is disconnected,
        /// and NO_ERROR otherwise. Checked rows are sorted into three groups. Dependency items go
        /// to a PurchaseSyncInstall command, multiple-file items go to a PurchaseSyncCheckUpdate
        /// command, and all others are queued in the transfer manager.
        /// </summary>
        public AldavoError TransferToDevice()
        {
            FileTransferManager manager = new FileTransferManager(m_skinOptions.MainForm);
            List<VirtualItem> checkedItems = m_list.CheckedItems;
            List<string> redownloadItems = new List<string>();
            List<string> mulsumRedownloadItems = new List<string>();

            if(m_skinOptions.MainForm.ActiveDevice == null || !m_skinOptions.MainForm.ActiveDevice.IsConnected)
            {
                return AldavoError.DEVICE_NOT_CONNECTED_ERROR;
            }

            //Parse checked items and add to transferqueue
            foreach (VirtualItem itemToTransfer in checkedItems) {
                FileTransferInfo fti = new FileTransferInfo();

                if (null != itemToTransfer.DataTag) //Catalog item
                {
                    HistoryData itemData = (HistoryData)itemToTransfer.DataTag;

                    //a media item used with a dependency? needs redownloading
                    if (itemData.IsDependencyItem)
                    {
                        redownloadItems.Add(itemData.Key);
                        continue; //skip
                    }

                    //media item used with a multiple file dependency? needs download from pc as storage
                    if (itemData.IsMultipleFilesItem)
                    {
                        mulsumRedownloadItems.Add(itemData.Key);
                        continue; //skip
                    }

                    // History-backed rows carry their MIME types, content type and rights objects.
                    // The history Key goes in UserData.
                    fti.MIMEType = itemData.Mime;
                    fti.DeliveryMIME = itemData.DeliveryMime;
                    fti.UserData = itemData.Key;
                    fti.ContentType = itemData.ContentType;
                    fti.RightsObjects = itemData.RightsObjects;//cannot be null for protected content

                    if (ESpecialContent.SpecialContentNokiaClient == itemData.SpecialContent) {
                        fti.DirectMobileClientUpdate = true;
                    }

                    // Queued while the transfer list is being built, before Send runs.
                    CommandItem cmd = new CommandItem(ECommandNumber.CommandNumberHistorySetIsTransferredMobile);
                    cmd.Object2 = itemData.Key;
                    m_skinOptions.MainForm.EnqueueCommand(cmd);
                }

                // Plain file rows, with no DataTag, transfer with only direction and source set. A
                // row with no paths leaves SourceFile unset.
                fti.Direction = EFileTransferDirection.ETransferToMobileDevice;
                if (null != itemToTransfer.AbsolutePath) {
                    fti.SourceFile = itemToTransfer.AbsolutePath[0];
                }
                manager.TransferLocation(fti);
                manager.Add(fti);
            }

            if (null != m_skinOptions && 0 < manager.Count) {
                // Counts queued files plus dependency items. For example, 1 file and 0 dependency
                // items give 1, so SetAsOption is called; 1 file and 1 dependency item give 2, so
                // it is not. Multiple-file items are not counted.
                if (1 == (manager.Count + redownloadItems.Count))
                    manager.SetAsOption();

                manager.Send(); //last file triggers the dialog popup (or error)
            }

            //handle content that needs direct software scheduling
            if (0 < redownloadItems.Count) {
                CommandItem cmd = new CommandItem(ECommandNumber.CommandNumberPurchaseSyncInstall);
                cmd.Object = redownloadItems;
                m_skinOptions.MainForm.EnqueueCommand(cmd);
            }

            //songs with dependents cannot be installed twice, user has to download from pc
            if (0 < mulsumRedownloadItems.Count) {
                CommandItem cmd = new CommandItem(ECommandNumber.CommandNumberPurchaseSyncCheckUpdate);
                cmd.Object = mulsumRedownloadItems;
                m_skinOptions.MainForm.EnqueueCommand(cmd);
            }

            return AldavoError.NO_ERROR;
        }

        private void m_contextMenu_Closed(object sender, System.EventArgs e)
        {
            // Clears the highlight on the previously selected row once the menu closes, then
            // repaints. PrevSelected must be set by then.
            m_list.PrevSelected.IsSelected = false;
            Invalidate(true);
            Update();
        }

        private void m_columnHeader_MouseEnter(object sender, EventArgs e)
        {
            m_parent.FirePanelFocusedEvent();
        }

        private void m_list_MouseEnter(object sender, EventArgs e)
        {
            m_parent.FirePanelFocusedEvent();
        }

        private void m_contextMenu_Opened(object sender, System.EventArgs e)
        {
            // The menu is rebuilt each time it opens, so it reflects the device and check state at
            // that moment.
            UpdateContextMenu();
        }

        private void importFile_Click(object sender, System.EventArgs e)
        {
            // ImportFile runs whatever the dialog result. On Cancel, FileNames is an empty array,
            // so nothing is copied, but the list is still repainted.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = m_skinOptions.MainForm.Lang.GetString("ContextMenu.ImportFile");
            dialog.Multiselect = true;
            dialog.ShowDialog();
            ImportFile(dialog.FileNames, true);
        }

        private void delete_Click(object sender, System.EventArgs e)
        {
            DeleteFileFromPC();
        }

        private void installCopy_Click(object sender, System.EventArgs e)
        {
            TransferToDevice();
        }

        /// <summary>
        /// Tracing the branches: a disconnected device removes delete and install/copy. With no
        /// device or a connected one, the else branch re-adds both even if nothing is checked,
        /// because it runs after the unchecked test. With no device, import is removed. Exceptions
        /// are swallowed, leaving the menu as it was.
        /// </summary>
        private void UpdateContextMenu()
        {
            try {
                bool mod = true;
                IDevice device = GetMainForm().ActiveDevice;

                if (null == device) {
                    RemoveItemFromContextMenu(m_importFile);
                    mod = false;
                }

                if (!IsItemsChecked()) {
                    RemoveItemFromContextMenu(m_delete);
                    RemoveItemFromContextMenu(m_installCopy);
                    mod = false;
                }

                if (null != device && device.IsConnected == false) {
                    RemoveItemFromContextMenu(m_delete);
                    RemoveItemFromContextMenu(m_installCopy);

                    mod = false;

                }
                else {
                    AddItemToContextMenu(m_installCopy);
                    AddItemToContextMenu(m_delete);
                    mod = false;
                }

                if (mod) {
                    AddItemToContextMenu(m_installCopy);
                    AddItemToContextMenu(m_delete);
                }
            }
            catch (Exception) {

            }
        }

        /// <summary>
        /// Ignores a null device and any device other than the active one. With nothing checked,
        /// delete and install/copy are removed. Otherwise they are shown only while the device is
        /// connected.
        /// </summary>
        private void UpdateContextMenu(IDevice device)
        {
            try {
                bool modify = true;
                IDevice currentDevice = GetMainForm().ActiveDevice;
                if (null == device || !device.Equals(currentDevice)) {
                    return;
                }

                if (!IsItemsChecked()) {
                    RemoveItemFromContextMenu(m_delete);
                    RemoveItemFromContextMenu(m_installCopy);
                    modify = false;
                }

                if (modify) {
                    if (device.IsConnected == false) {
                        RemoveItemFromContextMenu(m_delete);
                        RemoveItemFromContextMenu(m_installCopy);
                    }
                    else {
                        AddItemToContextMenu(m_installCopy);
                        AddItemToContextMenu(m_delete);
                    }
                }
            }
            catch (Exception) {

            }
        }

        /// <summary>
        /// The membership test makes removal safe to repeat when the item is already absent.
        /// </summary>
        private void RemoveItemFromContextMenu(SkinToolStripMenuItem item)
        {
            if (m_contextMenu.Items.Contains(item))
                m_contextMenu.Items.Remove(item);
        }

        /// <summary>
        /// Add appends at the end, so re-added items change position. For example, [import,
        /// refresh] plus install/copy and then delete gives [import, refresh, install/copy,
        /// delete].
        /// </summary>
        private void AddItemToContextMenu(SkinToolStripMenuItem item)
        {
            if (!m_contextMenu.Items.Contains(item))
                m_contextMenu.Items.Add(item);
        }

        /// <summary>
        /// Builds one row from a path: the file name and a localized category chosen from the name
        /// alone. Both image types map to Image, both audio types to Music, and anything unmatched
        /// to Others. The path must name an existing file because FileInfo.Length is read.
        /// </summary>
        private void AddFileToList(string path)
        {
            LocalizationProvider locProvider = m_skinOptions.MainForm.Lang;

            string[] parts = new string[2];

            FileInfo fileInfo = new FileInfo(path);
            long fileSize = (fileInfo.Length + 500) / 1000;

            string name = Path.GetFileName(path);
            parts[0] = name;

            string contentType;
            FileContentHandler cont = new FileContentHandler();
            cont.SetFilename(name);
            cont.ParseContent();
            switch( cont.ContentType() ) {
                case EContentType.ContentTypeImage:
                case EContentType.ContentTypeImageJpg: {
                    contentType = m_skinOptions.MainForm.Lang.GetString("ContentType.Image");
                } break;
                case EContentType.ContentTypeAudio:
                case EContentType.ContentTypeAudioMp3: {
                    contentType = m_skinOptions.MainForm.Lang.GetString("ContentType.Music");
                } break;
                case EContentType.ContentTypeVideo: {
                    contentType = m_skinOptions.MainForm.Lang.GetString("ContentType.Video");
                } break;
                case EContentType.ContentTypeApplication: {
                    contentType = m_skinOptions.MainForm.Lang.GetString("ContentType.Application");
                } break;
                case EContentType.ContentTypeGame: {
                    contentType = m_skinOptions.MainForm.Lang.GetString("ContentType.Game");
                } break;
                default: {
                    contentType = m_skinOptions.MainForm.Lang.GetString("ContentType.Others");
                } break;
            }
            parts[1] = contentType;

            List<CommandItem> buttons = new List<CommandItem>();
            CommandItem tempCmdItem = new CommandItem();
            buttons.Add(tempCmdItem);

            List<string> absolutePathsList = new List<string>();
            absolutePathsList.Add(path);
            // The row carries a single-entry path list, which delete and transfer later read as
            // AbsolutePath.
            AddListViewItem(absolutePathsList, parts, buttons);
        }
    }

    /// <summary>
    /// Orders list view items by the text of one column. The flag reverses the order.
    /// </summary>
    internal class MobilePCListViewComparer : System.Collections.IComparer
    {
        int col;
        bool sameColumn;

        public MobilePCListViewComparer()
        {
            col = 0;
        }

        public MobilePCListViewComparer(int column, bool flag)
        {
            col = column;
            sameColumn = flag;
        }

        public int Compare(object x, object y)
        {
            // Column 1 is compared as a number after dropping the last three characters. For
            // example, "1500 KB" gives 1500 and "200 KB" gives 200, so 200 sorts first ascending,
            // where text order would put "1500 KB" first.
            if (col == 1) {
                string strLhs = ((System.Windows.Forms.ListViewItem)x).SubItems[col].Text;
                string strRhs = ((System.Windows.Forms.ListViewItem)y).SubItems[col].Text;
                int lhs = int.Parse(strLhs.Substring(0, strLhs.Length - 3));
                int rhs = int.Parse(strRhs.Substring(0, strRhs.Length - 3));
                if (sameColumn)
                    return rhs.CompareTo(lhs);
                else
                    return lhs.CompareTo(rhs);
            }
            else if (sameColumn)
                return String.Compare(((System.Windows.Forms.ListViewItem)y).SubItems[col].Text,
                    ((System.Windows.Forms.ListViewItem)x).SubItems[col].Text);
            else
                return String.Compare(((System.Windows.Forms.ListViewItem)x).SubItems[col].Text,
                    ((System.Windows.Forms.ListViewItem)y).SubItems[col].Text);
        }
    }
}
