using System;
using System.Drawing;
using System.Windows.Forms;
using Aldavo.Common;
using Aldavo.Common.DataTypes;

namespace JalroTor
{
    /// <summary>
    /// Skinned dialog listing the favorites to delete. Its content is a DeleteFavoritesPanel:
    /// Delete (after its own confirmation) sets DialogResult.OK; Close sets DialogResult.Cancel.
    /// </summary>
    public class DeleteFavoritesDlg : SkinForm
    {
        #region Members

        /// <summary>
        /// Main form owning the dialog; content panels are skinned from it
        /// </summary>
        public MainForm m_parent;

        private IFavorites m_favorites;

        private DeleteFavoritesPanel m_deleteFavoritesPanel;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">Main form</param>
        /// <param name="favorites">Favorites of the active device</param>
        public DeleteFavoritesDlg(MainForm parent, IFavorites favorites)
        {
            m_parent = parent;
            m_favorites = favorites;

            InitializeComponent();

            Initialize(m_parent.EngineInstance, m_parent.SkinLoader);

            m_deleteFavoritesPanel = new DeleteFavoritesPanel(this);
            m_deleteFavoritesPanel.Initialize();
            Controls.Add(m_deleteFavoritesPanel);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Favorites shown in the dialog
        /// </summary>
        public IFavorites Favorites
        {
            get { return m_favorites; }
        }

        #endregion

        #region Methods

        private void InitializeComponent()
        {
            SuspendLayout();
            BackColor = Color.White;
            ClientSize = new Size(400, 350);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = m_parent.Lang.GetString("Menu.Tools.DeleteFavorites");
            ResumeLayout(false);
        }

        #endregion
    }
}
