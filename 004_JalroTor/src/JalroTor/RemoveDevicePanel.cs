/*
 * Lets the user pick a device to remove inside a RemoveDeviceDlg and reports the choice through
 * the parent's DialogResult. Initialize builds the buttons, combo box and caption and subscribes
 * to command results and language changes. It then enqueues a request for readable devices, and
 * the reply comes back through OnCommandReceivedEvent to fill the combo box. The Ok handler either
 * blocks removal, asks for confirmation, or closes the parent with OK; Cancel closes it without
 * setting a result. Recalculate sizes the panel to the parent's client area and lays out the
 * children relative to it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Common;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.Queueing;


namespace JalroTor
{
    public class RemoveDevicePanel : SkinPanel
    {
        private SkinButton m_ok;
        private SkinButton m_cancel;
        private SkinComboBox m_deviceList;
        private SkinTextPanel m_text;
        private RemoveDeviceDlg m_parent;
        //---------------------------------------------------------------------
        public RemoveDevicePanel(RemoveDeviceDlg parent)
          : base(parent.m_parent)
          //--------------------------------------------------
        {
            m_parent = parent;
            m_skinOptions.SetSaveBehind(true);
            m_skinOptions.SetTransparent(false);
            m_skinOptions.BackColor = Color.White;
            m_skinOptions.IsSolidColorUsed = true;
        }
        //--------------------------------------------------------------------
        ~RemoveDevicePanel()
          //------------------
        {
            // Detaches the two handlers that Initialize attaches.
            m_skinOptions.MainForm.UICommandReceivedEvent -= OnCommandReceivedEvent;
            m_skinOptions.MainForm.Lang.LanguageEvents -= OnLanguageChange;
        }
        //--------------------------------------------------------------------
        protected override void Dispose(bool disposing)
          //---------------------------------------------
        {
            // The handlers are removed here only on the explicit dispose path.
            if (disposing)
            {
                m_skinOptions.MainForm.UICommandReceivedEvent -= OnCommandReceivedEvent;
                m_skinOptions.MainForm.Lang.LanguageEvents -= OnLanguageChange;
            }
            base.Dispose(disposing);
        }
        //--------------------------------------------------------------------
        public override AldavoError Initialize()
          //------------------------------------
        {
            const AldavoError err = AldavoError.OperationOk;

            // The button is built at the origin; Recalculate gives it its real place.
            m_ok = new SkinButton(this, "Ok", 0, 0, 80, 0, ButtonId.EOk);
            m_ok.SkinButtonClickedEvent += this.m_ok_SkinButtonClickedEvent;
            m_ok.Initialize();

            m_cancel = new SkinButton(this, "Cancel", 0, 0, 80, 0, ButtonId.ECancel);
            m_cancel.SkinButtonClickedEvent += this.m_cancel_SkinButtonClickedEvent;
            m_cancel.Initialize();

            // The combo box stays empty until the device-list reply reaches OnDeviceListReceived.
            m_deviceList = new SkinComboBox(this);

            // catch results
            m_skinOptions.MainForm.UICommandReceivedEvent += OnCommandReceivedEvent;

            // Create the text panel
            m_text = new SkinTextPanel(this, "Select the device to be deleted:", 10);
            // Near puts the caption at the top of its area, and Center centres it horizontally.
            m_text.TextVerticalAlignement = StringAlignment.Near;
            m_text.TextHorizontalAlignement = StringAlignment.Center;

            m_skinOptions.MainForm.Lang.LanguageEvents += OnLanguageChange;
            // This must come after m_ok, m_cancel and m_text exist, because UpdateLocalizations
            // writes the text of all three.
            UpdateLocalizations(m_skinOptions.MainForm.Lang);

            // add controls
            Controls.Add(m_ok);
            Controls.Add(m_cancel);
            Controls.Add(m_deviceList);
            Controls.Add(m_text);

            // retrieve list of device
            m_skinOptions.MainForm.EnqueueCommand(new CommandItem(ECommandNumber.ECmdListReadableDevices));

            // The request is sent after the result handler is attached, so the reply has a
            // receiver when it arrives.
            return (err);
        }
        //--------------------------------------------------------------------

        //--------------------------------------------------------------------
        private void OnCommandReceivedEvent(CommandItem cmdItem)
        //------------------------------------------------------
        {
            // Only the device-list reply is handled; other command results are ignored. The
            // payload is cast to List<IDevice>.
            switch (cmdItem.CommandNumber)
            {
                case ECommandNumber.ECmdListReadableDevices:
                    OnDeviceListReceived((List<IDevice>)cmdItem.Object);
                    break;
                default:
                    break;
            }
        }
        //--------------------------------------------------------------------

        //--------------------------------------------------------------------
        private void OnDeviceListReceived(List<IDevice> devices)
          //------------------------------------------------------
        {
            // The first entry is preselected when the list is not empty, so Ok has an item to act
            // on.
            DeviceListComboBox.PopulateDeviceCombo(m_deviceList, devices);
            if (m_deviceList.Items.Count > 0)
                m_deviceList.SelectedIndex = 0;
            // Ok is usable only when at least one device came back.
            m_ok.Enabled = (devices.Count > 0) ? true : false;
        }
        //---------------------------------------------------------------------
        private void OnLanguageChange(LocalizationProvider localizer)
          //--------------------------------------------------------------
        {
            UpdateLocalizations(localizer);
        }
        //--------------------------------------------------------------------
        public void UpdateLocalizations(LocalizationProvider localizer)
          //---------------------------------------------------------------
        {
            // Each localization key supplies one control's text; this runs on the initial call and
            // on every language event.
            m_ok.Text = localizer.GetString("Global.Button.Ok");
            m_cancel.Text = localizer.GetString("Global.Button.Cancel");
            m_text.Text = localizer.GetString("Dialog.DeleteDevice.Text");
        }
        //---------------------------------------------------------------------
        //---------------------------------------------------------------------
        private AldavoError m_ok_SkinButtonClickedEvent(Object sender, CmdObject cmdObject, Object data)
        //------------------------------------------------------------------------------------------
        {
            const AldavoError err = AldavoError.OperationOk;
            LocalizationProvider localizer = m_skinOptions.MainForm.Lang;
            // With nothing selected, the handler returns early and the dialog stays open.
            IDevice device = (IDevice)m_deviceList.SelectedItem;
            if (device == null)
                return (err);
            // A device that is connected and has its file system open cannot be removed; the
            // message is shown and the dialog stays open.
            if (device.IsConnected && device.IsFileSystemOpen)
            {
                //The device is connected - show a message box
                MessageDlg msg = new MessageDlg(m_skinOptions.MainForm,
                localizer.GetString("ErrorMsg.RemovingConnectedDevice"));
                msg.ShowDialog();
            }
            else if (m_deviceList.Items.Count == 1)
            {
                ConfirmationDlg dlg = new ConfirmationDlg(m_skinOptions.MainForm, localizer.GetString("MessageBox.NoDevice"));
                if (DialogResult.OK == dlg.ShowDialog())
                {
                    m_parent.DialogResult = DialogResult.Abort;
                    m_parent.Close();

                }
            }
            else
            {
                //make sure the text is correct
                m_parent.ConfimationDlg.ConfirmationPanel.SetText();
                m_parent.DialogResult = DialogResult.OK;
                m_parent.Close();
            }
            return (err);
        }
        //---------------------------------------------------------------------
        //---------------------------------------------------------------------
        private AldavoError m_cancel_SkinButtonClickedEvent(Object sender, CmdObject cmdObject, Object data)
        //-------------------------------------------------------------------------------------------------
        {
            const AldavoError err = AldavoError.OperationOk;

            // No DialogResult is set here, so the parent closes with whatever result it already
            // holds.
            m_parent.Close();
            return (err);
        }
        //---------------------------------------------------------------------
        //---------------------------------------------------------------------
        public override AldavoError Recalculate()
          //-----------------------------------
        {
            AldavoError err = AldavoError.OperationOk;

            if (m_parent != null)
            {
                // The panel is made to cover the parent's whole client area.
                Rectangle rect = m_parent.ClientRectangle;

                int panelX = rect.Left;
                int panelY = rect.Top;
                int panelW = rect.Width;
                int panelH = rect.Height;

                // move the panel
                Location = new Point(panelX, panelY);
                Width = panelW;
                Height = panelH;

                // reposition the buttons
                if (m_ok != null)
                {
                    // Ok and Cancel sit as a pair centred on the midline with a 20 px gap, 10 px
                    // above the bottom. With Width 400 and Ok 80 wide, Ok starts at 110 and ends
                    // at 190, and Cancel starts at 210.
                    m_ok.SetPosition(Width / 2 - m_ok.Width - 10, Height - m_ok.Height - 10);
                }
                if (m_cancel != null)
                {
                    m_cancel.SetPosition(Width / 2 + 10, Height - m_cancel.Height - 10);
                }

                //move comboBox

                if (m_deviceList != null)
                {

                    // The combo box is two thirds wide with integer division and centred both
                    // ways. With Width 400, 400/3 is 133, so the width is 266 and x is 200 - 133 =
                    // 67.
                    m_deviceList.Width = Width / 3 * 2;
                    m_deviceList.Location = new Point(Width / 2 - m_deviceList.Width / 2,
                    Height / 2 - m_deviceList.Height / 2);
                }
                // move the text
                if (m_text != null)
                {
                    // The caption area starts a quarter of the way down the panel.
                    m_text.Recalculate(panelX, Height / 4, Width - 1, Height - 1);
                }
            }
            return (err);
        }
        //---------------------------------------------------------------------
        public override System.Drawing.Bitmap GetParentBehind()
        //----------------------------------------------------
        {
            return (m_parent.GetBehind());
        }
        public SkinComboBox DeviceList { get { return m_deviceList; } }

        //---------------------------------------------------------------------
        protected override void OnVisibleChanged(EventArgs e)
        //---------------------------------------------------
        {
            base.OnVisibleChanged(e);
            // Lays the children out again each time the panel is shown.
            if (Visible == true)
                Recalculate();
        }

    }
    //---------------------------------------------------------------------
}
