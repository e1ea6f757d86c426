/*
 * Storage behind Cache: Load fills LoadedData, Flush persists it, ArchieveKey selects the set.
 */
using System.Collections.Generic;

namespace Aldavo.Cache
{
    public interface IStorage : ICacheOperation
    {
        void Load();
        void Flush();
        Dictionary<string, CacheItem> LoadedData { get; }
        string ArchieveKey { get; set; }
    }
}
