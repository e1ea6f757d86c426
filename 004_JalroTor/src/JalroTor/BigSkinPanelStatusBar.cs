using System.Windows.Forms;
using JalroTor;
using Aldavo.Common;
using System.Drawing;

namespace JalroTor
{
    /// <summary>
    /// Bigger variant of SkinPanel statusbar
    /// </summary>
    public class BigSkinPanelStatusBar : SkinPanelStatusbar
    {
        /// <summary>
        /// Parent skin panel object for compatibility
        /// with catalogs panel
        /// </summary>
        public SkinPanel m_parent;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">SkinPanelCatalogs</param>
        public BigSkinPanelStatusBar(SkinPanel parent)
            : base(parent.GetMainForm())
        {
            m_parent = parent;
        }
        /// <summary>
        /// Initialize variant with big images
        /// specified
        /// </summary>
        public override AldavoError Initialize()
        {
            AldavoError eError = AldavoError.ALDAVO_NO_ERROR;

            m_skinOptions.DrawMode = DrawMode.ETile;
            this.m_skinOptions.SetBitmapIds("PNG5001", "PNG5002", "PNG5003");

            // Raised after the draw mode and bitmap ids are both set, so listeners see the
            // complete skin at once.
            m_skinOptions.FireSkinChanged();

            return eError;
        }
        /// <summary>
        /// Recalculates the statusbar
        /// </summary>
        /// <returns>Error value from AldavoError enumeration</returns>
        public override AldavoError Recalculate()
        {
            AldavoError eError = AldavoError.ALDAVO_NO_ERROR;

            // Without a parent, the position and width are left as they were.
            if (m_parent != null)
            {
                SkinForm mainForm = m_parent.GetMainForm();
                Rectangle skinRect = m_parent.ClientRectangle;

                int x = skinRect.Left;
                // Docks the bar to the bottom of the parent's client area. With a bottom of 600
                // and a height of 24, y is 576. Only location and width change here, never height.
                int y = skinRect.Bottom - this.Height;
                int width = skinRect.Width;

                Location = new Point(x, y);
                this.Width = width;
            }

            return eError;
        }
        /// <summary>
        /// Returns the panel that is behind the image
        /// </summary>
        /// <returns>Bitmap we need</returns>
        public override Bitmap GetParentBehind()
        {
            return m_parent.GetParentBehind();
        }
    }
}
