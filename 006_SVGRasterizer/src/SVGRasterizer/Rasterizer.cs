/*
 * Renders an SVG stream into a Bitmap on a background thread. ConvertSvgToBitmap stores the stream
 * and target size, then starts the worker. OnDoWork loads the document, scales it to fit the size,
 * and renders it with GDI. The bitmap goes out through the completion event, or null on any
 * failure, and the stream is closed once the run completes.
 */
using SharpVectors.Renderer.Gdi;
using SharpVectors.Dom.Svg;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Xml.Schema;
using System.ComponentModel;
using System.IO;
using System.Drawing;
using System;

namespace SVGRasterizer
{	
	public class Rasterizer
	{
		private ExtendedBackgroundWorker m_bgWorker;
		private System.IO.Stream m_svgStream;
		private long m_width;
		private long m_height;
		private string m_id;
		private Bitmap m_result;
		public string Identifier
		{
			get { return m_id; }
			set { m_id = value; }
		}

		public void CloseStream()
		{
			if (m_svgStream != null)
			{
				m_svgStream.Close();
				m_svgStream = null;
			}
		}

		public Rasterizer()
		{
			m_bgWorker = new ExtendedBackgroundWorker();
			// Lets completion handlers reach this Rasterizer from the sender.
			m_bgWorker.UserData = this;
			m_bgWorker.WorkerSupportsCancellation = true;
			m_bgWorker.DoWork += new DoWorkEventHandler(OnDoWork);
			m_bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnWorkerCompleted);
		}
		
		/// <summary>
		/// Subscribes the listener and hands back the bitmap from an earlier finished render, or
		/// null, so a late subscriber need not wait for an event that has already fired.
		/// </summary>
		public Bitmap AddWorkerCompletedListener(RunWorkerCompletedEventHandler listener)
		{
			m_bgWorker.RunWorkerCompleted += listener;
			if (m_result == null)
				return null;

			return m_result;
		}

		public void RemoveWorkerCompletedListener(RunWorkerCompletedEventHandler listener)
		{
			m_bgWorker.RunWorkerCompleted -= listener;
		}

		/// <summary>
		/// Runs after every render, success or failure, so the stream given to ConvertSvgToBitmap
		/// is always closed here.
		/// </summary>
		private void OnWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			CloseStream();
		}

		private void OnDoWork(object sender, DoWorkEventArgs e)
		{	
			try
			{
				GdiRenderer renderer = new GdiRenderer();
				// A transparent back colour leaves areas the SVG does not paint see-through.
				renderer.BackColor = Color.Transparent;
				SvgWindow w = new SvgWindow(m_width, m_height, renderer);
				ExtendedSvgDocument d = new ExtendedSvgDocument(w);
				
				d.Load(m_svgStream);
				
				SvgSvgElement root = d.RootElement as SvgSvgElement;
			
				float viewBoxWidth = (float)root.ViewBox.BaseVal.Width;
				float viewBoxHeight = (float)root.ViewBox.BaseVal.Height;
				float s = 0;

				// To render SVG document, CurrentScale must be set
				float ws = m_width / viewBoxWidth;
				float hs = m_height / viewBoxHeight;
				// Uses the smaller ratio so the whole viewBox fits. For example, a 200x100 target
				// with a 100x100 viewBox gives ws=2 and hs=1, so s=1.
				s = ws < hs ? ws : hs;
				root.CurrentScale = s;
				m_result = renderer.Render(d);
				e.Result = m_result;
			}
			catch (System.Exception)
			{
				e.Result = null;
			}			
		}
		
		/// <summary>
		/// RunWorkerAsync throws if a render is still running, after these fields have already been
		/// replaced.
		/// </summary>
		public void ConvertSvgToBitmap(System.IO.Stream svgStream, long windowInnerWidth, long windowInnerHeight)
		{			
			m_svgStream = svgStream;
			m_width = windowInnerWidth;
			m_height = windowInnerHeight;

			m_bgWorker.RunWorkerAsync();
		}
		
		#region Optional exhibition functions
		public void CancelOperation()
		{
			m_bgWorker.CancelAsync();
		}
		#endregion Optional exhibition functions
	} // class Rasterizer
}
