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
            m_dateWhenExpires = DateTime.Now;
            // Starting from the current date and time, add the expiration value (in minutes).
            System.Globalization.Calendar c = System.Globalization.CultureInfo.InvariantCulture.Calendar;
            m_dateWhenExpires = c.AddMinutes(m_dateWhenExpires, ExpireTimeInMinutes);
        }

        /// <summary>
        /// Starts the expiration period again from the current date and time: the item has just been used.
        /// </summary>
        public void Refresh()
        {
            m_dateWhenExpires = System.Globalization.CultureInfo.InvariantCulture.Calendar.AddMinutes(DateTime.Now, m_expireTimeInMinutes);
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
