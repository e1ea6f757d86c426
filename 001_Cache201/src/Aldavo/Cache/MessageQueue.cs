/*
 * Runs a single-consumer message loop. Producers call EnqueueMessage from any thread, and the
 * thread in HandleQueue dequeues messages one at a time and hands each to the listener. A
 * ManualResetEvent wakes the loop when items arrive. StopQueue closes the event and marks the
 * queue closed; when the listener calls it, as the scheduler does, the loop finishes what is
 * already queued and returns, and later enqueues are dropped.
 */
using System;
using System.Threading;
using System.Collections.Generic; 

namespace Aldavo.Cache
{
	/// <summary>
    /// MessageQueue<typeparam name="T">class</typeparam>
	/// </summary>
    public class MessageQueue<T> where T:class
    {
        #region fields
        private bool m_queueClosed = false; 
	    private Queue<T> m_queue = null;
        private IQueueMessageListener m_msgHandler = null;
	    private ManualResetEvent m_queuedItemEvent = null;
        #endregion

        // Constructor
        public MessageQueue(IQueueMessageListener listener)
        {
            m_msgHandler = listener;
            m_queue = new Queue<T>(); 
            m_queuedItemEvent = new ManualResetEvent(false);
        }

        // EnqueueMessage puts the message into the Queue and sets the
        // event that notifies the process thread there is something
        // to process in the queue.
        public void EnqueueMessage(T objMessage)
        {
            if (m_queueClosed)
            { 
                return; 
            }

            lock (this) { m_queue.Enqueue(objMessage); }
            try { 
              // After StopQueue the event is closed, so Set throws ObjectDisposedException, which
              // is ignored here.
              m_queuedItemEvent.Set();
            }
            catch(ObjectDisposedException ) { }
        }

        /// <summary>
        /// Close the Queue.
        /// </summary>
       
        public void StopQueue()
        {
            m_queuedItemEvent.Close();
            m_queueClosed = true;
        }

        // HandleQueue is the queue's processing thread.
        public void HandleQueue()
        {
            try
            {
                while (true)
                {
                    T CurrentMsg = default(T);
                    lock (this)
                    {
                    if (m_queue.Count > 0)
                        CurrentMsg = m_queue.Dequeue();
                    else
                        CurrentMsg = null;
                    }

                    if (CurrentMsg != null)
                        m_msgHandler.HandleQueueMessage(CurrentMsg);
                    else
                    {
                        if (m_queueClosed)
                            return;

                        lock (this)
                        {
                            // Resetting only while the queue is still empty under the lock means a
                            // Set from an enqueue that follows is not lost, and WaitOne wakes for
                            // it.
                            if (m_queue.Count == 0)
                                m_queuedItemEvent.Reset();
                        }
                        // Waiting on the closed event throws ObjectDisposedException, which ends
                        // the loop through the catch below.
                        m_queuedItemEvent.WaitOne();
                    }
                }
            }
            catch (ObjectDisposedException)
            {
            }
        }

	}
}
