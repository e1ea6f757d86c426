/*
 * Declares two abstract yes-or-no operations that each act on a file content handler.
 */
namespace Aldavo.Common
{
  /// <summary>
  /// FileContentHandlerQueries
  /// 
  /// </summary>
  public abstract class FileContentHandlerQueries
  {
 
    public abstract bool SetAsRingingtone(IFileContentHandler fch);

    public abstract bool SetAsWallpaper(IFileContentHandler fch);

  }
}
