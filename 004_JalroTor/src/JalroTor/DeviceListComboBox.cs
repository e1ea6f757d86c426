/*
 * Shows connected devices in an owner-drawn skinned combo box and runs device selection through
 * the main form's command queue. Commands arrive through MainForm.UICommandReceivedEvent, and
 * OnCommandReceivedEvent chains them: GetDeviceList, after an optional first-run disclaimer,
 * enqueues RecentDevicesSaveStatus, which enqueues UpdateDeviceList. A received device list fills
 * the items and enqueues GetActiveDevice, and the answer to that selects an item. Any change of
 * selection, by the user or by that answer, enqueues SetActiveDevice, whose result picks the error
 * dialog and the not-supported indicator. Notices that a device was added, removed or updated all
 * restart the chain at UpdateDeviceList.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.Queueing;
using Common;

namespace JalroTor
{

    /// <summary>
    /// A skin combobox for device selection.
    /// </summary>
    /// <remarks>Serial number identifies the item value</remarks>
    public class DeviceListComboBox : SkinComboBox
    {

        /// <summary>
        /// Device the selection handler last acted on; it is compared with the new selection, so
        /// picking the same device again does not enqueue SetActiveDevice a second time.
        /// </summary>
        private IDevice m_device;
        /// <summary>
        /// Owning device panel. Its client rectangle sizes this control, and it holds the
        /// not-supported indicator and the transfer progress bar that WndProc checks.
        /// </summary>
        private DevicePanel m_parent;

        public DeviceListComboBox(DevicePanel parent)
            :base(parent)
        {
            m_parent = parent;
            SelectedIndexChanged += new EventHandler(DeviceListComboBox_SelectedIndexChanged);
            // These 31/31/17 marginals are the offsets Recalculate applies inside the parent when
            // IsMarginalsUsed is true.
            this.SkinOptions.LeftMarginal = 31;
            this.SkinOptions.RightMarginal = 31;
            this.SkinOptions.TopMarginal = 17;
            // With owner drawing, OnDrawItem paints each item's icon and name.
            this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            // Icons get keys 0 to 3 in load order; OnDrawItem looks them up by the integer value
            // of a ReManagerIcons member, so those values must be among these keys.
            this.m_icons = new Dictionary<int, Bitmap>();

            Bitmap icon = SkinOptions.MainForm.SkinLoader.GetBitmap("PNG10004");
            m_icons.Add(0, icon);
            icon = m_skinOptions.MainForm.SkinLoader.GetBitmap("PNG10005");
            m_icons.Add(1, icon);
            icon = m_skinOptions.MainForm.SkinLoader.GetBitmap("PNG10006");
            m_icons.Add(2, icon);
            icon = m_skinOptions.MainForm.SkinLoader.GetBitmap("PNG10011");
            m_icons.Add(3, icon);            
            this.MeasureItem += new MeasureItemEventHandler(DeviceListComboBox_MeasureItem);

            // After this subscription every UI command the main form dispatches passes through
            // OnCommandReceivedEvent, which ignores command numbers it does not list.
            this.SkinOptions.MainForm.UICommandReceivedEvent+=new MainForm.CommandDispatchHandler(OnCommandReceivedEvent);
        }

        private void DeviceListComboBox_MeasureItem(object sender, MeasureItemEventArgs e)
        {
        }

        #region ICommandListener Members

        /// <summary>
        /// Handles commands that device list should be able to handle.
        /// </summary>
        /// <param name="cmdItem"></param>
        private void OnCommandReceivedEvent(CommandItem cmdItem)
        {            
            switch (cmdItem.CommandNumber)
            {
                case ECommandNumber.ECmdGetDeviceList: //Asking device list, normal request when starting application                    
                    // If the first-run disclaimer is on and the user does not accept it, the flags
                    // allow an immediate shutdown and the main form closes; the break skips the
                    // rest of the startup chain, and CheckFirstTimeDisclaimer has already enqueued
                    // DeactivateDevice.
                    if (this.SkinOptions.MainForm.Settings.FirstTimeDisclaimer)
                    {
                        if (DialogResult.OK != CheckFirstTimeDisclaimer())
                            {
                            this.SkinOptions.MainForm.ShutdownEnabled = true;
                            this.SkinOptions.MainForm.DirectShutdown = true;
                            this.SkinOptions.MainForm.Close();
                            break;
                        }
                    }


                    // The disclaimer was accepted or not required, so the startup chain continues.
                    this.SkinOptions.MainForm.EnqueueCommand(new CommandItem(ECommandNumber.ECmdRecentDevicesSaveStatus));                    
                    break;

                case ECommandNumber.ECmdRecentDevicesSaveStatus:
                    // Shutdown is allowed from this point on, and then the device list is
                    // requested.
                    this.SkinOptions.MainForm.ShutdownEnabled = true;
                    this.SkinOptions.MainForm.EnqueueCommand(new CommandItem(ECommandNumber.ECmdUpdateDeviceList));    
                    break;

                case ECommandNumber.ECmdUpdateDeviceList: //Device list in startup                    
                    // This class enqueues UpdateDeviceList with no object, but when the command is
                    // handled here its Object must be a List<IDevice>.
                    DeviceListReceived((System.Collections.Generic.List<IDevice>)cmdItem.Object);
                    break;

                case ECommandNumber.ECmdGetActiveDevice: //Device active in startup                    
                    ActiveDeviceReceived((IDevice)cmdItem.Object);
                    break;

                case ECommandNumber.ECmdSetActiveDevice: //User chooses after start up another device (active)                    
                    // Only the error code is used here; the device itself went out in the
                    // SetActiveDevice request built by the selection handler.
                    SetActiveDeviceReceived(cmdItem.ErrorCode);
                    break;

                case ECommandNumber.ECmdDeviceAdded:
                case ECommandNumber.ECmdDeviceRemoved:
                case ECommandNumber.ECmdDeviceUpdated:
                case ECommandNumber.ECmdDeviceListUpdated:
                    HandleDeviceStatusChange(cmdItem);
                    break;
                default:
                    break;
            }
        }
        

        private void HandleDeviceStatusChange(CommandItem item)
        {
            // The cast runs before the switch for all four routed numbers, so Object must be null
            // or an IDevice even for DeviceListUpdated, whose handler takes no device.
            IDevice device = (IDevice)item.Object;

            switch ((ECommandNumber)item.CommandNumber)
            {
                case ECommandNumber.ECmdDeviceListUpdated:
                    HandleDeviceListUpdated();
                    break;
                case ECommandNumber.ECmdDeviceAdded:
                    HandleDeviceAdded(device);
                    break;
                case ECommandNumber.ECmdDeviceRemoved:
                    HandleDeviceRemoved(device);
                    break;
                case ECommandNumber.ECmdDeviceUpdated:
                    HandleDeviceUpdated(device);
                    break;
                default:
                    break;
            }
        }

        private void HandleDeviceAdded(IDevice device)
        {
            // The added device is not inserted directly; a full list refresh rebuilds the items
            // and asks again for the active device.
            SkinOptions.MainForm.EnqueueCommand(new CommandItem(ECommandNumber.ECmdUpdateDeviceList));
        }

        private void HandleDeviceRemoved(IDevice device)
        {
            // This is the same refresh as for an addition; the removed device disappears when the
            // new list repopulates the items.
            SkinOptions.MainForm.EnqueueCommand(new CommandItem(ECommandNumber.ECmdUpdateDeviceList));
        }

        private void HandleDeviceUpdated(IDevice device)
        {
            // there was an update in any connected device...                     
            SkinOptions.MainForm.EnqueueCommand(new CommandItem(ECommandNumber.ECmdUpdateDeviceList));
            // do not select new active device here because it may cause conflicts in the middle of the process
        }

        private void HandleDeviceListUpdated()
        {
            SkinOptions.MainForm.EnqueueCommand(new CommandItem(ECommandNumber.ECmdUpdateDeviceList));
        }

        #endregion

        private DialogResult CheckFirstTimeDisclaimer()
        {
            LocalizationProvider loader = this.SkinOptions.MainForm.Lang;
            DisclaimerDlg disclaimerDlg = new DisclaimerDlg(this.SkinOptions.MainForm.EngineInstance, this.SkinOptions.MainForm, loader.GetString("Disclaimer.Text"));
            DialogResult retValue = disclaimerDlg.ShowDialog();
            if (retValue != DialogResult.OK)
            {
                // Declining deactivates the device before the caller closes the main form.
                this.SkinOptions.MainForm.EnqueueCommand(new CommandItem(ECommandNumber.ECmdDeactivateDevice));
            }

            return retValue;
        }



        public static void PopulateDeviceCombo(ComboBox combo, List<IDevice> devices)
        {
            // Clearing first makes the items mirror the given list exactly; an empty list leaves
            // the combo empty.
            combo.Items.Clear();
            // Tag holds the same list so OnDrawItem can read MediaTypes by item index; items are
            // added in list order, so the indices match.
            combo.Tag = devices;

            foreach (IDevice device in devices)
            {
                combo.Items.Add(device);
            }

            //Set the value member as serial number as device can be identified by it.
            combo.DisplayMember = "FriendlyName";
            // Display and value members are property names resolved on each IDevice item, so
            // FriendlyName is shown and SerialNumber is the value.
            combo.ValueMember = "SerialNumber";
                      
        }


        public void DeviceListReceived(List<IDevice> devices)
        {
            PopulateDeviceCombo(this, devices); 
            this.Tag = devices;

            CommandItem cmdItem = new CommandItem(ECommandNumber.ECmdGetActiveDevice);
            
            // GetActiveDevice is enqueued only when skin options exist; its answer comes back
            // through the GetActiveDevice case and selects the matching item.
            if (this.m_skinOptions != null)
            {
                this.m_skinOptions.MainForm.EnqueueCommand(cmdItem);
            }
        }


        private void ActiveDeviceReceived(IDevice device)
        {
            // A null answer leaves the current selection as it is.
            if (device == null)
            {
                return;
            }
            // IndexOf matches with Equals. A device missing from the items gives -1, which clears
            // the selection; the selection handler then resets m_device to null and enqueues
            // nothing. A match fires the handler, which enqueues SetActiveDevice only if the
            // device differs from m_device.
            this.SelectedIndex = this.Items.IndexOf(device);
        }


        
        /// <summary>
        /// Called when the active device has been set.
        /// Shows an error message when the device cannot be used.
        /// </summary>
        /// <param name="error"></param>
        private void SetActiveDeviceReceived(AldavoError error)
        {
            LocalizationProvider loader = this.SkinOptions.MainForm.Lang;
            MainForm MainForm = this.SkinOptions.MainForm;
            // ENoError hides the not-supported indicator. An error code not tested below changes
            // nothing.
            if (error == AldavoError.ENoError)
            {
                m_parent.ShowNotSupportedDevice(false);
            }
            else if (AldavoError.EDeviceNotCompatible == error)
            {
                // An incompatible device gets a message, the indicator and the non-compatible
                // event; the two invalid-id codes and missing network configuration below do the
                // same with their own text.
                MessageDlg messageDlg = new MessageDlg(MainForm, m_skinOptions.MainForm.Lang.GetString("ErrorMsg.Failed.DeviceNotCompatible"));
                messageDlg.ShowDialog();
                m_parent.ShowNotSupportedDevice(true);
                MainForm.FireNonCompatibleDeviceEvent();                
            }
            else if (AldavoError.EInvalidProductId == error || AldavoError.EInvalidProductCode == error)
            {
                MessageDlg messageDlg = new MessageDlg(MainForm, m_skinOptions.MainForm.Lang.GetString("ErrorMsg.InvalidDeviceInformation"));
                messageDlg.ShowDialog();
                m_parent.ShowNotSupportedDevice(true);
                MainForm.FireNonCompatibleDeviceEvent();
            }
            else if (AldavoError.ECfgDataNotFound == error)
            {
                MessageDlg messageDlg = new MessageDlg(MainForm,loader.GetString("ErrorMsg.NetworkInfoNotFound"));
                messageDlg.ShowDialog();
                m_parent.ShowNotSupportedDevice(true);
                MainForm.FireNonCompatibleDeviceEvent();
            }
            else if (AldavoError.EFileSystemOpenError == error)
            {
                // A file system open error shows a message and fires the event, but leaves the
                // not-supported indicator unchanged.
                MessageDlg messageDlg = new MessageDlg(MainForm, loader.GetString("ErrorMsg.FileSystemOpenError"));
                messageDlg.ShowDialog();
                MainForm.FireNonCompatibleDeviceEvent();                
            }
            else if (AldavoError.ENoCatalogs == error)
            {
                // Missing catalogs show no dialog, only the indicator and the event.
                m_parent.ShowNotSupportedDevice(true);
                MainForm.FireNonCompatibleDeviceEvent();
            }
        }


        private void DeviceListComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            DeviceListComboBox comboBox = sender as DeviceListComboBox;

            if (comboBox == null)
            {
                return; //Sender is not a device list.
            }

            // With no items there is nothing to activate, so m_device keeps its value.
            if (comboBox.Items.Count <= 0)
            {
                return;
            }

            // Equals decides whether the selection really changed; choosing the device that is
            // already active does nothing.
            if (m_device == null || !m_device.Equals((IDevice)comboBox.SelectedItem))
            {
                // Update the old device here since it has to be updated also
                // when the device list is cleared.
                m_device = (IDevice)(sender as ComboBox).SelectedItem;
                // A cleared selection leaves m_device null, so the next pick of any device, even
                // the previous one, counts as a change.
                if (m_device == null)
                {
                    return;
                }
            
            
                //Disable the combobox to be sure that there is only one command at a time
                //command queue is updated during this method and incoming command 
                //will overwrite commands in the queue. Now commands should be ignored during
                //this method and reseted when processing is over.
                this.Enabled = false;
                // Invalidate followed by Update repaints synchronously, so the disabled look shows
                // before the work below runs.
                this.Invalidate();
                this.Update();

                SkinOptions.MainForm.SetPanelsToOfflineState();
                //Device object with selected serial number
                IDevice currentDevice = (IDevice)(sender as ComboBox).SelectedItem;
            
                // fire event only when on device changed...
                if (SkinOptions.MainForm.PreviousDevice == null ||
                    SkinOptions.MainForm.PreviousDevice.SerialNumber != currentDevice.SerialNumber)
                {
                    // ActiveDeviceChanging fires only when the serial number differs from
                    // MainForm.PreviousDevice. SetActiveDevice is still enqueued when the serial
                    // number matches.
                    SkinOptions.MainForm.FireActiveDeviceChangingEvent(currentDevice);
                }
                //Worker Thread will do the following steps after this happens
                //Unmounts all other devices &
                //Mounts the currently selected device and takes the references in terms of pathInfoSet
                //Starts Polling for this device to get the updates.
                CommandItem cmdItem = new CommandItem(ECommandNumber.ECmdSetActiveDevice);
                // The chosen device travels in Object; the result returns to
                // SetActiveDeviceReceived through the SetActiveDevice case.
                cmdItem.Object = currentDevice;

                this.SkinOptions.MainForm.EnqueueCommand(cmdItem);

                
                // The indicator is set at once from the device's own catalog flag;
                // SetActiveDeviceReceived may change it again when the result arrives.
                if (!m_device.IsCatalogsCompatible)                
                {
                    m_parent.ShowNotSupportedDevice(true);
                }
                else
                    m_parent.ShowNotSupportedDevice(false);
            }
        }

        #region ISkinPanel Members

        public override AldavoError Recalculate()
        {
            AldavoError error = AldavoError.ENoError;
            int left = 0;
            int top = 0;
            int width = 0;
            int height = 0;

            // ClientRectangle's Left and Top are 0 in Windows Forms. With marginals, a parent 300
            // pixels wide gives left 31, top 17 and width 300 - 31 - 31 = 238. Without them the
            // control fills the parent's width from 0.
            if (IsMarginalsUsed())
            {
                //Move to position
                Rectangle clientRect = m_parent.ClientRectangle;
                left = clientRect.Left + this.SkinOptions.LeftMarginal;
                Rectangle clientRect2 = m_parent.ClientRectangle;
                top = clientRect2.Top + this.SkinOptions.TopMarginal;
                Rectangle clientRect3 = m_parent.ClientRectangle;
                width = clientRect3.Width - left - this.SkinOptions.RightMarginal;

                // Height does not follow the parent; it keeps the base class's m_height.
                height = this.m_height;
            }
            else
            {
                Rectangle clientRect = m_parent.ClientRectangle;
                left = clientRect.Left;
                Rectangle clientRect2 = m_parent.ClientRectangle;
                top = clientRect2.Top;
                width = m_parent.ClientRectangle.Width - left;
                height = this.m_height;
             
            }
            this.Location = new Point(left,top);
            this.Width = width;
            this.Height = height;
                        
            return error;
        }


        #endregion




        #region CustomDraw methods

        /// <summary>
        /// This used along with new draw mode to add item status indication
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // The background is painted for every index, including -1 for the edit area with no
            // item; the icon and text are drawn only for real items.
            base.OnDrawItem(e);
            e.DrawBackground();
            Rectangle iconRect = e.Bounds;
            List<IDevice> devices = (List<IDevice>)this.Tag;
            int index = e.Index;
            if (index >= 0)
            {
                Font drawFont = new System.Drawing.Font("Nokia Sans", 8, FontStyle.Regular);
                SolidBrush drawBrush = new SolidBrush(System.Drawing.Color.Black);

                StringFormat stringFormat = new StringFormat();
                stringFormat.Alignment = StringAlignment.Near;
                stringFormat.LineAlignment = StringAlignment.Center;

                List<int> mediaType = null;
                // Tag is the list PopulateDeviceCombo stored, indexed like the items; a null or
                // empty list means there is no media type.
                if (devices != null && devices.Count > 0)
                {
                    mediaType = devices[e.Index].MediaTypes;
                }

                if (mediaType != null && mediaType.Count > 0)
                {
                    // Only the first media type chooses the icon.
                    m_currentFrame = devices[e.Index].MediaTypes[0];
                }
                else
                {
                    // With no media types the frame becomes ENotSupported. A frame that matches
                    // none of the three cases leaves icon at -1, and only the name is drawn.
                    m_currentFrame = (int)DataTransfer.EDataTypeFlag.ENotSupported;
                }

                int icon = -1;

                switch (m_currentFrame)
                {
                    case (int)DataTransfer.EDataTypeFlag.EMimeMedia:
                        icon = (int)SkinDefaultKeys.ReManagerIcons.FRONT;
                        break;
                    case (int)DataTransfer.EDataTypeFlag.ELocalStorage:
                        icon = (int)SkinDefaultKeys.ReManagerIcons.BACK;
                        break;
                    case (int)DataTransfer.EDataTypeFlag.ESDCard:
                        icon = (int)SkinDefaultKeys.ReManagerIcons.SIDE;
                        break;
                    default:
                        break;
                }

                Rectangle imgRect = iconRect;
                // The icon is drawn at its natural size at the item's left edge, and the text
                // rectangle then moves right by the icon width plus 5; for example, a 16-pixel
                // icon starts the text 21 pixels in.
                if (this.m_icons != null && icon >= 0)
                {
                    imgRect.Width = this.m_icons[icon].Width;
                    imgRect.Height = this.m_icons[icon].Height;
                    e.Graphics.DrawImage(this.m_icons[icon], imgRect);
                    iconRect.Offset(this.m_icons[icon].Width + 5, 0);
                }
                IDevice o = null;
                // The name comes from Items, not Tag, so it is drawn even when Tag holds no list.
                o = (IDevice)Items[e.Index];                
                e.Graphics.DrawString(o.FriendlyName, drawFont, drawBrush, iconRect, stringFormat);
            }
        }


        /// <summary>
        /// This will help to restore the focus from combo box to main panel
        /// in which it in
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);
            // Focus returns to the owning panel once the list closes.
            m_parent.Focus();
        }

        /// <summary>
        /// This will be used to deactivate the combo box response to clicking
        /// when the Transfer progress bar is active.
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            const int WM_LBUTTONDOWN = 0x0201;

            // 0x0201 is the Win32 left-button-down message; it is intercepted only while the
            // transfer progress bar is visible.
            if (m.Msg == WM_LBUTTONDOWN && m_parent.TransferProgressbar.Visible)
            {                
                ConfirmationDlg confirmationDlg = new ConfirmationDlg(
                        SkinOptions.MainForm,
                        SkinOptions.MainForm.Lang.GetString("MessageBox.InteractionActiveDevice")
                        );
                confirmationDlg.DialogResult = confirmationDlg.ShowDialog();
                // Cancel swallows the click by returning without calling base.WndProc, so the list
                // does not open; any other answer lets the click through.
                if(confirmationDlg.DialogResult == DialogResult.Cancel)
                {
                    m.Result = IntPtr.Zero;
                    return;
                }
            }
            base.WndProc(ref m);
        }     
        #endregion
    }
}
