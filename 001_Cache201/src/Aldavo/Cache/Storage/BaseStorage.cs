/*
 * Shared in-memory part of storage: one dictionary of items by key, which subclasses create in
 * Load and persist in Flush. Every member except ArchieveKey reads m_data, so Load must run before
 * any of them. LoadedData hands out the live dictionary, and Cache writes access times through it.
 */
using System;
using System.Collections.Generic;

namespace Aldavo.Cache.Storage
{
    public abstract class BaseStorage:IStorage
    {
        protected string m_archieveKey = string.Empty;
        protected Dictionary<string, CacheItem> m_data;
        
        public abstract void Load();
        public abstract void Flush();
        public void Add(CacheItem item)
        {
            
            if (item != null)
            {
                // Adding an existing key replaces its item instead of throwing.
                if (m_data.ContainsKey(item.Key))
                {
                    m_data[item.Key] = item;
                }
                else
                {
                    m_data.Add(item.Key, item);
                }
            }
            else
            {
                throw new ArgumentException();
            }
        }

        public void Remove(string Key)
        {
            // Removing a missing key does nothing.
            m_data.Remove(Key);
        }

        public void Clean()
        {
            m_data.Clear();
        }

        public int Count
        {
            get
            {
                return m_data.Count;
            }
        }

        public Dictionary<string, CacheItem> LoadedData
        {
            get
            {
                return m_data;
            }
        }

        public CacheItem Get(string Key)
        {
            if (m_data.ContainsKey(Key))
            {
                return m_data[Key];
            }
            else
            {
                return null;
            }
        }

        public string ArchieveKey
        {
            get
            {
                return m_archieveKey;
            }
            set
            {
                // Null or empty maps to "defaultArchieveKey", the key DownloadDiscStorage starts
                // with, so this setter never stores an empty key.
                if ((null == value) || (string.Empty == value))
                {
                    m_archieveKey = "defaultArchieveKey";
                }
                else
                {
                    m_archieveKey = value;
                }
            }
        }
    }
}
