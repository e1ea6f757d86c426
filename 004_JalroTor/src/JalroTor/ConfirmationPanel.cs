/*
 * Shows a confirmation panel that fills the client area of its owning dialog, with an info text
 * and two buttons. Clicking a button sets the owning dialog's DialogResult to OK or Cancel.
 * Initialize must run before UpdateLocalizations or SetButtonTexts, because those methods write to
 * the buttons that Initialize creates. Button captions follow the localizer's language events: the
 * handler is subscribed in Initialize and removed when the panel is disposed or finalized.
 * Recalculate lays the panel out again each time it becomes visible.
 */
using System;
using System.Text;
using Aldavo.Common;
using LocalizationTools = JalroTor;

using System.Drawing;
using System.Windows.Forms;


namespace JalroTor
{
    /// <summary>
    /// Panel with a text and yes/no buttons
    /// </summary>
    public class ConfirmationPanel : SkinPanel
    {
        #region Member declarations

        /// <summary>
        /// Created by SetText, so it stays null until SetText is called; Recalculate skips it while
        /// it is null.
        /// </summary>
        private SkinTextPanel m_textInfo = null;

        private SkinButton    m_buttonNo = null;

        private SkinButton    m_buttonYes = null;

        /// <summary>
        /// Owning dialog, used for the DialogResult, the layout rectangle and the behind bitmap.
        /// </summary>
        private ConfirmationDlg m_parent = null;
        #endregion


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">Owning confirmation dialog</param>
        public ConfirmationPanel(ConfirmationDlg parent)
            : base(parent.m_parent)
        {
            // The base class receives the dialog's own parent, but this panel keeps a reference to
            // the dialog itself.
            m_parent = parent;

            // Makes the panel opaque, with a solid white background and a single-line border.
            m_skinOptions.SetSaveBehind(true);
            m_skinOptions.SetTransparent(false);
            m_skinOptions.BackColor = Color.White;
            m_skinOptions.IsSolidColorUsed = true;
            BorderStyle = BorderStyle.FixedSingle;
        }

         ~ConfirmationPanel()
         {
            // Removes the same language handler that OnPanelDisposed removes.
            m_skinOptions.MainForm.Lang.LanguageEvents -=
                new LocalizationTools.LocalizationProvider.LanguageNotificationCallback(
                OnLanguageChange);
         }

        /// <summary>
        /// Initializes panel.
        /// </summary>
        /// <returns>ALDAVO_NO_ERROR</returns>
        public override AldavoError Initialize()
        {
            AldavoError err = AldavoError.ENoError;
                                    
            // Left button
            m_buttonYes = new SkinButton(this, "Yes", 0, 0, 80, 0, ButtonId.EOk);
            // The Yes button is wired to the OK handler.
            m_buttonYes.SkinButtonClickedEvent += new SkinButtonClicked(m_ok_SkinButtonClickedEvent);
            m_buttonYes.Initialize();

            // Right button
            m_buttonNo = new SkinButton(this, "No", 0, 0, 80, 0, ButtonId.ECancel);
            m_buttonNo.SkinButtonClickedEvent += new SkinButtonClicked(m_cancel_SkinButtonClickedEvent);
            m_buttonNo.Initialize();
                    
            Controls.Add(m_buttonYes);
            Controls.Add(m_buttonNo);

            // Subscribes for later language switches; OnPanelDisposed removes this subscription.
            m_skinOptions.MainForm.Lang.LanguageEvents +=
                new LocalizationTools.LocalizationProvider.LanguageNotificationCallback(
                 OnLanguageChange);
            Disposed += new EventHandler(OnPanelDisposed);

            // Applies the current language right away instead of waiting for a language event.
            UpdateLocalizations(m_skinOptions.MainForm.Lang);

            return err;
        }

        /// <summary>
        /// localizer eventhandler
        /// </summary>
        /// <param name="localizer"></param>
        private void OnLanguageChange(LocalizationProvider localizer)
        {
            UpdateLocalizations(localizer);
        }

        private void OnPanelDisposed(object sender, EventArgs e)
        {
            m_skinOptions.MainForm.Lang.LanguageEvents -=
                new LocalizationTools.LocalizationProvider.LanguageNotificationCallback(
                OnLanguageChange);
        }

