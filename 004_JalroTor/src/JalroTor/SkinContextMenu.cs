/*
 * A ContextMenuStrip styled from the skin: the constructor sizes it to the parent panel, takes its
 * colours from a SkinObject and installs a SkinToolStripRenderer. A specific window message
 * triggers a colour refresh of the top-level items and their direct submenu items. Closing the
 * menu repaints the parent panel.
 */
using System.Security.Permissions;
using System.Windows.Forms;

namespace JalroTor
{
    public class SkinContextMenu : ContextMenuStrip
    {

        public SkinPanel m_parent;
        SkinObject m_skinOptions;

        public SkinContextMenu(SkinPanel parent)
        {
            m_parent = parent;
            ShowImageMargin = false;
            Dock = DockStyle.Top;

            // Width follows the parent's client area at construction time only.
            Width = m_parent.ClientRectangle.Width;
            Dock = DockStyle.Top;

            AutoSize = true;
            Anchor = AnchorStyles.Top | AnchorStyles.Left;
            BackgroundImageLayout = ImageLayout.Stretch;

            m_skinOptions = new SkinObject(m_parent.GetMainForm(), this);
            m_skinOptions.EnableColors("COLOR1001", "COLOR1002", "COLOR1001");
            m_skinOptions.FireSkinChanged();
            BackColor = m_skinOptions.BackColor;
            // ForeColor is set equal to BackColor, both here and in UpdateColors.
            ForeColor = BackColor;
            Renderer = new SkinToolStripRenderer(m_parent.GetMainForm());
            ResumeLayout(false);
            PerformLayout();
        }
        
        /// <summary>
        /// Only a message with id 0x0400 whose WParam equals 532 triggers the refresh and repaint.
        /// Every message, including that one, is still passed to the base WndProc.
        /// </summary>
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        protected override void WndProc(ref Message m)
        {
            int id = m.Msg;
            if (id == 0x0400)
            {
                if ((m.WParam).Equals((System.IntPtr)532))
                {
                    UpdateChildren();

                    Invalidate(true);
                    Update();
                }
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Repaints the parent and its children synchronously after the menu closes.
        /// </summary>
        protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
        {
            base.OnClosed(e);
            m_parent.Invalidate(true);
            m_parent.Update();
        }

        /// <summary>
        /// Walks two levels. Every top-level item must be a SkinToolStripMenuItem or the cast
        /// throws. In each submenu, only items whose exact type name matches one of the two skin
        /// types are refreshed; others are skipped, and deeper levels are not visited.
        /// </summary>
        void UpdateChildren()
        {
            int lenght = Items.Count;
            for (int itr = 0; itr < lenght; itr++)
            {
                SkinToolStripMenuItem submenu = (SkinToolStripMenuItem)Items[itr];
                int count = submenu.DropDownItems.Count;

                submenu.UpdateColors();

                for (int itr2 = 0; itr2 < count; itr2++)
                {
                    if (submenu.DropDownItems[itr2].GetType().Name == "SkinToolStripMenuItem")
                    {
                        SkinToolStripMenuItem item = (SkinToolStripMenuItem)submenu.DropDownItems[itr2];
                        item.UpdateColors();
                    }
                    else if (submenu.DropDownItems[itr2].GetType().Name == "SkinToolStripSeparator")
                    {
                        SkinToolStripSeparator item = (SkinToolStripSeparator)submenu.DropDownItems[itr2];
                        item.UpdateColors();
                    }
                }
            }
        }

               
        /// <summary>
        /// Copies the skin object's current colours without calling FireSkinChanged.
        /// </summary>
        public void UpdateColors()
        {
           BackColor = m_skinOptions.BackColor;
           ForeColor = BackColor;
           Invalidate();
        }
    }


}
