/*
 * Builds disk storage at the path in settings.CacheStoragePath.
 */
using Common;

namespace Aldavo.Cache.Storage
{
    public class StorageFactory
    {
        public static IStorage GetStorage(ISettings settings)
        {
            return new DownloadDiscStorage(settings.CacheStoragePath);
        }
    }
}
