/*
 * Dispatches ServerComm queue commands by command number to the catalog, purchase, download or
 * HTTP managers. A per-device Catalog20 cache is checked before child nodes are browsed. The
 * active device comes from SetActiveDevice commands and must be set before most other commands,
 * since they read its validity. Cache state follows both device changes and the EnableCache
 * setting, and each new CacheHandler is also given to CatalogMgr. Commands whose case sets
 * exitHandling are not sent back from here; all others return to the engine with their error code
 * and result.
 */
using Aldavo.ServerComm.CatalogManager;
using Aldavo.ServerComm.HTTPManager;
using Aldavo.ServerComm.ServerCommExceptions;
using Common;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Configuration10;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.Queueing;
using System;
using System.Collections.Generic;
using Aldavo.Cache;
using Aldavo.Cache.Expiration;

namespace Aldavo.ServerComm
{
    //CommandHandler for ServerComm module
    class ServerCommMessageHandler : IQueueMessageHandler
    {
        ServerComm m_serverComm;
        IDevice m_activeDevice;
        /// <summary>
        /// Same instance as the current handler's cache; set to null when this class shuts the
        /// cache down, so null means no cache is in use here.
        /// </summary>
        CacheManager m_cache = null;
        CacheHandler m_cacheHandler = null;
        /// <summary>
        /// Snapshot of Settings.EnableCache, refreshed on every settings change; SetActiveDevice
        /// only builds a cache when it is true.
        /// </summary>
        bool m_enableCache = true;

        public ServerCommMessageHandler(ServerComm sc)
        {
            m_serverComm = sc;
            m_enableCache = m_serverComm.Settings.EnableCache;

            // listen to settings changes for enabling/disabling cache
            m_serverComm.Settings.AddListener(this.OnSettingsChanged);
        }

        /// <summary>
        /// Acts only when EnableCache disagrees with whether a cache is live. Turning it off runs
        /// the cache down; turning it on builds a new CacheHandler for the current device and
        /// shares it with CatalogMgr. Other settings changes only refresh the snapshot.
        /// </summary>
        private void OnSettingsChanged()
        {
            if (m_cache != null && !m_serverComm.Settings.EnableCache)
            {
                // shutdown cache
                if (m_cache != null)
                {
                    m_cache.CacheRunDown();
                    m_cache = null;
                }
            }
            else if (m_cache == null && m_serverComm.Settings.EnableCache)
            {
                // restart cache
                if (m_cacheHandler != null)
                {
                    m_cacheHandler.Dispose();
                    m_cacheHandler = null;
                }
                // m_activeDevice may still be null here, in which case InitCache leaves m_cache
                // null and the next settings change tries again.
                m_cacheHandler = new CacheHandler(m_serverComm, m_activeDevice);
                m_cache = m_cacheHandler.InitCache();
                m_serverComm.CatalogMgr.CacheHandler = m_cacheHandler;
            }

            m_enableCache = m_serverComm.Settings.EnableCache;
        }

