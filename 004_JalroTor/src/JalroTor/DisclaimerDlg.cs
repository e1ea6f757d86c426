using System;
using System.Drawing;
using System.Windows.Forms;
using Common;
using Aldavo.Common;
using Aldavo.Common.Queueing;

namespace JalroTor
{
    /// <summary>
    /// Skinned dialog showing the first-time disclaimer. Its content is a DisclaimerPanel:
    /// Accept sets DialogResult.OK and calls SaveSettings; Decline sets DialogResult.Cancel.
    /// </summary>
    public class DisclaimerDlg : SkinForm
    {
        #region Members

        /// <summary>
        /// Main form owning the dialog; content panels are skinned from it
        /// </summary>
        public MainForm m_parent;

        private DisclaimerPanel m_disclaimerPanel;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="engine">Engine instance</param>
        /// <param name="parent">Main form</param>
        /// <param name="text">Disclaimer text</param>
        public DisclaimerDlg(IEngine engine, MainForm parent, string text)
        {
            m_parent = parent;

            InitializeComponent();

            Initialize(engine, m_parent.SkinLoader);

            m_disclaimerPanel = new DisclaimerPanel(this);
            m_disclaimerPanel.Initialize();
            m_disclaimerPanel.SetText(text);
            Controls.Add(m_disclaimerPanel);
        }

        #endregion

        #region Methods

        private void InitializeComponent()
        {
            SuspendLayout();
            BackColor = Color.White;
            ClientSize = new Size(500, 400);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = m_parent.Text;
            ResumeLayout(false);
        }

        /// <summary>
        /// Remembers that the first-time disclaimer has been accepted
        /// and asks the engine to write the settings to disc
        /// </summary>
        public void SaveSettings()
        {
            ((global::Common.Settings)m_parent.Settings).FirstTimeDisclaimer = false;
            EnqueueCommand(new CommandItem(ECommandNumber.SaveSettings));
        }

        #endregion
    }
}
