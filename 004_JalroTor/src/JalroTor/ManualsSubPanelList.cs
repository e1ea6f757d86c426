using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Common;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Configuration10;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.Queueing;
using JalroTor.ManualsPanel;

namespace JalroTor
{
    /// <summary>
    /// List of the guides and manuals kept for the active device (the ManualHistory store
    /// in its Guides and Manuals folder), one ManualsSkinItem row per manual:
    /// the icon, then a detail item with the name, the time stamp and the description.
    /// The guides of the configuration's userGuides catalog are listed too; clicking one that is not
    /// downloaded yet downloads it (the program's free download), keeps it in the store and opens it.
    /// Clicking a name opens the downloaded document.
    /// </summary>
    internal class ManualsSubPanelList : SkinObjectGroup
    {
        #region Members

        /// <summary>
        /// File of the manuals store; it is kept encrypted without its extension
        /// </summary>
        private const string ManualHistoryFileName = "ManualHistory.xml";

        private string m_manualsFolder;

        private ManualHistory m_history = new ManualHistory();

        /// <summary>
        /// Ticket of the browse request of the userGuides catalog
        /// </summary>
        private ulong m_userGuidesTicket;

        /// <summary>
        /// The catalog's guides by entity id, and those being downloaded
        /// </summary>
        private Dictionary<string, CatalogNode> m_catalogGuides = new Dictionary<string, CatalogNode>();
        private Dictionary<string, ManualEntry> m_downloading = new Dictionary<string, ManualEntry>();

        #endregion

        #region Constructors

        public ManualsSubPanelList(ManualsSubPanel parent)
            : base(parent)
        {
            AutoScroll = true;
            BorderStyle = BorderStyle.None;
            SetStyle(ControlStyles.ResizeRedraw, true);

            m_skinOptions.SetTransparent(true);
            m_skinOptions.SetSaveBehind(false);
            m_skinOptions.SetFontColor("COLOR5001");
            m_skinOptions.IsParentFilled = true;

            m_skinOptions.MainForm.ActiveDeviceChangingEvent += new MainForm.ActiveDeviceChanging(MainForm_ActiveDeviceChangingEvent);
            m_skinOptions.MainForm.UICommandReceivedEvent += new MainForm.CommandDispatchHandler(OnUICommand);
        }

        #endregion

        #region Methods

        public override AldavoError Initialize()
        {
            AldavoError err = AldavoError.OK;

            LoadManuals(GetMainForm().ActiveDevice);

            return err;
        }

        private void MainForm_ActiveDeviceChangingEvent(object sender, IDevice activeDevice)
        {
            ClearList();
            m_catalogGuides.Clear();
            LoadManuals(activeDevice);
        }

        /// <summary>
        /// Reads the manuals store of the device and adds one row per manual
        /// </summary>
        /// <param name="device">Device whose manuals are listed</param>
        private void LoadManuals(IDevice device)
        {
            MainForm mainForm = GetMainForm();
            try
            {
                m_manualsFolder = Folders.GetGuidesAndManualsFolder(mainForm.Settings, device);

                m_history = new ManualHistory();
                m_history.LoadFromFile(Path.Combine(m_manualsFolder, ManualHistoryFileName));

                int i = 0;
                foreach (KeyValuePair<string, ManualEntry> pair in m_history.Manuals)
                {
                    AddObject(CreateItem(pair.Value, i++));
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                Recalculate();
                Invalidate();
                Update();
            }
        }

        private ManualsSkinItem CreateItem(ManualEntry entry, int id)
        {
            ManualsSkinItem skinItem = new ManualsSkinItem(this, id);
            skinItem.Height = 10;
            skinItem.Tag = entry;

            // Icon
            SkinButton imageButton = new SkinButton(skinItem, "", 0, 0, 100, 25, ButtonId.EImage);
            imageButton.SkinOptions.DrawMode = DrawMode.ENormal;
            imageButton.SkinOptions.SetMarginals(16, 16, 0, 0);
            if (entry.Icon != null)
            {
                imageButton.SetIcon(entry.Icon);
            }
            skinItem.AddObject(imageButton);

            // Name and time stamp side by side, description below
            ManualsSkinItem detailItem = new ManualsSkinItem(skinItem, 0);
            detailItem.IsDetailedItem = true;
            detailItem.Tag = entry;

            SkinTextPanel name = new SkinTextPanel(detailItem, entry.Name);
            name.Tag = entry;
            name.IsHandCursorUsed = true;
            name.TextHorizontalAlignement = StringAlignment.Near;
            name.TextVerticalAlignement = StringAlignment.Center;
            name.SkinTextPanelClickedEvent += new SkinTextPanelClicked(name_SkinTextPanelClickedEvent);
            detailItem.AddObject(name);

            VersionData current = null;
            entry.Versions.TryGetValue(entry.CurrentVersion, out current);
            SkinTextPanel timestamp = new SkinTextPanel(detailItem, current != null ? current.Timestamp : string.Empty);
            timestamp.TextHorizontalAlignement = StringAlignment.Far;
            timestamp.TextVerticalAlignement = StringAlignment.Center;
            detailItem.AddObject(timestamp);

            SkinTextPanel description = new SkinTextPanel(detailItem, entry.Description);
            description.TextHorizontalAlignement = StringAlignment.Near;
            description.TextVerticalAlignement = StringAlignment.Near;
            detailItem.AddObject(description);

            skinItem.AddObject(detailItem);

            return skinItem;
        }

        /// <summary>
        /// Opens the downloaded document of the clicked manual
        /// </summary>
        private AldavoError name_SkinTextPanelClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            AldavoError err = AldavoError.OK;

            ManualEntry entry = (ManualEntry)((Control)sender).Tag;
            VersionData current = null;
            if (entry.Versions.TryGetValue(entry.CurrentVersion, out current))
            {
                try
                {
                    Process.Start(Path.Combine(m_manualsFolder, current.DocumentName));
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    // the document is missing or no program opens this kind of document here
                }
            }
            else if (m_catalogGuides.ContainsKey(entry.Id) && !m_downloading.ContainsKey(entry.Id))
            {
                m_downloading.Add(entry.Id, entry);
                GetMainForm().StartDownload(m_catalogGuides[entry.Id]);
            }

            return err;
        }

