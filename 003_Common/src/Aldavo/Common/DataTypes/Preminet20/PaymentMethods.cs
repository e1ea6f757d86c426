/*
 * The purchase-step response built from a Purchase and an optional CatalogNode, whose DataEntity
 * is looked up once in the constructor. It lists payment methods from
 * Purchase.Information.Payments and fills a missing query id on the first payment from the
 * embedded queries. It turns the inherited Queries into QueryResponses on first use and returns
 * the download details of the processed purchase. SetPurchaseDependencies derives purchase entries
 * for the entity's dependencies from another IPaymentMethods, such as a confirmation response, by
 * copying its entry for this entity and its Ticket. Fields start with default objects that the
 * constructor may replace, so the catalog node always exists but the data entity and purchase can
 * be null.
 */
using System;
using System.Collections.Generic;
using Aldavo.Common.DataTypes.Configuration10;

namespace Aldavo.Common.DataTypes.Preminet20
{
    [Serializable]
    public class PaymentMethods : BasePreminetResponse20, IPaymentMethods, IPreminetResponse, IBasePreminetResponse20
    {
        #region Attribute
        /// <summary>
        /// These defaults remain when the constructor receives a null catalogNode, so CatalogNode
        /// never starts null.
        /// </summary>
        private CatalogNode m_catalogNode = new CatalogNode();
        private DataEntity m_dataEntity = new DataEntity();       
        private string m_payment;
        
        /// <summary>
        /// The constructor overwrites this default with its argument, so Purchase is null whenever
        /// null is passed in.
        /// </summary>
        Purchase m_purchase = new Purchase();
        /// <summary>
        /// No member here replaces the embedded data, so PurchaseOptions always reads the queries
        /// of this initial instance.
        /// </summary>
        EmbeddedData m_embeddedData = new EmbeddedData();
        Dictionary<string, PurchaseEntity> m_purchaseEntity = new Dictionary<string, PurchaseEntity>();
        Dictionary<string, PurchaseEntity> m_purchaseDependencies;
        IPurchaseSyncInformation m_purchaseSyncInformation;
        private SubscriptionStatusReport m_subscriptionStatusReport;
        private Dictionary<string, QueryResponse> m_queryResponseDict;
        #endregion

        #region constructors
        
        /// <summary>
        /// The purchase argument is stored as given, even when it is null. A null catalogNode keeps
        /// the default node and default data entity.
        /// </summary>
        public PaymentMethods(Purchase purchase, CatalogNode catalogNode)
        {
            m_purchase = purchase;
            if (catalogNode != null)
            {
                m_catalogNode = catalogNode;
                // GetEntity returns null when the node's key does not resolve to a DataEntity, so
                // m_dataEntity can be null from here on.
                m_dataEntity = m_catalogNode.GetEntity();
            }
            
        }
        #endregion

        public IPurchaseSyncInformation PurchaseSyncInformation
        {
            get { return m_purchaseSyncInformation; }
            set { m_purchaseSyncInformation = value; }
        }

        public SubscriptionStatusReport SubscriptionStatusReport
        {
            get { return m_subscriptionStatusReport; }
            set { m_subscriptionStatusReport = value; }
        }

        /// <summary>
        /// returns a list of avabile payment methods, found from the presentation object
        /// </summary>
        /// <returns></returns>
        public List<string> GetPaymentMethods()
        {
            // Adds one Method per payment, in dictionary enumeration order, keeping any repeats.
            // The result is empty when Purchase or its Information is null; Payments itself is not
            // checked for null.
            List<string> payments = new List<string>();
            if (m_purchase != null && m_purchase.Information != null)
            {
                foreach (KeyValuePair<string, PaymentDetails> pair in m_purchase.Information.Payments)
                {
                    payments.Add(pair.Value.Method);
                }
            }

            return payments;
        }

        public Purchase Purchase
        {
            get { return m_purchase; }
            set { m_purchase = value; }
        }

        /// <summary>
        /// Requires Purchase and Purchase.Information to be set. Only the first payment is
        /// inspected. If its QueryId is non-empty, the payments come back unchanged. Otherwise it
        /// receives the key of the first embedded query. For example, payments p1 and p2 with empty
        /// QueryIds and queries q7 and q9 leave p1 holding q7 and p2 unchanged.
        /// </summary>
        public Dictionary<string, PaymentDetails> PurchaseOptions
        {
            get
            {
                foreach (KeyValuePair<string, PaymentDetails> pair in this.Purchase.Information.Payments)
                {
                    if (!pair.Value.QueryId.Equals(""))
                        break;

                    foreach (KeyValuePair<string, QueryRequest> qpair in m_embeddedData.Queries)
                    {
                        pair.Value.QueryId = qpair.Key;
                        break;
                    }
                    break;
                }

                return this.Purchase.Information.Payments;
            }
        }

