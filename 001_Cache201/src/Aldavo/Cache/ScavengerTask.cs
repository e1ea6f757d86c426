/*
 * Removes the entries chosen by the scavenging algorithm and runs on the scheduler thread. Each
 * chosen key is checked against the cache before removal. Keys already gone are skipped, and an
 * entry is removed only if its LastAccessedTime equals that of the chosen entry.
 */
using System.Collections.Generic;

using Aldavo.Cache.Scavenge;

namespace Aldavo.Cache
{
    public class ScavengerTask
    {
        private Cache m_cache;
        private IScavengerAlgorithm m_algorithm;
        public ScavengerTask(Cache cache, IScavengerAlgorithm algorithm)
        {
            m_cache = cache;
            m_algorithm = algorithm ;
        }


        void RemoveItems( Dictionary<string, CacheItem> items)
        {
                    foreach (KeyValuePair<string, CacheItem> kv in items)
                        {
                            CacheItem itemTobeRemoved = kv.Value;
                            CacheItem currentItemInCache;
                            // Keys removed since selection, by expiration or by a caller, are
                            // skipped.
                            if (!m_cache.CacheData.TryGetValue(kv.Key, out currentItemInCache))
                                continue;

                            //scavengerTask and GETfun can compete with each other for m_cache lock
                            //We check that we are removing the correct item from the database                            
                            if (itemTobeRemoved.LastAccessedTime == currentItemInCache.LastAccessedTime)
                            {
                                // The callback fires with Scavenged before Cache.Remove, and is
                                // taken from the chosen item.
                                kv.Value.FireRemovedCallback(ECacheItemRemovedReason.Scavenged);
                                m_cache.Remove(kv.Key);                                
                            }                            
                        }
        }


        public void DoScavenging()
        {
            Dictionary<string, CacheItem> itemsToBeRemoved = m_algorithm.GetItemsToBeRemoved();

            RemoveItems(itemsToBeRemoved);
        }
    }
}
