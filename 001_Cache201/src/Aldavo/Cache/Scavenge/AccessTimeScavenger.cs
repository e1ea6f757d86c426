using System.Collections.Generic;

namespace Aldavo.Cache.Scavenge
{
    /// <summary>
    /// Chooses the least recently accessed items, as many as it takes to bring the cache down to the target count.
    /// </summary>
    public class AccessTimeScavenger : BaseScavengerAlgorithm
    {
        public AccessTimeScavenger(Cache cache, int targetItemCount)
            : base(cache, targetItemCount)
        {
        }

        public override Dictionary<string, CacheItem> GetItemsToBeRemoved()
        {
            List<KeyValuePair<string, CacheItem>> items = new List<KeyValuePair<string, CacheItem>>(m_cache.CacheData);
            items.Sort(new AccessTimeComparer());

            Dictionary<string, CacheItem> itemsToBeRemoved = new Dictionary<string, CacheItem>();
            for (int i = 0; i < items.Count - m_targetCount; i++)
            {
                itemsToBeRemoved.Add(items[i].Key, items[i].Value);
            }
            return itemsToBeRemoved;
        }
    }
}
