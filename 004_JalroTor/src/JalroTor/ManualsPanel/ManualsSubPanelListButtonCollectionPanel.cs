namespace JalroTor.ManualsPanel
{
    using System.Drawing;
    using System.Windows.Forms;
    using Aldavo.Common;

    /// <summary>
    /// Sizes and places itself inside the parent's client area and takes its background from the
    /// parent unless it has its own BackgroundImage.
    /// </summary>
    public class ManualsSubPanelListButtonCollectionPanel : SkinPanel
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parent">
        /// Parent panel.
        /// </param>
        public ManualsSubPanelListButtonCollectionPanel(SkinItem parent)
            : base(parent.GetMainForm())
        {
            m_parent = parent;
        }


        /// <summary>
        /// Calculates size and location. Do not call Base class' Recalculate, too much recursive calls.
        /// </summary>
        /// <returns>
        /// An AldavoError.
        /// </returns>
        public override AldavoError Recalculate()
        {
            AldavoError error = AldavoError.NoError;

            // get the original size of the rectangle
            Rectangle rect = m_parent.ClientRectangle;

            // get the position
            int x = rect.Left + m_skinOptions.LeftMarginal;
            int y = rect.Top + m_skinOptions.TopMarginal;

            // get the size
            int height = rect.Height;
            // Takes one sixth of the parent's width, truncated; a 700 pixel parent gives 116.
            int width = rect.Width / 6;

            // The margins shift only the position, while the height stays the parent's full
            // height. Every child control must be a SkinObjectGroup or the cast in the loop throws
            // InvalidCastException.
            Location = new Point(x, y);
            Width = width;
            Height = height;

            // the sub components are not recalculated in the basclass
            // we have to do it manually
            foreach (Control control in Controls)
            {
                ((SkinObjectGroup)control).Recalculate();
            }
            return error;
        }

        /// <summary>
        /// Returns the background for the panel.
        /// </summary>
        /// <returns>
        /// A bitmap.
        /// </returns>
        public override Bitmap GetParentBehind()
        {
            // Uses the parent's behind bitmap even when this panel has its own BackgroundImage.
            return m_parent.GetBehind();
        }

        /// <summary>
        /// Returns the behind bitmap.
        /// </summary>
        /// <returns>
        /// A bitmap.
        /// </returns>
        public override Bitmap GetBehind()
        {
            // This panel's own BackgroundImage wins over the parent's, and it must be a Bitmap for
            // the cast to work.
            if (BackgroundImage != null)
            {
                return (Bitmap)BackgroundImage;
            }
            return m_parent.GetBehind();
        }

        private SkinItem m_parent;
    }
}
