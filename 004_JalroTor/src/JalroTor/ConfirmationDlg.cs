using System;
using System.Drawing;
using System.Windows.Forms;
using Aldavo.Common;

namespace JalroTor
{
    /// <summary>
    /// Skinned dialog asking a yes/no question. Its content is a ConfirmationPanel,
    /// whose buttons set DialogResult (Yes = OK, No = Cancel) and so close the dialog.
    /// </summary>
    public class ConfirmationDlg : SkinForm
    {
        #region Members

        /// <summary>
        /// Main form owning the dialog; content panels are skinned from it
        /// </summary>
        public MainForm m_parent;

        private ConfirmationPanel m_confirmationPanel;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor; the text is given later with SetText
        /// </summary>
        /// <param name="parent">Main form</param>
        public ConfirmationDlg(MainForm parent)
        {
            m_parent = parent;

            InitializeComponent();

            Initialize(m_parent.EngineInstance, m_parent.SkinLoader);

            m_confirmationPanel = new ConfirmationPanel(this);
            m_confirmationPanel.Initialize();
            Controls.Add(m_confirmationPanel);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">Main form</param>
        /// <param name="text">Question to show</param>
        public ConfirmationDlg(MainForm parent, string text)
            : this(parent)
        {
            SetText(text);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">Main form</param>
        /// <param name="text">Question to show</param>
        /// <param name="caption">Dialog caption</param>
        public ConfirmationDlg(MainForm parent, string text, string caption)
            : this(parent, text)
        {
            Text = caption;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">Main form</param>
        /// <param name="text">Question to show</param>
        /// <param name="caption">Dialog caption</param>
        /// <param name="buttonText1">Text of the left (OK) button</param>
        /// <param name="buttonText2">Text of the right (Cancel) button</param>
        public ConfirmationDlg(MainForm parent, string text, string caption, string buttonText1, string buttonText2)
            : this(parent, text, caption)
        {
            m_confirmationPanel.SetButtonTexts(buttonText1, buttonText2);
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

        /// <summary>
        /// Sets the question shown in the dialog
        /// </summary>
        /// <param name="text">Question to show</param>
        public AldavoError SetText(string text)
        {
            return m_confirmationPanel.SetText(text);
        }

        #endregion
    }
}
