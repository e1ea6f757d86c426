/*
 * Body of a rename dialog: a title label and a text box prefilled with the current device name
 * share one row, with OK and Cancel buttons in the bottom-right corner. Initialize creates the
 * buttons and label, calls InitializeSettings for the text box, lays everything out with
 * Recalculate and then applies localized texts, and later steps depend on the earlier ones. OK
 * hands the edited text to the owning dialog's SetDeviceName and sets its DialogResult to OK;
 * Cancel only sets DialogResult to Cancel.
 */
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;
using Microsoft;

using Aldavo.Common;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.DataTypes.Configuration10;
using Common;
using System.Resources;
using System.Drawing.Imaging;

namespace JalroTor.DialogContent
{
    public class RenameDevicePanel : SkinPanel
    {
        private SkinButton m_buttonOK;
        private SkinButton m_buttonCancel;
        /// <summary>
        /// Owning dialog: supplies the layout rectangle, receives the new name and result, and
        /// provides the saved background.
        /// </summary>
        private RenameDeviceDlg m_parent;
        private TextBox m_device;
        /// <summary>
        /// Initial name copied into the text box; the box, not this field, holds the edited value.
        /// </summary>
        private string m_deviceName;
        private SkinTextPanel m_DeviceTitle;

        public RenameDevicePanel(RenameDeviceDlg parent, string deviceName)
            : base(parent.m_parent)
        {
            m_deviceName = deviceName;
            m_parent = parent;
            m_skinOptions.SetSaveBehind(true);
            // Opaque, solid-color background instead of a transparent skin.
            m_skinOptions.SetTransparent(false);
            m_skinOptions.IsSolidColorUsed = true;
        }

        public override AldavoError Recalculate()
        {
            AldavoError err = AldavoError.ALDAVO_NO_ERROR;
            if (m_parent != null)
            {
                // Set container size and position.
                Rectangle parentDlgSize = m_parent.ClientRectangle;
                int left = parentDlgSize.Left;
                int top = parentDlgSize.Top;
                // right and bottom actually hold the parent's width and height, so the panel fills
                // the dialog's client area.
                int right = parentDlgSize.Width;
                int bottom = parentDlgSize.Height;
                int DefaultIndentation = 10;
                int DefaultControlHeight = 20;


                Location = new Point(left, top);
                Width = right;
                Height = bottom;
                if (m_buttonCancel != null)
                {

                    // Cancel sits 10 px in from the right and bottom edges; in a 400x200 area with
                    // an 80 px wide, 24 px high button it lands at (310, 166).
                    m_buttonCancel.SetPosition(Width - m_buttonCancel.Width - DefaultIndentation,
                                                                     Height - m_buttonCancel.Height - DefaultIndentation);
                } 
                if (m_buttonOK != null)
                {

                    // OK sits left of Cancel at x = Width - 80 - 20 - 80, so in the same example
                    // at (220, 166), leaving a 10 px gap; it reads m_buttonCancel.Width, so Cancel
                    // must already exist.
                    m_buttonOK.SetPosition(Width - m_buttonOK.Width - DefaultControlHeight - m_buttonCancel.Width,
                                                        Height - m_buttonOK.Height - DefaultIndentation);
                }

                if (m_device != null)
                {
                    // The right half holds the text box: in a 400 px wide panel it starts at
                    // x=210, y=20 and is 180 wide, 20 high.
                    m_device.SetBounds(Width / 2 + DefaultIndentation, DefaultControlHeight, Width / 2 - 2 * DefaultIndentation, DefaultControlHeight);
                }
                if (m_DeviceTitle != null)
                {
                    // The label mirrors it in the left half, at x=10 with the same 180 px width
                    // and row.
                    m_DeviceTitle.SetBounds(DefaultIndentation, DefaultControlHeight, Width / 2 - 2 * DefaultIndentation, DefaultControlHeight);
                }
            }
            return err;
        }

        public override AldavoError Initialize()
        {
            AldavoError err = AldavoError.ALDAVO_NO_ERROR;
            //Create OK button
            m_buttonOK = new SkinButton(this, "OK", 0, 0, 80, 0, ButtonId.EOk);
            m_buttonOK.SkinButtonClickedEvent += new SkinButtonClicked(m_buttonOK_SkinButtonClickedEvent);
            m_buttonOK.Initialize();
            Controls.Add(m_buttonOK);
            //Create Cancel Button
            m_buttonCancel = new SkinButton(this, "Cancel", 0, 0, 80, 0, ButtonId.ECancel);
            m_buttonCancel.SkinButtonClickedEvent += new SkinButtonClicked(m_buttonCancel_SkinButtonClickedEvent);
            m_buttonCancel.Initialize();
            Controls.Add(m_buttonCancel);
            //Create Device Name Title
            m_DeviceTitle = new SkinTextPanel(this, "Device Name", 8);
            m_DeviceTitle.TextHorizontalAlignement = StringAlignment.Near;
            m_DeviceTitle.TextVerticalAlignement = StringAlignment.Near;
            Controls.Add(m_DeviceTitle);
            InitializeSettings();
            // Layout runs after InitializeSettings so the text box is placed together with the
            // buttons and label.
            Recalculate();
            UpdateLocalizations(m_skinOptions.MainForm.Lang);
            return err;
        }

        public AldavoError InitializeSettings()
        {
            AldavoError err = AldavoError.ALDAVO_NO_ERROR;

            m_device = new TextBox();
            // Limits typed entry to 30 characters.
            m_device.MaxLength = 30;
            m_device.Text = m_deviceName;
            m_device.Font = new Font("Nokia Sans", 8f, System.Drawing.FontStyle.Regular);
            Controls.Add(m_device);
            return err;
        }

        private AldavoError m_buttonOK_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            AldavoError err = AldavoError.ALDAVO_NO_ERROR;
            // Passes the text box content as typed to the dialog, then sets the result.
            m_parent.SetDeviceName(m_device.Text);
            m_parent.DialogResult = DialogResult.OK;
            return err;
        }

        private AldavoError m_buttonCancel_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            AldavoError err = AldavoError.ALDAVO_NO_ERROR;
            m_parent.DialogResult = DialogResult.Cancel;
            return err;
        }

        private void OnLanguageChange(LocalizationProvider localizer)
        {
            UpdateLocalizations(localizer);
        }

        public void UpdateLocalizations(LocalizationProvider localizer)
        {
            // Replaces the English texts given at creation; all three controls must exist, so this
            // runs only after Initialize.
            m_buttonOK.Text = localizer.GetString("Global.Button.Ok");
            m_buttonCancel.Text = localizer.GetString("Global.Button.Cancel");
            m_DeviceTitle.Text = localizer.GetString("RenameDevice.DeviceName");
        }

        public override System.Drawing.Bitmap GetParentBehind()
        {
            // Delegates to the owning dialog's saved background.
            return m_parent.GetBehind();
        }
    }
}
