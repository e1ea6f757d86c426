using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Contains details about a renewal.
    /// This comprises details about the payment in addition to the price, time of charge and a message.
    /// </summary>
    [Serializable]
    public class SubscriptionRenewalDetails : RenewalDetails
    {
        #region Private members
        
        /// <summary>
        /// RenewalDelta 0 and an empty TransactionId stand for not set.
        /// </summary>
        private int m_renewalDelta = 0;
        private string m_transactionId = string.Empty;
        #endregion

        #region Constructors
        /// <summary>
        /// Defaultconstructor.
        /// </summary>
        public SubscriptionRenewalDetails()
        { }

        /// <summary>
        /// Copyconstructor to copy a RenewalDetails object into a subscriptionRenewalDetails object.
        /// </summary>
        /// <param name="details"></param>
        public SubscriptionRenewalDetails(RenewalDetails details)
        {
            // Copies only Payment, Price and Message. RenewalDelta and TransactionId keep their
            // defaults. A null details throws.
            Payment = details.Payment;
            Price = details.Price;
            Message = details.Message;
        }
        #endregion

        #region  Public members
        /// <summary>
        /// The delta time that specifies the time when the renewal will take place after the purchase. The time is optional for a subscription.
        /// </summary>
        public int RenewalDelta
        {
            get { return m_renewalDelta; }
            set { m_renewalDelta = value; }
        }

        /// <summary>
        /// The transaction id of the renewal.
        /// </summary>
        public string TransactionId
        {
            get { return m_transactionId; }
            set { m_transactionId = value; }
        }
        #endregion

    }
}
