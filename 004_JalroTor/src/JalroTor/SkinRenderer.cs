using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Aldavo.Common;
using Aldavo.Common.DataTypes.Preminet20;

namespace JalroTor
{
    /// <summary>
    /// Paints the skinned forms and controls from their skin objects: the
    /// frame of a SkinForm, the client area of skinned panels and images, and
    /// skinned buttons and list views.
    /// </summary>
    public static class SkinRenderer
    {
        public const int WM_PAINT = 0x000F;
        public const int WM_ERASEBKGND = 0x0014;

        #region Form frame

        /// <summary>
        /// Paints the title bar, the system buttons and the borders of the form
        /// from its skin bitmaps. Drawn in window coordinates through the
        /// form's graphics: parts outside the client area are clipped where
        /// the graphics cover the client area only.
        /// </summary>
        public static AldavoError RenderFrame(SkinForm form, ref Message m)
        {
            int border = form.GetBorderWidth();
            int caption = form.GetCaptionHeight();

            Graphics g = form.CreateGraphics();
            try
            {
                // Client origin lies below the caption and inside the border
                g.TranslateTransform(-border, -(caption + border));

                Rectangle title = new Rectangle(0, 0, form.Width, caption + border);
                Bitmap left = form.TitleLeft;
                Bitmap middle = form.TitleMiddle;
                Bitmap right = form.TitleRight;
                DrawTiledHorizontal(ref left, ref middle, ref right, ref title, ref g);

                using (SolidBrush brush = new SolidBrush(form.ForeColor))
                using (StringFormat format = new StringFormat())
                {
                    format.LineAlignment = StringAlignment.Center;
                    format.Trimming = StringTrimming.EllipsisCharacter;
                    format.FormatFlags = StringFormatFlags.NoWrap;
                    Rectangle text = new Rectangle(border + 5, border, form.Width - 2 * border - 5, caption);
                    g.DrawString(form.Text, SystemFonts.CaptionFont, brush, text, format);
                }

                DrawSystemButton(g, form.CloseBtn);
                DrawSystemButton(g, form.MaximizeBtn);
                DrawSystemButton(g, form.RestoreBtn);
                DrawSystemButton(g, form.MinimizeBtn);

                if (border > 0)
                {
                    using (SolidBrush brush = new SolidBrush(form.BorderColor))
                    {
                        g.FillRectangle(brush, 0, title.Bottom, border, form.Height - title.Bottom);
                        g.FillRectangle(brush, form.Width - border, title.Bottom, border, form.Height - title.Bottom);
                        g.FillRectangle(brush, 0, form.Height - border, form.Width, border);
                    }
                }
            }
            finally
            {
                g.Dispose();
            }

            return AldavoError.OK;
        }

        private static void DrawSystemButton(Graphics g, SystemButton button)
        {
            if (button == null || !button.Visible)
            {
                return;
            }

            Bitmap bitmap = button.GetBitmap(button.State);
            if (bitmap != null)
            {
                g.DrawImage(bitmap, button.Area.Location);
            }
        }

        #endregion

        #region Client area

        /// <summary>
        /// Paints the client area of a skinned control: its background (what
        /// is behind a transparent control, solid colour, gradient, skin
        /// bitmaps, animation, filling and borders) and its text or image.
        /// </summary>
        public static void RenderClient(Control control, ref Message m)
        {
            Rectangle client = control.ClientRectangle;
            if (client.Width <= 0 || client.Height <= 0)
            {
                return;
            }

            using (Bitmap buffer = new Bitmap(client.Width, client.Height))
            {
                using (Graphics g = Graphics.FromImage(buffer))
                {
                    PaintBackground(g, control, client);
                    PaintContent(g, control, client);
                    if (control is SkinNodeGroup)
                    {
                        PaintNodes(g, (SkinNodeGroup)control);
                    }
                    else if (control is SkinObjectGroupNew)
                    {
                        PaintItems(g, (SkinObjectGroupNew)control);
                    }
                }

                using (Graphics g = control.CreateGraphics())
                {
                    g.DrawImageUnscaled(buffer, 0, 0);
                }
            }
        }

