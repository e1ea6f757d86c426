/*
 * Keeps items only in memory: Load starts empty and Flush just empties them.
 */
using System.Collections.Generic;

namespace Aldavo.Cache.Storage
{
    public class NullStorage : BaseStorage
    {
        public override void Load()
        {
            m_data = new Dictionary<string, CacheItem>();
        }

        public override void Flush()
        {
            m_data.Clear();
        }
    }
}
