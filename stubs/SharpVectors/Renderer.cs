// Stand-in for SharpVectors' GDI renderer (SharpVectors.Renderer.Gdi): hands the drawing on to NuGet Svg (SVG.NET).
// The document is drawn at its view box times the root element's CurrentScale, on a bitmap of the window's size
// cleared with BackColor.
using System;
using System.Drawing;
using SharpVectors.Dom.Svg;

namespace SharpVectors.Renderer.Gdi
{
    public class GdiRenderer
    {
        public Color BackColor = Color.White;

        public Bitmap Render(SvgDocument document)
        {
            SvgRect box = document.RootElement.ViewBox.BaseVal;
            double scale = document.RootElement.CurrentScale;
            double width = Math.Round(box.Width * scale), height = Math.Round(box.Height * scale);
            if (!(width >= 1 && height >= 1 && width <= int.MaxValue && height <= int.MaxValue))
                throw new ArgumentException("The SVG document has no size to render.");

            global::Svg.SvgDocument svg = global::Svg.SvgDocument.FromSvg<global::Svg.SvgDocument>(document.DocumentElement.OuterXml);
            Bitmap result = new Bitmap((int)Math.Max(width, document.Window.InnerWidth), (int)Math.Max(height, document.Window.InnerHeight));
            using (Bitmap drawing = svg.Draw((int)width, (int)height))
            using (Graphics graphics = Graphics.FromImage(result))
            {
                graphics.Clear(BackColor);
                graphics.DrawImage(drawing, 0, 0, drawing.Width, drawing.Height);
            }
            return result;
        }
    }
}