        /// <summary>
        /// Skin object of a skinned control, null for other controls
        /// </summary>
        private static SkinObject GetSkinObject(Control control)
        {
            if (control is SkinPanel)
            {
                return ((SkinPanel)control).SkinOptions;
            }
            if (control is SkinButton)
            {
                return ((SkinButton)control).SkinOptions;
            }
            if (control is SkinImage)
            {
                return ((SkinImage)control).SkinOptions;
            }
            if (control is SkinForm)
            {
                return ((SkinForm)control).SkinOptions;
            }
            return null;
        }

        /// <summary>
        /// Paints the background of a control into rect (its client area)
        /// </summary>
        private static void PaintBackground(Graphics g, Control control, Rectangle rect)
        {
            SkinObject skin = GetSkinObject(control);

            if ((skin != null && skin.IsTransparent) || control.BackColor.A < 255)
            {
                PaintBehind(g, control);
            }
            if (skin == null)
            {
                FillColor(g, control.BackColor, rect);
                return;
            }
            if (!skin.IsTransparent)
            {
                FillColor(g, control.BackColor, rect);
            }

            if (skin.IsSolidColorUsed || skin.DrawMode == DrawMode.ESolidColor)
            {
                Color color = skin.IsFocused && !skin.BackFocused.IsEmpty ? skin.BackFocused : skin.BackColor;
                FillColor(g, color.IsEmpty ? control.BackColor : color, rect);
            }
            else if (skin.IsGradientUsed)
            {
                FillGradient(g, skin, rect);
            }

            PaintBitmaps(g, control, skin, rect);

            if (skin.IsBorders)
            {
                Color color = skin.BorderColor;
                if (color.IsEmpty && skin.MainForm != null)
                {
                    color = skin.MainForm.BorderColor;
                }
                using (Pen pen = new Pen(color, skin.BorderWidth))
                {
                    pen.Alignment = PenAlignment.Inset;
                    g.DrawRectangle(pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                }
            }
        }

        /// <summary>
        /// Paints what is behind a control: the background of its parent
        /// </summary>
        private static void PaintBehind(Graphics g, Control control)
        {
            Control parent = control.Parent;
            if (parent == null)
            {
                g.Clear(SystemColors.Control);
                return;
            }

            GraphicsState state = g.Save();
            g.TranslateTransform(-control.Left, -control.Top);
            PaintBackground(g, parent, parent.ClientRectangle);
            g.Restore(state);
        }

        private static void FillColor(Graphics g, Color color, Rectangle rect)
        {
            if (color.A == 0)
            {
                return;
            }
            using (SolidBrush brush = new SolidBrush(color))
            {
                g.FillRectangle(brush, rect);
            }
        }

        private static void FillGradient(Graphics g, SkinObject skin, Rectangle rect)
        {
            using (LinearGradientBrush brush = new LinearGradientBrush(rect, skin.GradientStart, skin.GradientEnd, skin.GradientMode))
            {
                if (skin.GradientType == GradientType.ELinearThreeColors)
                {
                    ColorBlend blend = new ColorBlend(3);
                    blend.Colors = new Color[] { skin.GradientStart, skin.GradientEnd, skin.GradientStart };
                    blend.Positions = new float[] { 0.0f, 0.5f, 1.0f };
                    brush.InterpolationColors = blend;
                }
                g.FillRectangle(brush, rect);
            }
        }

        /// <summary>
        /// Paints the skin bitmaps by DrawMode: the background at its size
        /// (stretched when scaled), tiled or stretched; begin, middle and end
        /// bitmaps tiled in the rendering direction; then the animation frame
        /// and the filling of a focused or selected object.
        /// </summary>
        private static void PaintBitmaps(Graphics g, Control control, SkinObject skin, Rectangle rect)
        {
            if (skin.DrawMode == DrawMode.ENone || skin.DrawMode == DrawMode.ESolidColor)
            {
                return;
            }

            bool vertical = IsVertical(control, skin);
            float alpha = skin.Alpha;

            Bitmap background = skin.Background;
            if (background != null)
            {
                if (skin.DrawMode == DrawMode.ETile)
                {
                    using (ImageAttributes attributes = CreateAttributes(alpha, WrapMode.Tile))
                    using (TextureBrush brush = new TextureBrush(background, new Rectangle(Point.Empty, background.Size), attributes))
                    {
                        brush.TranslateTransform(rect.X, rect.Y);
                        g.FillRectangle(brush, rect);
                    }
                }
                else if (skin.DrawMode == DrawMode.EStrech || skin.IsScaled)
                {
                    DrawPart(g, background, rect, alpha);
                }
                else
                {
                    DrawPart(g, background, new Rectangle(rect.Location, background.Size), alpha);
                }
            }

            if (skin.BeginBitmap != null && skin.MiddleBitmap != null && skin.EndBitmap != null)
            {
                DrawTiled(g, skin.BeginBitmap, skin.MiddleBitmap, skin.EndBitmap, rect, vertical, alpha);
            }

            Bitmap frame = skin.AnimationFrame;
            if (frame != null)
            {
                Rectangle frameRect = new Rectangle(rect.X + (rect.Width - frame.Width) / 2,
                                                    rect.Y + (rect.Height - frame.Height) / 2,
                                                    frame.Width, frame.Height);
                DrawPart(g, frame, frameRect, alpha);
            }

            bool selected = control is SkinItem && ((SkinItem)control).IsSelected;
            if ((skin.IsFocused || selected) && !(control is SkinProgressBar) &&
                skin.FillBeginBitmap != null && skin.FillMiddleBitmap != null && skin.FillEndBitmap != null)
            {
                DrawTiled(g, skin.FillBeginBitmap, skin.FillMiddleBitmap, skin.FillEndBitmap, rect, vertical, alpha);
            }
        }

        /// <summary>
        /// Tiles run from top to bottom for objects rendered so and for
        /// progress bars of the horizontal type, which fill upwards.
        /// </summary>
        private static bool IsVertical(Control control, SkinObject skin)
        {
            if (control is SkinProgressBar)
            {
                return ((SkinProgressBar)control).ProgressbarType == SkinProgressBarType.EHorizontal;
            }
            return skin.RenderingDirection == BackgroundRenderingDirection.ETopToBottom;
        }

        /// <summary>
        /// Paints the text of text panels and panel headers, the image of
        /// skin images and the filled part of progress bars.
        /// </summary>
        private static void PaintContent(Graphics g, Control control, Rectangle rect)
        {
            SkinObject skin = GetSkinObject(control);

            if (control is SkinTextPanel)
            {
                SkinTextPanel panel = (SkinTextPanel)control;
                if (string.IsNullOrEmpty(panel.Text))
                {
                    return;
                }

                using (StringFormat format = new StringFormat())
                {
                    format.Alignment = panel.TextHorizontalAlignement;
                    format.LineAlignment = panel.TextVerticalAlignement;
                    if (panel.IsTextCutUsed)
                    {
                        format.FormatFlags = StringFormatFlags.NoWrap;
                        format.Trimming = StringTrimming.EllipsisCharacter;
                    }

                    Rectangle textRect = rect;
                    if (panel.IsVirtualScrollingUsed)
                    {
                        SizeF size = g.MeasureString(panel.Text, panel.UsedFont, rect.Width, format);
                        panel.SetScrollBars(size);
                        textRect.Offset(-panel.VirtualX, -panel.VirtualY);
                        textRect.Height = System.Math.Max(rect.Height, (int)System.Math.Ceiling(size.Height));
                    }

                    DrawText(g, panel.Text, panel.UsedFont, FontColor(skin, 0, control), textRect, format);
                }
            }
            else if (control is SkinPanelHeader)
            {
                SkinPanelHeader header = (SkinPanelHeader)control;
                if (string.IsNullOrEmpty(header.Text))
                {
                    return;
                }

                Color color = FontColor(skin, skin.IsFocused ? (int)FontType.EFontSelected : (int)FontType.EFont, control);
                if (skin.GetColor(0).IsEmpty && !header.FontColor.IsEmpty)
                {
                    color = header.FontColor;
                }

                using (StringFormat format = CreateFormat(skin))
                {
                    DrawText(g, header.Text, control.Font, color, AdjustText(rect, skin), format);
                }
            }
            else if (control is SkinImage)
            {
                SkinImage image = (SkinImage)control;
                Bitmap bitmap = skin.Image;
                if (bitmap == null)
                {
                    return;
                }

                Rectangle imageRect = new Rectangle(rect.X + (rect.Width - bitmap.Width) / 2,
                                                    rect.Y + (rect.Height - bitmap.Height) / 2,
                                                    bitmap.Width, bitmap.Height);
                DrawPart(g, bitmap, imageRect, image.Transparency);

                Bitmap icon = skin.GetStateIcon(ObjectState.ENormal);
                if (image.RenderOverlayIcon && icon != null)
                {
                    g.DrawImage(icon, imageRect.Right - icon.Width, imageRect.Bottom - icon.Height, icon.Width, icon.Height);
                }
            }
            else if (control is SkinProgressBar)
            {
                SkinProgressBar bar = (SkinProgressBar)control;
                if (!skin.IsFilled || skin.IsAnimated || skin.FillBeginBitmap == null ||
                    skin.FillMiddleBitmap == null || skin.FillEndBitmap == null)
                {
                    return;
                }

                float fraction = bar.PrevProgress / 100.0f;
                bool vertical = IsVertical(control, skin);
                Rectangle filled = rect;
                if (vertical)
                {
                    filled.Height = (int)(rect.Height * fraction);
                    filled.Y = rect.Bottom - filled.Height;
                }
                else
                {
                    filled.Width = (int)(rect.Width * fraction);
                }
                if (filled.Width <= 0 || filled.Height <= 0)
                {
                    return;
                }

                DrawTiled(g, skin.FillBeginBitmap, skin.FillMiddleBitmap, skin.FillEndBitmap, filled, vertical, skin.Alpha);
            }
        }

        #endregion

        #region Buttons

        /// <summary>
        /// Paints a skinned button: background, the bitmap of its state
        /// (tiled, or the frame left of the text for check boxes and radio
        /// buttons), its icon and its text in the font colour of the state.
        /// </summary>
        public static void RenderObject(SkinButton button, PaintEventArgs e)
        {
            SkinObject skin = button.SkinOptions;
            Graphics g = e.Graphics;
            Rectangle rect = button.ClientRectangle;
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }

            PaintBackground(g, button, rect);

            ObjectState state = skin.ObjectState;
            Rectangle textRect = rect;

            if (skin.IsStateTiled)
            {
                DrawTiled(g, skin.GetStateBitmap(state, 0), skin.GetStateBitmap(state, 1), skin.GetStateBitmap(state, 2),
                          rect, false, skin.Alpha);
            }
            else
            {
                Bitmap frame = skin.GetStateBitmap(state, 0);
                if (frame != null)
                {
                    if (skin.IsStateFramed)
                    {
                        DrawPart(g, frame, new Rectangle(rect.X, rect.Y + (rect.Height - frame.Height) / 2, frame.Width, frame.Height), skin.Alpha);
                        textRect = new Rectangle(rect.X + frame.Width + 5, rect.Y, rect.Width - frame.Width - 5, rect.Height);
                    }
                    else if (skin.DrawMode == DrawMode.ETile || skin.DrawMode == DrawMode.EStrech || skin.IsScaled)
                    {
                        DrawPart(g, frame, rect, skin.Alpha);
                    }
                    else
                    {
                        DrawPart(g, frame, new Rectangle(rect.Location, frame.Size), skin.Alpha);
                    }
                }
            }

            Bitmap icon = skin.GetStateIcon(state);
            if (icon != null)
            {
                if (string.IsNullOrEmpty(button.Text))
                {
                    g.DrawImage(icon, rect.X + (rect.Width - icon.Width) / 2, rect.Y + (rect.Height - icon.Height) / 2,
                                icon.Width, icon.Height);
                }
                else
                {
                    g.DrawImage(icon, textRect.X + skin.TextAdjustementHorizontal, textRect.Y + (textRect.Height - icon.Height) / 2,
                                icon.Width, icon.Height);
                    int offset = skin.TextAdjustementHorizontal + icon.Width;
                    textRect = new Rectangle(textRect.X + offset, textRect.Y, textRect.Width - offset, textRect.Height);
                }
            }

            if (!string.IsNullOrEmpty(button.Text))
            {
                using (StringFormat format = CreateFormat(skin))
                {
                    if (skin.IsStateFramed)
                    {
                        format.Alignment = StringAlignment.Near;
                    }
                    else
                    {
                        textRect = AdjustText(textRect, skin);
                    }
                    DrawText(g, button.Text, button.UsedFont, FontColor(skin, (int)state, button), textRect, format);
                }
            }
        }

