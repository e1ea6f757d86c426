/*
 * Receives each message MessageQueue dequeues, on the thread running HandleQueue.
 */
using System;

namespace Aldavo.Cache
{
    public interface IQueueMessageListener
    {
        void HandleQueueMessage(Object objMessage);
    }
}
