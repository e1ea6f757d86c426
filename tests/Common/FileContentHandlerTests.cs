using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Xunit;

namespace JalroTor.Tests.Common
{
    public class FileContentHandlerTests
    {
        [Theory]
        [InlineData("song.mp3", null, true, "audio/x-mpeg", "ContentType.Music", "DigitalSounds", EFileTransferAction.CopyOnly)]
        [InlineData("picture", "image/png", true, "image/png", "ContentType.Wallpaper", "Images", EFileTransferAction.CopyOnly)]
        [InlineData("snake.jar", null, true, "application/java-archive", "ContentType.Application", "Others", EFileTransferAction.Install)]
        [InlineData("notes.xyz", null, false, null, "ContentType.Other", "Others", EFileTransferAction.CopyOnly)]
        public void ContentIsClassifiedByExtensionThenMime(string file, string mime, bool known, string expectedMime,
                                                           string expectedType, string expectedLocation, EFileTransferAction expectedAction)
        {
            // a fresh handler each time: every one, not only the first, sends to the phone by default
            FileContentHandler handler = new FileContentHandler();
            handler.SetFilename(file);
            handler.SetMimeType(mime);

            Assert.Equal(known, handler.ParseContent());
            Assert.Equal(expectedMime, handler.MimeType());
            Assert.Equal(expectedType, handler.ContentTypeStr());
            Assert.Equal(expectedLocation, handler.Location());
            Assert.Equal(expectedAction, handler.Action());
        }
    }
}