        #endregion

        #region List view

        /// <summary>
        /// Column header of a skinned list view: the normal bitmaps of the
        /// column header template, the header text and the column border.
        /// </summary>
        public static void RenderObject(SkinListView listView, DrawListViewColumnHeaderEventArgs e)
        {
            SkinObject template = listView.ColumnHeader.SkinOptions;
            Rectangle bounds = e.Bounds;

            if (template.IsStateTiled)
            {
                DrawTiled(e.Graphics, template.GetStateBitmap(ObjectState.ENormal, 0), template.GetStateBitmap(ObjectState.ENormal, 1),
                          template.GetStateBitmap(ObjectState.ENormal, 2), bounds, false, template.Alpha);
            }
            else
            {
                e.DrawBackground();
            }

            Rectangle textRect = new Rectangle(bounds.X + template.RightMarginal, bounds.Y,
                                               bounds.Width - 2 * template.RightMarginal, bounds.Height);
            using (StringFormat format = new StringFormat())
            {
                format.LineAlignment = StringAlignment.Center;
                format.FormatFlags = StringFormatFlags.NoWrap;
                format.Trimming = StringTrimming.EllipsisCharacter;
                DrawText(e.Graphics, e.Header.Text, listView.Font, FontColor(listView.SkinOptions, 0, listView), textRect, format);
            }

            e.Graphics.DrawLine(listView.ColumnBordersPen, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom);
        }

