using System;
using System.Drawing;
using System.Windows.Forms;
using Aldavo.Common;

namespace JalroTor
{
    /// <summary>
    /// Skinned dialog showing the program name and version.
    /// It has no content panel: a label and a Close button, which sets DialogResult.OK.
    /// </summary>
    public class AboutDlg : SkinForm
    {
        #region Members

        /// <summary>
        /// Main form owning the dialog
        /// </summary>
        public MainForm m_parent;

        private Label m_aboutText;

        private Button m_buttonClose;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">Main form</param>
        public AboutDlg(MainForm parent)
        {
            m_parent = parent;

            InitializeComponent();

            Initialize(m_parent.EngineInstance, m_parent.SkinLoader);
        }

        #endregion

        #region Methods

        private void InitializeComponent()
        {
            m_aboutText = new Label();
            m_buttonClose = new Button();
            SuspendLayout();
            // 
            // m_aboutText
            // 
            m_aboutText.Location = new Point(10, 20);
            m_aboutText.Size = new Size(280, 50);
            m_aboutText.TextAlign = ContentAlignment.MiddleCenter;
            m_aboutText.Text = AldavoConsts.ApplicationName + Environment.NewLine + m_parent.Settings.ApplicationVersion;
            // 
            // m_buttonClose
            // 
            m_buttonClose.DialogResult = DialogResult.OK;
            m_buttonClose.Location = new Point(110, 90);
            m_buttonClose.Size = new Size(80, 25);
            m_buttonClose.Text = m_parent.Lang.GetString("Global.Button.Close");
            // 
            // AboutDlg
            // 
            AcceptButton = m_buttonClose;
            CancelButton = m_buttonClose;
            BackColor = Color.White;
            ClientSize = new Size(300, 130);
            Controls.Add(m_aboutText);
            Controls.Add(m_buttonClose);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = m_parent.Lang.GetString("Menu.Help.About");
            ResumeLayout(false);
        }

        #endregion
    }
}