        /// <summary>
        /// The responses to the queries of the payment methods, made from the queries when first asked for.
        /// </summary>
        public Dictionary<string, QueryResponse> QueryResponseDict
        {
            // The dictionary is built once and cached. Later changes to Queries are not reflected,
            // and while Queries is null the getter returns null and tries again on the next read.
            get
            {
                if (m_queryResponseDict == null && Queries != null)
                {
                    m_queryResponseDict = new QueryWrapper(Queries).QueryResponseDict;
                }
                return m_queryResponseDict;
            }
        }

        public string PaymentMethod
        {
            get { return m_payment; }
            set { m_payment = value; }
        }

        public CatalogNode CatalogNode
        {
            get { return m_catalogNode; }
            set { m_catalogNode = value; }
        }

        /// <summary>
        /// gets downloadable enties
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, ExtendedDownload> GetPurchasedDownload()
        {

            // Each null level (purchase, processed result or entity dictionary) leads to the final
            // return of null.
            Dictionary<string, List<ExtendedDownload>> entityDownloads = new Dictionary<string, List<ExtendedDownload>>();
            List<ExtendedDownload> tmpDownload = new List<ExtendedDownload>();
            if (m_purchase != null)
            {
                if (m_purchase.Prosessed != null)
                {
                    if (m_purchase.Prosessed.Entities != null)
                    {
                        // The method returns inside the first iteration, so only the first
                        // processed entity in enumeration order counts, and its DownloadDetails
                        // may itself be null.
                        foreach (KeyValuePair<string, Entity> entity in m_purchase.Prosessed.Entities)
                        {
                            if (entity.Value.DownloadDetails != null)
                            {
                                foreach (KeyValuePair<string, ExtendedDownload> download in entity.Value.DownloadDetails)
                                {
                                    tmpDownload.Add(download.Value);
                                }
                            }
                            entityDownloads.Add(entity.Key, tmpDownload);
                            return entity.Value.DownloadDetails;
                        }
                    }
                }
            }

            return null;
        }

        public Dictionary<string, PurchaseEntity> PurchaseEntity
        {
            get { return m_purchaseEntity; }
            set { m_purchaseEntity = value; }
        }

        public Dictionary<string, PurchaseEntity> PurchaseDependencies
        {
            get { return m_purchaseDependencies; }
            set { m_purchaseDependencies = value; }
        }

        /// <summary>
        /// Does nothing unless this response has a data entity with a non-null Dependencies
        /// dictionary; otherwise it replaces PurchaseDependencies with a new dictionary.
        /// </summary>
        public void SetPurchaseDependencies(IPaymentMethods confirmationInfo)
        {
            if (m_dataEntity            != null  &&
                m_dataEntity.DownloadableContent != null &&
                m_dataEntity.DownloadableContent.Dependencies != null)
            {
                m_purchaseDependencies = new Dictionary<string, PurchaseEntity>();
                foreach (KeyValuePair<string, EntityDependency> dependency in m_dataEntity.DownloadableContent.Dependencies)
                {
                    // Dependencies that carry their own DownloadDetails get no purchase entry.
                    if (dependency.Value.DownloadDetails != null)
                        continue;
                    
                    // Returns at once when the confirmation has no entry for this entity. This
                    // leaves the dictionary with whatever was added so far and leaves
                    // PaymentMethod unchanged.
                    if (!confirmationInfo.PurchaseEntity.ContainsKey(m_dataEntity.Id))
                        return;

                    PurchaseEntity tmp = new PurchaseEntity();
                    tmp = confirmationInfo.PurchaseEntity[m_dataEntity.Id];
                    // The entry keyed by this entity's id is retargeted to the dependency's entity
                    // id and given the Ticket from the confirmation's purchase information. That
                    // lookup throws if the id is missing there. For example, an entity E with
                    // dependencies D1 (with download details) and D2 (without) yields one entry,
                    // keyed by D2's entity id.
                    tmp.Id = dependency.Value.Entity.Id;
                    tmp.Ticket = confirmationInfo.Purchase.Information.Entities[m_dataEntity.Id].Ticket;
                    
                    // Two dependencies that point to the same entity id make Add throw an
                    // ArgumentException.
                    m_purchaseDependencies.Add(tmp.Id, tmp);
                }
                // The payment method is copied only when the loop finishes without an early
                // return.
                PaymentMethod = confirmationInfo.PaymentMethod;
            }
        }
    }
}
