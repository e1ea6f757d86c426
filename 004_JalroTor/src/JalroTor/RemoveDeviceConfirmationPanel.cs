/*
 * Shows a Yes/No confirmation panel that fills a remove-device dialog. The constructor sets a
 * solid white background, and Initialize creates the two buttons. SetText adds the question naming
 * the device selected in the main dialog's removal list. Recalculate runs whenever the panel
 * becomes visible; it lays everything out and hooks language changes. Yes sets the dialog's result
 * to OK, while No only closes the dialog, and UpdateLocalizations needs Initialize to have run
 * before Recalculate or a language change reaches it.
 */
using System;
using System.Text;
using System.Drawing;
using Aldavo.Common;
using Aldavo.Common.DataTypes;

namespace JalroTor
{
    public class RemoveDeviceConfirmationPanel : SkinPanel
    {
        private SkinButton m_ok;
        private SkinButton m_cancel;

        private SkinTextPanel m_text;

        /// <summary>
        /// Owning dialog: it gives the client area for layout, the background behind the panel and
        /// the main dialog's device list, and it receives the Yes/No outcome.
        /// </summary>
        private RemoveDeviceConfirmationDlg m_parent;

        /// <summary>
        /// The base panel is built on the dialog's own parent, while this dialog is kept separately
        /// for layout and result handling.
        /// </summary>
        public RemoveDeviceConfirmationPanel(RemoveDeviceConfirmationDlg parent)
            : base(parent.m_parent)
        {
            m_parent = parent;

            m_skinOptions.SetSaveBehind(true);
            m_skinOptions.SetTransparent(false);
            m_skinOptions.BackColor = Color.White;
            m_skinOptions.IsSolidColorUsed = true;
        }

        ~RemoveDeviceConfirmationPanel()
        {
            // Detaches the language handler that Recalculate attaches.
            m_skinOptions.MainForm.Lang.LanguageEvents -= new LocalizationProvider.LanguageNotificationCallback(this.OnLanguageChange);
        }

        /// <summary>
        /// The panel is ready to be displayed. Creates the Yes and No buttons.
        /// </summary>
        public override AldavoError Initialize()
        {
            AldavoError err = AldavoError.SUCCESS;

            // Position 0,0 is replaced by Recalculate, and the fixed captions are replaced by
            // UpdateLocalizations.
            m_ok = new SkinButton(this, "Yes", 0, 0, 80, 0, ButtonId.EOk);
            m_ok.SkinButtonClickedEvent += new SkinButtonClicked(m_ok_SkinButtonClickedEvent);
            m_ok.Initialize();

            m_cancel = new SkinButton(this, "No", 0, 0, 80, 0, ButtonId.ECancel);
            m_cancel.SkinButtonClickedEvent += new SkinButtonClicked(m_cancel_SkinButtonClickedEvent);
            m_cancel.Initialize();

            Controls.Add(m_ok);
            Controls.Add(m_cancel);

            return err;
        }

        private AldavoError m_ok_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            AldavoError err = AldavoError.SUCCESS;

            // Only the result is set here; unlike the No handler, Close is not called.
            m_parent.DialogResult = System.Windows.Forms.DialogResult.OK;
            
            return err;
        }

        private AldavoError m_cancel_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            AldavoError err = AldavoError.SUCCESS;

            // No result is set, so the dialog keeps whatever DialogResult it already had.
            m_parent.Close();

            return err;
        }

        /// <summary>
        /// Lays out the panel and its controls within the parent dialog.
        /// </summary>
        public override AldavoError Recalculate()
        {
            AldavoError err = AldavoError.SUCCESS;

            if (m_parent != null)
            {
                // The panel takes the whole client area of the dialog.
                Rectangle PositionRectangle = m_parent.ClientRectangle;

                int left   = PositionRectangle.Left;   
                int top    = PositionRectangle.Top;    
                int width  = PositionRectangle.Width;  
                int height = PositionRectangle.Height;

                Location = new Point(left, top);
                this.Width = width;
                this.Height = height;

                /// Position the buttons at the bottom, around the horizontal center
                if (m_ok != null)
                {
                    // Buttons sit 10 pixels above the bottom edge with a 20-pixel gap centred
                    // horizontally: for Width 400 and button width 80, Yes starts at 200-80-10 =
                    // 110 and No at 200+10 = 210.
                    m_ok.SetPosition((Width / 2) - m_ok.Width - 10, (Height - m_ok.Height) - 10);
                }

                if (m_cancel != null)
                {
                    m_cancel.SetPosition((Width / 2) + 10, (Height - m_cancel.Height) - 10);
                }

                if (m_text != null)
                {
                    int textWidth, textHeight;
                    textWidth = m_text.Width;
                    textHeight = m_text.Height;

                    // The text area starts a quarter of the way down, so a 200-high panel puts it
                    // at y 50; it is laid out only if SetText created it.
                    m_text.Recalculate(left, Height / 4, Width - 1, Height - 1);
                }

                // Removing before adding keeps repeated layouts from stacking language handlers.
                m_skinOptions.MainForm.Lang.LanguageEvents -= new LocalizationProvider.LanguageNotificationCallback(this.OnLanguageChange);
                m_skinOptions.MainForm.Lang.LanguageEvents += new LocalizationProvider.LanguageNotificationCallback(this.OnLanguageChange);

                UpdateLocalizations(m_skinOptions.MainForm.Lang);
            }

            return err;
        }

        private void OnLanguageChange(LocalizationProvider localizer)
        {
            UpdateLocalizations(localizer);
        }

        public void UpdateLocalizations(LocalizationProvider localizer)
        {
            m_ok.Text = localizer.GetString("Global.Button.Yes");
            m_cancel.Text = localizer.GetString("Global.Button.No");
        }

        public AldavoError SetText()
        {
            AldavoError err = AldavoError.SUCCESS;

            LocalizationProvider l = m_skinOptions.MainForm.Lang;
            // Reads the device list straight from the main dialog's removal panel; the message
            // names its currently selected item.
            SkinComboBox devList = m_parent.m_mainDlg.RemoveDevicePanel.DeviceList;
            // With an empty list no text panel is created and m_text stays as it was.
            if (devList.Items.Count > 0)
            {
                // Each call creates and adds a new text panel; the English text passed here is
                // then replaced by the localized format string, which receives the device's
                // friendly name as its argument.
                m_text = new SkinTextPanel(this, "Are you sure you want to delete device" + ((IDevice)devList.SelectedItem).FriendlyName + "?", 10);
                m_text.Text = string.Format(l.GetString("Dialog.DeleteDeviceConfirmation.Text"), ((IDevice)devList.SelectedItem).FriendlyName);
                m_text.TextVerticalAlignement = StringAlignment.Near;
                m_text.TextHorizontalAlignement = StringAlignment.Center;

                Controls.Add(m_text);
            }
    
            return err;
        }

        public override System.Drawing.Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Layout and captions are refreshed each time the panel is shown.
            if (this.Visible == true)
            {
                Recalculate();
            }
        }
    }
}
