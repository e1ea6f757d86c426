/*
 * Shows the proxy address and server timeout settings inside a settings dialog and writes them
 * back when OK is pressed. Initialize builds the OK and Cancel buttons and the two titles, then
 * InitializeSettings adds the text boxes, then Recalculate lays everything out, and then the
 * localized texts are applied. That order matters because UpdateLocalizations dereferences the
 * buttons and titles without null checks. The timeout is held in milliseconds but edited in whole
 * seconds. Key handlers block non-digit keys, and both TextChanged and Validating enable OK only
 * while the text parses to a number no greater than 240.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using Common;
using Aldavo.Common;
using JalroTor;

namespace JalroTor.DialogContent
{
    public class SettingsPanel : SkinPanel
    {
        SkinButton m_buttonOK = null;
        SkinButton m_buttonCancel = null;
        /// <summary>
        /// Owning dialog: its client rectangle drives the layout, and its Settings, SaveSettings
        /// and DialogResult receive the outcome.
        /// </summary>
        SettingsDlg m_parent;
        
        private TextBox m_proxy, m_serverTimeout;
        /// <summary>
        /// Read only to fill the text boxes at start; PopulateSettings writes to m_parent.Settings
        /// instead.
        /// </summary>
        private ISettings m_settings;
        SkinTextPanel m_ProxyTitle = null;
        SkinTextPanel m_TimeoutTitle = null;

        /// <summary>
        /// Set by KeyDown and read by KeyPress for the same keystroke, so KeyPress can swallow the
        /// character that KeyDown rejected.
        /// </summary>
        private bool m_nonNumberic = false;

        public SettingsPanel(SettingsDlg parent, ISettings settings)
            : base(parent.m_parent)
        {
            m_parent = parent;
            m_settings = settings;
            m_skinOptions.SetSaveBehind(true);
            m_skinOptions.SetTransparent(false);
            m_skinOptions.IsSolidColorUsed = true;
        }
        
        public override AldavoError Recalculate()
        {
            AldavoError err = AldavoError.ENoError;

            if (m_parent != null)
            {
                Rectangle rect = m_parent.ClientRectangle;

                int x = rect.Left;
                int y = rect.Top;
                int width = rect.Width;
                int height = rect.Height;

                this.Location = new System.Drawing.Point(x, y);
                this.Width = width;
                this.Height = height;

                if (m_buttonCancel != null)
                {
                    // Cancel sits 10 px in from the right and bottom edges.
                    m_buttonCancel.SetPosition(this.Width - m_buttonCancel.Width - 10, this.Height - m_buttonCancel.Height - 10);
                }
                if (m_buttonOK != null)
                {
                    // OK is placed left of Cancel. With a 400 px panel and two 80 px buttons,
                    // Cancel starts at 310 and OK at 400-80-20-80 = 220, so OK ends at 300 with a
                    // 10 px gap.
                    m_buttonOK.SetPosition(this.Width - m_buttonOK.Width -20 - m_buttonCancel.Width , this.Height - m_buttonOK.Height - 10);
                }
                if (m_proxy != null)
                {
                    // Input boxes start at the horizontal middle and are a third of the width plus
                    // 10; at width 400 that is x 200, width 143.
                    m_proxy.SetBounds(this.Width / 2, 20, (this.Width/3 + 10), 20);
                }
                if (m_serverTimeout != null)
                {
                    // The timeout row is pushed down by the proxy box height; without a proxy box
                    // it sits at y 40.
                    m_serverTimeout.SetBounds(this.Width / 2, 40 + (m_proxy != null ? m_proxy.Height : 0), this.Width / 3 + 10, 20);
                }
                if (m_ProxyTitle != null)
                {
                    // The titles fill the left half, on the same rows as their boxes.
                    m_ProxyTitle.SetBounds(10, 20, this.Width / 2 - 10, 20);
                }
                if (m_TimeoutTitle != null)
                {
                    m_TimeoutTitle.SetBounds(10, 40 + (m_proxy != null ? m_proxy.Height : 0), this.Width / 2 - 10, 20);
                }
            }
            return err;
        }
        
        public override AldavoError Initialize()
        {
            AldavoError err = AldavoError.ENoError;
            m_buttonOK = new SkinButton(this, "OK", 0, 0, 80, 0, ButtonId.EOk);
            m_buttonOK.SkinButtonClickedEvent += new SkinButtonClicked(m_buttonOK_SkinButtonClickedEvent);
            m_buttonOK.Initialize();
            this.Controls.Add(m_buttonOK);
            m_buttonCancel = new SkinButton(this, "Cancel", 0, 0, 80, 0, ButtonId.ECancel);
            m_buttonCancel.SkinButtonClickedEvent += new SkinButtonClicked(m_buttonCancel_SkinButtonClickedEvent);
            m_buttonCancel.Initialize();
            this.Controls.Add(m_buttonCancel);

            m_TimeoutTitle = new SkinTextPanel(this, "Server timeout", 8);
            m_TimeoutTitle.TextHorizontalAlignement = StringAlignment.Near;
            m_TimeoutTitle.TextVerticalAlignement = StringAlignment.Near;
            this.Controls.Add(m_TimeoutTitle);
            m_ProxyTitle = new SkinTextPanel(this, "Proxy address", 8);
            m_ProxyTitle.TextHorizontalAlignement = StringAlignment.Near;
            m_ProxyTitle.TextVerticalAlignement = StringAlignment.Near;
            this.Controls.Add(m_ProxyTitle);

            // Must run before Recalculate so the new text boxes get their bounds in the same pass.
            InitializeSettings();
            this.Recalculate();
            this.UpdateLocalizations(m_skinOptions.MainForm.Lang);
            return err;
        }

        public AldavoError InitializeSettings()
        {
            AldavoError err = AldavoError.ENoError;

            // The proxy box is created only when a proxy address exists. Otherwise m_proxy stays
            // null and the proxy setting is never written back.
            if (m_settings.ProxyAddress != null)
            {
                m_proxy = new TextBox();
                m_proxy.Text = m_settings.ProxyAddress;
                m_proxy.Font = new Font("Nokia Sans", 8.0f, FontStyle.Regular);
                this.Controls.Add(m_proxy);
            }

            m_serverTimeout = new TextBox();

            // Integer division shows whole seconds, so a stored 30500 ms appears as "30".
            m_serverTimeout.Text = (m_settings.ServerTimeOut / 1000).ToString();
            m_serverTimeout.Font = new Font("Nokia Sans", 8.0f, FontStyle.Regular);
            // Three characters allow up to 999, and CheckInputValidity narrows that to 240.
            m_serverTimeout.MaxLength = 3;
            m_serverTimeout.KeyDown += new KeyEventHandler(textBox_KeyDown);
            m_serverTimeout.KeyPress += new KeyPressEventHandler(textBox_KeyPress);
            m_serverTimeout.TextChanged += new EventHandler(textBox_TextChanged);
            m_serverTimeout.Validating += new System.ComponentModel.CancelEventHandler(m_serverTimeout_Validating);
            m_serverTimeout.Validated += new EventHandler(m_serverTimeout_Validated);
            this.Controls.Add(m_serverTimeout);

            return err;
        }

        private void m_serverTimeout_Validated(object sender, EventArgs e)
        {
            m_buttonOK.Enabled = true;
            m_buttonOK.Invalidate();
            m_buttonOK.Update();
        }

        /// <summary>
        /// Cancelling keeps focus in the box while the text is not a number or exceeds 240.
        /// </summary>
        private void m_serverTimeout_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = !CheckInputValidity();
        }
        
        /// <summary>
        /// Copies the boxes into the dialog's settings, saves them through the dialog, then sets
        /// DialogResult to OK.
        /// </summary>
        private AldavoError m_buttonOK_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            AldavoError err = AldavoError.ENoError;
            PopulateSettings();
            m_parent.SaveSettings();
            m_parent.DialogResult = DialogResult.OK;
            return err;
        }

        private void PopulateSettings()
        {
            // TryParse overwrites this start value. On a parse failure ServerTimeOut is left
            // unchanged, and on success "45" becomes 45000 ms.
            int serverTimeOut = 30;
            // The writes are bracketed by Delay = true before them and Delay = false after them.
            m_parent.Settings.Delay = true;
            if (m_proxy != null)
                m_parent.Settings.ProxyAddress = m_proxy.Text.Trim();
            if (int.TryParse(m_serverTimeout.Text, out serverTimeOut))
                m_parent.Settings.ServerTimeOut = serverTimeOut * 1000;
            m_parent.Settings.Delay = false;
        }

        private AldavoError m_buttonApply_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            PopulateSettings();
            return AldavoError.ENoError;
        }

        private AldavoError m_buttonCancel_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            AldavoError err = AldavoError.ENoError;
            // Only sets DialogResult, so nothing typed is written to the settings.
            m_parent.DialogResult = DialogResult.Cancel;
            return err;
        }

        private void OnLanguageChange(LocalizationProvider localizer)
        {
            this.UpdateLocalizations(localizer);
        }

        public void UpdateLocalizations(LocalizationProvider localizer)
        {
            // Needs Initialize to have created all four controls first.
            m_buttonOK.Text = localizer.GetString("Global.Button.Ok");
            m_buttonCancel.Text = localizer.GetString("Global.Button.Cancel");
            m_TimeoutTitle.Text = localizer.GetString("Settings.General.ServerTimeout");
            m_ProxyTitle.Text = localizer.GetString("Settings.General.ProxyAddress");
        }

        public override Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }

        private void textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Swallows the typed character when the preceding KeyDown flagged it as non-numeric.
            e.Handled = this.m_nonNumberic;
        }
        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            //Catch non-numeric keys
            this.m_nonNumberic = false;
            // Top-row digits and keypad digits pass. Otherwise only the listed editing and
            // navigation keys pass, so 'A' is flagged and Backspace is not.
            if (e.KeyCode < Keys.D0 || e.KeyCode > Keys.D9)
            {
                if (e.KeyCode < Keys.NumPad0 || e.KeyCode > Keys.NumPad9)
                {
                    switch (e.KeyCode)
                    {
                        case Keys.Back:
                        case Keys.Tab:
                        case Keys.Capital:
                        case Keys.End:
                        case Keys.Home:
                        case Keys.Left:
                        case Keys.Right:
                        case Keys.Delete:
                        case Keys.NumLock:
                            break;
                        default:
                            this.m_nonNumberic = true;
                            break;
                    }
                }
            }
        }
        private void textBox_TextChanged(object sender, EventArgs e)
        {
            // Re-checked on every edit, so OK greys out as soon as the text becomes invalid.
            m_buttonOK.Enabled = CheckInputValidity();
            m_buttonOK.Invalidate();
            m_buttonOK.Update();
        }
        private bool CheckInputValidity()
        {
            int timeout = 30;
            bool status = false;

            // Returns true only when the text parses and the value is at most 240. For example,
            // "240" passes, while "241" and an empty box fail.
            status = int.TryParse(m_serverTimeout.Text, out timeout);
            if (status == true)
                status = timeout <= 240;
            return status;
        }
    }
}