        /// <summary>
        /// Item of a skinned list view: a selected item gets the pushed
        /// bitmaps of the item background template.
        /// </summary>
        public static void RenderObject(SkinListView listView, DrawListViewItemEventArgs e)
        {
            SkinObject template = listView.ItemBackground.SkinOptions;

            if (e.Item.Selected && template.IsStateTiled)
            {
                DrawTiled(e.Graphics, template.GetStateBitmap(ObjectState.EPushed, 0), template.GetStateBitmap(ObjectState.EPushed, 1),
                          template.GetStateBitmap(ObjectState.EPushed, 2), e.Bounds, false, template.Alpha);
            }
        }

        /// <summary>
        /// Sub item of a skinned list view: the check box of the first
        /// column, the text and the column border.
        /// </summary>
        public static void RenderObject(SkinListView listView, DrawListViewSubItemEventArgs e)
        {
            Rectangle textRect = e.Bounds;

            if (e.ColumnIndex == 0 && listView.CheckBoxes)
            {
                Size box = CheckBoxRenderer.GetGlyphSize(e.Graphics, CheckBoxState.UncheckedNormal);
                Point location = new Point(textRect.X + 2, textRect.Y + (textRect.Height - box.Height) / 2);
                CheckBoxRenderer.DrawCheckBox(e.Graphics, location,
                    e.Item.Checked ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal);
                textRect = new Rectangle(textRect.X + box.Width + 4, textRect.Y, textRect.Width - box.Width - 4, textRect.Height);
            }

            using (StringFormat format = new StringFormat())
            {
                format.LineAlignment = StringAlignment.Center;
                format.FormatFlags = StringFormatFlags.NoWrap;
                format.Trimming = StringTrimming.EllipsisCharacter;
                DrawText(e.Graphics, e.SubItem.Text, e.SubItem.Font, FontColor(listView.SkinOptions, 0, listView), textRect, format);
            }

            e.Graphics.DrawLine(listView.ColumnBordersPen, e.Bounds.Right - 1, e.Bounds.Top, e.Bounds.Right - 1, e.Bounds.Bottom);
        }

