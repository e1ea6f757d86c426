/*
 * Walks the cache for expired items, firing each one's callback with Expired before removing it
 * through Cache.Remove.
 */
using System.Collections.Generic;

namespace Aldavo.Cache
{
    public class ExpirationTask
    {
        private Cache m_cache;
        public ExpirationTask(Cache cache)
        {
            m_cache = cache;
        }

        public void DoExpirations()
        {
            // Cache.Remove changes the live dictionary, and changing a Dictionary while
            // enumerating it throws, so the loop walks a copy.
            Dictionary<string, CacheItem> preventLockingDictionaryCopy = new Dictionary<string,CacheItem>(m_cache.CacheData);
            foreach (KeyValuePair<string,CacheItem>kv in  preventLockingDictionaryCopy ) 
                {
                    if (kv.Value.HasExpired())
                    {
                        kv.Value.FireRemovedCallback(ECacheItemRemovedReason.Expired);                                                                       
                        m_cache.Remove(kv.Key);
                    }
                }
        }
    }
}
