/*
 * Builds the capacity policy, taking its item limit from settings.CacheMaxItemCount.
 */
using Common;

namespace Aldavo.Cache.Scavenge
{
    public class ScavengeFactory
    {
        public static IScavengingPolicy GetScavengingPolicy(ISettings settings)
        {
            return new CacheCapacityScavengingPolicy(settings.CacheMaxItemCount);
        }
    }
}
