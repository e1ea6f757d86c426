/*
 * Makes a menu item whose colors come from a SkinObject built for its owner, a SkinMenu or a
 * SkinContextMenu depending on the constructor. Main items use a transparent background, sub items
 * the skin background, and hover switches to the focused color. Foreground is set equal to
 * background in every color update. Mouse enter and leave handlers force the owning menu to
 * repaint synchronously.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Aldavo.Common;
using System.Security.Permissions;

namespace JalroTor
{
	/// <summary>
	/// Skin aware MenuItem.
	/// </summary>
	public class SkinToolStripMenuItem : ToolStripMenuItem 
	{
        /// <summary>
        /// Each constructor sets only one of these two owner fields, leaving the other null.
        /// </summary>
        public SkinMenu m_parent;
        public SkinContextMenu m_contextMenuParent;
		/// <summary>
		/// Fixed at construction; picks transparent versus skin background in UpdateColors and
		/// OnMouseLeave.
		/// </summary>
		private bool m_bMainMenuItem;
		private SkinObject m_skinOptions;

        public SkinToolStripMenuItem(SkinMenu parent, bool bMainMenuItem)
		{
            
            m_skinOptions = new SkinObject(parent.m_parent);
			Margin = new Padding(0, 0, 0, 0);
				
            m_parent = parent;
			DisplayStyle = ToolStripItemDisplayStyle.Text;

			// BackColor is read only after these ids are enabled and the skin-changed notification
			// is fired.
			m_skinOptions.EnableColors(
				"COLOR1001", "COLOR1002", "COLOR1001");
			m_skinOptions.FireSkinChanged();
			m_bMainMenuItem = bMainMenuItem;
			BackColor = m_skinOptions.BackColor;
			
			// Same rule as UpdateColors and OnMouseLeave: foreground mirrors the background.
			ForeColor = this.BackColor;

			if(m_bMainMenuItem == true)
			{
				Name = "MainItem";
			}
			else
			{
				Name = "SubItem";
			}
            this.MouseLeave += new EventHandler(SkinToolStripMenuItem_MouseLeave);
            this.MouseEnter += new EventHandler(SkinToolStripMenuItem_MouseEnter);
		}

        /// <summary>
        /// Repaints whichever owner is set, children included, before returning.
        /// </summary>
        private void SkinToolStripMenuItem_MouseLeave(Object sender, EventArgs e)
        {
            if (m_parent != null)
            {
                m_parent.Invalidate(true);
                m_parent.Update();
            }
            if (m_contextMenuParent!=null)
            {
                m_contextMenuParent.Invalidate(true);
                m_contextMenuParent.Update();
            }


        
        }




        /// <summary>
        /// Builds the skin options from the main form of the context menu's own m_parent.
        /// </summary>
        public SkinToolStripMenuItem(SkinContextMenu parent, bool bMainMenuItem)
        {
           
            m_skinOptions = new SkinObject(parent.m_parent.GetMainForm());
            Margin = new Padding(0, 0, 0, 0);

            m_contextMenuParent = parent;
            DisplayStyle = ToolStripItemDisplayStyle.Text;
            m_skinOptions.EnableColors(
                "COLOR1001", "COLOR1002", "COLOR1001");
            m_skinOptions.FireSkinChanged();
            
            BackColor = m_skinOptions.BackColor;

          
            ForeColor = this.BackColor;

            m_bMainMenuItem = bMainMenuItem;
            if (m_bMainMenuItem == true)
            {
                Name = "MainItem";
            }
            else
            {
                Name = "SubItem";
            }
            this.MouseLeave += new EventHandler(SkinToolStripMenuItem_MouseLeave);
            this.MouseEnter += new EventHandler(SkinToolStripMenuItem_MouseEnter);
        }

        private void SkinToolStripMenuItem_MouseEnter(object sender, EventArgs e)
        {
            if (m_parent != null)
            {
                m_parent.Invalidate(true);
                m_parent.Update();
            }
            if (m_contextMenuParent != null)
            {
                m_contextMenuParent.Invalidate(true);
                m_contextMenuParent.Update();
            }
        }

		/// <summary>
		/// Reapplies colors after a skin change: transparent for main items, skin background for
		/// sub items, then schedules a repaint.
		/// </summary>
		public void UpdateColors()
		{
			if (m_bMainMenuItem == true)
			{
                BackColor = Color.Transparent;
			}
			else
			{
				BackColor = m_skinOptions.BackColor;
			}

			ForeColor = BackColor;
			Invalidate();
		}


		/// <summary>
		/// Replaces base handling; only the background changes, so ForeColor keeps its previous
		/// value.
		/// </summary>
		protected override void OnMouseEnter(EventArgs e)
		{
			BackColor = m_skinOptions.BackFocused;
		}

		/// <summary>
		/// Restores the same colors as UpdateColors but schedules no repaint.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			if (m_bMainMenuItem == true)
			{
				BackColor = Color.Transparent;
			}
			else
			{
				BackColor = m_skinOptions.BackColor;
			}
			ForeColor = BackColor;
		}




		public Color BorderColor
		{
			get { return m_skinOptions.BorderColor; }
		}

		public bool MainMenuItem
		{
			get { return m_bMainMenuItem; }
		}
	}
}
