/*
 * Lists the files in the active device's download folder on the PC, one row per file with its
 * name, a localized content type, and Install and Delete buttons, and handles those buttons.
 * Initialize sets up the columns, the file-name buffer and the list manager, so it must run before
 * UpdateList. Rows come from two sources: UpdateList tags each row with a file path string, while
 * AddNotificationItem tags it with a HistoryData. DeleteFileFromPC accepts either tag.
 * OnHistoryListCommand handles Delete and Install itself and passes every other command to the
 * base class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using Common;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.Queueing;
using System.Windows.Forms;
using Aldavo.Common.DataTypes.PurchaseSync;

#pragma warning disable 1591 // XML-kommentarer saknas

namespace JalroTor
{
    public class PCFolderListView : SkinListViewNew
    {
        private PCTabPage m_parent;
        private PCContentInformation m_PCContent;
        private SkinContextMenu m_contextMenu;

        /// <summary>
        /// Paths from the latest UpdateList scan; created in Initialize and cleared at the start of
        /// each scan.
        /// </summary>
        private List<string> m_fileNames;

        public PCFolderListView(PCTabPage parent) : 
            base (parent)
        {
            m_parent = parent;
            this.InitializeMembers();
        }

        ~PCFolderListView() {
        }

        public override void UpdateList()
        {
            // Without an active device there is no download folder to read, so the list is left as
            // it is.
            if (m_skinOptions.MainForm.ActiveDevice == null)
            {
                return;
            }
            try
            {
                m_fileNames.Clear();
                // The folder comes from a fresh PCContentInformation for the current settings and
                // device, so a device change changes which folder is read. Directory.GetFiles
                // returns only the files directly in that folder, not those in subfolders.
                m_fileNames.AddRange(Directory.GetFiles(new PCContentInformation(m_skinOptions.MainForm.Settings, m_skinOptions.MainForm.ActiveDevice).DownloadedFolder()));

                foreach (string file in m_fileNames)
                {
                    string[] texts = new string[2];
                    FileInfo fileInfo = new FileInfo(file);
                    LocalizationProvider locProvider = m_skinOptions.MainForm.Lang;
                    long getLong = (fileInfo.Length + (long)500 ) / (long)1000;
                    string strName = Path.GetFileName(file);
                    texts[0] = strName;
                    // The extension is lowercased and keeps its dot, so "Photo.JPG" yields ".jpg"
                    // and maps to Image. Any extension not listed falls through to Other.
                    string ext = Path.GetExtension(strName).ToLower();
                    string content;
                    if (ext == ".jpg" || ext == ".gif" || ext == ".bmp" || ext == ".png" || ext == ".jpeg")
                    {
                        content = locProvider.GetString("ContentType.Image");
                    }
                    else if (ext == ".mp3" || ext == ".mid" || ext == ".wav")
                    {
                        content = locProvider.GetString("ContentType.Music");
                    }
                    else if (ext == ".mpg" || ext == ".3gp" || ext == ".mpeg" || ext == ".mpe")
                    {
                        content = locProvider.GetString("ContentType.Video");
                    }
                    else if (ext == ".sis" || ext == ".sisx" || ext == ".jad" || ext == ".jar" || ext == ".java")
                    {
                        content = locProvider.GetString("ContentType.Application");
                    }
                    else
                    {
                        content = locProvider.GetString("ContentType.Other");
                    }
                    texts[1] = content;

                    List<CommandItem> buttons = new List<CommandItem>();

                    CommandItem installButton = new CommandItem(ECommandNumber.InstallToDevice);
                    installButton.Object = "Install";
                    // Object ends up holding the localized label, and Object2 carries the full
                    // path that the command handler receives for this row.
                    installButton.Object = locProvider.GetString("MyDownloadsPanel.Button.Install");
                    installButton.Object2 = file;
                    CommandItem deleteButton = new CommandItem(ECommandNumber.DeleteContentFromPC);
                    deleteButton.Object = "Delete";
                    deleteButton.Object = locProvider.GetString("MyDownloadsPanel.Button.Delete");
                    deleteButton.Object2 = file;

                    buttons.Add(installButton);
                    buttons.Add(deleteButton);

                    List<string> itemKeys = new List<string>();
                    itemKeys.Add(file);
                    // The lines below treat the last item in the list as the row just added.
                    AddListViewItem(itemKeys, texts, buttons);

                    
                    // set data tag for SkinListViewItem that was just added
                    m_list.Items[m_list.Items.Count - 1].DataTag = file;

                    // Install is shown only when the row's extension counts as runnable, while
                    // Delete is always shown. Both buttons are looked up by the file path.
                    if (m_list.Items[m_list.Items.Count - 1].IsExtensionRunableString() == true)
                    {
                        m_list.SetButtonVisible(ECommandNumber.InstallToDevice, true, file);
                    }
                    else
                    {
                        m_list.SetButtonVisible(ECommandNumber.InstallToDevice, false, file);
                    }
                    m_list.SetButtonVisible(ECommandNumber.DeleteContentFromPC, true, file);
                }
            }
            catch (Exception){
            }
            this.Recalculate();
        }

        public AldavoError InitializeContextMenu()
        {
            AldavoError error = AldavoError.ENoError;

            m_contextMenu = new SkinContextMenu(m_parent);

            SkinToolStripMenuItem ImportFile = new SkinToolStripMenuItem(m_contextMenu, false);
            ImportFile.Name = "Import file";
            ImportFile.Text = "Import file";
            SkinToolStripMenuItem DeleteFile = new SkinToolStripMenuItem(m_contextMenu, false);
            DeleteFile.Name = "Delete";
            DeleteFile.Text = "Delete";
            SkinToolStripMenuItem InstallFile = new SkinToolStripMenuItem(m_contextMenu, false);
            InstallFile.Name = "Install/Copy to Device";
            InstallFile.Text = "Install/Copy to Device";
            SkinToolStripMenuItem Refresh = new SkinToolStripMenuItem(m_contextMenu, false);
            Refresh.Name = "Refresh";
            Refresh.Text = "Refresh";

            // The items get fixed English names and texts and appear in the order of this array.
            ToolStripItem[] toolStripSubMenu =
            {
                ImportFile,
                DeleteFile,
                InstallFile,
                Refresh,
            };
            m_contextMenu.Items.AddRange(toolStripSubMenu);
            return error;
        }

        /// <summary>
        /// The sender is a button inside a row, and its Parent is the row, whose DataTag is either
        /// a HistoryData or a path string. The method returns ENoError in every case.
        /// </summary>
        public AldavoError DeleteFileFromPC(object sender, CommandItem cmdItem)
        {
            AldavoError error = AldavoError.ENoError;
            VirtualItem vItem = null; 
            try
            {
                vItem = ((VirtualControl)sender).Parent;
                object obj = vItem.DataTag;
                string fileName = string.Empty;
                if (obj is HistoryData)
                {
                    fileName = ((HistoryData)obj).Name;
                }
                else
                {
                    // A string tag is a full path; only its file name goes into the confirmation
                    // text.
                    fileName = Path.GetFileName((string)obj);
                }
                string messageBoxText = string.Format(
                    m_skinOptions.MainForm.Lang.GetString("MessageBox.DeletePC.One"), fileName);
                ConfirmationDlg messageBox = new ConfirmationDlg(
                    m_skinOptions.MainForm, messageBoxText);
                // If the dialog is not confirmed, nothing is deleted and the row stays.
                if (DialogResult.OK == messageBox.ShowDialog())
                {
                    if (obj is HistoryData && ((HistoryData)obj).AbsolutePCPaths != null)
                    {
                        // A HistoryData can span several files, and each of its AbsolutePCPaths is
                        // deleted.
                        foreach (string path in ((HistoryData)obj).AbsolutePCPaths)
                        {
                            File.Delete(path);
                        }
                    }
                    else
                    {
                        File.Delete((string)obj);
                    }
                    if (m_list != null)
                    {
                        m_list.RemoveItem(vItem);
                    }
                    // The original command is forwarded once the files are gone. For a HistoryData
                    // row, a CheckPCExisting command carrying the entry's key follows it.
                    this.GetMainForm().EnqueueCommand(cmdItem);
                    if (obj is HistoryData)
                    {
                        cmdItem = new CommandItem(ECommandNumber.CheckPCExisting);
                        cmdItem.Object2 = ((HistoryData)vItem.DataTag).Key;
                        this.GetMainForm().EnqueueCommand(cmdItem);
                    }
                }
                
            }
            catch (Exception )
            {
                // Any failure, for example a file that is in use, still removes the row from the
                // list.
                if (m_list != null)
                {
                    m_list.RemoveItem(vItem);
                }
            }
            return error;
        }

        public override AldavoError Initialize()
        {
            LocalizationProvider locProvider = m_skinOptions.MainForm.Lang;
            AldavoError error = AldavoError.ENoError;
            string[] headers = { locProvider.GetString("Column.Name"),
                                 locProvider.GetString("Column.ContentType")};

            Initialize(false, headers, 712, true);

            List<CommandItem> columnButtons = new List<CommandItem>();
            columnButtons.Add(new CommandItem(ECommandNumber.SortowByColumn));
            columnButtons[0].Object = locProvider.GetString("MyDownloadsPanel.Button.Install");
            columnButtons.Add(new CommandItem(ECommandNumber.SortowByColumn));
            columnButtons[1].Object = locProvider.GetString("MyDownloadsPanel.Button.Delete");

            // m_fileNames is created here, so UpdateList depends on Initialize having run first.
            m_fileNames = new List<string>();
            m_PCContent = new PCContentInformation(this.SkinOptions.MainForm.Settings, this.SkinOptions.MainForm.ActiveDevice);
            historyListManager = new PCFolderListViewManager(this);

            return error;
        }

        protected override void InitializeMembers()
        {
            // Called from the constructor before any other member is set up.
            m_bIsNotificationsList = true;
        }

        protected override string[] HistoryDataToArray(HistoryData aHistoryData)
        {
            // Keeps the first two fields of the HistoryData's array and treats the second as a
            // localization key, replacing it with its translated text. The source array must have
            // at least two entries.
            string[] array = null;
            string[] array2 = aHistoryData.ToArray();
            array2[1] = m_locProvider.GetString(array2[1]);
            array = new string[2];
            for (int i = 0; i < 2; i++)
            {
                array[i] = array2[i];
            }
            return array;
        }

        public override void SetButtonVisible(HistoryData aHistoryData) 
        {
            // Reads the last item of m_list, so this must be called right after that row is added.
            // Install is shown only for runnable content, while Delete is always shown.
            if (m_list.Items[m_list.Items.Count - 1].IsExtensionRunableHistoryData() == true)
            {
                this.SetButtonVisible(ECommandNumber.InstallToDevice, true, aHistoryData);
            }
            else
            {
                this.SetButtonVisible(ECommandNumber.InstallToDevice, false, aHistoryData);
            }
            this.SetButtonVisible(ECommandNumber.DeleteContentFromPC, true, aHistoryData);
        }

        public override List<HistoryData> SelectHistoryDataList(Dictionary<EContentFilter, List<HistoryData>> historyDataDic)
        {
            List<HistoryData> historyDataList = new List<HistoryData>();
            if (historyDataDic != null)
            {
                // A null dictionary gives an empty list. Otherwise the indexer throws
                // KeyNotFoundException when the dictionary has no PC entry.
                historyDataList = historyDataDic[EContentFilter.PC];
            }
            return historyDataList;
        }
        
        public override AldavoError AddNotificationItem(string[] itemTexts, List<CommandItem> buttons, HistoryData aHistoryData)
        {
            AldavoError error = AldavoError.AddHistoryItemFailed;

            // Adds the row keyed by the entry's PC paths. Only on success is the new last row
            // tagged with the HistoryData, which DeleteFileFromPC reads later, and given a lock
            // overlay if the entry is protected.
            error = AddNotificationItem(aHistoryData.AbsolutePCPaths, itemTexts, buttons);

            if (error != AldavoError.AddHistoryItemFailed)
            {
                m_notificationsList.Items[m_notificationsList.Items.Count - 1].DataTag = aHistoryData;
                if (aHistoryData.IsProtected == true)
                {
                    m_notificationsList.Items[m_notificationsList.Items.Count - 1].EnableOverlayIcon((uint)ButtonId.ELock);
                }
            }

            return error;
        }

        protected override void OnHistoryListCommand(object sender, CommandItem cmdItem)
        {
            if (cmdItem.CommandNumber == ECommandNumber.DeleteContentFromPC)
            {
                DeleteFileFromPC(sender, cmdItem);
            }
            else if (cmdItem.CommandNumber == ECommandNumber.InstallToDevice)
            {
                // the row's file goes to the active phone, as the Mobile tab's PC list copies it
                FileTransferManager manager = new FileTransferManager(m_skinOptions.MainForm);
                FileTransferInfo fti = new FileTransferInfo();
                fti.Direction = EFileTransferDirection.ETransferToMobileDevice;
                // Only the first absolute path of the row is transferred.
                fti.SourceFile = ((VirtualControl)sender).Parent.AbsolutePath[0];
                // TransferLocation, Add and Send are called in this order on a manager created for
                // this one command.
                manager.TransferLocation(fti);
                manager.Add(fti);
                manager.Send();
            }
            else
            {
                base.OnHistoryListCommand(sender, cmdItem);
            }
        }
    }
}
