using System;
using System.Threading;

namespace Common
{
    /// <summary>
    /// Base of the engine, its modules and the cache scheduler: each runs its Run on a thread of its own.
    /// Run sets m_startEvent once it is ready; Start returns then.
    /// </summary>
    public abstract class AbstractRunnable
    {
        protected ManualResetEvent m_startEvent = new ManualResetEvent(false);
        private Thread m_thread;

        protected abstract void Run();

        /// <summary>
        /// Runs Run on a new (STA, for the UI's message loop) thread and waits until it has started.
        /// </summary>
        public void Start()
        {
            m_thread = new Thread(new ThreadStart(Run));
            m_thread.Name = GetType().Name;
            m_thread.IsBackground = true;
            m_thread.SetApartmentState(ApartmentState.STA);
            m_thread.Start();
            m_startEvent.WaitOne();
        }

        /// <summary>
        /// Waits until Run has returned.
        /// </summary>
        public void Join()
        {
            m_thread.Join();
        }
    }
}
