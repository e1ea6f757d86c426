using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Provides helpful information to the user.
    /// </summary>
    [Serializable]
    public class Help : Uri
    {
        #region Private members

        /// <summary>
        /// Both contact values start empty rather than null.
        /// </summary>
        private string m_phoneNumber = string.Empty;
        private string m_eMail = string.Empty;
        #endregion

        #region Public members

        /// <summary>
        /// Contact number to get help.
        /// </summary>
        public string PhoneNumber
        {
            get { return m_phoneNumber; }
            set { m_phoneNumber = value; }
        }

        /// <summary>
        /// Email address to use to contact the content provider.
        /// </summary>
        public string EMail
        {
            get { return m_eMail; }
            set { m_eMail = value; }
        }
        #endregion
    }
}
