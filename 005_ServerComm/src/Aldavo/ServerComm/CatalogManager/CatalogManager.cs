/*
 * Runs configuration and catalog-child browses for the engine and turns their results into engine
 * commands. GetCatalogs and BrowseCatalogChildNodes hand the caller's CommandItem to a
 * ConfigurationBrowser or CatalogBrowser and return at once. When a browse completes, its handler
 * copies the status and result data onto that CommandItem, turns a WebException into a modal
 * notification, may cache a catalog, and enqueues the CommandItem back into the engine. Static
 * helpers convert server messages, cookies and error lists into NOTIFMSG and UPDATE_COOKIE
 * commands. Nested IRequestProcess classes build request XML and parse replies, and RequestFactory
 * picks one by command number.
 */
using System;
using System.Collections.Generic;
using Aldavo.Common;
using Aldavo.Common.Queueing;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.DataTypes.Configuration10;
using Aldavo.Protocol.Configuration10;
using Aldavo.Request;
using Aldavo.ServerComm.HTTPManager;
using System.Windows.Forms;
using System.Net;
using Common;
using Aldavo.ServerComm.Preminet20.Request;
using Aldavo.Protocol.Preminet20;

namespace Aldavo.ServerComm.CatalogManager
{
    public class CatalogManager : ICatalogManager
    {
        private IEngine m_engine = null;
        private ISettings m_settings = null;
        /// <summary>
        /// Passed to every BrowseAsync call. The constructor leaves it unset, so it has to be
        /// assigned through HttpManager before any browse starts.
        /// </summary>
        private Aldavo.ServerComm.HTTPManager.IHTTPManager2 m_httpMgr;
        /// <summary>
        /// Shared cookie table. BrowseCatalogChildRequest reads it through the Cookies property
        /// each time it builds its request XML.
        /// </summary>
        private Dictionary<String, CookieOperation> m_cookies;
        
        /// <summary>
        /// Handles child-node browses. Its completion event is wired to OnCatalogBrowseCompleted in
        /// the constructor.
        /// </summary>
        private CatalogBrowser m_catalogBrowses = null;
        /// <summary>
        /// Handles configuration browses. Its completion event is wired to
        /// OnConfigurationBrowseCompleted in the constructor.
        /// </summary>
        private ConfigurationBrowser m_configurationBrowses = null;
        /// <summary>
        /// Can only be set, through CacheHandler. While it is null, OnCatalogBrowseCompleted skips
        /// caching entirely.
        /// </summary>
        private CacheHandler m_cacheHandler;
        
        private object m_lock = new Object();

        #region Public Properties
        public Dictionary<String, CookieOperation> Cookies
        {
            set { m_cookies = value; }
            get { return m_cookies; }
        }

        public Aldavo.ServerComm.HTTPManager.IHTTPManager2 HttpManager
        {
            get { return m_httpMgr; }
            set { m_httpMgr = value; }
        }

        public CacheHandler CacheHandler
        {
            set { m_cacheHandler = value; }
        }

        #endregion
        System.Threading.ManualResetEvent m_userResponseHandler = new System.Threading.ManualResetEvent(false);
        /// <summary>
        /// Creates both browsers and subscribes each one to its own completion handler.
        /// Configuration results and catalog results therefore reach separate handlers.
        /// </summary>
        public CatalogManager(IEngine engine, ISettings settings)
        {
            m_engine = engine;
            m_settings = settings;

            // Create a browser for catalog browses
            m_catalogBrowses = new CatalogBrowser();

            // Set the callback for the completed function
            m_catalogBrowses.CatalogBrowseCompleted += new CatalogBrowseCompletedEventHandler(OnCatalogBrowseCompleted);

            // Create a browser for configurations
            m_configurationBrowses = new ConfigurationBrowser();

            // Set the callback for the completed function
            m_configurationBrowses.CatalogBrowseCompleted += new CatalogBrowseCompletedEventHandler(OnConfigurationBrowseCompleted);
        }

