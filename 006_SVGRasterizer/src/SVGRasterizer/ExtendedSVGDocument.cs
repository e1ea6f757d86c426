/*
 * Loads SVG documents through an XmlValidatingReader whatever the input form: each overload except
 * Load(XmlReader) wraps its source in one and funnels into Load(XmlReader), which turns off
 * external resolution before handing the reader to SvgDocument. Only the URL overload closes the
 * reader it opened; streams and text readers stay open for their owner to close.
 */
using SharpVectors.Dom.Svg;
using SharpVectors.Renderer.Gdi;
using System.Xml;
using System.Xml.Schema;
using System.IO;

namespace SVGRasterizer
{
	public class ExtendedSvgDocument : SvgDocument
	{
		public ExtendedSvgDocument(SvgWindow window) : base(window)
		{
		}

		public void Load(string url, Stream stream)
		{
			XmlValidatingReader reader = new XmlValidatingReader(new XmlTextReader(url, stream));

			Load(reader);
		}

		public override void Load(string url)
		{
			XmlTextReader nonValidReader = new XmlTextReader(url);
			XmlValidatingReader reader = new XmlValidatingReader(nonValidReader);

			Load(reader);
			nonValidReader.Close();
		}

		public override void Load(TextReader reader)
		{
			XmlValidatingReader validReader = new XmlValidatingReader(new XmlTextReader(reader));

			Load(validReader);
		}

		public override void Load(Stream stream)
		{
			// An empty base URL, so relative references in the document have no base to resolve
			// against.
			Load("", stream);
		}

		public override void Load(XmlReader reader)
		{
			XmlValidatingReader validReader = reader as XmlValidatingReader;

			if (validReader != null)
			{
				// With no resolver, the validating reader does not fetch external DTDs or
				// entities.
				validReader.XmlResolver = null;
			}

			base.Load(reader);
		}				
	} // class ExtendedSvgDocument
}
