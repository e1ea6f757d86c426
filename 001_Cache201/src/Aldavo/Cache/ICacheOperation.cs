/*
 * Operations shared by Cache and, through IStorage, by every storage implementation.
 */
using Aldavo.Cache.Storage;

namespace Aldavo.Cache
{    
    public interface ICacheOperation
    {
        void Add(CacheItem item);
        void Remove(string Key);
        CacheItem Get(string Key);
        int Count { get; }
        void Clean();
    }
}