        /// <summary>
        /// Update all localized texts here
        /// </summary>
        /// <param name="localizer"></param>
        public void UpdateLocalizations(LocalizationProvider localizer)
        {
        // Overwrites any captions set through SetButtonTexts with the localized Yes and No
        // strings.
        m_buttonYes.Text = localizer.GetString("Global.Button.Yes");
        m_buttonNo.Text = localizer.GetString("Global.Button.No");
        }

        /// <summary>
        /// Handles leftbutton clicked event
        /// </summary>
        /// <param name="sender">Reference to skinbutton instance</param>
        /// <param name="cmdObject">Command associated current button</param>
        /// <param name="data">Optional parameter</param>
        public AldavoError m_ok_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            AldavoError err = AldavoError.ENoError;
            // Yes maps to DialogResult.OK; the method returns no error in any case.
            m_parent.DialogResult = DialogResult.OK;

            // Success
            return err;
        }

        /// <summary>
        /// Handles rightbutton clicked event
        /// </summary>
        /// <param name="sender">Reference to skinbutton instance</param>
        /// <param name="cmdObject">Command associated current button</param>
        /// <param name="data">Optional parameter</param>
        public AldavoError m_cancel_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            AldavoError err = AldavoError.ENoError;
            
            // No maps to DialogResult.Cancel.
            m_parent.DialogResult = DialogResult.Cancel;
            
            // Success
            return err;
        }
        
        /// <summary>
        /// Recalculates graphic skin
        /// </summary>
        public override AldavoError Recalculate()
        {

            AldavoError err = AldavoError.ENoError;

            // Without an owning dialog there is no rectangle to fit, so layout is skipped.
            if(m_parent != null)
            {
                Rectangle rect = m_parent.ClientRectangle;

                Int32 x = rect.Left;
                Int32 y = rect.Top;
                Int32 w = rect.Width;
                Int32 h = rect.Height;

                Location = new Point(x, y);
                Width = w;
                Height = h;

                if(m_buttonYes != null)
                {
                    // Places the buttons 10 px on each side of the center line and 10 px above the
                    // bottom edge. For example, with Width 300 and an 80 px button, Yes starts at
                    // 150 - 80 - 10 = 60 and No starts at 160.
                    m_buttonYes.SetPosition((Width / 2 - m_buttonYes.Width) - 10, 
                                               Height - m_buttonYes.Height - 10);
                }

                if(m_buttonNo != null)
                {
                    m_buttonNo.SetPosition((Width / 2) + 10, 
                                               Height - m_buttonNo.Height - 10);
                }
                
                if(m_textInfo != null)
                {
                    Int32 textW = m_textInfo.Width;
                    Int32 textH = m_textInfo.Height;

                    // The text panel starts a quarter of the way down and receives the panel's
                    // width and height minus one.
                    m_textInfo.Recalculate(x, Height / 4, Width - 1, Height - 1);
                }
            }
            // Success
            return err;
        }
        

        /// <summary>
        /// Sets the info text
        /// </summary>
        /// <param name="text">Text to show</param>
        public AldavoError SetText(string text)
        {           
            
            // Each call creates and adds a new text panel; m_textInfo refers to the newest one,
            // and only that one is laid out by Recalculate.
            AldavoError err = AldavoError.ENoError;
            
            // Title
            m_textInfo = new SkinTextPanel(this, text, 10);
            m_textInfo.TextVerticalAlignement = StringAlignment.Near;
            m_textInfo.TextHorizontalAlignement = StringAlignment.Center;
            Controls.Add(m_textInfo);
            
            // Return
            return err;
        }

        /// <summary>
        /// Sets button texts
        /// </summary>
        /// <param name="buttonText1">Text for left hand side button</param>
        /// <param name="buttonText2">Text for right hand side button</param>
        public void SetButtonTexts(string buttonText1, string buttonText2)
        {
            // Needs Initialize to have run first. These texts remain until the next language
            // change calls UpdateLocalizations.
            m_buttonYes.Text = buttonText1;
            m_buttonNo.Text = buttonText2;
            //recalculated when form is drawn
        }
        
        protected override void OnVisibleChanged(EventArgs e)
        {
            
            base.OnVisibleChanged(e);
            // Layout depends on the dialog's current client rectangle, so it is recomputed each
            // time the panel is shown.
            if(Visible == true)
            {
                // When panel becomes visible, recalculate layout
                Recalculate();
            }
        }

        public override Bitmap GetParentBehind()
        {
            // Returns whatever bitmap the owning dialog provides as its behind image.
            return m_parent.GetBehind();
        }
    }
}
