/*
 * Shows one checkable row per favorite and turns the checked rows into a delete command. The
 * constructor loads the rows from the favorites reached through the owning sub-panel. UpdateList
 * walks the favorites dictionary, and AddFavorite builds each row as a SkinItem holding an icon
 * button and a title panel, all tagged with the favorite. CollectSelected rebuilds m_list from the
 * checked rows. Count and DeleteSelected both call it first, so m_list matches the check state
 * only right after one of them has run.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

using Common;
using Aldavo.Common;
using Aldavo.Common.Queueing;
using Aldavo.Common.DataTypes;


namespace JalroTor
{
    public class DeleteFavoritesList : SkinObjectGroup
    {
        /// <summary>
        /// Gradient colors read from the skin in the constructor and applied to each row that
        /// AddFavorite builds.
        /// </summary>
        private Color m_gradientStart;


        private Color m_gradientEnd;


        private DeleteFavoritesSubPanel m_parent; 

		
        
        /// <summary>
        /// Checked favorites gathered by CollectSelected, which clears and refills this list on
        /// each call without duplicates.
        /// </summary>
        private List<IFavorite> m_list;
       

        /// <summary>
        /// Constructor.
        /// </summary>
        public DeleteFavoritesList(DeleteFavoritesSubPanel parent) :
            base(parent)
        {
         
            this.m_parent = parent;
            
          
            this.AutoScroll = true;
            this.BorderStyle = BorderStyle.None;
            
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.m_skinOptions.SetTransparent(true);
            this.m_skinOptions.SetSaveBehind(false);

            this.m_gradientStart = this.m_skinOptions.MainForm.SkinLoader.GetColor("COLOR4000");
            this.m_gradientEnd = this.m_skinOptions.MainForm.SkinLoader.GetColor("COLOR4001");

            this.m_list = new List<IFavorite>();
			
            // Fills the rows at construction from the favorites of the DeleteFavoritesPanel's
            // parent; a null collection leaves the list empty.
            this.UpdateList(this.m_parent.DeleteFavoritesPanel.m_parent.Favorites);
        }

		/// <summary>
        /// Updates this list with controls, one control per favorite.
        /// </summary>
        /// <param name="favorites">The data for the controls.</param>
        /// <returns>Error code.</returns>
        public AldavoError UpdateList(IFavorites favorites)
        {
            // error is never changed, so the method always returns ENoError.
            AldavoError error = AldavoError.ENoError;
            if (favorites != null)
            {
	            Dictionary<string, IFavorite> favoritesDic = favorites.GetFavorites();
                // Rows are appended in the dictionary's enumeration order. Existing rows are not
                // removed, so each call adds one row for every favorite it is given.
                foreach(KeyValuePair<string, IFavorite> entry in favoritesDic)
                {
                    IFavorite aFavorite = entry.Value;
                    this.AddFavorite(aFavorite);
                }
            }
            return error;
        }

        /// <summary>
        /// Adds a new row with the data of the item to the list.
        /// </summary>
        /// <param name="favorite">The datas.</param>
        /// <returns>Error code.</returns>
        public AldavoError AddFavorite(IFavorite favorite)
        {
            AldavoError error = AldavoError.ENoError;
            this.SetDisplayRectLocation(0, 0);
            // Each favorite becomes one checkable SkinItem. Its Tag must hold the IFavorite
            // because CollectSelected casts the row's Tag back to IFavorite.
            SkinItem item = new SkinItem(this, 0);
            item.IsCheckingEnabled = true;
            item.SkinOptions.EnableGradient(m_gradientStart, m_gradientEnd);
            item.SkinOptions.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            item.SkinOptions.SetTransparent(true);
            item.SkinOptions.SetSaveBehind(false);

            item.Tag = favorite;
            
            SkinButton btn = new SkinButton(item, "", 0 /* xCoordinate */, 0 /* yCoordinate */, 
                50 /* width */, 50 /* height */, ButtonId.EImage);
            btn.SkinOptions.SetMarginals(8, 16, 0, 0);
            btn.Tag = favorite;
            if (favorite.Icon != null)
            {
                btn.SetIcon(favorite.Icon);

            }
            else
            {
                // The cast selects the Bitmap overload of SetIcon, so a favorite without an icon
                // is passed as a null bitmap.
                btn.SetIcon((Bitmap)null);
            }
            item.AddObject(btn);
            
            SkinTextPanel txtPanel = new SkinTextPanel(item, favorite.UserTitle);
            txtPanel.SkinOptions.SetMarginals(8, 16, 0, 0);
            txtPanel.Tag = favorite;
            // The title panel takes the button's height so both parts of the row line up.
            txtPanel.Height = btn.Height;
            txtPanel.Width = 100;
            txtPanel.TextVerticalAlignement = StringAlignment.Near;
            txtPanel.TextHorizontalAlignement = StringAlignment.Near;
            
            item.AddObject(txtPanel);

            AddObject(item);
            // Recalculate runs after every added row, so loading N favorites recalculates N times.
            this.Recalculate();
            return error;
        }


		/// <summary>
		/// Deletes all favorites that are checked in the list.
		/// </summary>
		/// <returns>Error code.</returns>
		public AldavoError DeleteSelected()
        {
      		AldavoError error = AldavoError.ENoError;   
            
            // Refreshes m_list from the check boxes so the command carries exactly the rows that
            // are checked now.
            this.CollectSelected();
			
            CommandItem cmdItem = new CommandItem(ECommandNumber.DeleteFavorites);
            // The command gets the m_list instance itself together with the active device. The
            // favorites are removed by whatever handles DeleteFavorites, not by this method.
            cmdItem.Object = m_list;
            cmdItem.Object2 = this.m_skinOptions.MainForm.ActiveDevice;
            
            this.m_skinOptions.MainForm.EnqueueCommand(cmdItem);
			
            return error;
        }

        /// <summary>
        /// Returns how many distinct favorites are checked and rebuilds m_list as a side effect.
        /// For example, two checked rows tagged with the same favorite count as 1.
        /// </summary>
        public int Count()
        {
            this.CollectSelected();
            return this.m_list.Count;
        }
        
        private void CollectSelected()
        {
            this.m_list.Clear();
            
            foreach(Control control in this.Controls)
            {
                if (control is SkinItem)
                {
                    SkinItem item = (SkinItem)control; 
                    if (item.IsChecked == true)
                    {
                        IFavorite favorite = (IFavorite)((SkinItem)item).Tag;
                        // Contains compares favorites, so a favorite tagged on several checked
                        // rows is added only once.
                        if (!this.m_list.Contains(favorite))
                        {
                            this.m_list.Add(favorite);
                        }
                    }
                }
            }
            
        }
    }
}
