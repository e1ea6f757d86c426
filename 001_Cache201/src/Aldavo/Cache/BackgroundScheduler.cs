/*
 * Runs the cache's background work through one message loop. DoExpirations, StartScavenging and
 * CloseSceduler only enqueue a command, and HandleQueueMessage later runs it on the thread
 * executing Run. The queue dispatches one message at a time, so an expiration pass and a
 * scavenging pass never overlap. The poll timer reaches this class through ExpirationCheckTimeout,
 * and Cache.Add reaches it through StartScavenging.
 */
using System;
using Common;

namespace Aldavo.Cache
{
    public class BackgroundScheduler : AbstractRunnable, IQueueMessageListener
    {
        private ExpirationTask m_expirationTask;
        private ScavengerTask m_scavengerTask;
        private MessageQueue<ScedulerMessageItem> m_queue;

        public BackgroundScheduler(ExpirationTask expirationTask, ScavengerTask scavengerTask)
        {
            m_expirationTask = expirationTask;
            m_scavengerTask = scavengerTask;
            m_queue = new MessageQueue<ScedulerMessageItem>(this);
        }

        private void SendMessage(EScedulerMessage message)
        {
            ScedulerMessageItem messageItem = new ScedulerMessageItem(message);
            m_queue.EnqueueMessage(messageItem);   
        }

        public void CloseSceduler()
        {
            SendMessage(EScedulerMessage.Rundown);
        }

        public void DoExpirations()
        {
            SendMessage(EScedulerMessage.DoExpirations);   
        }

        public void StartScavenging()
        {
            SendMessage(EScedulerMessage.DoScavenging);   
        }

        /// <summary>
        /// Signals m_startEvent before entering the loop. HandleQueue blocks until the queue is
        /// stopped, so Run returns only after Rundown has been handled and the queue has drained.
        /// </summary>
        protected override void Run()
        {                               
            m_startEvent.Set();            
            m_queue.HandleQueue();
            }
       

        /// <summary>
        /// Matches the TimerCallback signature so the poll timer can call it; obj is not used.
        /// </summary>
        public void ExpirationCheckTimeout(Object obj)
        {            
            DoExpirations();            
        }

        public void HandleQueueMessage(Object objMessage)
        {
            if (objMessage != null)
            {
                ScedulerMessageItem message = (ScedulerMessageItem)objMessage;
                switch (message.Message)
                {
                    case EScedulerMessage.DoScavenging:
                        m_scavengerTask.DoScavenging();
                        break;

                    case EScedulerMessage.DoExpirations:
                        m_expirationTask.DoExpirations();
                        break;

                    // StopQueue runs on this queue thread, so messages already queued behind
                    // Rundown are still handled before the loop returns; later enqueues are
                    // dropped.
                    case EScedulerMessage.Rundown:
                        m_queue.StopQueue();
                        break;

                }
            }
            
        }
    }
}
