/*
 * A cache entry that holds a key, a value, a last-access timestamp and a list of expiration
 * policies. Setting LastAccessedTime calls Notify on each policy so that sliding ones restart
 * their period. HasExpired is true as soon as any one policy reports expiry. Removal handlers live
 * in a non-serialized delegate, and FireRemovedCallback passes them the current Key and Value.
 */
using System;
using System.Collections.Generic;

namespace Aldavo.Cache
{
    public delegate void CacheItemRemovedCallback(string key, object cacheObject, ECacheItemRemovedReason reason); 

    [Serializable]
    public class CacheItem
    {
        private object m_value = null;
        private string m_Key = string.Empty;
        private long m_lastAccessedTime;
        /// <summary>
        /// Null means the item never expires: HasExpired then returns false and setting
        /// LastAccessedTime notifies nothing.
        /// </summary>
        private List<ICacheItemExpiration> m_Expirations = null;

        /// <summary>
        /// Handlers are not written with the item, so after deserialization this is null and
        /// FireRemovedCallback does nothing until handlers are added again.
        /// </summary>
        [NonSerialized]
        private CacheItemRemovedCallback m_OnRemoved = null;
        public event CacheItemRemovedCallback OnItemRemoved
        {
            add
            {
                m_OnRemoved += value;
            }
            remove
            {
                m_OnRemoved -= value;
            }
            }

        public void FireRemovedCallback(ECacheItemRemovedReason reason)
        {   
            if (m_OnRemoved != null)
            {
                m_OnRemoved(Key, Value, reason);
            }
        }

        public bool HasExpired()
        {
            if (m_Expirations != null)
            {
                foreach (ICacheItemExpiration expiration in m_Expirations)
                {
                    // The first expired policy decides and later ones are not queried; for
                    // example, a SlidingTime not yet due followed by a past AbsoluteTime gives
                    // true.
                    if (expiration.HasExpired())
                        return true;
                }
            }
            return false;
        }

        public long LastAccessedTime
        {
            get{return m_lastAccessedTime;}
            set
            {
                m_lastAccessedTime = value;
                // The timestamp is stored before the policies are notified.
                if (m_Expirations != null)
                {
                    foreach (ICacheItemExpiration expiration in m_Expirations)
                    {
                        expiration.Notify();
                    }
                }
            }  
        }

        public List<ICacheItemExpiration> Expirations
        {
            get
            {
                return m_Expirations;
            }
            set
            {
                m_Expirations = value ;
            }
        }
        public object Value
        {
            get
            {
                return m_value;
            }
            set
            {
                m_value = value;
            }
        }
        public string Key
        {
            get
            {
                return m_Key;
            }
            set
            {
                m_Key = value;
            }
        }
    }
}
