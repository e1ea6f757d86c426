/*
 * A thin header strip that spans the top edge of its parent panel, drawn by tiling three skin
 * bitmaps. Recalculate only sets its position and width, leaving the height to the base header.
 * The behind bitmaps fall back through the parent chain.
 */
using Aldavo.Common;
using System.Drawing;


namespace JalroTor
{
    public class ThinSkinPanelHeader : SkinPanelHeader
    {
        public SkinPanel m_parent;

        public ThinSkinPanelHeader(SkinPanel parent)
            : base(parent.GetMainForm())
        {
            m_parent = parent;
            this.m_skinOptions.DrawMode = DrawMode.ETile;
        }

        public ThinSkinPanelHeader(SkinPanel parent, string title)
            : base(parent.GetMainForm())
        {
            m_parent = parent;
            // The title sets both the control's name and its displayed text.
            this.Name = title;
            this.Text = title;
            this.m_skinOptions.DrawMode = DrawMode.ETile;
        }

        public override AldavoError Initialize()
        {
            AldavoError retVal = AldavoError.ENoError;
            m_skinOptions.SetBitmapIds("PNG4003", "PNG4004", "PNG4005");
            m_skinOptions.FireSkinChanged();
            return retVal;
        }
        public override AldavoError Recalculate()
        {
            AldavoError retVal = AldavoError.ENoError;
            SkinForm mainForm = GetMainForm();
            // Nothing moves until both a main form and a parent are available.
            if (mainForm != null && m_parent != null)
            {
                Rectangle parentClientRect = m_parent.ClientRectangle;
                int x = parentClientRect.Left;
                int y = parentClientRect.Top;
                int width = parentClientRect.Width;
                this.Location = new Point(x, y);
                this.Width = width;
            }
            return retVal;
        }

        public override System.Drawing.Bitmap GetBehind()
        {
            if (this.BackgroundImage != null)
            {
                return (Bitmap)this.BackgroundImage;
            }
            // With no background image of its own, the parent's behind bitmap is used.
            return m_parent.GetBehind();
        }

        public override System.Drawing.Bitmap GetParentBehind()
        {
            // Delegates to the parent's own GetParentBehind, so the bitmap comes from one level
            // further up.
            return m_parent.GetParentBehind();
        }
    }
}
