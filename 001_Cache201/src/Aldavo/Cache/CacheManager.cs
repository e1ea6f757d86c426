/*
 * Public front end over Cache. It checks arguments, wraps each key and value in a CacheItem
 * stamped with the current file time, and forwards the other calls unchanged. CacheRunDown stops
 * the expiration timer and then asks the scheduler to close.
 */
using System;
using System.Collections.Generic;



namespace Aldavo.Cache 
{
    public class CacheManager  
    {
        internal Cache m_cache;
        private BackgroundScheduler m_sceduler;
        private ExpirationPollTimer m_timer;


        public CacheManager(Cache cache, BackgroundScheduler sceduler, ExpirationPollTimer timer)
        {
            m_cache = cache;
            m_sceduler = sceduler;
            m_timer = timer;
        }
        #region Public Interface

        public void Flush()
        {
            m_cache.Flush();
        }

        public void CacheRunDown()
        {
            m_timer.StopPolling();
            m_sceduler.CloseSceduler();
        }

        public void StartCache()
        {
            m_cache.Initialize(m_sceduler);
        }

        public void Add(string key, object data)
        {
            
            // Only an empty key is rejected here; a null key passes this test, and the storage
            // dictionary then throws ArgumentNullException for it.
            if ((data != null) && (key != string.Empty))
            {
                CacheItem cacheItem = CreateCacheItem(key, data, null, null);

                m_cache.Add(cacheItem);
            }
            else
            {
                throw new ArgumentException();
            }
        }

        private CacheItem CreateCacheItem(string Key, object data, List<ICacheItemExpiration> expirations, CacheItemRemovedCallback callBack)
        {
            CacheItem cacheItem = new CacheItem();
            cacheItem.Key = Key;
            cacheItem.Value = data;
            cacheItem.Expirations = expirations;
            // A fresh item gets the current access time, so AccessTimeComparer orders it among the
            // most recently used.
            cacheItem.LastAccessedTime = DateTime.Now.ToFileTimeUtc();
            // Adding a null delegate leaves the event unchanged, so the overload without a
            // callback can pass null here.
            cacheItem.OnItemRemoved += callBack;
            return cacheItem;
        }

        public int CacheSize
        {
            get
            {
                return m_cache.CacheData.Count;
            }
        }


        public void Add(string key, object data, List<ICacheItemExpiration> expirationPolicies, CacheItemRemovedCallback callBack)
        {
            // Unlike the two-argument overload, invalid input is ignored here and no exception is
            // thrown.
            if ((data != null) && (key != string.Empty))
            {
                CacheItem cacheItem = CreateCacheItem(key, data, expirationPolicies, callBack);

                m_cache.Add(cacheItem);
            }
        }


        public object Get(string key)
        {
            object cachedItem = null;
            CacheItem cacheItem = m_cache.Get(key);
            if (cacheItem != null)
            {
                cachedItem = cacheItem.Value;
            }
            return cachedItem;
        }

        public void Remove(string key)
        {
            m_cache.Remove(key);
        }

        public void CleanCache()
        {
            m_cache.Clean();
        }


#endregion
    }
}
