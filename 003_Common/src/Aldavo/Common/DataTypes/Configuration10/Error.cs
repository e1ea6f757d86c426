/*
 * Carries one serializable error as a string id, a numeric code and a server message.
 */
using System;

namespace Aldavo.Common.DataTypes.Configuration10
{
    /// <summary>
    /// Error element represents an error encountered while msence failure response processing.
    /// </summary>
    [Serializable]
    public class Error
    {
        private string m_id = String.Empty;
        /// <summary>
        /// Code reads 0 until it is set.
        /// </summary>
        private int m_code;
        /// <summary>
        /// No initializer, so Message stays null until it is assigned, unlike Id, which starts
        /// empty.
        /// </summary>
        private ServerMessage m_message; 

        public int Code
        {
            get { return m_code; }
            set { m_code = value; }
        }

        public string Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public ServerMessage Message
        {
            get { return m_message; }
            set { m_message = value; }
        }
    }
}
