/*
 * Fills a message dialog with a white panel that has an OK button centred at the bottom and an
 * optional text set through SetText. Initialize creates the button and subscribes to language
 * changes so its caption follows the current language. Both Dispose(true) and the finalizer remove
 * that subscription. The panel relays itself out whenever it becomes visible.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using Aldavo.Common;

namespace JalroTor
{
    public class MessagePanel : SkinPanel
    {
        SkinTextPanel m_textInfo = null;
        SkinButton m_buttonOk = null;
        MessageDlg m_parent;
        
        public MessagePanel(MessageDlg parent)
            : base(parent.m_parent)
        {     
            m_parent = parent;
            m_skinOptions.SetSaveBehind(true);
            m_skinOptions.SetTransparent(false);
            m_skinOptions.BackColor = Color.White;
            m_skinOptions.IsSolidColorUsed = true;
        }

        ~MessagePanel()
        {
            // Removing a newly created delegate works because delegates compare equal when target
            // and method match.
            m_skinOptions.MainForm.Lang.LanguageEvents -=
                new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribes so the language provider no longer holds a reference to this panel.
                m_skinOptions.MainForm.Lang.LanguageEvents -=
                    new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
            }
            base.Dispose(disposing);
        }
        
        public override AldavoError Initialize()
        {
            AldavoError err = AldavoError.ENoError;
            // The button must exist before UpdateLocalizations below sets its caption.
            m_buttonOk = new SkinButton(this, "Ok", 0, 0, 80, 0, ButtonId.EOk);
            m_buttonOk.SkinButtonClickedEvent += new SkinButtonClicked(m_ok_SkinButtonClickedEvent);
            m_buttonOk.Initialize();
            this.Controls.Add(m_buttonOk);

            m_skinOptions.MainForm.Lang.LanguageEvents +=
                new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
            this.UpdateLocalizations(m_skinOptions.MainForm.Lang);

            return err;
        }

        private void OnLanguageChange(LocalizationProvider localizer)
        {
            this.UpdateLocalizations(localizer);
        }

        public void UpdateLocalizations(LocalizationProvider localizer)
        {
            m_buttonOk.Text = localizer.GetString("Global.Button.Ok");
        }

        public AldavoError m_ok_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            AldavoError err = AldavoError.ENoError;
            // Setting DialogResult on the owning dialog is the panel's only effect on OK.
            m_parent.DialogResult = DialogResult.OK;
            return err;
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

                if (m_buttonOk != null)
                {
                    // Centred horizontally: a 400 px panel with an 80 px button puts it at x 160,
                    // 10 px above the bottom.
                    m_buttonOk.SetPosition((this.Width / 2) - (m_buttonOk.Width / 2), this.Height - m_buttonOk.Height - 10);
                }

                if (m_textInfo != null)
                {
                    int controlWidth = m_textInfo.Width;
                    int controlHeight = m_textInfo.Height;
                    // The text area starts a quarter of the way down the panel.
                    m_textInfo.Recalculate(x, this.Height / 4, this.Width - 1, this.Height-1);
                }
            }
            return err;
        }

        /// <summary>
        /// Each call adds another text panel. Earlier ones stay in Controls, but only the newest is
        /// laid out by Recalculate.
        /// </summary>
        public AldavoError SetText(string text)
        {
            AldavoError err = AldavoError.ENoError;
            m_textInfo = new SkinTextPanel(this, text, 10);
            m_textInfo.TextVerticalAlignement = StringAlignment.Near;
            m_textInfo.TextHorizontalAlignement = StringAlignment.Center;
            this.Controls.Add(m_textInfo);

            return err;
        }

        public override Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // Relayout on show gives text added by SetText before display its bounds.
            if (this.Visible == true)
            {
                Recalculate();
            }
        }
    }
}