        /// <summary>
        /// An INVALID device gets UNSUPPORTED_DEVICE and nothing is queued. Otherwise the
        /// configuration browse is queued with a null catalog access key and NO_ERROR comes back at
        /// once. The real outcome reaches the engine later, as cmdItem, through
        /// OnConfigurationBrowseCompleted.
        /// </summary>
        public AldavoError GetCatalogs(string uri, IDevice device, CommandItem cmdItem)
        {
            AldavoError status = AldavoError.NO_ERROR;

            // Check the device's validity
            if (device.DeviceValidity == EDeviceValidity.INVALID)
                return AldavoError.UNSUPPORTED_DEVICE;

            // First add the ConfigurationRequest in the request queue
            // This call returns immediately
            m_configurationBrowses.BrowseAsync(cmdItem, this, m_httpMgr, m_engine, m_settings, device, null);

            return status;
        }

        /// <summary>
        /// Runs when the configuration browse finishes. The CommandItem travels inside the
        /// BrowseCatalogState that arrives as UserState.
        /// </summary>
        private void OnConfigurationBrowseCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // Get important details
            BrowseCatalogState state = e.UserState as BrowseCatalogState;

            // Get the command item from state
            CommandItem cmdItem = state.CommandItem;
            
            // With no command item, the result is dropped and nothing is enqueued.
            if (cmdItem == null)
                return;

            // Status and result are copied before error handling, so
            // ProcessBrowseCompletedException can still overwrite ErrorCode, for example turning
            // SYSTEM_ERROR into HTTP_ERROR for a WebException.
            cmdItem.ErrorCode = state.Status;

            // This is the catalog requested
            cmdItem.Object = state.ResultData;

            // On SYSTEM_ERROR, any notification command is enqueued ahead of the command item
            // itself.
            if (AldavoError.SYSTEM_ERROR == state.Status)
            {
                // Partial error delegated to processurl
                ProcessBrowseCompletedException(cmdItem, state.Exception);
            }
            
            // Put command item into the queue
            m_engine.EnqueueCommand(cmdItem);
        }

        /// <summary>
        /// Creates BrowseCatalogChildRequest object and adds it to the request queue.
        /// </summary>
        /// <param name="device">Client device</param>
        /// <param name="cmdItemIn">Command item</param>
        /// <param name="catalogAccessKey">Catalog access key</param>
        public AldavoError BrowseCatalogChildNodes(IDevice device, CommandItem cmdItemIn, String catalogAccessKey)
        {
            // This path checks IsCatalogsCompatible rather than DeviceValidity. The access key
            // goes with the browse, so the completed state can later hand it to the cache.
            AldavoError status = AldavoError.NO_ERROR;

            // Check if catalogs are compatible with the device
            if (!device.IsCatalogsCompatible)
                return AldavoError.UNSUPPORTED_DEVICE;
            
            // Create a new thread (*)
            m_catalogBrowses.BrowseAsync(cmdItemIn, this, m_httpMgr, m_engine, m_settings, device, catalogAccessKey);

            // Return a status
            return status;
        }

