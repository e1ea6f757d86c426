using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// A subscription element used to inform the PreminetEngine about a new subscription.
    /// </summary>
    [Serializable]
    public class OldSubscription
    {
        #region Private members

        /// <summary>
        /// Defaults are mixed. PurchaseOptionId is empty and Timestamp, ExpiredOn and Entityid are
        /// null. UsageRights is a new instance, Type is NA and RenewalDetails is null.
        /// </summary>
        private string m_purchaseOptionId = string.Empty;
        private string m_expiredOn = null;
        private string m_entityid = null;
        private string m_timestamp = null;
        private SubscriptionDetails m_usageRights = new SubscriptionDetails();
        private ESubscription m_type = ESubscription.NA;
        private RenewalDetails m_renewalDetails = null;
        #endregion

        #region Public properties

        /// <summary>
        /// Timestamp that specifies the time of purchase.
        /// </summary>
        /// <example>2005-06-08T09:05:01-00:00</example>
        public string Timestamp
        {
          // The timestamp is kept as text, as in the example, and is never parsed here.
          get{return m_timestamp;}
          set{m_timestamp = value;}
        }

        /// <summary>
        /// Timestamp that specifies the expiration time of the subscription (optional).
        /// </summary>
        /// <example>2005-06-08T09:05:01-00:00</example>
        public string ExpiredOn
        {
          // Null means no expiration was given.
          get{return m_expiredOn;}
          set{m_expiredOn = value;}
        }

        /// <summary>
        /// Unique ID of the entity.
        /// </summary>
        public string Entityid
        {
            get { return m_entityid; }
            set { m_entityid = value; }
        }

        /// <summary>
        /// The PurchaseOptionId that specifies the purchase option used to purchase the concerned entity.
        /// </summary>
        public string PurchaseOptionId
        {
          get{return m_purchaseOptionId;}
          set{m_purchaseOptionId = value;}
        }
        
        /// <summary>
        /// Defines the type of subscription. (non-consumable, consumable) 
        /// </summary>
        public ESubscription Type
        {
          get{return m_type;}
          set{m_type = value;}
        }

        /// <summary>
        /// Enhanded member of the PreminetEngine 20 .
        /// </summary>
        public SubscriptionDetails UsageRights
        {
            get { return m_usageRights; }
            set { m_usageRights = value; }
        }

        /// <summary>
        /// Contains details about a renewal.
        /// This comprises details about the payment in addition to the price, time of charge and a message.
        /// </summary>
        public RenewalDetails RenewalDetails
        {
            // Null unless a renewal applies.
            get { return m_renewalDetails; }
            set { m_renewalDetails = value; }
        }
        #endregion
    }
}
