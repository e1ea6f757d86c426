using Common;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace JalroTor
{
    public class SkinToolStripRenderer : ToolStripRenderer
    {

        private SkinObject m_skinObject;

        private static SkinForm m_parent;
        private static SkinTabPage m_tabPageParent;

        private static Color m_systemTextColor;
        private static Color m_themedTextColor;

        private static Color m_currentTextColor;
        private static Color m_backColor;

        private static Font m_systemTextFont;
        private static Font m_themedTextFont;
        private static Font m_currentTextFont;

        public SkinToolStripRenderer(MainForm parent)
        {
            m_parent = parent;
            m_skinObject = new SkinObject(parent);
            m_skinObject.DrawMode = DrawMode.ETile;

            m_systemTextColor = SystemColors.ControlText;
            m_themedTextColor = Color.White;

            m_currentTextColor = m_themedTextColor;


            m_systemTextFont = SystemFonts.MenuFont;
            m_themedTextFont = SystemFonts.MenuFont;

            m_currentTextFont = m_themedTextFont;


            m_skinObject.SetBitmapIds("PNG1003", "PNG1004", "PNG1005");
            m_skinObject.EnableColors("COLOR1001", "COLOR1002", "COLOR1001");

            string[] Colors = { "COLOR1004", "COLOR1005" };
            m_skinObject.SetFontColors(Colors);

            m_skinObject.FireSkinChanged();

            m_backColor = m_skinObject.BackColor;

        }

        public SkinToolStripRenderer(SkinTabPage parent)
        {
            m_tabPageParent = parent;
            m_skinObject = new SkinObject(parent.m_parent.GetMainForm());

            m_systemTextColor = SystemColors.ControlText;

            m_systemTextFont = SystemFonts.MenuFont;
            m_themedTextFont = SystemFonts.MenuFont;

            m_currentTextFont = m_themedTextFont;

            m_skinObject.SetBitmapIds("PNG1003", "PNG1004", "PNG1005");
            m_skinObject.EnableColors("COLOR1001", "COLOR1002", "COLOR1001");

            string[] Colors = { "COLOR1004", "COLOR1005" };
            m_skinObject.SetFontColors(Colors);

            m_skinObject.FireSkinChanged();

            m_backColor = m_skinObject.BackColor;
        }



        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {   // STATE_HIGHLIGHT

            if (e.Item.Selected)
            {
                e.TextColor = m_skinObject.GetColor((int)FontType.EFontSelected);
            }
            else
            {
                e.TextColor = m_skinObject.GetColor((int)FontType.EFont);
            }

            e.TextFont = m_currentTextFont;
            base.OnRenderItemText(e);


        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            base.OnRenderToolStripBorder(e);
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            if (m_skinObject.SkinningMode != SKINNINGMODE.EDefault)
            {
                RectangleF Rectangle = new RectangleF(PointF.Empty, e.Item.Size); // Mono paints every item through one unclipped Graphics
                SolidBrush Brush = new SolidBrush(e.Item.BackColor);

                e.Graphics.FillRectangle(Brush, Rectangle);
            }
            else
            {
                base.OnRenderMenuItemBackground(e);
            }
        }

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            SolidBrush Brush = null;

            RectangleF Border = e.Graphics.ClipBounds;

            SkinForm Parent = m_skinObject.MainForm;


            if (Parent != null)
            {


                if (m_skinObject.SkinningMode == SKINNINGMODE.EThemed)
                {
                    Brush = new SolidBrush(Color.Black);

                    e.Graphics.FillRectangle(Brush, Border);
                    return;
                }
                else if (m_skinObject.SkinningMode == SKINNINGMODE.ESkinned)
                {
                    Rectangle Rectangle = e.ToolStrip.ClientRectangle;

                    Bitmap Begin = m_skinObject.BeginBitmap;
                    Bitmap Middle = m_skinObject.MiddleBitmap;
                    Bitmap End = m_skinObject.EndBitmap;

                    // Render Toolstrip background
                    if (!e.ToolStrip.IsDropDown)
                    {

                        Graphics Graph = e.Graphics;
                        SkinRenderer.DrawTiledHorizontal(ref Begin, ref Middle, ref End, ref Rectangle, ref Graph);
                    }
                }
                else
                {
                    base.OnRenderToolStripBackground(e);
                }
            }
        }

        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
        {
            Rectangle Rectangle = e.ToolStrip.ClientRectangle;

            Rectangle.Offset(-2, 0);
            Rectangle.Width += 4;
            Rectangle.Height = e.Item.Height; // Mono paints every item through one unclipped Graphics
            SolidBrush Brush = new SolidBrush(e.Item.BackColor);

            e.Graphics.FillRectangle(Brush, Rectangle);
        }

    }

}
