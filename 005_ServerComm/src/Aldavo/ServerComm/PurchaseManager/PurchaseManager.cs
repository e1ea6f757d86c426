/*
 * Runs the purchase commands. Payment-method lookup and payment confirmation start asynchronously
 * on two browser objects. Their completion handlers store the result in m_iPaymentMethods, set the
 * command's error code, queue a modal message box for network errors, and enqueue the command
 * again on the engine. Subscription management runs synchronously under a lock: RequestFactory
 * builds the request, the HTTP manager sends it, and the parsed status is cached.
 * m_PurchaseSyncInformation is shared between the options and confirmation handlers. HttpManager
 * must be assigned before any request is sent.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

using Common;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.DataTypes.Configuration10;
using Aldavo.Common.Queueing;
using Aldavo.Request;
using Aldavo.Protocol.Preminet20;
using System.Net;
using Aldavo.ServerComm.CatalogManager;

namespace Aldavo.ServerComm.PurchaseManager
{
    public class PurchaseManager : IPurchaseManager
    {
        #region <private members>
        /// <summary>
        /// Holds the latest result from either browse. PaymentMethods() and ProcessedPurchase()
        /// read it.
        /// </summary>
        private IPaymentMethods m_iPaymentMethods;
        private Aldavo.Common.DataTypes.Preminet20.Catalog20 m_catalog20;


        private IEngine m_engine;
        private ISettings m_settings;
        private HTTPManager.IHTTPManager2 m_httpMgr;
        private Aldavo.ServerComm.CatalogManager.ICatalogManager m_catalogMgr;

        /// <summary>
        /// Created from the first successful options browse, or from the confirmation input if none
        /// succeeded. Later it carries the processed purchase.
        /// </summary>
        private IPurchaseSyncInformation m_PurchaseSyncInformation;
        private ISubscriptionStatus m_subscriptionStatus;

        PurchaseOptionsBrowser m_optionsBrowser;
        ConfirmationBrowser m_confirmationsBrowser;
        #endregion

        #region "PurchaseManager.GetPaymentMethodsRequest"

        /// <summary>
        /// Builds payment-methods request XML and parses the reply with PurchaseResponseParser. It
        /// also serves as the base of the two other request kinds, which reuse its fields and
        /// constructor.
        /// </summary>
        public class GetPaymentMethodsRequest : Aldavo.ServerComm.HTTPManager.IRequestProcess
        {

            protected Aldavo.Protocol.Preminet20.PurchaseResponseParser m_res20;
            protected Aldavo.Protocol.Preminet20.SubscriptionReportResponseParser m_res_subs;
            protected Aldavo.Common.DataTypes.IDevice m_activeDevice;
            protected ICatalogBrowse m_catalog;
            protected ISettings m_settings;
            protected CatalogNode m_node;
            protected QueryResponse m_queryResponse;
            protected Dictionary<string, PurchaseEntity> m_purchaseEntity;
            protected ICatalogManager m_catalogMgr;
            #region <ICookieRequest Members>
            Dictionary<string, CookieOperation> m_cookies;
            public Dictionary<string, CookieOperation> Cookies
            {
                get { return m_cookies; }
                set { m_cookies = value; }
            }
            #endregion
            #region <IRequest Members>
            public string Uri
            {
                get { return m_uri; }
                set { m_uri = value; }
            }
            protected string m_uri = string.Empty;
            #endregion

            public GetPaymentMethodsRequest(ICatalogManager catalogMgr, IDevice device, ISettings settings, CatalogNode node, 
                Dictionary<string, PurchaseEntity> purchaseEntity)
            {
                m_activeDevice = device;
                m_settings = settings;
                m_node = node;
                m_purchaseEntity = purchaseEntity;
                m_catalogMgr = catalogMgr;
                // With a null node, m_catalog stays null, unless a subclass constructor assigns it
                // afterwards.
                if (node == null)
                {
                    return;
                }
                m_catalog = node.Catalog;
            }

            #region IRequestProcess Members

            public virtual string GetRequest()
            {
                GetPaymentMethodsRequest20 t = new GetPaymentMethodsRequest20(m_activeDevice, m_settings,m_node, m_purchaseEntity);
                // The request carries the catalog manager's cookies. Without a catalog manager, no
                // cookies are set on it here.
                if (m_catalogMgr != null)
                {
                    t.Cookies = m_catalogMgr.Cookies;
                }
                t.createXMLRequest();
                return t.XmlRequest;
            }

            /// <summary>
            /// Returns true only when the parser reports ErrorNone. The parser is kept in m_res20
            /// for the PaymentMethods property.
            /// </summary>
            public virtual bool ParseResponse(string xmlResponse)
            {
                m_res20 = new PurchaseResponseParser();
                return (AldavoError.ErrorNone == m_res20.ParseResponse(xmlResponse));
            }

            /// <summary>
            /// Valid only after ParseResponse has run, since m_res20 is null before that. The
            /// returned object's PurchaseEntity is overwritten with the entities given to the
            /// constructor.
            /// </summary>
            public IPaymentMethods PaymentMethods
            {
                get
                {
                    IPaymentMethods paymentMethods = m_res20.GetPaymentMethods(m_node);
                    paymentMethods.PurchaseEntity = m_purchaseEntity;
                    return paymentMethods;
                }
            }

            #endregion
        }

        #region PurchaseManager.MakePaymentRequest

        /// <summary>
        /// Sends a payment confirmation built from confirmationInfo, passing no entity dictionary
        /// to the base. The base's response parsing is reused.
        /// </summary>
        public class MakePaymentRequest : PurchaseManager.GetPaymentMethodsRequest
        {
            IPaymentMethods m_confirmationInfo;

            public MakePaymentRequest(ICatalogManager catalogMgr, IPaymentMethods confirmationInfo, IDevice device, 
                ISettings settings, CatalogNode node)
                : base(catalogMgr, device, settings, node, null)
            {
                m_confirmationInfo = confirmationInfo;
            }

            #region IRequestProcess Members

            public override string GetRequest()
            {
                MakePaymentRequest20 t = new MakePaymentRequest20(m_activeDevice, m_settings, m_confirmationInfo, m_node);
                t.createXMLRequest();
                return t.XmlRequest;
            }

            #endregion
        }

        #endregion

        #region PurchaseManager.ManageSubscriptionsRequest

        public class ManageSubscriptionsRequest : PurchaseManager.GetPaymentMethodsRequest
        {
            public ManageSubscriptionsRequest(ICatalogManager catalogMgr, IDevice device, ISettings settings, CatalogNode node, 
                Dictionary<string, PurchaseEntity> purchaseEntity, Common.DataTypes.Preminet20.ICatalogBrowse catalog)
                : base(catalogMgr, device, settings, node, purchaseEntity)
            {
                // Catalog precedence: an explicit catalog wins, and otherwise the node's catalog
                // is used.
                if (catalog != null)
                {
                    m_catalog = catalog;
                    return;
                }
                if (node != null)
                {
                    m_catalog = node.Catalog;
                }
            }

            #region IRequestProcess Members

            public override string GetRequest()
            {
                Aldavo.ServerComm.Preminet20.Request.ManageSubscriptionsRequest20 t = new Aldavo.ServerComm.Preminet20.Request.ManageSubscriptionsRequest20(m_activeDevice, m_settings, m_node, m_purchaseEntity, m_catalog);
                t.createXMLRequest();
                return t.XmlRequest;
            }

            /// <summary>
            /// Uses a subscription report parser instead, stored in m_res_subs, so m_res20 stays
            /// null for this request.
            /// </summary>
            public override bool ParseResponse(string xmlResponse)
            {
                m_res_subs = new SubscriptionReportResponseParser();
                return (AldavoError.ErrorNone == m_res_subs.ParseResponse(xmlResponse));
            }

            /// <summary>
            /// Any exception while reading the status becomes null. This includes m_res_subs being
            /// null because no response was parsed.
            /// </summary>
            public ISubscriptionStatus SubscriptionStatus
            {
                get
                {
                    ISubscriptionStatus result = null;
                    try
                    {
                        result = m_res_subs.GetSubscriptionStatus();
                    }
                    catch (Exception)
                    {
                        result = null;
                    }
                    return result;
                }
            }
            #endregion
        }

        #endregion

        #region "RequestFactory"

        /// <summary>
        /// Maps a command number to its request class. Any other command number returns null.
        /// </summary>
        public class RequestFactory
        {
            public static Aldavo.ServerComm.HTTPManager.IRequestProcess CreateInstance(ECommandNumber type,
                Aldavo.ServerComm.CatalogManager.ICatalogManager catalogMgr, ISettings settings, IDevice device,
                IPaymentMethods confirmationInfo, CatalogNode node, Dictionary<string, PurchaseEntity> purchaseEntity, Common.DataTypes.Preminet20.ICatalogBrowse catalog)
            {
                // Typed as the base class because all three request kinds derive from it.
                PurchaseManager.GetPaymentMethodsRequest reqProc = null;
                switch (type)
                {
                    case ECommandNumber.GetPaymentMethodsRequest:
                        reqProc = new PurchaseManager.GetPaymentMethodsRequest(catalogMgr, device, settings, node, purchaseEntity);
                        break;
                    case ECommandNumber.MakePaymentRequest:
                        reqProc = new PurchaseManager.MakePaymentRequest(catalogMgr, confirmationInfo, device, settings, node);
                        break;
                    case ECommandNumber.ManageSubscriptionsRequest:
                        reqProc = new PurchaseManager.ManageSubscriptionsRequest(catalogMgr, device, settings, node, purchaseEntity, catalog);
                        break;
                }

                return reqProc;
            }
        }
        #endregion

        #endregion

        #region <IPurchaseManager Members>

        public HTTPManager.IHTTPManager2 HttpManager
        {
            get { return m_httpMgr; }
            set { m_httpMgr = value; }
        }

        /// <summary>
        /// Serialises ManageSubscriptions calls, so that each call sends its request and stores
        /// m_subscriptionStatus without another call interleaving.
        /// </summary>
        private object m_lock = new object();

        /// <summary>
        /// The completion handlers are attached once here. The browsers are released in Shutdown.
        /// </summary>
        public PurchaseManager(IEngine engine, ISettings settings, Aldavo.ServerComm.CatalogManager.ICatalogManager catalogMgr)
        {
            m_engine = engine;
            m_settings = settings;
            m_catalogMgr = catalogMgr;
            m_optionsBrowser = new PurchaseOptionsBrowser();
            m_optionsBrowser.CatalogBrowseCompleted += new CatalogBrowseCompletedEventHandler(OnOptionsBrowseCompleted);
            m_confirmationsBrowser = new ConfirmationBrowser();
            m_confirmationsBrowser.CatalogBrowseCompleted += new CatalogBrowseCompletedEventHandler(OnConfirmationBrowseCompleted);
        }

        /// <summary>
        /// Returns the HTTP manager's error unchanged. m_httpMgr must already be set.
        /// </summary>
        private AldavoError SendRequest(string uri, HTTPManager.IRequestProcess reqProc)
        {
            AldavoError err = AldavoError.ErrorNone;
            err = m_httpMgr.ProcessRequest(uri, reqProc);
            return err;
        }

        /// <summary>
        /// Returns ErrorNone at once. The real outcome reaches the caller through
        /// cmdItem.ErrorCode, set in OnOptionsBrowseCompleted.
        /// </summary>
        public AldavoError GetPaymentMethods(IDevice device, CommandItem cmdItem)
        {
            m_optionsBrowser.BrowseAsync(cmdItem, m_catalogMgr, m_httpMgr, m_engine, m_settings, device, null);

            return AldavoError.ErrorNone;
        }

        void OnOptionsBrowseCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // UserState is cast with as and then dereferenced. Any other state type therefore
            // throws here.
            BrowseCatalogState state = e.UserState as BrowseCatalogState;
            CommandItem cmdItem = state.CommandItem;
            cmdItem.ErrorCode = state.Status;
            // If ResultData is not an IPaymentMethods, this is null, and PaymentMethods() puts
            // null on the command.
            m_iPaymentMethods = state.ResultData as IPaymentMethods;
            cmdItem.Object = PaymentMethods();
            // Only ErrorHttpStatus produces user feedback. A WebException also queues a modal
            // error box ahead of the command itself.
            if (AldavoError.ErrorHttpStatus == state.Status)
            {
                if (state.Exception != null)
                    cmdItem.ErrorMsg = state.Exception.Message;
                if (state.Exception is WebException)
                {
                    //enqueue command item - user is notified that network connection for some reason failed!
                    NotificationMessage message = new NotificationMessage();
                    WebException webEx = (WebException)state.Exception;
                    message.NotificationForum = NotificationForum.Modal;
                    message.MessageType = NotificationMessageType.Error;
                    message.Description = webEx.Message;
                    CommandItem cmdItemMB = new CommandItem(ECommandNumber.ShowMessageBoxRequest);
                    cmdItemMB.Object = message;
                    m_engine.EnqueueCommand(cmdItemMB);
                }
            }

            //notify that processing is complete or cancelled
            cmdItem.FireCommandExecutedEvent(null);
                
            m_engine.EnqueueCommand(cmdItem);
            // The sync information is rebuilt on every successful browse. This requires ResultData
            // to be an IPaymentMethods with a Purchase.
            if (state.Status == AldavoError.ErrorNone)
            {
                m_PurchaseSyncInformation = 
                    new PurchaseSyncInformation(m_iPaymentMethods.Purchase.Information, m_iPaymentMethods.PurchaseEntity);
            }
        }

        /// <summary>
        /// After Shutdown, GetPaymentMethods and MakePayment must not be called, because they use
        /// the browsers without a null check.
        /// </summary>
        public void Shutdown()
        {
            if (m_optionsBrowser != null)
            {
                m_optionsBrowser.Shutdown();
                m_optionsBrowser = null;
            }

            if (m_confirmationsBrowser != null)
            {
                m_confirmationsBrowser.Shutdown();
                m_confirmationsBrowser = null;
            }
        }

        /// <summary>
        /// Like GetPaymentMethods, this returns at once. The result arrives in
        /// OnConfirmationBrowseCompleted.
        /// </summary>
        public AldavoError MakePayment(IDevice device, CommandItem cmdItem)
        {
            AldavoError err = AldavoError.ErrorNone;
            m_confirmationsBrowser.BrowseAsync(cmdItem, m_catalogMgr, m_httpMgr, m_engine, m_settings, device, null);

            return err;
        }

        void OnConfirmationBrowseCompleted(object sender, AsyncCompletedEventArgs e)
        {
            BrowseCatalogState state = e.UserState as BrowseCatalogState;
            CommandItem cmdItem = state.CommandItem;
            cmdItem.ErrorCode = state.Status;

            // On success, cmdItem.Object must still hold the IPaymentMethods that was sent for
            // confirmation. It seeds the sync information when no options browse succeeded, and it
            // is linked to the new result through SetPurchaseDependencies.
            if (state.Status == (AldavoError.ErrorNone))
            {
                IPaymentMethods paymentinfo =
                    cmdItem.Object as IPaymentMethods;

                if (m_PurchaseSyncInformation == null)
                    m_PurchaseSyncInformation = new PurchaseSyncInformation(paymentinfo.Purchase.Information, paymentinfo.PurchaseEntity);
                
                m_iPaymentMethods = state.ResultData as IPaymentMethods;
                // ProcessPurchaseInformation reads m_iPaymentMethods itself, so that field has to
                // be assigned on the line above first.
                ProcessPurchaseInformation(m_iPaymentMethods.Purchase.Prosessed);
                m_iPaymentMethods.SetPurchaseDependencies(paymentinfo);
                m_PurchaseSyncInformation.PurchaseProcessed = m_iPaymentMethods.Purchase.Prosessed;
                m_iPaymentMethods.PurchaseSyncInformation = m_PurchaseSyncInformation;
                // The command's object changes from the submitted choice to the processed
                // purchase.
                cmdItem.Object = ProcessedPurchase();
            }
            else if (AldavoError.ErrorHttpStatus == state.Status)
            {
                // For a WebException, the box names the WebExceptionStatus value, for example
                // "Timeout". Other HTTP errors leave the command without a message.
                if (state.Exception is WebException)
                {
                    //enqueue command item - user is notified that network connection for some reason failed!
                    WebException webEx = state.Exception as WebException;
                    NotificationMessage message = new NotificationMessage();
                    message.NotificationForum = NotificationForum.Modal;
                    message.MessageType = NotificationMessageType.Error;
                    message.Name = webEx.Status.ToString();
                    message.Description = webEx.Message;
                    CommandItem cmdItemMB = new CommandItem(ECommandNumber.ShowMessageBoxRequest);
                    cmdItemMB.Object = message;
                    m_engine.EnqueueCommand(cmdItemMB);
                }
            }
            else if (state.ResultData != null)
            {
                cmdItem.Object = state.ResultData;
            }

            //notify that processing is complete or cancelled
            cmdItem.FireCommandExecutedEvent(null);
            
            m_engine.EnqueueCommand(cmdItem);
        }

        /// <summary>
        /// Synchronous, unlike the two browse-based commands. The request is built outside the
        /// lock, and it is sent and its status stored inside the lock.
        /// </summary>
        public AldavoError ManageSubscriptions(IDevice device, CatalogNode node, Dictionary<string, PurchaseEntity> purchaseEntity, Common.DataTypes.Preminet20.ICatalogBrowse catalog)
        {
            AldavoError err = AldavoError.ErrorNone;

            ManageSubscriptionsRequest reqProc =
                (ManageSubscriptionsRequest)RequestFactory.CreateInstance(ECommandNumber.ManageSubscriptionsRequest, m_catalogMgr,
                 m_settings, device, null, node, purchaseEntity, catalog);

            lock (m_lock)
            {
                try
                {
                    // URI precedence: the explicit catalog's UriAddress, then the node's catalog.
                    // With neither, the call returns ErrorNodeNotFound without sending. node must
                    // be non-null whenever catalog is null.
                    if (catalog != null)
                        err = SendRequest(catalog.UriAddress, reqProc);
                    else if (node.Catalog != null)
                        err = SendRequest(node.Catalog.UriAddress, reqProc);
                    else
                        err = AldavoError.ErrorNodeNotFound;
                    // This runs even when nothing was sent or parsed. In that case the property
                    // returns null, so the cached status is cleared.
                    m_subscriptionStatus = reqProc.SubscriptionStatus;
                }
                catch (WebException ex)
                {
                    // A WebException skips the status assignment above, so the previous
                    // m_subscriptionStatus is kept. The caller still gets ErrorHttpStatus, and a
                    // message box is queued.
                    NotificationMessage message = new NotificationMessage();
                    message.MessageType = NotificationMessageType.Error;
                    message.Name = ex.Status.ToString();
                    message.Description = ex.Message;
                    CommandItem cmdItemMB = new CommandItem(ECommandNumber.ShowMessageBoxRequest);
                    cmdItemMB.Object = message;
                    m_engine.EnqueueCommand(cmdItemMB);   
                    err = AldavoError.ErrorHttpStatus;
                }
            } //lock

            return err;
        }


        /// <summary>
        /// In case the PurchaseMessage element in the Preminet xml response contained notification submit it to the user through
        /// command layer
        /// </summary>
        private void ProcessPurchaseInformation(PurchaseProcessed purchaseMessage)
        {
            // If no processed-purchase block exists, nothing is queued.
            if (m_iPaymentMethods == null || m_iPaymentMethods.Purchase == null || 
                m_iPaymentMethods.Purchase.Prosessed == null)
            {
                return;
            }

            PurchaseProcessed pp = m_iPaymentMethods.Purchase.Prosessed;
            NotificationMessage message = new NotificationMessage();
            message.MessageType = NotificationMessageType.Information;
            // Example: ResultCode 0 gives the name "Purchase processed. Resultcode: 0", and
            // ResultCode 7 gives just "7".
            if (pp.ResultCode == 0)
            {
                message.Name = "Purchase processed. Resultcode: " + pp.ResultCode.ToString();
            }
            else
            {
                message.Name = pp.ResultCode.ToString();
            }
            //only show the force deny message to the user
            if (m_iPaymentMethods.Purchase.Prosessed.Information != null && pp.Information.Force)
            {
                        message.NotificationForum = NotificationForum.Modal;
            }
            
            CommandItem cmdItem = new CommandItem(ECommandNumber.ShowMessageBoxRequest);
            cmdItem.Object = message;
            m_engine.EnqueueCommand(cmdItem);
        }

        /// <summary>
        /// Every payment-method name maps to the same IPaymentMethods object, so two names give two
        /// keys with one shared value. A repeated name in the list would make Add throw.
        /// </summary>
        public Dictionary<string, IPaymentMethods> PaymentMethods()
        {
            if (m_iPaymentMethods == null)
                return null;

            List<string> methods = m_iPaymentMethods.GetPaymentMethods();
            Dictionary<string, IPaymentMethods> payments = new Dictionary<string, IPaymentMethods>();
            for (int j = 0; j < methods.Count; j++)
            {
                payments.Add(methods[j], m_iPaymentMethods);
            }
            return payments;
        }

        #region "ISubscriptionStatus Members"

        public ISubscriptionStatus SubscriptionStatus
        {
            get { return m_subscriptionStatus; }
        }

        #endregion 

        #region IPaymentMethods
        /// <summary>
        /// Returns the shared field itself. After a successful confirmation, this is the processed
        /// purchase.
        /// </summary>
        public IPaymentMethods ProcessedPurchase()
        {
            return m_iPaymentMethods;
        }
        #endregion

        public Catalog20 Catalog20
        {
            get { return m_catalog20; }
            set { m_catalog20 = value; }
        }

        /// <summary>
        /// Queues one message box per entry in errors, and a null dictionary queues nothing. Codes
        /// 404 and 416 are modal, and all others go to the general forum.
        /// </summary>
        public static void ProcessPurchaseServerErrors(IEngine engine, Dictionary<string, Error> errors, string uriAddress)
        {
            if (errors == null)
            {
                return;
            }

            NotificationMessage message;
            CommandItem item;

            foreach (KeyValuePair<string, Error> kv in errors)
            {
                message = new NotificationMessage();
                // Entries with a null value or a null Message still queue a box, with an empty
                // message. When Message is present, its BodyText must be non-null, because its
                // Value is appended to the description.
                if (kv.Value != null && kv.Value.Message != null)
                {
                    switch (kv.Value.Code)
                    {
                        case 404:
                            message.NotificationForum = NotificationForum.Modal;
                            message.MessageType = NotificationMessageType.Error;
                            message.Name = (kv.Value.Message.Semantics);
                            if (kv.Value.Message != null)
                                message.Description += kv.Value.Message.BodyText.Value;
                            break;
                        case 416:
                            message.NotificationForum = NotificationForum.Modal;
                            message.MessageType = NotificationMessageType.Error;
                            message.Name = (kv.Value.Message.Semantics);
                            if (kv.Value.Message != null)
                                message.Description += kv.Value.Message.BodyText.Value;
                            break;
                        default:
                            message.NotificationForum = NotificationForum.General;
                            message.MessageType = NotificationMessageType.Error;
                            message.Name = (kv.Value.Message.Semantics);
                            if (kv.Value.Message != null)
                                message.Description += kv.Value.Message.BodyText.Value; 
                            break;
                    }
                }
                item = new CommandItem(ECommandNumber.ShowMessageBoxRequest);
                item.Object = message;
                
                engine.EnqueueCommand(item);
            }
        }

        #endregion

    }
}
