/*
 * Places the disclaimer panel inside the home panel, to the right of HomeBGSubPanel, then lets the
 * base class lay out the buttons, text and banner.
 */
using System.Drawing;
using System.Windows.Forms;
using Aldavo.Common;
using Aldavo.Common.DataTypes.Preminet20;

namespace JalroTor
{
    public class HomeDisclaimerPanel : SkinDisclaimerPanel
    {
        private HomePanel m_parent;

        public HomeDisclaimerPanel(HomePanel parent)
            : base(parent)
        {
            this.m_parent = parent;
        }

        public override AldavoError Recalculate()
        {
            AldavoError error = AldavoError.ENoError;

            SkinForm mainForm = GetMainForm();
            if (mainForm != null && this.m_parent != null)
            {
                Rectangle clientR = m_parent.ClientRectangle;
                // Example with 16-pixel marginals: a parent 800 wide with a sub-panel ending at
                // 200 gives left 216 and width 800 - 216 - 16 = 568; the height is the client
                // height minus 32.
                int left = m_parent.HomeBGSubPanel.Right + m_skinOptions.LeftMarginal;
                int width = clientR.Width - left - m_skinOptions.RightMarginal;
                int height = clientR.Height - 2 * 16;
                int top = clientR.Top + m_skinOptions.TopMarginal;
                this.Location = new Point(left, top);
                if(m_skinOptions.HorScalingAllowed)
                {
                    this.Width = width;
                }
                if(m_skinOptions.VerScalingAllowed)
                {
                    this.Height = height;
                }
                base.Recalculate();
            }

            return error;
        }
    }
}
