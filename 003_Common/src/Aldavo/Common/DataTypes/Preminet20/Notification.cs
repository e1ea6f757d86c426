using System;
using Aldavo.Common.DataTypes.Configuration10;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// A notification of the server about an entity.
    /// </summary>
    [Serializable]
    public class Notification
    {
        private int m_statusCode;
        private ServerMessage m_message;
        private Entity m_entity;

        /// <summary>
        /// Status of the notification.
        /// </summary>
        public int StatusCode
        {
            get { return m_statusCode; }
            set { m_statusCode = value; }
        }

        /// <summary>
        /// Message to show.
        /// </summary>
        public ServerMessage Message
        {
            get { return m_message; }
            set { m_message = value; }
        }

        /// <summary>
        /// The entity it is about.
        /// </summary>
        public Entity Entity
        {
            get { return m_entity; }
            set { m_entity = value; }
        }
    }
}
