/*
 * Asks for scavenging only when the item count strictly exceeds the limit: with a limit of 30, 30
 * items returns false and 31 returns true.
 */
namespace Aldavo.Cache.Scavenge
{
    public class CacheCapacityScavengingPolicy : IScavengingPolicy
    {
        private int m_maximumItemsAllowedBeforeScavenging;

        public CacheCapacityScavengingPolicy(int maximumItemsAllowedBeforeScavenging)
        {
            m_maximumItemsAllowedBeforeScavenging = maximumItemsAllowedBeforeScavenging;
        }

        public bool IsScavengingNeeded(Cache cache)
        {
            if (cache.CacheData.Count > m_maximumItemsAllowedBeforeScavenging)
            {
                return true;
            }
            return false;
        }
    }
}
