using System;

namespace Aldavo.Cache.Expiration
{
    [Serializable]
    public class SlidingTime : ICacheItemExpiration
    {
        private DateTime m_dateWhenExpires = DateTime.MinValue;
        private int m_expireTimeInMinutes;

        public SlidingTime(int ExpireTimeInMinutes)
        {
            m_expireTimeInMinutes = ExpireTimeInMinutes;
            Notify();
        }

        /// <summary>
        /// Starts the expiration period again: the item has just been used.
        /// </summary>
        public void Notify()
        {
            m_dateWhenExpires = DateTime.Now;
            // Starting from the current date and time, add the expiration value (in minutes).
            System.Globalization.Calendar c = System.Globalization.CultureInfo.InvariantCulture.Calendar;
            m_dateWhenExpires = c.AddMinutes(m_dateWhenExpires, m_expireTimeInMinutes);
        }

        public bool HasExpired()
        {
            if (DateTime.Now >= m_dateWhenExpires)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
