/*
 * Hosts the favorites list inside the delete-favorites panel. It fills that panel's client area
 * inside its margin and leaves room below for the panel's delete button. Initialize creates the
 * list. Recalculate sizes this panel and then the list, and it runs again whenever the panel
 * becomes visible.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Aldavo.Common;
using Aldavo.Common.DataTypes.Preminet20;

namespace JalroTor
{
	public class DeleteFavoritesSubPanel : SkinPanel
	{
		#region Members

		private DeleteFavoritesPanel   m_deleteFavoritesPanel;
		private DeleteFavoritesList    m_favoritesList;

		#endregion

		#region Constructors

		/// <summary>
		/// The base panel uses the dialog's m_parent. The owning panel is stored for layout and for
		/// the behind bitmap.
		/// </summary>
		public DeleteFavoritesSubPanel(DeleteFavoritesDlg dlg, DeleteFavoritesPanel parent) : base(dlg.m_parent)
		{
			m_deleteFavoritesPanel = parent;

			m_skinOptions.SetSaveBehind(true);
			m_skinOptions.SetTransparent(false);
			m_skinOptions.IsSolidColorUsed = true;
		}

		#endregion

		#region Initialization

		public override AldavoError Initialize()
		{
			AldavoError error = AldavoError.Success;
			m_favoritesList = new DeleteFavoritesList(this);
			Controls.Add(m_favoritesList);

			return error;
		}
		#endregion

		#region Helper Functions

		public override AldavoError Recalculate()
		{
			AldavoError error = AldavoError.Success;

			// Recalculate is only done if this panel has some purpuse
			if (m_deleteFavoritesPanel != null)
			{
				// Example: a 300x200 client area, a marginal of 8 and a delete button 24 high give
				// location (8, 8), width 284 and height 200 - 24 - 24 = 152. That leaves one
				// margin above this panel, one between it and the button, and one below the
				// button.
				Rectangle bounds = m_deleteFavoritesPanel.ClientRectangle;
				int x = bounds.Left + m_deleteFavoritesPanel.m_marginal;
				int y = bounds.Top + m_deleteFavoritesPanel.m_marginal;
				int width = bounds.Width;
				int height = bounds.Height;

				Location = new Point(x, y);
				Width = width - 2*m_deleteFavoritesPanel.m_marginal;
				Height = height - 3 * m_deleteFavoritesPanel.m_marginal - m_deleteFavoritesPanel.DeleteButton.Height;
				// The list is null until Initialize has run.
				if (m_favoritesList != null)
				{
					m_favoritesList.Recalculate();
				}
			}

			return error;
		}

		public override Bitmap GetParentBehind()
		{
			return m_deleteFavoritesPanel.GetBehind();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			// Layout is redone each time the panel is shown, so it follows any size change of the
			// owning panel while it was hidden.
			if (Visible)
			{
				Recalculate();
			}

		}
		#endregion

		#region Members Methods

		public DeleteFavoritesPanel DeleteFavoritesPanel
		{
			get
			{
				return m_deleteFavoritesPanel;
			}
		}

		public DeleteFavoritesList FavoritesList
		{
			get
			{
				return m_favoritesList;
			}
		}

		#endregion
	}
}
