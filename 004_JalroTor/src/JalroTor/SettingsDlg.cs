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
    /// Skinned settings dialog (proxy address, server timeout). Its content is a SettingsPanel:
    /// OK writes the values into Settings, calls SaveSettings and sets DialogResult.OK; Cancel sets DialogResult.Cancel.
    /// </summary>
    public class SettingsDlg : SkinForm
    {
        #region Members

        /// <summary>
        /// Main form owning the dialog; content panels are skinned from it
        /// </summary>
        public MainForm m_parent;

        private ISettings m_settings;

        private SettingsPanel m_settingsPanel;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="engine">Engine instance</param>
        /// <param name="settings">Settings edited by the dialog</param>
        /// <param name="parent">Main form</param>
        public SettingsDlg(IEngine engine, ISettings settings, MainForm parent)
        {
            m_parent = parent;
            m_settings = settings;

            InitializeComponent();

            Initialize(engine, m_parent.SkinLoader);

            m_settingsPanel = new SettingsPanel(this, m_settings);
            m_settingsPanel.Initialize();
            Controls.Add(m_settingsPanel);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Settings edited by the dialog
        /// </summary>
        public ISettings Settings
        {
            get { return m_settings; }
        }

        #endregion

        #region Methods

        private void InitializeComponent()
        {
            SuspendLayout();
            BackColor = Color.White;
            ClientSize = new Size(400, 150);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = m_parent.Lang.GetString("Menu.Tools.Settings");
            ResumeLayout(false);
        }

        /// <summary>
        /// Asks the engine to write the settings to disc
        /// </summary>
        public void SaveSettings()
        {
            EnqueueCommand(new CommandItem(ECommandNumber.SaveSettings));
        }

        #endregion
    }
}
