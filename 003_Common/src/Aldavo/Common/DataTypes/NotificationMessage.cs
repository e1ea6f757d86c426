using System;
using Common;

namespace Aldavo.Common.DataTypes
{
    /// <summary>
    /// A notice for the user, shown in the notifications panel or as a message box (by its forum).
    /// </summary>
    public class NotificationMessage
    {
        private string m_name = String.Empty;
        private string m_description = String.Empty;
        private NotificationForum m_notificationForum;
        private NotificationMessageType m_messageType;
        private CommandItem m_commandItem;
        private bool m_requestLocalizedString;
        private object[] m_argumentsForLocalizedMessage;

        /// <summary>
        /// Name of the notice.
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// The text, or the key of the localized text when RequestLocalizedString is set.
        /// </summary>
        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }

        /// <summary>
        /// How the notice is shown.
        /// </summary>
        public NotificationForum NotificationForum
        {
            get { return m_notificationForum; }
            set { m_notificationForum = value; }
        }

        /// <summary>
        /// Kind of the notice.
        /// </summary>
        public NotificationMessageType MessageType
        {
            get { return m_messageType; }
            set { m_messageType = value; }
        }

        /// <summary>
        /// The command the notice is about, or that its action sends.
        /// </summary>
        public CommandItem CommandItem
        {
            get { return m_commandItem; }
            set { m_commandItem = value; }
        }

        /// <summary>
        /// The client should localize the Description.
        /// </summary>
        public bool RequestLocalizedString
        {
            get { return m_requestLocalizedString; }
            set { m_requestLocalizedString = value; }
        }

        /// <summary>
        /// Arguments to format the localized text with.
        /// </summary>
        public object[] ArgumentsForLocalizedMessage
        {
            get { return m_argumentsForLocalizedMessage; }
            set { m_argumentsForLocalizedMessage = value; }
        }
    }
}
