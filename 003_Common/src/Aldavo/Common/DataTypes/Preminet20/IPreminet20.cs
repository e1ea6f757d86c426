/*
 * Declares the enumerations and response interfaces for Preminet 2.0 catalog, purchase,
 * subscription and download data. Enum members without explicit values count up from 0 in order.
 * The capitalised names added for ServerComm or the UI are aliases with the same numbers, so
 * either spelling gives the same int and the same parsed value. The interfaces build on
 * IBasePreminetResponse20, which carries namespace, response id, session and errors.
 * IPreminetResponse adds the parsed content, and the catalog browse, payment and subscription
 * views extend those two.
 */
using System;
using System.Collections.Generic;
using Aldavo.Common.DataTypes.Configuration10;

namespace Aldavo.Common.DataTypes.Preminet20
{
    #region Enumerations
    /// <summary>
    /// Operation for a Subscription instances status.
    /// </summary>
    [Serializable()]
    public enum EOperation
    {
        /// <summary>
        /// status is 0, unsubscribe 1 and renew 2, so default(EOperation) is status.
        /// </summary>
        status,
        unsubscribe,
        renew
    }
    /// <summary>
    /// Enumeration for dependencies in direct purchase.
    /// </summary>
    [Serializable()]
    public enum EDependency
    {
        dependency,
        upgrade,

        // Names used by ServerComm (005)
        Dependency = dependency,
        /// <summary>
        /// Upgrade equals upgrade (1), so Enum.Parse gives the same value for either spelling.
        /// </summary>
        Upgrade = upgrade
    }
    /// <summary>
    /// Subscription types.
    /// </summary>
    [Serializable()]
    public enum ESubscription
    {
        periodic,
        automaticContinous,
        manualContinous,
        /// <summary>
        /// NA is 3 and comes after the three known subscription types.
        /// </summary>
        NA, // not known yet

        // Names used by ServerComm (005)
        Periodic = periodic,
        /// <summary>
        /// AutoContinous is automaticContinous (1) and ManualContinous is manualContinous (2).
        /// </summary>
        AutoContinous = automaticContinous,
        ManualContinous = manualContinous
    }
    /// <summary>
    /// Payment methods.
    /// </summary>
    [Serializable()]
    public enum EPaymentMethod
    {
        /// <summary>
        /// sms is 0 here but 1 in EDeliveryMethod, so converting between these two enums by number
        /// does not keep the name.
        /// </summary>
        sms,
        creditcard,
        direct,
        custom,
        /// <summary>
        /// notfound is 4, the last value.
        /// </summary>
        notfound
    }
    /// <summary>
    /// Download targets.
    /// </summary>
    [Serializable()]
    public enum EDownloadTarget
    {
        downloadable,
        consumable,

        // Names used by ServerComm (005)
        Downloadable = downloadable,
        Consumable = consumable
    }
    /// <summary>
    /// Delivery methods.
    /// </summary>
    [Serializable()]
    public enum EDeliveryMethod
    {
        /// <summary>
        /// direct is 0, so an unset EDeliveryMethod reads as direct.
        /// </summary>
        direct,
        sms,
        wap_push,
        none,

        // Names used by ServerComm (005); the client pulls what is delivered directly
        DIRECT = direct,
        /// <summary>
        /// Pull and DIRECT are both direct (0), SMS is 1, WAPPUSH is 2 and NONE is 3.
        /// </summary>
        Pull = direct,
        SMS = sms,
        WAPPUSH = wap_push,
        NONE = none
    }
    /// <summary>
    /// Enum for purchase.
    /// </summary>
    public enum EPurchase
    {
        /// <summary>
        /// unknown is 0, so an unset EPurchase is unknown; Info and Free below are also 0.
        /// </summary>
        unknown,
        content,
        subscription,
        partOfSubscription,
        upgrade,

        // Names used by ServerComm (005)
        Content = content,
        Subscription = subscription,
        PartOfSubscription = partOfSubscription,
        Upgrade = upgrade,

