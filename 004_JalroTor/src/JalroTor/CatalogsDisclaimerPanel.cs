/*
 * Positions a disclaimer panel to the right of the catalogs tree inside a CatalogsPanel.
 * Recalculate derives its bounds from the parent's client area and the skin marginals, then lets
 * the base class lay out the panel's contents.
 */
using System.Drawing;
using System.Windows.Forms;
using Aldavo.Common;

namespace JalroTor
{
    public class CatalogsDisclaimerPanel : SkinDisclaimerPanel
    {
        private CatalogsPanel m_parent;


        public CatalogsDisclaimerPanel(CatalogsPanel parent)
            : base(parent)
        {
            m_parent = parent;
        }

        public override AldavoError Recalculate()
        {
            AldavoError retVal = 0;

            SkinForm mainForm = GetMainForm();
            if (mainForm != null && m_parent != null)
            {
                Rectangle parentClientRect = m_parent.ClientRectangle;

                // Example: a tree right edge of 200 and a left marginal of 10 give x = 210. With a
                // client width of 800 and a right marginal of 10, the width is 800 - 210 - 10 =
                // 580.
                int x = m_parent.CatalogsTreeSubPanel.Right + m_skinOptions.LeftMarginal;
                int width = parentClientRect.Width - x - m_skinOptions.RightMarginal;

                int tabHeaderHeight = 32;
                int height = parentClientRect.Height - tabHeaderHeight;

                int y = parentClientRect.Top + m_skinOptions.TopMarginal;

                this.Location = new Point(x, y);

                if (m_skinOptions.HorScalingAllowed)
                {
                    this.Width = width;
                }
                if (m_skinOptions.VerScalingAllowed)
                {
                    this.Height = height;
                }

                base.Recalculate();
            }
            return retVal;
        }
    }
}
