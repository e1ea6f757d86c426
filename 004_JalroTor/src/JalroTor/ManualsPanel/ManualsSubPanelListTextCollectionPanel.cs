/*
 * Sizes a skinned panel to the left two-thirds of its parent SkinItem and passes layout on to its
 * children. Recalculate places it at the parent's top-left plus this panel's left and top margins,
 * keeps the parent's full height, then recalculates each child. Background requests fall back to
 * the parent's bitmap.
 */
using System.Drawing;
using System.Windows.Forms;
using Aldavo.Common;
using Aldavo.Common.Queueing;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.DataTypes.Configuration10;

namespace JalroTor.ManualsPanel
{
    public class ManualsSubPanelListTextCollectionPanel: SkinPanel
    {
        private SkinItem m_parent = null;

        public ManualsSubPanelListTextCollectionPanel(SkinItem parent) : base( parent.GetMainForm() )
        {
            m_parent = parent;
        }

        public override AldavoError Recalculate()
        {
            AldavoError err = AldavoError.AldavoSuccess;
            Rectangle rect = m_parent.ClientRectangle;

            int x = rect.Left + m_skinOptions.LeftMarginal;
            int y = rect.Top + m_skinOptions.TopMarginal;
            int h = rect.Height;
            // For a parent client width of 900 the panel is 600 wide. Integer division truncates,
            // so a width of 100 gives 66.
            int w = (rect.Width * 2) / 3;

            // set location and size
            Location = new Point(x, y);
            Width = w;
            Height = h;
         
            foreach (Control cont in this.Controls)
            {
                // Each child must be a SkinObjectGroup, since any other control type makes this
                // cast throw InvalidCastException.
                SkinObjectGroup skinObject = (SkinObjectGroup)cont;
                skinObject.Recalculate();
            }
            return err;
        }
        /// <summary>
        /// Gets parent behing bitmap image
        /// </summary>
        /// <returns>Bitmap</returns>
        public override Bitmap GetParentBehind()
        {
            return m_parent.GetBehind();
        }

        public override Bitmap GetBehind()
        {
            if (this.BackgroundImage != null)
            {
                return (Bitmap)this.BackgroundImage;
            }
            return m_parent.GetBehind(); 
        }
    }
}
