using System;
using System.Collections.Generic;

namespace Aldavo.Common.DataTypes.Configuration10
{
    /// <summary>
    /// An action the server asks the client to take (for example a client or theme update).
    /// </summary>
    [Serializable]
    public class Action
    {
        private bool m_force;
        private string m_type = String.Empty;
        private string m_target = String.Empty;
        private ServerMessage m_message;
        private Dictionary<string, Custom10> m_details = new Dictionary<string, Custom10>();
        private UpdateDetails m_updateDetails;

        /// <summary>
        /// The action must be taken.
        /// </summary>
        public bool Force
        {
            get { return m_force; }
            set { m_force = value; }
        }

        /// <summary>
        /// Type of the action.
        /// </summary>
        public string Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        /// <summary>
        /// Target of the action.
        /// </summary>
        public string Target
        {
            get { return m_target; }
            set { m_target = value; }
        }

        /// <summary>
        /// Message to show with the action.
        /// </summary>
        public ServerMessage Message
        {
            get { return m_message; }
            set { m_message = value; }
        }

        /// <summary>
        /// Details of the action.
        /// </summary>
        public Dictionary<string, Custom10> Details
        {
            get { return m_details; }
            set { m_details = value; }
        }

        /// <summary>
        /// What to update to.
        /// </summary>
        public UpdateDetails UpdateDetails
        {
            get { return m_updateDetails; }
            set { m_updateDetails = value; }
        }
    }
}
