/*
 * Owns one per-device CacheManager that stores Catalog20 results under caller-chosen access keys.
 * The cache is only built in InitCache, from the ServerComm settings and the device serial number.
 * Until then GetFromCache returns null and AddToCache stores nothing. Dispose and InitCache each
 * run the previous cache down before dropping it.
 */
using System;
using System.Collections.Generic;

using Aldavo.Cache;
using Aldavo.Cache.Expiration;

namespace Aldavo.ServerComm
{
    public class CacheHandler
    {
        ServerComm m_serverComm = null;
        Aldavo.Common.DataTypes.IDevice m_activeDevice = null;
        /// <summary>
        /// Null until InitCache succeeds and null again after Dispose; every other member checks it
        /// before use.
        /// </summary>
        CacheManager m_cache = null;

        public CacheHandler(ServerComm sc, Aldavo.Common.DataTypes.IDevice activeDevice)
        {
            this.m_serverComm = sc;
            this.m_activeDevice = activeDevice;
        }

        public void Dispose()
        {
            m_serverComm = null;
            m_activeDevice = null;
            if (m_cache != null)
            {
                m_cache.CacheRunDown();
            }
            m_cache = null;

            GC.SuppressFinalize(this);
        }

        public CacheManager InitCache()
        {
            // With no device or an empty serial number, the current cache is returned unchanged,
            // and that may be null.
            if (m_activeDevice != null && m_activeDevice.SerialNumber != String.Empty)
            {
                // close down cache if alive
                if (m_cache != null)
                {
                    m_cache.CacheRunDown();
                }

                // create new instance
                m_cache = CacheManagerFactory.CreateCacheManager(m_serverComm.Settings, m_activeDevice.SerialNumber);
            }

            return m_cache;
        }

        public void OnCacheItemRemove(String key, Object cacheObject, ECacheItemRemovedReason reason)
        {
            // can be used for debugging to see when items are removed
        }

        public Aldavo.Common.DataTypes.Preminet20.Catalog20 GetFromCache(String id)
        {
            Aldavo.Common.DataTypes.Preminet20.Catalog20 result = null;

            if (m_cache != null)
            {
                // A miss returns null; the cast expects Catalog20 values, which is what AddToCache
                // stores.
                result = (Aldavo.Common.DataTypes.Preminet20.Catalog20)m_cache.Get(id);
            }

            return result;
        }

        public void AddToCache(Aldavo.Common.DataTypes.Preminet20.Catalog20 catalog, String accessKey)
        {
            List<ICacheItemExpiration> slideDependency = null;

            // Only catalogs whose EntityRefs holds an entry for their own Id are cached.
            if (m_cache != null && catalog.EntityRefs.ContainsKey(catalog.Id))
            {
                // figure out expiration time limit for cached item
                Aldavo.Common.DataTypes.Preminet20.ValidUntil valid = catalog.EntityRefs[catalog.Id].Value.ValidUntil;

                // Without ValidUntil the dependency list stays null and the entry gets no sliding
                // expiration; with it, Delta sets the sliding window.
                if (valid != null)
                {
                    slideDependency = new List<ICacheItemExpiration>();
                    slideDependency.Add(new SlidingTime(valid.Delta));
                }

                // add entry to the cache
                if (!String.IsNullOrEmpty(accessKey))
                {
                    m_cache.Add(accessKey, catalog, slideDependency, OnCacheItemRemove);
                }
            }
        }
    }
}
