using System.Drawing;

namespace JalroTor.SkinLoading
{
    public interface ISkinReader
    {
        uint OpenArchive(string ArchievePath, string themeName);
        uint CloseArchive();

        object GetObject(string resourceID);

        Color GetColor(string resourceID);
        Bitmap GetBitmap(string resourceID);
    }
}