        #endregion

        #region Drawing helpers

        /// <summary>
        /// Begin and end bitmaps at the ends of rect, the middle bitmap
        /// repeated between them; all stretched to the height of rect.
        /// </summary>
        public static void DrawTiledHorizontal(ref Bitmap begin, ref Bitmap middle, ref Bitmap end, ref Rectangle rect, ref Graphics g)
        {
            if (begin == null || middle == null || end == null)
            {
                return;
            }
            DrawTiled(g, begin, middle, end, rect, false, 1.0f);
        }

        private static void DrawTiled(Graphics g, Bitmap begin, Bitmap middle, Bitmap end, Rectangle rect, bool vertical, float alpha)
        {
            if (begin == null || middle == null || end == null || rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }

            if (vertical)
            {
                Rectangle middleRect = new Rectangle(rect.X, rect.Y + begin.Height, rect.Width, rect.Height - begin.Height - end.Height);
                FillTiles(g, middle, middleRect, true, alpha);
                DrawPart(g, begin, new Rectangle(rect.X, rect.Y, rect.Width, begin.Height), alpha);
                DrawPart(g, end, new Rectangle(rect.X, rect.Bottom - end.Height, rect.Width, end.Height), alpha);
            }
            else
            {
                Rectangle middleRect = new Rectangle(rect.X + begin.Width, rect.Y, rect.Width - begin.Width - end.Width, rect.Height);
                FillTiles(g, middle, middleRect, false, alpha);
                DrawPart(g, begin, new Rectangle(rect.X, rect.Y, begin.Width, rect.Height), alpha);
                DrawPart(g, end, new Rectangle(rect.Right - end.Width, rect.Y, end.Width, rect.Height), alpha);
            }
        }

