using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// contains information about the number of allowed downloads and duration of the subscription
    /// </summary>
    [Serializable]
    public class SubscriptionDetails
    {
        #region Private members
        /// <summary>
        /// Validity and AmountOfCredits start null. NumberOfDownloads starts at 0.
        /// </summary>
        private ValidUntil m_validity = null;
        private Price m_amountOfCredits = null;
        private int m_numberOfDownloads = 0;
        #endregion

        #region Public members

        /// <summary>
        /// Specifies the duration/date of the subscription.
        /// </summary>
        public ValidUntil Validity
        {
            get { return m_validity; }
            set { m_validity = value; }
        }

        /// <summary>
        /// Specifies the amount of subscription credits that are available for this subscription.
        /// </summary>
        public Price AmountOfCredits
        {
            get { return m_amountOfCredits; }
            set { m_amountOfCredits = value; }
        }

        /// <summary>
        /// Number of downloads allowed.
        /// </summary>
        public int NumberOfDownloads
        {
            get { return m_numberOfDownloads; }
            set { m_numberOfDownloads = value; }
        }
        #endregion
    }
}
