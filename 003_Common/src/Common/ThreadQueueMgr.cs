/*
 * A bounded command queue shared between threads. Producers call EnqueueCommand, which gives each
 * item a ticket and signals a ManualResetEvent. A consumer thread runs HandleQueue, which passes
 * items in FIFO order to the IQueueMessageHandler and blocks on the event while the queue is
 * empty. StopQueue closes the queue: the consumer drains the items that remain before it exits,
 * and later enqueues return 0.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Common
{
    /// <summary>
    /// this queue demands that the generator creates a ThreadQueueHandle with a ticket ID
    /// </summary>
    public class CommandQueue
    {
       
        #region private members and ctors

        private Object m_lock = new Object();
        private Boolean m_queueClosed = false;
        private System.Collections.Queue m_queue = null;
        /// <summary>
        /// Ticket counter. The first ticket handed out is 1, while rejected calls to EnqueueCommand
        /// return 0.
        /// </summary>
        private UInt32 m_currentTicket = 0;
        private IQueueMessageHandler m_msgHandler = null;
        private ManualResetEvent m_queuedItemEvent;
        private Int32 m_maxItemsInQueue = 0;

        public CommandQueue(IQueueMessageHandler msgHandler, Int32 MaxItemsInQueue)
        {
            System.Collections.Queue queue = new System.Collections.Queue();

            m_msgHandler = msgHandler;

            m_queue = System.Collections.Queue.Synchronized(queue);

            m_queuedItemEvent = new ManualResetEvent(false);

            m_maxItemsInQueue = MaxItemsInQueue;
        }

        #endregion

        #region public members

        /// <summary>
        /// handle the next requested item from the queue
        /// </summary>
        public void HandleQueue()
        {
            CommandItem cmdItem = null;
            while (true)
            {
                lock(m_lock)
                {
                    if (m_queue.Count > 0)
                        cmdItem = m_queue.Dequeue() as CommandItem;
                    else
                        cmdItem = null;
                }
                if (null != cmdItem)
                {
                    m_msgHandler.HandleQueueMessage(cmdItem);
                }
                else
                {
                    if (m_queueClosed == true)
                        break;
                    lock (m_lock)
                    {
                        // The reset happens only under the lock and only if the queue is still
                        // empty, so an enqueue that came after the dequeue check is not lost. Its
                        // Set runs under the same lock, either before this check (the count is
                        // above zero, so no reset) or after the reset.
                        if (m_queue.Count == 0 && m_queueClosed == false)
                            m_queuedItemEvent.Reset();
                    }
                    m_queuedItemEvent.WaitOne();
                }
            }
        }

        /// <summary>
        /// stop the queue after the current processed item is handled
        /// </summary>
        public void StopQueue()
        {
            this.m_queueClosed = true;
            this.m_queuedItemEvent.Set();
        }

        /// <summary>
        /// put an item into the queue
        /// </summary>
        /// <param name="cmdItem"></param>
        /// <returns>the ticket ID</returns>
        public UInt64 EnqueueCommand(CommandItem cmdItem)
        {
            if (true == m_queueClosed)
                return 0;

            if (cmdItem.ResponseHandled == true)
                return 0;

            lock (m_lock)
            {
                // Capacity check: with MaxItemsInQueue 3 and 3 items queued, 3 + 1 > 3, so the
                // item is rejected with 0. A limit of 0 rejects every item.
                if (m_queue.Count + 1 > m_maxItemsInQueue)
                    return 0;
            }

            if (0 == cmdItem.TicketID)
                cmdItem.TicketID = ++m_currentTicket;

            lock (m_lock)
            {
                m_queue.Enqueue(cmdItem);
                m_queuedItemEvent.Set();
            }
            return cmdItem.TicketID;
        }

        public int GetCount()
        {
            return m_queue.Count;
        }
        #endregion
    }
}
