/*
 * Keeps the cache's in-memory dictionary alongside an IStorage that holds its own dictionary of
 * the same items, and updates both under one lock on every change. Initialize must run first: it
 * loads storage, copies its items into m_cacheData and starts the scheduler. After each Add the
 * scavenging policy is asked whether the cache is too full; if so, a scavenging request is queued
 * for the scheduler thread rather than run inline.
 */
using System;
using System.Collections.Generic;
using Aldavo.Cache.Scavenge;
using Aldavo.Cache.Storage;

namespace Aldavo.Cache
{    
    public class Cache : ICacheOperation
    {
        private IStorage m_storage;
        private IScavengingPolicy m_scavengingPolicy;
        private BackgroundScheduler m_scheduler;
        private Dictionary<string, CacheItem> m_cacheData;
        
        /// <summary>
        /// Static, so every Cache instance in the process shares this one lock.
        /// </summary>
        private static object locker = new object();

        public Cache(IStorage storage, IScavengingPolicy scavengingPolicy)
        {
            m_storage = storage;
            m_scavengingPolicy = scavengingPolicy;
        }

        internal Dictionary<string, CacheItem> CacheData
        {
            get { return m_cacheData; }
            set { m_cacheData = value; }
        }



        public void Initialize(BackgroundScheduler scheduler)
        {
            
            m_scheduler = scheduler;
            m_storage.Load();
            // A new dictionary holding the same CacheItem objects as storage, so an item changed
            // through one view is changed in the other.
            m_cacheData = new Dictionary<string,CacheItem>(m_storage.LoadedData);
            m_scheduler.Start(); 
        }

        public void Flush()
        {
            lock (locker)
            {
            m_storage.Flush();
            m_cacheData.Clear(); 
        }
        }

        public void Add(CacheItem item) 
        {
            if (item != null)
            {
                lock (locker) 
                {
                    m_storage.Add(item);
                    
                    if (m_cacheData.ContainsKey(item.Key))
                    {
                        m_cacheData[item.Key] = item;
                    }
                    else
                    {
                        m_cacheData.Add(item.Key, item);                        
                    }
                    
                }
                                
                    // The policy check and the request sit outside the lock; scavenging itself
                    // runs later on the scheduler thread, where Cache.Remove takes the lock again.
                    if (m_scavengingPolicy.IsScavengingNeeded(this))
                    {
                    //the scavenging request is sent here
                    m_scheduler.StartScavenging();
                }                
            }
            else
            {
                throw new ArgumentException();
            }
        }

        public CacheItem Get(string key)
        {
            long currentTime = 0;
            CacheItem thisItem = null;

            lock (locker)
            {
            if (m_cacheData.ContainsKey(key))
            {
                currentTime = DateTime.Now.ToFileTimeUtc();
                m_cacheData[key].LastAccessedTime = currentTime;
                // Storage's LoadedData is indexed directly, so the key must exist there too or a
                // KeyNotFoundException is thrown; the item returned is the storage's copy of the
                // reference.
                m_storage.LoadedData[key].LastAccessedTime = currentTime;
                
                thisItem = m_storage.LoadedData[key];
            }
            }
            return thisItem;
        }

        public void Remove(string key)
        {
            lock (locker)
            {
                m_cacheData.Remove(key);            
            m_storage.Remove(key);
       }    
        }

        public int Count
        {
            get
            {
                return m_cacheData.Count;
            }
        }

        public void Clean() 
        {
            lock (locker)
            {
            m_cacheData.Clear();
            m_storage.Clean();
            m_storage.Flush();
            
        }   
        }

    }
}
