using System;
using System.Drawing;
using System.Windows.Forms;
using Aldavo.Common;

namespace JalroTor
{
    /// <summary>
    /// Skinned dialog choosing the device to delete. Its content is a RemoveDevicePanel:
    /// OK sets DialogResult.OK (the caller then shows ConfimationDlg), or DialogResult.Abort when the last
    /// device is deleted, and closes; Cancel closes the dialog.
    /// </summary>
    public class RemoveDeviceDlg : SkinForm
    {
        #region Members

        /// <summary>
        /// Main form owning the dialog; content panels are skinned from it
        /// </summary>
        public MainForm m_parent;

        private RemoveDevicePanel m_removeDevicePanel;

        private RemoveDeviceConfirmationDlg m_confirmationDlg;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">Main form</param>
        public RemoveDeviceDlg(MainForm parent)
        {
            m_parent = parent;

            InitializeComponent();

            Initialize(m_parent.EngineInstance, m_parent.SkinLoader);

            m_removeDevicePanel = new RemoveDevicePanel(this);
            m_removeDevicePanel.Initialize();
            Controls.Add(m_removeDevicePanel);

            m_confirmationDlg = new RemoveDeviceConfirmationDlg(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Content panel holding the device list
        /// </summary>
        public RemoveDevicePanel RemoveDevicePanel
        {
            get { return m_removeDevicePanel; }
        }

        /// <summary>
        /// Dialog confirming the deletion of the device selected here
        /// </summary>
        public RemoveDeviceConfirmationDlg ConfimationDlg
        {
            get { return m_confirmationDlg; }
        }

        #endregion

        #region Methods

        private void InitializeComponent()
        {
            SuspendLayout();
            BackColor = Color.White;
            ClientSize = new Size(360, 180);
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
