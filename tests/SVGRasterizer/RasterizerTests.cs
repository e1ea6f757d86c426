using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using SVGRasterizer;
using Xunit;

namespace JalroTor.Tests.SVGRasterizer
{
    public class RasterizerTests
    {
        private static object Convert(string svg, long width, long height)
        {
            Rasterizer rasterizer = new Rasterizer();
            ManualResetEvent done = new ManualResetEvent(false);
            object result = null;
            rasterizer.AddWorkerCompletedListener(delegate (object sender, RunWorkerCompletedEventArgs e)
            {
                result = e.Result;
                done.Set();
            });
            rasterizer.ConvertSvgToBitmap(new MemoryStream(Encoding.UTF8.GetBytes(svg)), width, height);
            Assert.True(done.WaitOne(20000));
            return result;
        }

        [Fact]
        public void SvgIsScaledToFitTheWindow()
        {
            Bitmap bitmap = (Bitmap)Convert("<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 20 10\">" +
                                            "<rect x=\"10\" width=\"10\" height=\"10\" fill=\"blue\"/></svg>", 40, 40);

            Assert.Equal(new Size(40, 40), bitmap.Size);
            Assert.Equal(Color.FromArgb(255, 0, 0, 255), bitmap.GetPixel(30, 10));
            Assert.Equal(0, bitmap.GetPixel(10, 10).A);
        }

        [Fact]
        public void SvgWithoutViewBoxOrSizeGivesNoBitmap()
        {
            Assert.Null(Convert("<svg xmlns=\"http://www.w3.org/2000/svg\"><rect width=\"10\" height=\"10\"/></svg>", 40, 40));
        }
    }
}
