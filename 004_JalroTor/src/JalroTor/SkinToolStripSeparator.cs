/*
 * Menu separator drawn in a skin colour. The constructor loads a single colour into a skin object
 * and uses its background colour for both the background and the foreground, so the separator
 * shows as one solid band. UpdateColors reapplies the skin object's current background to both and
 * repaints.
 */
using System.Windows.Forms;

using Aldavo.Common;

namespace JalroTor
{
    public class SkinToolStripSeparator : ToolStripSeparator
    {
        private SkinMenu m_parent;
        private SkinObject m_skinObject;

        #region Properties
        public SkinObject SkinOptions
        {
            get { return m_skinObject; }
            set { m_skinObject = value; }
        }

        #endregion 

        public SkinToolStripSeparator(SkinMenu parent)
        {
            m_parent = parent;
            m_skinObject = new SkinObject(parent.m_parent);
            m_skinObject.EnableColors("COLOR1007", "COLOR1007", "COLOR1007");
            m_skinObject.FireSkinChanged();
            this.BackColor = m_skinObject.BackColor;
            this.ForeColor = this.BackColor;
        }

        public void UpdateColors()
        {
            this.BackColor = m_skinObject.BackColor;
            this.ForeColor = this.BackColor;
            this.Invalidate();
        }
    }
}
