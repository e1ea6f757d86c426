using System;
using System.Drawing;
using System.Windows.Forms;
using Aldavo.Common;
using JalroTor.DialogContent;

namespace JalroTor
{
    /// <summary>
    /// Skinned dialog asking the name of a new favorite. Its content is an AddFavoritePanel:
    /// OK stores the edited name (SetFavoriteName) and sets DialogResult.OK; Cancel sets DialogResult.Cancel.
    /// </summary>
    public class AddFavoriteDlg : SkinForm
    {
        #region Members

        /// <summary>
        /// Main form owning the dialog; content panels are skinned from it
        /// </summary>
        public MainForm m_parent;

        /// <summary>
        /// Name of the favorite, as edited by the user
        /// </summary>
        public string m_favoriteName;

        private AddFavoritePanel m_addFavoritePanel;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="favoriteName">Proposed name of the favorite</param>
        /// <param name="parent">Main form</param>
        public AddFavoriteDlg(string favoriteName, MainForm parent)
        {
            m_parent = parent;
            m_favoriteName = favoriteName;

            InitializeComponent();

            Initialize(m_parent.EngineInstance, m_parent.SkinLoader);

            m_addFavoritePanel = new AddFavoritePanel(this, m_favoriteName);
            m_addFavoritePanel.Initialize();
            Controls.Add(m_addFavoritePanel);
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
            Text = m_parent.Text;
            ResumeLayout(false);
        }

        /// <summary>
        /// Stores the name given by the user
        /// </summary>
        /// <param name="favoriteName">Name of the favorite</param>
        public void SetFavoriteName(string favoriteName)
        {
            m_favoriteName = favoriteName;
        }

        #endregion
    }
}