        /// <summary>
        /// The configuration names the userGuides catalog, which is browsed; its guides are listed, and a
        /// downloaded guide is kept in the store and opened
        /// </summary>
        private void OnUICommand(CommandItem cmdItem)
        {
            switch (cmdItem.CommandNumber)
            {
                case ECommandNumber.DM_BROWSE_CATALOG:
                    ConfigurationResponse config = cmdItem.Object as ConfigurationResponse;
                    ICatalogBrowse userGuides = null;
                    if (cmdItem.ResponseHandled == false && cmdItem.ErrorCode == AldavoError.ALDAVO_NO_ERROR && config != null
                        && config.ClientConfiguration.PCClientConfiguration != null
                        && config.ClientConfiguration.PCClientConfiguration.PCConfigurationCatalogs.TryGetValue("userGuides", out userGuides))
                    {
                        CommandItem browse = new CommandItem((ECommandNumber)PreminetCommands_e.CMD_CATALOG_BROWSE);
                        browse.Object = userGuides;
                        m_userGuidesTicket = GetMainForm().EnqueueCommand(browse);
                    }
                    break;
                case ECommandNumber.DM_BROWSE_CHILD_NODE:
                    if (cmdItem.TicketID == m_userGuidesTicket && cmdItem.ErrorCode == AldavoError.SUCCESS)
                    {
                        AddCatalogGuides(((Catalog20)cmdItem.Object).GetRootNode());
                        Recalculate();
                        Invalidate();
                    }
                    break;
                case ECommandNumber.EDownloadCompleted:
                    FileDownload download = (FileDownload)cmdItem.Object;
                    foreach (ManualEntry entry in m_downloading.Values)
                    {
                        if (download.Identifier.StartsWith(entry.Id) && download.DownloadStatus == EDownloadStatus.EStatusCompleted)
                        {
                            m_downloading.Remove(entry.Id);
                            KeepGuide(entry, ((Aldavo.Common.DataTypes.PurchaseSync.DownloadedContentFile)cmdItem.Object2).Filename);
                            break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// A row for each guide of the catalog that the store does not hold yet
        /// </summary>
        private void AddCatalogGuides(CatalogNode parent)
        {
            for (CatalogNode node = (CatalogNode)parent.FirstChild; node != null; node = (CatalogNode)node.NextSibling)
            {
                DataEntity entity = node.GetEntity();
                if (node.FirstChild != null || entity == null)
                {
                    AddCatalogGuides(node);
                }
                else if (!m_history.Manuals.ContainsKey(entity.Id) && !m_catalogGuides.ContainsKey(entity.Id))
                {
                    ManualEntry entry = new ManualEntry();
                    entry.Id = entity.Id;
                    entry.Name = entity.Name;
                    entry.Description = entity.Description;
                    m_catalogGuides.Add(entity.Id, node);
                    AddObject(CreateItem(entry, m_catalogGuides.Count + m_history.Manuals.Count));
                }
            }
        }

        /// <summary>
        /// Copies a downloaded guide into the Guides and Manuals folder, keeps it in the store and opens it
        /// </summary>
        private void KeepGuide(ManualEntry entry, string fileName)
        {
            VersionData version = new VersionData();
            version.Version = 1;
            version.Downloaded = true;
            version.DocumentName = Path.GetFileName(fileName);
            version.Timestamp = DateTime.Now.ToString();
            File.Copy(fileName, Path.Combine(m_manualsFolder, version.DocumentName), true);
            entry.AddVersion(version);
            m_history.AddDocument(entry);
            m_history.SaveToFile(Path.Combine(m_manualsFolder, ManualHistoryFileName));
            try
            {
                Process.Start(Path.Combine(m_manualsFolder, version.DocumentName));
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // no program opens this kind of document here (under Mono: a document that is not executable)
            }
        }

        #endregion
    }
}
