/*
 * Builds the body of a dialog for deleting favorites. It holds a sub-panel with the favorites list
 * and Delete and Close buttons pinned to the bottom corners. Initialize must run before the panel
 * is shown, because Recalculate, the click handlers and the caption updates all use the controls
 * it creates. Recalculate sizes the panel to the owning dialog's client area and runs again each
 * time the panel becomes visible. Both buttons close the dialog by setting the owner's
 * DialogResult. Delete first asks for confirmation, and only when the list has at least one entry.
 */
#region using

using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Preminet20;

#endregion

namespace JalroTor
{
    public class DeleteFavoritesPanel : SkinPanel
    {
        #region members

        private DeleteFavoritesSubPanel m_deleteFavoritesSubPanel;
        private SkinButton              m_delete;
        private SkinButton              m_close;

        /// <summary>
        /// Owning dialog. The button handlers set its DialogResult to close it, and Recalculate
        /// takes its client rectangle as the panel bounds.
        /// </summary>
        public DeleteFavoritesDlg       m_parent;

        /// <summary>
        /// Gap in pixels between the panel edges and each button, used at both bottom corners.
        /// </summary>
        public int                      m_marginal = 15;
        
        #endregion

        #region c'tor

        /// <summary>
        /// Hands the dialog's own parent to the base class and sets an opaque, solid white
        /// background with save-behind turned on.
        /// </summary>
        public DeleteFavoritesPanel(DeleteFavoritesDlg parent)
            : base(parent.m_parent)
        {
            m_parent = parent;
    
            m_skinOptions.SetSaveBehind(true);
            m_skinOptions.SetTransparent(false);
            m_skinOptions.BackColor = Color.White;
            m_skinOptions.IsSolidColorUsed = true;
        }
        #endregion
        #region public methods

        public override AldavoError Initialize()
        {
            Aldavo.Common.AldavoError status = Aldavo.Common.AldavoError.ENoError;
            
            // The sub-panel is created first so that DeleteSelected and the Delete handler have a
            // list to act on.
            m_deleteFavoritesSubPanel = new DeleteFavoritesSubPanel(m_parent, this);
            m_deleteFavoritesSubPanel.Initialize();
            this.Controls.Add(m_deleteFavoritesSubPanel);

            // Position and height start at zero; Recalculate later moves the button to the
            // bottom-left corner.
            m_delete = new SkinButton(this, "Delete", 0, 0, 80, 0, ButtonId.EDelete);
            m_delete.SkinButtonClickedEvent += new SkinButtonClicked(m_delete_SkinButtonClickedEvent);
            m_delete.Initialize();
            this.Controls.Add(m_delete);
            
            m_close = new SkinButton(this, "Close", 0, 0, 80, 0, ButtonId.ECancel);
            m_close.SkinButtonClickedEvent += new SkinButtonClicked(m_close_SkinButtonClickedEvent);
            m_close.Initialize();
            this.Controls.Add(m_close);
            
            // The subscription keeps the captions in step with later language switches, and the
            // direct call sets them for the current language now.
            m_skinOptions.MainForm.Lang.LanguageEvents += new LocalizationProvider.LanguageNotificationCallback(OnLanguageChange);
            UpdateLocalizations(m_skinOptions.MainForm.Lang);

            return status;
        }

        void OnLanguageChange(LocalizationProvider localizer)
        {
            UpdateLocalizations(localizer);
        }

        private void UpdateLocalizations(LocalizationProvider localizer)
        {
            m_delete.Text = localizer.GetString("ContextMenu.Delete");
            m_close.Text = localizer.GetString("Global.Button.Close");
        }

        private AldavoError m_close_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            AldavoError status = AldavoError.ENoError;
            m_parent.DialogResult = DialogResult.Cancel;
            return status;
        }

        private AldavoError m_delete_SkinButtonClickedEvent(object sender, CmdObject cmdObject, object data)
        {
            AldavoError status = AldavoError.ENoError;

            // With an empty list no confirmation is shown, but the dialog still closes with OK
            // below.
            if (0 < this.m_deleteFavoritesSubPanel.FavoritesList.Count())
            {
                LocalizationProvider localizer = this.SkinOptions.MainForm.Lang;
                ConfirmationDlg dlg = new ConfirmationDlg(this.SkinOptions.MainForm, localizer.GetString("MessageBox.Deletefavorites"), "Nokia Download!");
                if (DialogResult.OK == dlg.ShowDialog())
                {
                    DeleteSelected();
                }
            }

            // Set whether or not the user confirmed, so declining the confirmation still closes
            // this dialog with OK.
            m_parent.DialogResult = DialogResult.OK;
            return status;
        }

        public override AldavoError Recalculate()
        {
            Aldavo.Common.AldavoError status = Aldavo.Common.AldavoError.ENoError;
            if (null != m_parent)
            {
                Rectangle bounds = m_parent.ClientRectangle;
                int left = bounds.Left;
                int top = bounds.Top;
                int width = bounds.Width;
                int height = bounds.Height;



                this.Location = new Point(left, top);
                this.Width = width;
                this.Height = height;


                if (null != m_delete)
                {
                    // Example: with a panel height of 200, a margin of 15 and a button height of
                    // 30, the button's top is 200 - 15 - 30 = 155.
                    m_delete.SetPosition(m_marginal, Height - m_marginal - m_delete.Height);
                }

                if (null != m_close)
                {
                    // Mirrors the Delete button into the bottom-right corner, inset by the same
                    // margin from the right edge.
                    m_close.SetPosition(Width - m_marginal - m_close.Width, Height - m_marginal - m_close.Height);
                }

                if (null != m_deleteFavoritesSubPanel)
                {
                    m_deleteFavoritesSubPanel.Recalculate();
                }
            }
            return status;
        }

        public AldavoError DeleteSelected()
        {
            Aldavo.Common.AldavoError status = Aldavo.Common.AldavoError.ENoError;
            
            this.m_deleteFavoritesSubPanel.FavoritesList.DeleteSelected();
            return status;
        }

        public override Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }

        #endregion

        #region event handler

        /// <summary>
        /// Layout is recomputed each time the panel is shown, so it picks up any size change of the
        /// dialog made while it was hidden.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (this.Visible)
            {               
                Recalculate();
            }
        }

        #endregion

        #region properties

        public SkinButton DeleteButton
        {
            get { return m_delete; }
        }

        #endregion
    }

}