        /// <summary>
        /// Repeats a bitmap along rect, stretched across it
        /// </summary>
        private static void FillTiles(Graphics g, Bitmap tile, Rectangle rect, bool vertical, float alpha)
        {
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }

            using (ImageAttributes attributes = CreateAttributes(alpha, WrapMode.Tile))
            using (TextureBrush brush = new TextureBrush(tile, new Rectangle(Point.Empty, tile.Size), attributes))
            using (Matrix matrix = new Matrix())
            {
                matrix.Translate(rect.X, rect.Y);
                if (vertical)
                {
                    matrix.Scale((float)rect.Width / tile.Width, 1.0f);
                }
                else
                {
                    matrix.Scale(1.0f, (float)rect.Height / tile.Height);
                }
                brush.Transform = matrix;
                g.FillRectangle(brush, rect);
            }
        }

        private static void DrawPart(Graphics g, Bitmap bitmap, Rectangle rect, float alpha)
        {
            if (bitmap == null || rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }
            using (ImageAttributes attributes = CreateAttributes(alpha, WrapMode.TileFlipXY))
            {
                g.DrawImage(bitmap, rect, 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, attributes);
            }
        }

        /// <summary>
        /// Image attributes for drawing with the given opacity. Tiles repeat;
        /// single bitmaps mirror at their edges, so that stretched parts keep
        /// their colour there.
        /// </summary>
        private static ImageAttributes CreateAttributes(float alpha, WrapMode wrapMode)
        {
            ImageAttributes attributes = new ImageAttributes();
            attributes.SetWrapMode(wrapMode);
            if (alpha < 1.0f)
            {
                ColorMatrix matrix = new ColorMatrix();
                matrix.Matrix33 = alpha;
                attributes.SetColorMatrix(matrix);
            }
            return attributes;
        }

        private static Color FontColor(SkinObject skin, int index, Control control)
        {
            Color color = skin != null ? skin.GetColor(index) : Color.Empty;
            return color.IsEmpty ? control.ForeColor : color;
        }

        private static StringFormat CreateFormat(SkinObject skin)
        {
            StringFormat format = new StringFormat();
            format.Alignment = skin.StringAlignementHorizontal;
            format.LineAlignment = skin.StringAlignementVertical;
            format.FormatFlags = StringFormatFlags.NoWrap;
            format.Trimming = StringTrimming.EllipsisCharacter;
            return format;
        }

