using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Common;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using JalroTor.ManualsPanel;

namespace JalroTor
{
    /// <summary>
    /// List of the guides and manuals kept for the active device (the ManualHistory store
    /// in its Guides and Manuals folder), one ManualsSkinItem row per manual:
    /// the icon, then a detail item with the name, the time stamp and the description.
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

                ManualHistory history = new ManualHistory();
                history.LoadFromFile(Path.Combine(m_manualsFolder, ManualHistoryFileName));

                int i = 0;
                foreach (KeyValuePair<string, ManualEntry> pair in history.Manuals)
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
                Process.Start(Path.Combine(m_manualsFolder, current.DocumentName));
            }

            return err;
        }

        #endregion
    }
}
