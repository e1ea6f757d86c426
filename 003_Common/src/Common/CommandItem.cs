using System;
using Aldavo.Common;
using Aldavo.Common.Queueing;

namespace Common
{
    /// <summary>
    /// The payload of every command that goes through the engine's queues.
    /// The engine dispatches it by CommandNumber, the module that handles it fills the
    /// result (Object, Object2, ErrorCode, ErrorMsg) and enqueues the same item again for its response phase.
    /// </summary>
    public class CommandItem
    {
        /// <summary>
        /// Handler of the CommandExecutedEvent.
        /// </summary>
        public delegate void CommandExecutedEventHandler(CommandItem sender, object data);

        /// <summary>
        /// Fired by the module that executed the command, with the result for the one who waits for it.
        /// </summary>
        public event CommandExecutedEventHandler CommandExecutedEvent;

        private ECommandNumber m_commandNumber;
        private object m_object;
        private object m_object2;
        private AldavoError m_errorCode = AldavoError.OK;
        private string m_errorMsg = String.Empty;
        private ulong m_ticketID;
        private bool m_processed;
        private bool m_responseHandled;

        public CommandItem()
        {
        }

        public CommandItem(ECommandNumber commandNumber)
        {
            m_commandNumber = commandNumber;
        }

        public ECommandNumber CommandNumber
        {
            get { return m_commandNumber; }
            set { m_commandNumber = value; }
        }

        public object Object
        {
            get { return m_object; }
            set { m_object = value; }
        }

        public object Object2
        {
            get { return m_object2; }
            set { m_object2 = value; }
        }

        public AldavoError ErrorCode
        {
            get { return m_errorCode; }
            set { m_errorCode = value; }
        }

        public string ErrorMsg
        {
            get { return m_errorMsg; }
            set { m_errorMsg = value; }
        }

        /// <summary>
        /// Ticket given by the queue when the item is first enqueued.
        /// </summary>
        public ulong TicketID
        {
            get { return m_ticketID; }
            set { m_ticketID = value; }
        }

        /// <summary>
        /// Set after the request phase.
        /// </summary>
        public bool Processed
        {
            get { return m_processed; }
            set { m_processed = value; }
        }

        /// <summary>
        /// Set after the response phase; the queue takes the item no more.
        /// </summary>
        public bool ResponseHandled
        {
            get { return m_responseHandled; }
            set { m_responseHandled = value; }
        }

        public void FireCommandExecutedEvent(object data)
        {
            CommandExecutedEventHandler handler = CommandExecutedEvent;
            if (handler != null)
            {
                handler(this, data);
            }
        }
    }
}
