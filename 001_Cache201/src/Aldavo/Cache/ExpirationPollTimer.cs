/*
 * Wraps a System.Threading.Timer, which calls the callback on a thread-pool thread.
 */
using Common;

namespace Aldavo.Cache
{
    public class ExpirationPollTimer
    {
        private System.Threading.Timer m_timer = null;

        public void StartPolling(System.Threading.TimerCallback callback, int PollRateInSeconds)
        {
            // A due time of 0 fires at once; the period is seconds times 1000, so 60 gives 60000
            // ms.
            m_timer = new System.Threading.Timer(callback, null, 0, PollRateInSeconds  *1000);//seconds
        }

        public void StopPolling()
        {
            if (m_timer != null)
            {
                m_timer.Dispose();
            }
        }
    }
}