        /// <summary>
        /// Handles only a WebException: ErrorCode becomes HTTP_ERROR and a separate modal NOTIFMSG
        /// is enqueued. A null or non-web exception leaves the command item unchanged.
        /// </summary>
        private void ProcessBrowseCompletedException(CommandItem aCmdItem, Exception aException)
        {
            // Check
            WebException webEx = aException as WebException;
            if (webEx != null)
            {
                aCmdItem.ErrorCode = AldavoError.HTTP_ERROR;

                NotificationMessage notificationMsg = new NotificationMessage();

                // Determine exception type
                switch (webEx.Status)
                {
                    // TrustFailure and Timeout show the exception's own message text,
                    // untranslated.
                    case WebExceptionStatus.TrustFailure:
                    case WebExceptionStatus.Timeout:
                        {
                            notificationMsg.Description = webEx.Message;
                            notificationMsg.NotificationForum = NotificationForum.MODAL;
                            break;
                        }
                                        
                    default:
                        {
                            // Every other web status shows a localization key instead, and
                            // RequestLocalizedString asks the client to translate it.
                            notificationMsg.RequestLocalizedString = true;
                            notificationMsg.Description = "ErrorMsg.InternetConnection";
                            notificationMsg.NotificationForum = NotificationForum.MODAL;
                            break;
                        }
                }
             
                // Finally enqueue an error message
                CommandItem item = new CommandItem(ECommandNumber.NOTIFMSG);
                item.Object = notificationMsg;

                // Enqueued before the failed command item, which the calling handler enqueues
                // afterwards.
                m_engine.EnqueueCommand(item);
            }
        }

        
        /// <summary>
        /// Follows the same flow as the configuration handler, and adds an error message and
        /// optional caching.
        /// </summary>
        private void OnCatalogBrowseCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // Get important details
            BrowseCatalogState state = e.UserState as BrowseCatalogState;

            // Get the command item from state
            CommandItem cmdItem = state.CommandItem;
            
            if (cmdItem == null)
                return;

            cmdItem.ErrorCode = state.Status;

            // This is the catalog requested
            cmdItem.Object = state.ResultData;

            if (AldavoError.SYSTEM_ERROR == state.Status)
            {
                // Partial error delegated to processurl
                ProcessBrowseCompletedException(cmdItem, state.Exception);
                if (state.Exception != null)
                {
                    // ErrorMsg is filled only when the state actually carries an exception.
                    cmdItem.ErrorMsg = state.Exception.Message;
                }
            }

            // Only fully successful results are cached. ErrorCode is read after the exception
            // handling, so a SYSTEM_ERROR that became HTTP_ERROR is not cached. The cast assumes
            // ResultData is a Catalog20, keyed by the access key from the browse call.
            if (m_cacheHandler != null && cmdItem.ErrorCode == AldavoError.NO_ERROR)
                m_cacheHandler.AddToCache((Catalog20)cmdItem.Object, state.CatalogAccessKey);

