using System;

namespace Aldavo.Cache.Expiration 
{
    public class AbsoluteTime : ICacheItemExpiration 
    {
        private DateTime m_expirationTime = DateTime.MinValue;

        public AbsoluteTime(DateTime expirationTime) 
        {
            m_expirationTime = expirationTime;
        }

        /// <summary>
        /// Determines if cache item has expired based off the absolute time set for expiration.
        /// </summary>
        /// <returns>Return true if item has expired.</returns>
        public bool HasExpired() 
        {
            if (DateTime.Now > m_expirationTime) 
            {
                return true;
            } 
            else 
            {
                return false;
            }
        }

        /// <summary>
        /// An absolute time does not move when the item is used.
        /// </summary>
        public void Notify()
        {
        }
    }
}
