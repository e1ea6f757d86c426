using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// String fields start empty, Type starts at the enum's zero value, and the three detail
    /// objects stay null until assigned.
    /// </summary>
    [Serializable()]
    public class Subscription
    {
        private string m_entityId = string.Empty;

        /// <summary>
        /// The entity id of the subscribed application
        /// </summary>
        public string EntityId
        {
            get { return m_entityId; }
            set { m_entityId = value; }
        }


        private string m_purchaseOptionId = string.Empty;

        /// <summary>
        /// The purchase option id of the subscribed application
        /// </summary>
        public string PurchaseOptionId
        {
            get { return m_purchaseOptionId; }
            set { m_purchaseOptionId = value; }
        }

        private ESubscription m_type;

        /// <summary>
        /// The subsription type
        /// </summary>
        public ESubscription Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        /// <summary>
        /// Held as text, so no parsing or format check of the timestamp happens here.
        /// </summary>
        private string m_timeStamp = string.Empty;

        /// <summary>
        /// The timestamp of the subscription
        /// </summary>
        public string TimeStamp
        {
            get { return m_timeStamp; }
            set { m_timeStamp = value; }
        }

        private bool m_cancelled;

        /// <summary>
        /// Was the subscription cancelled
        /// </summary>
        public bool Cancelled
        {
            get { return m_cancelled; }
            set { m_cancelled = value; }
        }

        /// <summary>
        /// Total and remaining rights are separate objects, and nothing here keeps the remaining
        /// rights within the total.
        /// </summary>
        private SubscriptionDetails m_totalUsageRights;

        /// <summary>
        /// The total duration of the subscription
        /// </summary>
        public SubscriptionDetails TotalUsageRights
        {
            get { return m_totalUsageRights; }
            set { m_totalUsageRights = value; }
        }

        private SubscriptionDetails m_remainingUsageRights;

        /// <summary>
        /// The remaining duration of the subscription
        /// </summary>
        public SubscriptionDetails RemainingUsageRights
        {
            get { return m_remainingUsageRights; }
            set { m_remainingUsageRights = value; }
        }


        /// <summary>
        /// Null until set, so code reading expiry or autorenewal must check for null first.
        /// </summary>
        private SubscriptionRenewalDetails m_renewalDetails;

        /// <summary>
        /// Expiry date and autorenewal
        /// </summary>
        public SubscriptionRenewalDetails RenewalDetails
        {
            get { return m_renewalDetails; }
            set { m_renewalDetails = value; }
        }


    }
}
