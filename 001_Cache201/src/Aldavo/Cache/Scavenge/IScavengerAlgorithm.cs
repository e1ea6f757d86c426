/*
 * Picks the entries ScavengerTask removes, keyed by cache key.
 */
using System.Collections.Generic;

namespace Aldavo.Cache.Scavenge
{
    public interface IScavengerAlgorithm
    {
        Dictionary<string, CacheItem> GetItemsToBeRemoved();
    }
}
