/*
 * Lays out a catalog row that spans its parent's client width inside the parent's border, with
 * child controls placed left to right by their margins. The two Recalculate overloads differ only
 * in origin: the parent's client origin or a caller-given x and y, each shifted by the border
 * width.
 */
using System.Drawing;
using System.Windows.Forms;
using Aldavo.Common;

namespace JalroTor
{
    public class HomeCatalogsSkinItem : SkinItem
    {
        public HomeCatalogsSkinItem(SkinPanel parent, int id)
            : base(parent, id)
        {
            m_skinOptions.BorderColor = m_skinOptions.MainForm.SkinLoader.GetColor("COLOR11004");
        }

        public override AldavoError Recalculate()
        {
            AldavoError err = AldavoError.ENoError;
            SkinForm mainForm = GetMainForm();

            if(mainForm != null && m_parent != null)
            {
                Rectangle parentRectangle = m_parent.ClientRectangle;
                parentRectangle.Width = m_parent.ClientRectangle.Width;

                int x = parentRectangle.Location.X + m_parent.SkinOptions.BorderWidth;
                int y = parentRectangle.Location.Y + m_parent.SkinOptions.BorderWidth;
                // With a parent 300 px wide and a 2 px border, the row is 296 px wide and starts 2
                // px in.
                int width = (parentRectangle.Width - (m_parent.SkinOptions.BorderWidth * 2));

                this.Location = new Point(x, y);
                this.Width = width;
                this.RecalculateControls();
            }

            return err;
        }

        public override AldavoError Recalculate(int x, int y)
        {
            SkinForm mainForm = GetMainForm();

            if (mainForm != null && m_parent != null)
            {
                Rectangle parentRectangle = m_parent.ClientRectangle;
                parentRectangle.Width = m_parent.ClientRectangle.Width;
                int width = parentRectangle.Width - (m_parent.SkinOptions.BorderWidth * 2);

                x += m_parent.SkinOptions.BorderWidth;
                y += m_parent.SkinOptions.BorderWidth;

                this.Location = new Point(x, y);
                this.Width = width;
                this.RecalculateControls();
            }

            return AldavoError.ENoError;
        }

        /// <summary>
        /// Each child starts after the previous child's right edge plus that child's right margin
        /// plus its own left margin. Tops come only from each child's own top margin. For example,
        /// first child margin left 5, width 100, margin right 3, and second margin left 4, give x 5
        /// and x 4+5+100+3 = 112. Child sizes are never changed.
        /// </summary>
        private void RecalculateControls()
        {
            int count = this.Controls.Count;

            for(int i = 0; i < count; ++i)
            {
                int x = 0, y = 0;

                if(i == 0)
                {
                    x = this.Controls[i].Margin.Left;
                    y = this.Controls[i].Margin.Top;
                }
                else
                {
                    x = this.Controls[i].Margin.Left + this.Controls[i-1].Location.X + this.Controls[i-1].Width + this.Controls[i-1].Margin.Right;
                    y = this.Controls[i].Margin.Top;
                }

                this.Controls[i].Location = new Point(x, y);
            }
        }
    }
}