        // Names used by the UI (004): an option that is not bought (free is a separate flag of the option)
        Info = unknown,
        /// <summary>
        /// Free shares 0 with unknown and Info, so calling ToString on that value may return any of
        /// the three names.
        /// </summary>
        Free = unknown
    }
    /// <summary>
    /// Enum for entity.
    /// </summary>
    public enum EntityType
    {
        /// <summary>
        /// None is 0 and is the default value of EntityType.
        /// </summary>
        None,
        ItemRef,
        FolderRef,
        PromoRef,
        ActionRef
    }
    #endregion

    #region Interface
    public interface IBasePreminetResponse20
    {
        string Namespace { get; set; }
        string PreminetResponseId { get; set; }
        string Session { get; set; }
        /// <summary>
        /// Errors come as a string-keyed dictionary of Error objects rather than as a single value.
        /// </summary>
        Dictionary<string, Error> Error { get; set; }
    }

    public interface IPreminetResponse : IBasePreminetResponse20
    {
        Information Information { get; set; }
        Dictionary<string, Notification> Notification { get; set; }
        Dictionary<string, Entity> Entities { get; set; }
        Dictionary<string, QueryRequest> Queries { get; set; }
        Dictionary<string, Activity> Activities { get; set; }
        Dictionary<string, DataBlock> DataBlocks { get; set; }
        /// <summary>
        /// This property has its own name because the inherited member called Session is already
        /// the session string.
        /// </summary>
        Session EmbeddedSession { get; set; }
        Dictionary<string, Custom10> Details { get; set; }
    }

    public interface ICatalogBrowse : IBasePreminetResponse20
    {
        string UriAddress { get; set; }
        string Id { get; set; }
        bool IgnoreSession { get; set; }

        Catalog20 GetCatalog20();
    }

    public interface IPaymentMethods : IPreminetResponse, IBasePreminetResponse20
    {
        string PaymentMethod { get; set; }
        /// <summary>
        /// Purchase, PurchaseOptions, CatalogNode, QueryResponseDict and PurchaseDependencies are
        /// get-only here. Through this interface only PaymentMethod, PurchaseEntity,
        /// PurchaseSyncInformation and SubscriptionStatusReport can be set.
        /// </summary>
        Purchase Purchase { get; }
        Dictionary<string, PaymentDetails> PurchaseOptions { get; }
        CatalogNode CatalogNode { get; }
        Dictionary<string, DataTypes.Configuration10.QueryResponse> QueryResponseDict { get; }
        Dictionary<string, PurchaseEntity> PurchaseEntity { get; set; }
        Dictionary<string, PurchaseEntity> PurchaseDependencies { get; }
        List<string> GetPaymentMethods();
        Dictionary<string, ExtendedDownload> GetPurchasedDownload();
        /// <summary>
        /// Takes a second IPaymentMethods instance, confirmationInfo, as its only input.
        /// </summary>
        void SetPurchaseDependencies(IPaymentMethods confirmationInfo);
        IPurchaseSyncInformation PurchaseSyncInformation { get; set; }
       
        /// <summary>
        /// This property has the same type and accessors as
        /// ISubscriptionStatus.SubscriptionStatusReport, so a class implementing both interfaces
        /// can satisfy them with one property.
        /// </summary>
        SubscriptionStatusReport SubscriptionStatusReport { get; set; }
    }

    /// <summary>
    /// Prices, the final price and the validity time are all typed as strings, so this interface
    /// fixes no number or date format.
    /// </summary>
    public interface IPurchaseSyncInformation
    {
        string PurchaseOptionName { get; set; }
        string PurchaseOptionID { get; set; }
        string PurchaseOptionPrice { get; set; }
        string FinalPrice { get; set; }
        string PaymentMethodName { get; set; }
        string ValidityTime { get; set; }
        string EntityId { get; set; }
        PurchaseProcessed PurchaseProcessed { get; set; }
    }

    /// <summary>
    /// Old and valid subscriptions are kept in two separate get-only dictionaries keyed by string.
    /// </summary>
    public interface ISubscriptionStatusReport
    {
        Dictionary<string, OldSubscription> OldSubscriptions { get; }
        Dictionary<string, Subscription> ValidSubscriptions { get; }
    }

    public interface ISubscriptionStatus : IPreminetResponse, IBasePreminetResponse20
    {
        SubscriptionStatusReport SubscriptionStatusReport { get; set; }
    }

    #endregion


}
