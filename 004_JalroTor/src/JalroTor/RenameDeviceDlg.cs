using System;
using System.Drawing;
using System.Windows.Forms;
using Common;
using Aldavo.Common;
using Aldavo.Common.Queueing;
using JalroTor.DialogContent;

namespace JalroTor
{
    /// <summary>
    /// Skinned dialog renaming the active device. Its content is a RenameDevicePanel:
    /// OK passes the new name to SetDeviceName and sets DialogResult.OK; Cancel sets DialogResult.Cancel.
    /// </summary>
    public class RenameDeviceDlg : SkinForm
    {
        #region Members

        /// <summary>
        /// Main form owning the dialog; content panels are skinned from it
        /// </summary>
        public MainForm m_parent;

        private RenameDevicePanel m_renameDevicePanel;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="engine">Engine instance</param>
        /// <param name="deviceName">Current friendly name of the active device</param>
        /// <param name="parent">Main form</param>
        public RenameDeviceDlg(IEngine engine, string deviceName, MainForm parent)
        {
            m_parent = parent;

            InitializeComponent();

            Initialize(engine, m_parent.SkinLoader);

            m_renameDevicePanel = new RenameDevicePanel(this, deviceName);
            m_renameDevicePanel.Initialize();
            Controls.Add(m_renameDevicePanel);
        }

        #endregion

        #region Methods

        private void InitializeComponent()
        {
            SuspendLayout();
            BackColor = Color.White;
            ClientSize = new Size(400, 120);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = m_parent.Lang.GetString("Menu.Tools.RenameDevice");
            ResumeLayout(false);
        }

        /// <summary>
        /// Asks the engine to give the active device a new friendly name
        /// </summary>
        /// <param name="deviceName">New friendly name</param>
        public void SetDeviceName(string deviceName)
        {
            CommandItem cmdItem = new CommandItem(ECommandNumber.SetFriendlyName);
            cmdItem.Object = m_parent.ActiveDevice;
            cmdItem.Object2 = deviceName;
            EnqueueCommand(cmdItem);
        }

        #endregion
    }
}
