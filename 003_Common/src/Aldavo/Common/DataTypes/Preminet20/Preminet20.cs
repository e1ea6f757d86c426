/*
 * Serializable data holders for purchase and renewal data. Each class only stores values behind
 * get/set properties and does no checking, so whatever a caller assigns, null included, is kept as
 * given. RedirectedEntity extends PurchaseEntity and can be built from an existing entity by
 * copying five of its properties. PurchaseOption groups a purchase's texts, flags and linked
 * detail objects.
 */
namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// With runtime serialization the private fields are what gets stored, so renaming a field
    /// changes the serialized form of these classes.
    /// </summary>
    [System.Serializable]
    public class RenewalDetails
    {
        /// <summary>
        /// All three references start null and stay null until a caller assigns them.
        /// </summary>
        private PaymentDetails m_payment;
        private Price m_price;
        private Configuration10.ServerMessage m_message;

        public PaymentDetails Payment
        {
            get { return this.m_payment; }
            set { this.m_payment = value; }
        }

        public Price Price
        {
            get { return this.m_price; }
            set { this.m_price = value; }
        }

        public Configuration10.ServerMessage Message
        {
            get { return this.m_message; }
            set { this.m_message = value; }
        }
    }

    [System.Serializable]
    public class PurchaseOption
    {
        /// <summary>
        /// The string fields start as empty strings rather than null, and the flags start as false,
        /// so a fresh option reads as not free, not giftable and needing no purchase process, with
        /// blank texts.
        /// </summary>
        private string m_name = string.Empty;
        private string m_id = string.Empty;
        private string m_dependencyId = string.Empty;
        private bool m_free = false;
        private string m_description = string.Empty;
        private bool m_canBeGift = false;
        /// <summary>
        /// This holds the display form of the price, kept separately from the structured Price
        /// object below; nothing here keeps the two in step.
        /// </summary>
        private string m_priceText = string.Empty;
        /// <summary>
        /// The credit price is held as text and is never parsed or checked here.
        /// </summary>
        private string m_creditPrice = string.Empty;
        private EPurchase m_purchase;
        private bool m_requirePurchaseProcess = false;

        /// <summary>
        /// These reference-typed details start null, so readers must expect null for any of them.
        /// </summary>
        private ExtendedDownload m_downloadDetails;
        private SubscriptionDetails m_subscriptionDetails;
        private ParentSubscription m_parentSubscription;
        private Price m_price;

        /// <summary>
        /// Total Credit price of item
        /// </summary>
        public string CreditPrice
        {
            get { return m_creditPrice; }
            set { m_creditPrice = value; }
        }

        /// <summary>
        /// Kind of purchase.
        /// </summary>
        public EPurchase Purchase
        {
            get { return this.m_purchase; }
            set { m_purchase = value; }
        }

        /// <summary>
        /// Price as display text.
        /// </summary>
        public string PriceText
        {
            get { return m_priceText; }
            set { m_priceText = value; }
        }

        public Price Price
        {
            get { return m_price; }
            set { m_price = value; }
        }

        /// <summary>
        /// Details about ParentSubscription
        /// </summary>
        public ParentSubscription ParentSubscription
        {
            get { return m_parentSubscription; }
            set { m_parentSubscription = value; }
        }

        /// <summary>
        /// Details about Extended download
        /// </summary>
        public ExtendedDownload DownloadDetails
        {
            get { return m_downloadDetails; }
            set { m_downloadDetails = value; }
        }

        public SubscriptionDetails SubscriptionDetails
        {
            get { return m_subscriptionDetails; }
            set { m_subscriptionDetails = value; }
        }


        public bool RequirePurchaseProcess
        {
            get { return m_requirePurchaseProcess; }
            set { m_requirePurchaseProcess = value; }
        }


        /// <summary>
        /// Name of purchase option. 
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// purchase option id.
        /// </summary>
        public string Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// DependencyId
        /// </summary>
        public string DependencyId
        {
            get { return m_dependencyId; }
            set { m_dependencyId = value; }
        }

        /// <summary>
        /// Flag to tell if this option is free.
        /// </summary>
        public bool Free
        {
            get { return m_free; }
            set { m_free = value; }
        }

        /// <summary>
        /// Flag to tell if this option can be a gift.
        /// </summary>
        public bool CanBeGift
        {
            get { return m_canBeGift; }
            set { m_canBeGift = value; }
        }

        /// <summary>
        /// Gets and sets description.
        /// </summary>
        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }
    }

    [System.Serializable]
    public class RedirectedEntity : PurchaseEntity
    {
        /// <summary>
        /// The copy constructor does not set this field, so it stays null until OriginalId is
        /// assigned.
        /// </summary>
        private string m_originalId;

        public RedirectedEntity()
		{ }
        
        /// <summary>
        /// Copies Id, Timestamp, Ticket, Gift and PurchaseOptionId from the given entity, and every
        /// other inherited member keeps its default. Passing null throws a NullReferenceException
        /// at the first property read.
        /// </summary>
        public RedirectedEntity(PurchaseEntity entity)
        {
            this.Id = entity.Id;
            this.Timestamp = entity.Timestamp;
            this.Ticket = entity.Ticket;
            this.Gift = entity.Gift;
            this.PurchaseOptionId = entity.PurchaseOptionId;
        }
        
        public string OriginalId
        {
            get { return this.m_originalId; }
            set { this.m_originalId = value; }
        }
    }
    
    /// <summary>
    /// This type is separate from the string property PurchaseOption.PriceText; it carries only a
    /// Type string.
    /// </summary>
    [System.Serializable]
    public class PriceText
    {
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        private string m_type = string.Empty;

        public string Type
        {
            get { return m_type; }
            set { m_type = value; }
        }
    }
}