        /// <summary>
        /// Moves the text area by the text adjustements, away from the side
        /// the text is aligned to
        /// </summary>
        private static Rectangle AdjustText(Rectangle rect, SkinObject skin)
        {
            int dx = skin.TextAdjustementHorizontal;
            int dy = skin.TextAdjustementVertical;

            if (skin.StringAlignementHorizontal == StringAlignment.Near)
            {
                rect.X += dx;
                rect.Width -= dx;
            }
            else if (skin.StringAlignementHorizontal == StringAlignment.Far)
            {
                rect.Width -= dx;
            }

            if (skin.StringAlignementVertical == StringAlignment.Near)
            {
                rect.Y += dy;
                rect.Height -= dy;
            }
            else if (skin.StringAlignementVertical == StringAlignment.Far)
            {
                rect.Height -= dy;
            }
            return rect;
        }

        private static void DrawText(Graphics g, string text, Font font, Color color, Rectangle rect, StringFormat format)
        {
            if (string.IsNullOrEmpty(text) || rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }
            using (SolidBrush brush = new SolidBrush(color))
            {
                g.DrawString(text, font, brush, rect, format);
            }
        }

        #endregion
        #region Virtual rows

        /// <summary>
        /// Lays the nodes of a tree out from the top, each row between its
        /// node's top and bottom marginals, each expanded node's children
        /// below it and indented, and paints the rows in view.
        /// </summary>
        private static void PaintNodes(Graphics g, SkinNodeGroup tree)
        {
            if (tree.RootNode == null)
            {
                return;
            }
            int y = 0;
            foreach (VirtualNode node in tree.RootNode.ChildNodes)
            {
                y = PaintNode(g, tree, node, 0, y);
            }
        }

        /// <summary>
        /// How far a node's children stand right of it
        /// </summary>
        private const int NodeIndent = 16;

        /// <returns>the virtual y below the node and its expanded children</returns>
        private static int PaintNode(Graphics g, SkinNodeGroup tree, VirtualNode node, int x, int y)
        {
            if (!node.IsVisible || node.VirtualControls == null)
            {
                return y;
            }
            node.VirtualX = x + node.SkinObject.LeftMarginal;
            y += node.SkinObject.TopMarginal;
            node.VirtualY = y;

            int rowHeight = 0;
            foreach (VirtualControl control in node.VirtualControls)
            {
                rowHeight = System.Math.Max(rowHeight, control.TopMarginal + control.VirtualHeight);
            }

            Rectangle row = new Rectangle(-tree.VirtualX, y - tree.VirtualY, tree.ClientRectangle.Width + tree.VirtualX, rowHeight);
            if (row.Bottom > 0 && row.Top < tree.ClientRectangle.Height)
            {
                if (node.SkinObject.IsSolidColorUsed)
                {
                    FillColor(g, node.SkinObject.BackColor, row);
                }
                for (int i = 0; i < node.VirtualControls.Count && i < tree.SkinControls.Count; i++)
                {
                    VirtualControl control = node.VirtualControls[i];
                    Rectangle rect = new Rectangle(row.X + node.VirtualX + tree.SkinControls[i].PositionX + control.LeftMarginal,
                                                   row.Y + control.TopMarginal, control.VirtualWidth, control.VirtualHeight);
                    Bitmap icon = control.Type == VirtualType.EIconButton && node.ImageKey != null ? tree.GetIcon(node.ImageKey) : null;
                    if (control.Type == VirtualType.EOther)
                    {
                        rect.Width = System.Math.Max(rect.Width, tree.ClientRectangle.Width - rect.X);
                    }
                    PaintVirtualControl(g, tree.SkinControls[i], control, rect, NodeText(node), icon);
                }
            }

            y += rowHeight + node.SkinObject.BottomMarginal;
            if (node.IsExpanded)
            {
                foreach (VirtualNode child in node.ChildNodes)
                {
                    y = PaintNode(g, tree, child, node.VirtualX + NodeIndent, y);
                }
            }
            // the node takes the clicks on its row, to the tree's right edge, and on its expanded children's rows
            node.VirtualHeight = y - node.VirtualY;
            if (node.VirtualWidth != row.Width - node.VirtualX)
            {
                node.VirtualWidth = row.Width - node.VirtualX;
            }
            return y;
        }

