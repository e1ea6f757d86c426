using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using Aldavo.Common.Queueing;
using Common;
using Xunit;

namespace JalroTor.Tests.Common
{
    public class FileDownloadTests : IDisposable
    {
        private readonly LocalHttpServer m_server = new LocalHttpServer();
        private readonly TempFolder m_folder = new TempFolder();
        private readonly RecordingEngine m_engine = new RecordingEngine();
        private readonly Settings m_settings;

        public FileDownloadTests()
        {
            m_settings = new Settings(m_folder.Path);
        }

        public void Dispose()
        {
            m_server.Dispose();
            m_folder.Dispose();
        }

        private class Result
        {
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public readonly List<int> Progress = new List<int>();
            public EDownloadStatus Status;
            public string FileName;
        }

        private Result Run(FileDownload download, Action<FileDownload> whileRunning = null)
        {
            Result result = new Result();
            download.AddProgressChangedListener(delegate (object sender, int percentage, object data)
            {
                lock (result.Progress) { result.Progress.Add(percentage); }
                return 0;
            });
            download.AddProgressCompletedListener(delegate (object sender, uint status, string fileName)
            {
                result.Status = (EDownloadStatus)status;
                result.FileName = fileName;
                result.Done.Set();
            });
            download.StartDownload(null);
            if (whileRunning != null)
                whileRunning(download);
            Assert.True(result.Done.WaitOne(20000), "the download did not complete");
            return result;
        }

        private FileDownload Download(string uri)
        {
            return new FileDownload(uri, "", m_engine, m_settings, m_folder.Path + Path.DirectorySeparatorChar);
        }

        [Fact]
        public void ContentIsSavedWithProgressAndCompletion()
        {
            byte[] body = new byte[100000];
            new Random(1).NextBytes(body);
            string uri = m_server.Add("/files/song.mp3", "audio/mpeg", body);

            Result result = Run(Download(uri));

            Assert.Equal(EDownloadStatus.OK, result.Status);
            Assert.Equal(Path.Combine(m_folder.Path, "song.mp3"), result.FileName);
            Assert.Equal(body, File.ReadAllBytes(result.FileName));
            Assert.Contains(100, result.Progress);
        }

        [Fact]
        public void ContentDispositionNamesTheFile()
        {
            string uri = m_server.Add("/get?item=7", "audio/midi", new byte[] { 1, 2, 3 }, "attachment; filename=\"tune.mid\"");

            Result result = Run(Download(uri));

            Assert.Equal(EDownloadStatus.OK, result.Status);
            Assert.Equal(Path.Combine(m_folder.Path, "tune.mid"), result.FileName);

            // an extension of four letters is kept whole
            Result sisx = Run(Download(m_server.Add("/files/tones.sisx", "application/octet-stream", new byte[] { 4, 5 })));
            Assert.Equal(Path.Combine(m_folder.Path, "tones.sisx"), sisx.FileName);
        }

        [Fact]
        public void JadIsNamedAfterItsMidletAndAnnouncesItsInstallNotify()
        {
            string uri = m_server.Add("/apps/game.jad", "text/vnd.sun.j2me.app-descriptor",
                "MIDlet-Name: Snake\nMIDlet-Jar-URL: snake.jar\nMIDlet-Install-Notify: http://127.0.0.1/notify/1\n");

            Result result = Run(Download(uri));

            Assert.Equal(EDownloadStatus.OK, result.Status);
            Assert.Equal(Path.Combine(m_folder.Path, "Snake.jad"), result.FileName);
            Assert.Contains("MIDlet-Name: Snake", File.ReadAllText(result.FileName));
            CommandItem notify = Assert.Single(m_engine.Commands);
            Assert.Equal(ECommandNumber.SendInstallNotify, notify.CommandNumber);
            Assert.Equal("http://127.0.0.1/notify/1", notify.Object);

            // a descriptor named without an extension and without a MIDlet-Name is read and saved as .jad
            Result unnamed = Run(Download(m_server.Add("/apps/tetris", "text/vnd.sun.j2me.app-descriptor", "MIDlet-Jar-URL: tetris.jar\n")));
            Assert.Equal(Path.Combine(m_folder.Path, "tetris.jad"), unnamed.FileName);
            Assert.Contains("MIDlet-Jar-URL: tetris.jar", File.ReadAllText(unnamed.FileName));
        }

        [Fact]
        public void OmaDownloadDescriptorFetchesItsObject()
        {
            string jar = m_server.Add("/files/snake-object", "application/java-archive", new byte[] { 80, 75, 3, 4 });
            string uri = m_server.Add("/dd/snake.dd", "application/vnd.oma.dd+xml",
                "<media xmlns=\"http://www.openmobilealliance.org/xmlns/dd\"><name>Snake</name><type>application/java-archive</type>" +
                "<objectURI>" + jar + "</objectURI><installNotifyURI>http://127.0.0.1/notify/2</installNotifyURI></media>");

            Result result = Run(Download(uri));

            Assert.Equal(EDownloadStatus.OK, result.Status);
            Assert.Equal(Path.Combine(m_folder.Path, "Snake.jar"), result.FileName);
            Assert.Equal(new byte[] { 80, 75, 3, 4 }, File.ReadAllBytes(result.FileName));
            Assert.Contains(m_engine.Commands, c => c.CommandNumber == ECommandNumber.SendInstallNotify && "http://127.0.0.1/notify/2".Equals(c.Object));
        }

        [Fact]
        public void SvgIconIsConvertedToPngOfTheMaximumIconSize()
        {
            m_settings.MaxIconSize = "40x20";
            string uri = m_server.Add("/icons/star.svg", "image/svg+xml",
                "<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 10 10\"><rect width=\"10\" height=\"10\" fill=\"red\"/></svg>");
            FileDownload download = Download(uri);
            download.AllowConversion = true;

            Result result = Run(download);

            Assert.Equal(EDownloadStatus.OK, result.Status);
            Assert.Equal("image/x-png", download.MimeType);
            using (Bitmap png = new Bitmap(result.FileName))
            {
                Assert.Equal(new Size(40, 20), png.Size);
                Assert.Equal(Color.FromArgb(255, 255, 0, 0), png.GetPixel(10, 10));
            }
        }

        [Fact]
        public void MissingContentFails()
        {
            Result result = Run(Download(m_server.BaseUri + "files/none.mp3"));

            Assert.Equal(EDownloadStatus.Failed, result.Status);
            Assert.False(File.Exists(Path.Combine(m_folder.Path, "none.mp3")));
        }

        [Fact]
        public void CancelledDownloadStopsWithoutAFile()
        {
            string uri = m_server.Add("/files/video.mp4", "video/mp4", new byte[400000], null, 3000);

            Result result = Run(Download(uri), download =>
            {
                Thread.Sleep(500);
                download.CancelOperation();
            });

            Assert.Equal(EDownloadStatus.Cancelled, result.Status);
            Assert.False(File.Exists(Path.Combine(m_folder.Path, "video.mp4")));
        }

        [Fact]
        public void ACancelBeforeTheDownloadStartsIsKept()
        {
            string uri = m_server.Add("/files/clip.mp4", "video/mp4", new byte[1000]);
            FileDownload download = Download(uri);
            download.CancelOperation();

            Result result = Run(download);

            Assert.Equal(EDownloadStatus.Cancelled, result.Status);
            Assert.False(File.Exists(Path.Combine(m_folder.Path, "clip.mp4")));
        }
    }
}
