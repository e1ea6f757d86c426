/*
 * Orders cache entries by LastAccessedTime, oldest first: access times 300, 100 and 200 sort as
 * 100, 200, 300.
 */
using System.Collections.Generic;

namespace Aldavo.Cache.Scavenge
{
    public class AccessTimeComparer:Comparer<KeyValuePair<string, CacheItem>>
    {
        public override int Compare(KeyValuePair<string, CacheItem> x, KeyValuePair<string, CacheItem> y)
        {
            // Returning -1, 0 or 1 directly avoids narrowing a long difference to int.
            if (x.Value.LastAccessedTime < y.Value.LastAccessedTime)
            {
                return -1;
            }
            else if (x.Value.LastAccessedTime == y.Value.LastAccessedTime)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
    }
}
