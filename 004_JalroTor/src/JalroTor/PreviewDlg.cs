using System;
using System.Drawing;
using System.Windows.Forms;
using Aldavo.Common;

namespace JalroTor
{
    /// <summary>
    /// Borderless dialog showing a content preview inside the picture of the device.
    /// Its content is a DevicePreviewPanel (the device picture) with a ContentPreviewPanel
    /// (the content image) on top of it; PreviewCreator lays both out and sizes the dialog
    /// to the device picture. A click on the preview or the Escape key closes it.
    /// </summary>
    public class PreviewDlg : SkinForm
    {
        #region Members

        /// <summary>
        /// Main form owning the dialog; content panels are skinned from it
        /// </summary>
        public MainForm m_parent;

        private ContentPreviewPanel m_contentPreviewPanel;

        private DevicePreviewPanel m_devicePreviewPanel;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">Main form</param>
        public PreviewDlg(MainForm parent)
        {
            m_parent = parent;
            m_bDrawBorders = false;

            InitializeComponent();

            Initialize(m_parent.EngineInstance, m_parent.SkinLoader);
            CloseBtn.Visible = false;

            m_contentPreviewPanel = new ContentPreviewPanel(this);
            m_contentPreviewPanel.Initialize();
            m_contentPreviewPanel.Click += new EventHandler(Preview_Click);
            m_contentPreviewPanel.ContentImage.Click += new EventHandler(Preview_Click);

            m_devicePreviewPanel = new DevicePreviewPanel(this);
            m_devicePreviewPanel.Initialize();
            m_devicePreviewPanel.Click += new EventHandler(Preview_Click);
            m_devicePreviewPanel.DeviceImage.Click += new EventHandler(Preview_Click);

            // The content is added first so that it stays on top of the device picture
            Controls.Add(m_contentPreviewPanel);
            Controls.Add(m_devicePreviewPanel);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Panel showing the previewed content
        /// </summary>
        public ContentPreviewPanel ContentPreviewPanel
        {
            get { return m_contentPreviewPanel; }
        }

        /// <summary>
        /// Panel showing the device picture
        /// </summary>
        public DevicePreviewPanel DevicePreviewPanel
        {
            get { return m_devicePreviewPanel; }
        }

        #endregion

        #region Methods

        private void InitializeComponent()
        {
            SuspendLayout();
            BackColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = m_parent.Text;
            ResumeLayout(false);
        }

        private void Preview_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }

        #endregion
    }
}