        // If exception, return CommandItem and queue to send back to GUIComm
        public void HandleQueueMessage(CommandItem cmdItem)
        {
            // False sends the item back to the engine at the end of this method; a case sets it
            // true once it has handed the item on or needs no reply. An exception thrown before
            // that point leaves it false, so the item goes back with the mapped error code.
            bool exitHandling = false;
            try
            {
                switch (cmdItem.CommandNumber)
                {
                    case ECommandNumber.SetActiveDevice:
                    case ECommandNumber.SetActiveDeviceAdditional:
                        // A non-IDevice object makes this cast throw, and the general catch turns
                        // that into GeneralServerCommError.
                        m_activeDevice = (IDevice)cmdItem.Object;

                        if (m_enableCache)
                        {
                            // reinit cache manager as device has changed
                            if (m_cache != null)
                            {
                                // Pending entries are flushed before the old handler disposes and
                                // runs down the cache; a new cache keyed by the new device's
                                // serial number then replaces it.
                                m_cache.Flush();
                            }

                            if (m_cacheHandler != null)
                            {
                                m_cacheHandler.Dispose();
                                m_cacheHandler = null;
                            }

                            m_cacheHandler = new CacheHandler(m_serverComm, m_activeDevice);
                            m_cache = m_cacheHandler.InitCache();
                            m_serverComm.CatalogMgr.CacheHandler = m_cacheHandler;
                        }

                        exitHandling = true;
                        break;
                    case ECommandNumber.GetSubCatalogs:
                    case ECommandNumber.SCBrowsePCClientConfigurations: // the PC client catalogs come with the configuration
                        // Any state except Invalid is accepted here, while child-node browsing
                        // requires Valid. If no device has been set, m_activeDevice is null and
                        // the resulting exception is reported as GeneralServerCommError.
                        if (m_activeDevice.DeviceValidity != EDeviceValidity.Invalid)
                        {
                            String masterUri = m_serverComm.Settings.MasterUri;

                            cmdItem.ErrorCode = m_serverComm.CatalogMgr.GetCatalogs(masterUri, m_activeDevice, cmdItem);

                            exitHandling = true;
                        }
                        else
                        {
                            cmdItem.ErrorCode = AldavoError.InvalidConfig;
                        }
                        break;
                    case ECommandNumber.GetCatalogChildNodes:
                        if (m_activeDevice.DeviceValidity == EDeviceValidity.Valid)
                        {
                            string accessKey = string.Empty;

                            ICatalogBrowse catalogBrowse = (ICatalogBrowse)cmdItem.Object;
                            if (cmdItem.Object2 != null)
                            {
                                CatalogNode catalogData = (CatalogNode)cmdItem.Object2;
                                // Namespace and key are joined without a separator, e.g. namespace
                                // "ns" and key "12" give "ns12"; the same key is used for the
                                // cache lookup and passed on to the browse.
                                accessKey = catalogData.Catalog.Namespace + catalogData.Key;
                            }
                            else
                            {
                                accessKey = catalogBrowse.Namespace + catalogBrowse.Id;
                            }

                            // see if item is in the cache first
                            Catalog20 result = null;
                            // No handler or a cache miss starts a network browse, and the item is
                            // not returned here. A hit leaves exitHandling false, so the cached
                            // catalog goes straight back to the engine.
                            if (m_cacheHandler == null || ((result = m_cacheHandler.GetFromCache(accessKey)) == null))
                            {                                
                                cmdItem.ErrorCode = this.BrowseCatalogChildNodes(m_activeDevice, cmdItem, accessKey);
                                exitHandling = true;
                            }
                            else
                            {
                                // A cached result only replaces Object when no error is already
                                // recorded on the item.
                                if (cmdItem.ErrorCode == AldavoError.None)
                                {
                                    cmdItem.Object = result;
                                }                                
                            }
                        }
                        else
                        {
                            cmdItem.ErrorCode = AldavoError.InvalidConfig;
                        }
                        break;
                    case ECommandNumber.GetPaymentMethods:
                        if (m_activeDevice.DeviceValidity == EDeviceValidity.Valid)
                        {
                            cmdItem.ErrorCode = m_serverComm.PurchaseMgr.GetPaymentMethods(m_activeDevice, cmdItem);
                            exitHandling = true;
                        }
                        else
                        {
                            cmdItem.ErrorCode = AldavoError.InvalidConfig;
                        }
                        break;
                    case ECommandNumber.MakePayment:
                        if (m_activeDevice.DeviceValidity == EDeviceValidity.Valid)
                        {
                            IPaymentMethods methods = (IPaymentMethods)cmdItem.Object;
                            cmdItem.ErrorCode = m_serverComm.PurchaseMgr.MakePayment(m_activeDevice, cmdItem);
                            exitHandling = true;
                        }
                        else
                        {
                            cmdItem.ErrorCode = AldavoError.InvalidConfig;
                        }
                        break;
                    case ECommandNumber.Subscribe:
                        if (m_activeDevice.DeviceValidity == EDeviceValidity.Valid)
                        {
                            CatalogNode selectedCatalogNode = null;
                            ICatalogBrowse catalogBrowse = null;
                            Dictionary<string, PurchaseEntity> purchaseEntities = null;

                            // Object may be a CatalogNode or an ICatalogBrowse. The type tests are
                            // independent, so whichever does not match stays null, as does the
                            // entity map when Object2 is not that dictionary.
                            if(cmdItem.Object is CatalogNode)
                            {
                                selectedCatalogNode = (CatalogNode)cmdItem.Object;
                            }
                            if(cmdItem.Object is ICatalogBrowse)
                            {
                                catalogBrowse = (ICatalogBrowse)cmdItem.Object;
                            }
                            if(cmdItem.Object2 is Dictionary<string, PurchaseEntity>)
                            {
                                purchaseEntities = (Dictionary<string, PurchaseEntity>)cmdItem.Object2;
                            }

                            cmdItem.ErrorCode = m_serverComm.PurchaseMgr.ManageSubscriptions(m_activeDevice, selectedCatalogNode, purchaseEntities, catalogBrowse);
                            if (cmdItem.ErrorCode == AldavoError.None)
                            {
                                // On success Object is replaced with the manager's subscription
                                // status; exitHandling stays false, so the item is returned
                                // carrying it.
                                cmdItem.Object = m_serverComm.PurchaseMgr.SubscriptionStatus;
                            }
                        }
                        else
                        {
                            cmdItem.ErrorCode = AldavoError.InvalidConfig;
                        }
                        break;
                    case ECommandNumber.DownloadFile:
                        if (m_activeDevice.DeviceValidity != EDeviceValidity.Invalid)
                        {
                            FileDownload download = (FileDownload)cmdItem.Object;
                            // The download is started and the item is returned at once, with its
                            // ErrorCode left as it came in.
                            m_serverComm.DownloadMgr.Download(download, m_activeDevice);
                        }
                        else
                        {
                            cmdItem.ErrorCode = AldavoError.InvalidConfig;
                        }
                        break;
                    case ECommandNumber.SaveSettings:
                    case ECommandNumber.SaveSettingsAdditional:
                    case ECommandNumber.BrowseCatalog:
                    case ECommandNumber.PluginCommit:
                    case ECommandNumber.ExecuteScriptCommands:
                    // The listed commands and any unknown ones need no work here and are not
                    // returned.
                    default:
                        exitHandling = true;
                        break;
                    case ECommandNumber.SCMakeSearch:
                        {
                            // The search runs synchronously on this thread and skips the device
                            // validity check; Object is replaced with the search result whatever
                            // the error code.
                            ICatalogBrowse catalogBrowse = (ICatalogBrowse)cmdItem.Object;
                            CatalogManager.CatalogManager.SearchRequest search = new CatalogManager.CatalogManager.SearchRequest(catalogBrowse, m_activeDevice, m_serverComm.Settings);
                            cmdItem.ErrorCode = m_serverComm.HttpManager.ProcessRequest(catalogBrowse.UriAddress, search);
                            cmdItem.Object = search.Catalog20;
                        }
                        break;
                    case ECommandNumber.SCGetDownloadingStatus:
                        // Object becomes the download manager's DownloadsInProgress value.
                        cmdItem.Object = m_serverComm.DownloadMgr.DownloadsInProgress;
                        break;
                    case ECommandNumber.UpdateCookies:
                        Dictionary<string, CookieOperation> cookieOpMap = (Dictionary<string, CookieOperation>)cmdItem.Object;
                        // The whole cookie map replaces CatalogMgr's current one.
                        m_serverComm.CatalogMgr.Cookies = cookieOpMap;
                        break;
                    case ECommandNumber.InstallNotification:
                        string installNotificationXml = (string)cmdItem.Object;
                        m_serverComm.HttpManager.SendInstallNotify(installNotificationXml);
                        break;
                    case ECommandNumber.CleanCache:
                        if (m_cache != null)
                        {
                            // Only acts when a cache is live; either way the item is returned.
                            m_cache.CleanCache();
                        }
                        break;
                    case ECommandNumber.ShutdownServerModule:
                        if (m_cache != null)
                        {
                            // Entries are flushed before the cache is run down and the handler
                            // disposed, so ShutDown runs with no cache left.
                            m_cache.Flush();
                            m_cache.CacheRunDown();
                            m_cache = null;
                        }

                        if (m_cacheHandler != null)
                        {
                            m_cacheHandler.Dispose();
                            m_cacheHandler = null;
                        }
                        
                        // set flag to exit handling
                        exitHandling = true;
                        // call shutdown as appropriate
                        try
                        {
                            // exitHandling is already true, so the item is not sent back whether
                            // ShutDown succeeds or throws.
                            m_serverComm.ShutDown();
                        }
                        catch (System.Threading.ThreadAbortException)
                        {
                            // do nothing
                        }
                        break;
                }
            }
            catch (InvalidCertificateException)
            {
                // Each ServerComm exception maps to its own error code and message; the
                // WebException and Exception handlers come last and report everything else as
                // GeneralServerCommError with the exception's message.
                cmdItem.ErrorCode = AldavoError.ServerCommInvalidCertificate;
                cmdItem.ErrorMsg = "Invalid certificate";
            }
            catch (GetCatalogsFailedException)
            {
                cmdItem.ErrorCode = AldavoError.ServerCommGetCatalogsFailed;
                cmdItem.ErrorMsg = "Get catalogs failed";
            }
            catch (BrowseCatalogFailedException)
            {
                cmdItem.ErrorCode = AldavoError.ServerCommBrowseCatalogFailed;
                cmdItem.ErrorMsg = "Browse catalog failed";
            }
            catch (BrowsePCClientConfigurationsFailedException)
            {
                cmdItem.ErrorCode = AldavoError.ServerCommBrowsePCClientConfigurationFailed;
                cmdItem.ErrorMsg = "Brows pcclient configurations failed";
            }
            catch (GetPaymentMethodsFailedException)
            {
                cmdItem.ErrorCode = AldavoError.ServerCommGetPaymentMethodsFailed;
                cmdItem.ErrorMsg = "Get payment methods failed";
            }
            catch (MakePaymentFailedException)
            {
                cmdItem.ErrorCode = AldavoError.ServerCommMakePaymentFailed;
                cmdItem.ErrorMsg = "Make payment failed";
            }
            catch (GetHttpResponseFailedException)
            {
                cmdItem.ErrorCode = AldavoError.ServerCommGetHttpResponseFailed;
                cmdItem.ErrorMsg = "Get HTTP response failed";
            }
            catch (HTTPConnectionFailedException)
            {
                cmdItem.ErrorCode = AldavoError.ServerCommHttpConnectionFailed;
                cmdItem.ErrorMsg = "HTTP Connection failed";
            }
            catch (NotImplementedException)
            {
                cmdItem.ErrorCode = AldavoError.NotImplemented;
                cmdItem.ErrorMsg = "Not implemented";
            }
            catch (System.Net.WebException ex)
            {
                cmdItem.ErrorCode = AldavoError.GeneralServerCommError;
                cmdItem.ErrorMsg = ex.Message;
            }
            catch (Exception ex)
            {
                cmdItem.ErrorCode = AldavoError.GeneralServerCommError;
                cmdItem.ErrorMsg = ex.Message;
            }

            // we should finally return the command item
            try
            {
                // The executed event fires before the item is re-enqueued; a failure in either is
                // swallowed, so nothing escapes this method from here.
                if (!exitHandling)
                {
                    cmdItem.FireCommandExecutedEvent(null);
                    m_serverComm.Engine.EnqueueCommand(cmdItem);
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Forwards to CatalogMgr.BrowseCatalogChildNodes with the access key and returns its error
        /// code.
        /// </summary>
        AldavoError BrowseCatalogChildNodes(IDevice activeDevice, CommandItem cmdItem, String catalogAccessKey)
        {
            AldavoError error = AldavoError.None;
            ICatalogBrowse catalogBrowse = (ICatalogBrowse)cmdItem.Object;
            object obj2 = cmdItem.Object2;

            error = m_serverComm.CatalogMgr.BrowseCatalogChildNodes(activeDevice, cmdItem, catalogAccessKey);
            return error;
        }

        // Send settings to the GUI using a notification.
        private void SendNotification(string name, string description, NotificationMessageType type)
        {
            // Builds a PreminetNotification command carrying the message and queues it on the
            // engine, the same route returned commands take.
            NotificationMessage message = new NotificationMessage();
            message.Description = description;
            message.MessageType = type;
            message.Name = name;
            CommandItem item = new CommandItem(ECommandNumber.PreminetNotification);
            item.Object = message;
            m_serverComm.Engine.EnqueueCommand(item);
        }
    }
}
