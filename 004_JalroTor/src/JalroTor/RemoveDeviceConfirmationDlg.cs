using System;
using System.Drawing;
using System.Windows.Forms;
using Aldavo.Common;

namespace JalroTor
{
    /// <summary>
    /// Skinned dialog confirming the deletion of the device chosen in a RemoveDeviceDlg.
    /// Its content is a RemoveDeviceConfirmationPanel: Yes sets DialogResult.OK; No closes the dialog.
    /// </summary>
    public class RemoveDeviceConfirmationDlg : SkinForm
    {
        #region Members

        /// <summary>
        /// Main form owning the dialog; content panels are skinned from it
        /// </summary>
        public MainForm m_parent;

        /// <summary>
        /// Dialog in which the device was chosen
        /// </summary>
        public RemoveDeviceDlg m_mainDlg;

        private RemoveDeviceConfirmationPanel m_confirmationPanel;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mainDlg">Dialog in which the device is chosen</param>
        public RemoveDeviceConfirmationDlg(RemoveDeviceDlg mainDlg)
        {
            m_mainDlg = mainDlg;
            m_parent = mainDlg.m_parent;

            InitializeComponent();

            Initialize(m_parent.EngineInstance, m_parent.SkinLoader);

            m_confirmationPanel = new RemoveDeviceConfirmationPanel(this);
            m_confirmationPanel.Initialize();
            Controls.Add(m_confirmationPanel);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Content panel; its SetText shows the name of the chosen device
        /// </summary>
        public RemoveDeviceConfirmationPanel ConfirmationPanel
        {
            get { return m_confirmationPanel; }
        }

        #endregion

        #region Methods

        private void InitializeComponent()
        {
            SuspendLayout();
            BackColor = Color.White;
            ClientSize = new Size(360, 160);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = m_parent.Lang.GetString("Menu.Tools.DeleteDevice");
            ResumeLayout(false);
        }

        #endregion
    }
}