        /// <summary>
        /// The text of a node, else the name of its catalog entity
        /// </summary>
        private static string NodeText(VirtualNode node)
        {
            CatalogNode catalogNode = node.Tag as CatalogNode;
            if (node.Text != null || catalogNode == null || !(catalogNode.GetEntity() is LocalEntity))
            {
                return node.Text;
            }
            return ((LocalEntity)catalogNode.GetEntity()).Name;
        }

        /// <summary>
        /// Paints the rows of a list in view, each from the list's row template
        /// </summary>
        private static void PaintItems(Graphics g, SkinObjectGroupNew list)
        {
            SkinItemNew template = list.Item;
            if (template == null || list.Items == null)
            {
                return;
            }
            Color selected = template.MainForm.SkinLoader.GetColor("COLOR1002");
            foreach (VirtualItem item in list.Items)
            {
                Rectangle row = new Rectangle(-list.VirtualX, item.PositionY - list.VirtualY,
                                              System.Math.Max(item.VirtualWidth, list.ClientRectangle.Width), item.VirtualHeight);
                if (row.Bottom <= 0 || row.Top >= list.ClientRectangle.Height)
                {
                    continue;
                }
                FillColor(g, item.IsSelected ? selected : item.Backcolor, row);
                for (int i = 0; i < item.Controls.Count && i < template.Controls.Count; i++)
                {
                    SkinControl skinControl = template.Controls[i];
                    Rectangle rect = new Rectangle(row.X + skinControl.PositionX + skinControl.SkinObject.LeftMarginal,
                                                   row.Y + skinControl.SkinObject.TopMarginal, skinControl.VirtualWidth, skinControl.VirtualHeight);
                    PaintVirtualControl(g, skinControl, item.Controls[i], rect, item.Controls[i].Text, null);
                }
            }
        }

        /// <summary>
        /// Paints a control of a row: the bitmap and icon of its state from
        /// each of its skin objects, then the row's image (fitted into the
        /// control) and the text of the objects that render text.
        /// </summary>
        private static void PaintVirtualControl(Graphics g, SkinControl template, VirtualControl control, Rectangle rect, string text, Bitmap image)
        {
            if (!control.IsVisible || rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }
            // checked: pushed, or pushed and hovered (an expanded node's plus/minus sign)
            ObjectState state = control.IsChecked && control.State != ObjectState.EPushedHover ? ObjectState.EPushed : control.State;
            foreach (SkinObjectNew skin in template.Objects)
            {
                Bitmap bitmap = skin.GetStateBitmap(state);
                if (bitmap != null)
                {
                    DrawPart(g, bitmap, new Rectangle(rect.Location, bitmap.Size), 1.0f);
                }
                Bitmap icon = control.IsOverlayIcon ? null : skin.GetIcon(state);
                if (icon != null)
                {
                    DrawPart(g, icon, new Rectangle(rect.X + (rect.Width - icon.Width) / 2, rect.Y + (rect.Height - icon.Height) / 2, icon.Width, icon.Height), 1.0f);
                }
                if (skin.IsTextRendered && !string.IsNullOrEmpty(text))
                {
                    using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
                    {
                        format.Alignment = skin.TextHorizontalAlignement;
                        format.LineAlignment = skin.TextVerticalAlignement;
                        format.Trimming = StringTrimming.EllipsisCharacter;
                        Color color = skin.GetFontColor(state);
                        DrawText(g, text, skin.UsedFont, color.IsEmpty ? Color.Black : color, rect, format);
                    }
                }
            }
            if (image != null)
            {
                float scale = System.Math.Min(1.0f, System.Math.Min((float)rect.Width / image.Width, (float)rect.Height / image.Height));
                Size size = new Size((int)(image.Width * scale), (int)(image.Height * scale));
                DrawPart(g, image, new Rectangle(rect.X + (rect.Width - size.Width) / 2, rect.Y + (rect.Height - size.Height) / 2, size.Width, size.Height), 1.0f);
            }
        }

        #endregion
    }
}