            // Put command item into the queue
            m_engine.EnqueueCommand(cmdItem);
        }
       

        #region Operations and Processing Methods

        /// <summary>
        /// Process server information
        /// </summary>
        /// <param name="engine">Engine</param>
        /// <param name="serverInfo">Information</param>
        public static void ProcessInformation(IEngine engine, Information serverInfo)
        {
            // Check
            if (serverInfo == null || serverInfo.Messages == null)
                return;

            // Process all messages            
            foreach (KeyValuePair<string, QueryRequest> mess in serverInfo.Messages)
            {
                // Create new message
                NotificationMessage notificationMsg = new NotificationMessage();

                // Set message type
                notificationMsg.MessageType = NotificationMessageType.INFORMATIONAL;
                // Each message value is cast to ServerMessage. Title and BodyText are optional,
                // and when either is absent, Name or Description keeps its default.
                if (((ServerMessage)mess.Value).Title != null)
                    notificationMsg.Name = ((ServerMessage)mess.Value).Title.Value;

                if (((ServerMessage)mess.Value).BodyText != null)
                    notificationMsg.Description = ((ServerMessage)mess.Value).BodyText.Value;

                // Check forcing 
                if (((ServerMessage)mess.Value).Force || !mess.Value.Optional)
                    // Set as forcing
                    notificationMsg.NotificationForum = NotificationForum.MODAL;

                // Create command
                CommandItem commandItemMess = new CommandItem(ECommandNumber.NOTIFMSG);
                // One NOTIFMSG is sent per message. It is modal when Force is set or the message
                // is not Optional, so Force false with Optional false is still modal. Otherwise
                // the forum keeps NotificationMessage's default.
                commandItemMess.Object = notificationMsg;
                engine.EnqueueCommand(commandItemMess);
            }

            // Enable cookies for exact domain
            CommandItem cmdItem;
            // All cookies travel in a single UPDATE_COOKIE command. It is sent only for a
            // non-empty collection and always after every message command.
            if (serverInfo.Cookies != null && serverInfo.Cookies.Count > 0)
            {
                cmdItem = new CommandItem(ECommandNumber.UPDATE_COOKIE);
                cmdItem.Object = serverInfo.Cookies;
                engine.EnqueueCommand(cmdItem);
            }
        }

        /// <summary>
        /// Process "server" errors (errors inside correct http message)
        /// </summary>
        /// <param name="engine">Engine</param>
        /// <param name="errors">Errors</param>
        /// <param name="uriAddress">Uri address</param>
        public static void ProcessServerErrors(IEngine engine, Dictionary<string, Error> errors, string uriAddress)
        {
            // Check
            if (errors == null)
                return;

            // Process all messages
            foreach (KeyValuePair<string, Error> item in errors)
            {
                // Create new message
                NotificationMessage notificationMsg = new NotificationMessage();

                // Check
                if (item.Value != null && item.Value.Message != null)
                {
                    // Codes 401 and 500 give a modal warning, and any other code, such as 404,
                    // gives a non-modal NOTIFICATION warning. In both cases Name comes from
                    // Semantics and the body text is appended to Description.
                    switch (item.Value.Code)
                    {
                        // Parameter validation errors
                        // Internal server error
                        case 401:
                        case 500:
                            {
                                // Forcing
                                notificationMsg.NotificationForum = NotificationForum.MODAL;
                                notificationMsg.MessageType = NotificationMessageType.WARNING;
                                notificationMsg.Name = item.Value.Message.Semantics;

                                // Check
                                if (item.Value.Message != null)
                                    notificationMsg.Description += item.Value.Message.BodyText.Value;

                                break;
                            }

                        default:
                            {
                                // Non forcing
                                notificationMsg.NotificationForum = NotificationForum.NOTIFICATION;
                                notificationMsg.MessageType = NotificationMessageType.WARNING;
                                notificationMsg.Name = item.Value.Message.Semantics;

                                // Check
                                if (item.Value.Message != null)
                                    notificationMsg.Description += item.Value.Message.BodyText.Value;

                                break;
                            }

                    }
                }

                // Finally enqueue the error message
                CommandItem commandItemError = new CommandItem(ECommandNumber.NOTIFMSG);
                // A NOTIFMSG is enqueued for every entry. When the entry or its Message is null,
                // the notification carries only default values.
                commandItemError.Object = notificationMsg;
                engine.EnqueueCommand(commandItemError);                
            }
        }
        #endregion

        /// <summary>
        /// Shut down the browsers
        /// </summary>
        public void Shutdown()
        {
            // Each browser is shut down once and its field is cleared, so a second Shutdown call
            // does nothing.
            if (m_configurationBrowses != null)
            {
                m_configurationBrowses.Shutdown();
                m_configurationBrowses = null;
            }

            if (m_catalogBrowses != null)
            {
                m_catalogBrowses.Shutdown();
                m_catalogBrowses = null;
            }
        }

        #region Inner Classes

        #region Request classes

        /// <summary>
        /// Request processor for the configuration query. GetRequest builds a GetCatalogsReq from
        /// the device and settings, and ParseResponse returns true only when parsing gives
        /// NO_ERROR.
        /// </summary>
        public class ConfigurationRequest : IRequestProcess
        {
            /// <summary>
            /// Filled in through Uri before the request is sent; the HTTP manager's ProcessRequest
            /// assigns it.
            /// </summary>
            protected string m_uri = String.Empty;
            private ConfigurationParser m_config;
            private ISettings m_settings;
            private IDevice m_device;

            /// <summary>
            /// Ctor
            /// </summary>
            public ConfigurationRequest(IDevice device, ISettings settings)
            {
                m_device = device;
                m_settings = settings;
            }

            #region IRequestClass interface methods

            public String Uri
            {
                get { return m_uri; }
                set { m_uri = value; }
            }

            public String GetRequest()
            {
                // Create object
                GetCatalogsReq req = null;

                req = new GetCatalogsReq(m_settings, m_device);

                // Create XML request
                req.createXMLRequest();

                // Get request as string
                return req.XmlRequest;
            }

            /// <summary>
            /// Creates a fresh parser on every call, which replaces any earlier result.
            /// </summary>
            public bool ParseResponse(String xmlResponse)
            {
                // Initialize GetCatalogsReq response
                m_config = new ConfigurationParser();

                // Return the status
                return (AldavoError.NO_ERROR == m_config.ParseResponse(xmlResponse));
            }
            #endregion

            #region Public methods

            /// <summary>
            /// Usable only after ParseResponse, because m_config is assigned nowhere else.
            /// </summary>
            public ConfigurationResponse Configuration
            {
                get
                {
                    return m_config.GetConfiguration();
                }
            }
            #endregion
        }

        /// <summary>
        /// Base processor for catalog browsing. Subclasses override only GetRequest and share the
        /// parsing and the Catalog20 property.
        /// </summary>
        public class BrowseCatalogRequest : IRequestProcess
        {
            protected string m_uri = String.Empty;
            /// <summary>
            /// Assigned by ParseResponse and null until then.
            /// </summary>
            protected EntityResponseParser m_res20 = null;
            protected ICatalogBrowse m_catalog;
            protected IDevice m_activeDevice = null;
            protected ISettings m_settings = null;
            /// <summary>
            /// Cookies
            /// </summary>
            private Dictionary<String, CookieOperation> m_cookies;
            public Dictionary<String, CookieOperation> Cookies
            {                
                set { m_cookies = value; }
                get { return m_cookies; }
            }

            #region IRequestClass interface methods

            /// <summary>
            /// Get / set URL for request
            /// </summary>
            public String Uri
            {
                get { return m_uri; }
                set { m_uri = value; }
            }
            #endregion

            #region Public methods

            /// <summary>
            /// Initialize object
            /// </summary>
            /// <param name="catalog"></param>
            /// <param name="device"></param>
            /// <param name="settings"></param>
            public BrowseCatalogRequest(ICatalogBrowse catalog, IDevice device, ISettings settings)
            {
                // Set the active device
                m_activeDevice = device;

                // Set the catalog
                m_catalog = catalog;

                m_settings = settings;
            }

            /// <summary>
            /// Virtual, so BrowseCatalogChildRequest and SearchRequest can send different XML while
            /// reusing the same response parser.
            /// </summary>
            public virtual string GetRequest()
            {
                Aldavo.ServerComm.Preminet20.Request.BrowseCatalogReq req = new
                    Aldavo.ServerComm.Preminet20.Request.BrowseCatalogReq(m_catalog,
                        m_activeDevice,
                        m_settings);

                // Create XML request
                req.createXMLRequest();

                // Get request as string
                return req.XmlRequest;
            }

            /// <summary>
            /// Parse response (= Create Catalog20)
            /// </summary>
            /// <param name="xmlResponse">XML response</param>
            /// <returns>True if was successful, false otherwise</returns>
            public bool ParseResponse(String xmlResponse)
            {
                // Initialize GetCatalogsReq response
                m_res20 = new EntityResponseParser();

                // Parse response
                return (AldavoError.NO_ERROR == m_res20.ParseResponse(xmlResponse));
            }

            /// <summary>
            /// Swallows every exception, so it returns null when parsing never ran or GetCatalog
            /// fails. On success the catalog is stamped with the Uri the request was sent to.
            /// </summary>
            public Catalog20 Catalog20
            {
                get
                {
                    Catalog20 c = null;

                    try
                    {
                        // Try to get catalog
                        c = m_res20.GetCatalog();

                        // If GetCatalog returns null, this line throws and the property returns
                        // null.
                        c.UriAddress = Uri;
                    }
                    catch (Exception /*e*/)
                    {

                    }
                    // Return the parsed catalog
                    return c;
                }

            }
            #endregion
        }
        #endregion
        /// <summary>
        /// Request class for child catalog browse
        /// </summary>
        public class BrowseCatalogChildRequest : BrowseCatalogRequest
        {
            /// <summary>
            /// The node whose children are requested.
            /// </summary>
            protected CatalogNode m_node;
            /// <summary>
            /// Source of the cookie table attached to each generated request.
            /// </summary>
            protected ICatalogManager m_catalogMgr;
            /// <summary>
            /// Ctor
            /// </summary>
            /// <param name="catalogMgr"></param>
            /// <param name="catalog"></param>
            /// <param name="node"></param>
            /// <param name="activeDevice"></param>
            /// <param name="settings"></param>
            public BrowseCatalogChildRequest(ICatalogManager catalogMgr, ICatalogBrowse catalog, CatalogNode node, Aldavo.Common.DataTypes.IDevice activeDevice, ISettings settings)
                : base(catalog, activeDevice, settings)
            {
                // Set the node to browse
                m_node = node;
                m_catalogMgr = catalogMgr;

           }

            public override String GetRequest()
            {
                Aldavo.Request.BrowseChildNodesRequest20 req = new
                    Aldavo.Request.BrowseChildNodesRequest20(m_catalog,
                        m_node,
                        m_activeDevice,
                        m_settings);
                // Cookies are read from the manager every time the XML is built, so the current
                // table is used rather than one captured at construction.
                req.Cookies = m_catalogMgr.Cookies;
                // Create XML request
                req.createXMLRequest();

                // Get request as string
                return req.XmlRequest;
            }

        }

        /// <summary>
        /// Request class for a search in a catalog
        /// </summary>
        public class SearchRequest : BrowseCatalogRequest
        {
            public SearchRequest(ICatalogBrowse catalog, IDevice activeDevice, ISettings settings)
                : base(catalog, activeDevice, settings)
            {
            }

            /// <summary>
            /// Builds a SearchRequest20 from the catalog, device and settings, with no node or
            /// cookies.
            /// </summary>
            public override String GetRequest()
            {
                Aldavo.ServerComm.Preminet20.Request.SearchRequest20 req =
                    new Aldavo.ServerComm.Preminet20.Request.SearchRequest20(m_catalog, m_activeDevice, m_settings);
                req.createXMLRequest();
                return req.XmlRequest;
            }
        }

        #region Factory classes

        public class RequestFactory
        {
            /// <summary>
            /// Maps a command number to a processor. Both configuration commands give a
            /// ConfigurationRequest and BROWSE_CHILD_NODES gives a BrowseCatalogChildRequest. Any
            /// other value returns null, so SearchRequest is never created here.
            /// </summary>
            public static IRequestProcess CreateInstance(ECommandNumber type,
                ICatalogManager catalogMgr,
                ISettings settings,
                IDevice device,
                ICatalogBrowse catalog,
                CatalogNode node)
            {
                IRequestProcess req = null;
                switch (type)
                {
                    // Create request for configarion
                    case ECommandNumber.GET_CONFIGURATION:
                    case ECommandNumber.SCBrowsePCClientConfigurations:
                        {
                            // The catalog and node arguments are ignored for configuration
                            // requests.
                            req = new ConfigurationRequest(device, settings);
                            break;
                        }

                    // Create request for child nodes
                    case ECommandNumber.BROWSE_CHILD_NODES:
                        {
                            req = new BrowseCatalogChildRequest(catalogMgr, catalog, node, device, settings);
                            break;
                        }
                        
                }
                return req;
            }
        }
        #endregion

        #endregion
    }
}
