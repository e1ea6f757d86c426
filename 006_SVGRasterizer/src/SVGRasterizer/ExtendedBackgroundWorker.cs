/*
 * A BackgroundWorker that also carries one caller-supplied object, which Rasterizer sets to
 * itself.
 */
using System.ComponentModel;

namespace SVGRasterizer
{
	public class ExtendedBackgroundWorker : BackgroundWorker
	{	
		private object m_userData;
		public object UserData
		{
			get { return m_userData; }
			set { m_userData = value; }
		}
	}
}
