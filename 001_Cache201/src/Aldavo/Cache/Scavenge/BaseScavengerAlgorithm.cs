/*
 * Holds the cache and the target item count shared by scavenging algorithms; subclasses choose
 * which entries ScavengerTask should remove.
 */
using System.Collections.Generic;

namespace Aldavo.Cache.Scavenge
{
    public abstract class BaseScavengerAlgorithm:IScavengerAlgorithm
    {
        protected Cache m_cache;
        protected int  m_targetCount;

        public BaseScavengerAlgorithm(Cache cache, int targetItemCount)
        {
            m_targetCount = targetItemCount;
            m_cache = cache;
        }

        public abstract Dictionary<string, CacheItem> GetItemsToBeRemoved();
    }
}
