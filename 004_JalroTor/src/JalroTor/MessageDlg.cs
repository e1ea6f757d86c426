using System;
using System.Drawing;
using System.Windows.Forms;
using Aldavo.Common;

namespace JalroTor
{
    /// <summary>
    /// Skinned dialog showing a message. Its content is a MessagePanel,
    /// whose Ok button sets DialogResult.OK and so closes the dialog.
    /// </summary>
    public class MessageDlg : SkinForm
    {
        #region Members

        /// <summary>
        /// Main form owning the dialog; content panels are skinned from it
        /// </summary>
        public MainForm m_parent;

        private MessagePanel m_messagePanel;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">Main form</param>
        /// <param name="text">Message to show</param>
        public MessageDlg(MainForm parent, string text)
        {
            m_parent = parent;

            InitializeComponent();

            Initialize(m_parent.EngineInstance, m_parent.SkinLoader);

            m_messagePanel = new MessagePanel(this);
            m_messagePanel.Initialize();
            m_messagePanel.SetText(text);
            Controls.Add(m_messagePanel);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">Main form</param>
        /// <param name="text">Message to show</param>
        /// <param name="caption">Dialog caption</param>
        public MessageDlg(MainForm parent, string text, string caption)
            : this(parent, text)
        {
            Text = caption;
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
            Text = m_parent.Text;
            ResumeLayout(false);
        }

        #endregion
    }
}
