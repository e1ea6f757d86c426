/*
 * Fixes an expiry moment once, at construction, as the current local time plus the given minutes.
 * HasExpired turns true at or after that moment.
 */
using System;

namespace Aldavo.Cache.Expiration
{
    [Serializable]
    public class SlidingTime : ICacheItemExpiration
    {
        private DateTime m_dateWhenExpires = DateTime.MinValue;

        public SlidingTime(int ExpireTimeInMinutes)
        {
            m_dateWhenExpires = DateTime.Now;
            // Starting from the current date and time, add the expiration value (in minutes).
            System.Globalization.Calendar c = System.Globalization.CultureInfo.InvariantCulture.Calendar;
            // Example: created at 10:00 with 15 gives 10:15, and nothing in this class moves it
            // later.
            m_dateWhenExpires = c.AddMinutes(m_dateWhenExpires, ExpireTimeInMinutes);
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
