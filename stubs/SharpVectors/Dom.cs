// Stand-in for SharpVectors' SVG DOM (SharpVectors.Dom.Svg): only the members that 006_SVGRasterizer calls.
// The document is an XmlDocument; the root element's view box comes from its viewBox attribute, else from
// its width and height. Rendering is in Renderer.cs.
using System.Globalization;
using System.Xml;
using SharpVectors.Renderer.Gdi;

namespace SharpVectors.Dom.Svg
{
    public class SvgWindow
    {
        public SvgWindow(long innerWidth, long innerHeight, GdiRenderer renderer)
        {
            InnerWidth = innerWidth;
            InnerHeight = innerHeight;
            Renderer = renderer;
        }

        public long InnerWidth { get; private set; }
        public long InnerHeight { get; private set; }
        public GdiRenderer Renderer { get; private set; }
    }

    public class SvgRect
    {
        public double X, Y, Width, Height;
    }

    public class SvgAnimatedRect
    {
        public SvgRect BaseVal = new SvgRect();
    }

    public class SvgSvgElement
    {
        public SvgAnimatedRect ViewBox = new SvgAnimatedRect();
        public float CurrentScale = 1;
    }

    public class SvgDocument : XmlDocument
    {
        private SvgSvgElement m_root;

        public SvgDocument(SvgWindow window)
        {
            Window = window;
        }

        public SvgWindow Window { get; private set; }

        public SvgSvgElement RootElement
        {
            get
            {
                if (m_root == null && DocumentElement != null)
                {
                    m_root = new SvgSvgElement();
                    SvgRect box = m_root.ViewBox.BaseVal;
                    string[] viewBox = DocumentElement.GetAttribute("viewBox").Split(new char[] { ' ', ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                    if (viewBox.Length == 4)
                    {
                        box.X = Number(viewBox[0]);
                        box.Y = Number(viewBox[1]);
                        box.Width = Number(viewBox[2]);
                        box.Height = Number(viewBox[3]);
                    }
                    else
                    {
                        box.Width = Number(DocumentElement.GetAttribute("width"));
                        box.Height = Number(DocumentElement.GetAttribute("height"));
                    }
                }
                return m_root;
            }
        }

        private static double Number(string text)
        {
            double value;
            double.TryParse(text.Replace("px", ""), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }
    }
}
