using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Contains details on how to send an SMS
    /// </summary>
    [Serializable]
    public class SMSDetail
    {
        #region Private members
        
        /// <summary>
        /// Both values start null, not empty, so check them before use.
        /// </summary>
        private string m_address = null;
        private string m_message = null;

        #endregion

        #region Public members
        /// <summary>
        /// Contains the message that makes up the SMS.
        /// </summary>
        public string Message
        {
            get { return m_message; }
            set { m_message = value; }
        }

        /// <summary>
        /// Specifies the address where to send the SMS to.
        /// </summary>
        public string Address
        {
            get { return m_address; }
            set { m_address = value; }
        }
        #endregion
    }
}
