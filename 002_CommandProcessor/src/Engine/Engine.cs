/*
 * Runs the engine's command loop and reacts to engine-level commands. Items added through
 * EnqueueCommand sit in a CommandQueue that was given this object as its handler.
 * HandleQueueMessage passes each one to the command processor, whose plugins forward it to one of
 * four lazily created event dispatchers. OnEngineEvent is subscribed to the engine dispatcher in
 * the constructor; it switches on the command number, calls favorites, per-device purchase
 * synchronisation or cookie synchronisation, and puts most items back on the queue afterwards. The
 * shared state is the active device set by NotifyUi, which the purchase helpers fall back to, and
 * the cookie store that every cookie path reads and resets.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ComponentModel;
using Aldavo.Common;
using Aldavo.Common.Queueing;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.PurchaseSync;
using Common;
using Aldavo.Common.DataTypes.Configuration10;
using Engine.EngineServices.PurchaseSync;
using Aldavo.Common.DataTypes.Preminet20;
using Engine.EngineServices.Favorites;
using Common.DataTypes.CookieSync;
using Engine.EngineServices.MyNokia;

namespace Engine
{
    public class Engine : AbstractRunnable, IEngineDispatcher, IEngine, IQueueMessageHandler
    {
        /// <summary>
        /// Receives every item the queue delivers. When the two-argument constructor is used, this
        /// is a CommandItemProcessor.
        /// </summary>
        ICommandItemProcessor m_CommandProcessor;
        /// <summary>
        /// Created with this engine as its message handler and with the caller's queue limit.
        /// </summary>
        CommandQueue m_CommandQueue;
        ISettings m_Settings;
        /// <summary>
        /// Cookie store rooted at the settings' CookiesBaseDir. Its CookiesChanged flag is read and
        /// cleared by the cookie sync methods below.
        /// </summary>
        CookieSync m_CookieSync;

        /// <summary>
        /// Backing fields for the dispatcher properties further down. Each stays null until its
        /// property is first read.
        /// </summary>
        protected Common.IEventDispatcher m_uiDispatcher;
        protected Common.IEventDispatcher m_phoneCommDispatcher;
        protected Common.IEventDispatcher m_serverCommDispatcher;
        protected Common.IEventDispatcher m_engineDispatcher;

        /// <summary>
        /// PurchaseSync instances keyed by device serial number. The dictionary is created on first
        /// use in GetPurchaseSync, and entries are only ever added, never removed.
        /// </summary>
        Dictionary<String, PurchaseSync> m_purchaseSyncs;
        /// <summary>
        /// The last device received with a NotifyUi command. Purchase helpers that pass a null
        /// device use it instead, and downloads folders are computed from it.
        /// </summary>
        Aldavo.Common.DataTypes.IDevice m_activeDevice;

        /// <summary>
        /// Subscribing here reads EngineEvent, which creates the engine dispatcher. This means
        /// OnEngineEvent is attached before Run starts serving the queue.
        /// </summary>
        public Engine(ISettings settings, Int32 queueLimit, ICommandItemProcessor commandProcessor)
        {
            m_CommandProcessor = commandProcessor;
            m_CommandQueue = new CommandQueue(this, queueLimit);            
            m_Settings = settings;
            m_CookieSync = new CookieSync(m_Settings.CookiesBaseDir);
            EngineEvent.AddListener(new CommandDelegate(this.OnEngineEvent));
        }

        /// <summary>
        /// Uses the default CommandItemProcessor.
        /// </summary>
        public Engine(ISettings settings, Int32 queueLimit)
            : this(settings, queueLimit, new CommandProcessor.CommandItemProcessor())        
        {   
                
        }

        /// <summary>
        /// Unsubscribes with a new delegate built from the same target and method. .NET delegate
        /// equality compares target and method, so this matches the delegate added in the
        /// constructor if RemoveListener compares by equality.
        /// </summary>
        ~Engine()
        {
            EngineEvent.RemoveListener(new CommandDelegate(this.OnEngineEvent));
        }

        /// <summary>
        /// Engine dispatcher listener. For each command it casts item.Object and item.Object2 to
        /// the types that command expects, does the work, and may write results back into the item.
        /// expectUiResponse marks the commands whose item is not put back on the queue at the end.
        /// For every other command, the finally block re-enqueues the item unless it is already
        /// marked Processed, so results such as favorites or history travel onward.
        /// </summary>
        private void OnEngineEvent(CommandItem item, IEngine engine, ISettings settings)
        {
            bool expectUiResponse = false;
            
            try
            {
                switch (item.CommandNumber)
                {
                    case ECommandNumber.NotifyUi:
                        // The device must be stored before NotifyUi runs, because NotifyUi calls
                        // GetPurchaseSync(null), which falls back to m_activeDevice. A device
                        // whose SSID is "N/A" skips cookie setup.
                        m_activeDevice = (IDevice)item.Object;

                        if ((m_activeDevice != null) && !m_activeDevice.SSID.Equals("N/A"))
                        {
                            SetupCookies(m_activeDevice.SSID);                            
                        }

                        NotifyUi();
                        expectUiResponse = true;
                        break;

                    case ECommandNumber.AddFavorite:
                        // For the three favorite edits, Object is the favorite (or a list of them
                        // for removal) and Object2 is the device it belongs to.
                        AddFavorite((IFavorite)item.Object, (IDevice)item.Object2);
                        break;

                    case ECommandNumber.RemoveFavorite:
                        RemoveFavorite((List<IFavorite>)item.Object, (IDevice)item.Object2);
                        break;

                    case ECommandNumber.UpdateFavorite:
                        UpdateFavorite((IFavorite)item.Object, (IDevice)item.Object2);
                        break;

                    case ECommandNumber.FavoriteRequest:
                        // Replaces the device in Object with that device's favorites. The item is
                        // then re-enqueued carrying the result.
                        item.Object = GetFavorites((IDevice)item.Object);
                        break;

                    case ECommandNumber.SynchronizePurchaseHistory:
                        // Object2 is the XML file path and Object is the device, the reverse of
                        // the favorite commands.
                        SynchronizePurchaseHistory((String)item.Object2, (IDevice)item.Object);
                        expectUiResponse = true;
                        break;
                    case ECommandNumber.TerminateApplication:
                        TerminatePurchaseSyncs();
                        expectUiResponse = true;
                        break;
                    case ECommandNumber.CloseEngine:
                        CloseEngine();
                        expectUiResponse = true;
                        break;
                    case ECommandNumber.RunCommandLine:
                        // When Object2 is a string, it is a purchase key. Its notification flag is
                        // cleared after the start attempt, whether or not the process started,
                        // because RunCommandLineCommand catches every exception.
                        RunCommandLineCommand((ProcessStartInfo)item.Object);
                        if (item.Object2 is String)
                        {
                            HandleClearNotificationFlag((String)item.Object2);
                        }
                        break;
                    case ECommandNumber.DataSyncCompleted: 
                        CleanUpPurchaseSyncFiles((IDevice)item.Object);
                        expectUiResponse = true;
                        break;
                    case ECommandNumber.HistoryRequest:
                        // The item is re-enqueued with the purchase history of the active device
                        // in Object.
                        item.Object = HandleQueryPurchaseHistory();
                        break;
                    case ECommandNumber.DownloadAgain:
                        {
                            // For DownloadAgain, ClearNotifFlag and DeletePCFile, the purchase key
                            // arrives in Object2, not in Object.
                            String str = (String)item.Object2;
                            HandleDownloadAgain(str);
                            break;
                        }
                    case ECommandNumber.ClearNotifFlag :
                        {
                            String str = (String)item.Object2;
                            HandleClearNotificationFlag(str);
                            break;
                        }
                case ECommandNumber.DeletePCFile :
                        {
                            String str = (String)item.Object2;
                            HandleDeletePCFile(str);
                            break;
                        }
                case ECommandNumber.TransferInfos :
                        {
                            List<BaseFileTransferInfo> list = (List<BaseFileTransferInfo>)item.Object;
                            HandleTransferInfos(list);
                            expectUiResponse = true;
                            break;
                        }
                // Both commands share one handler. Object holds the keys, and Object2 receives the
                // matching purchase histories in the same order before the item is re-enqueued.
                case ECommandNumber.GetItems :
                case ECommandNumber.GetItemsForTransfer :
                        {
                            List<String> keys = (List<String>)item.Object;
                            item.Object2 = GetItems(keys);
                            break;
                        }
                    case ECommandNumber.AppsUninstalled :
                        {
                            List<ApplicationInfo> Apps = (List<ApplicationInfo>)item.Object;
                            HandleUninstalledApps(Apps);
                            expectUiResponse = true;
                        }
                        break;
 
                    case ECommandNumber.FilesDeleted :
                        {
                            List<DeleteFileInfo> Files = (List<DeleteFileInfo>)item.Object;
                            HandleDeletedFiles(Files);
                            expectUiResponse = true;
                        } 
                        break;
                    case ECommandNumber.RecordFreePurchase : {
                            CatalogNode node = (CatalogNode)item.Object;
                            RecordFreePurchase(node);
                        }
                        break;
 
                    case ECommandNumber.ClientUpdate :
                        {
                            HandleClientUpdate((Aldavo.Common.DataTypes.Configuration10.Action)item.Object, (String)item.Object2);
                        }
                        break;
                    case ECommandNumber.MakePayment :
                        {
                            // expectUiResponse is set first so that the early break below also
                            // keeps the item off the queue. An item with an error is ignored
                            // unless its payment method is "sms". Otherwise a null Object2 records
                            // the purchase, and a non-null Object2 is handed to the entity-id
                            // dependency path.
                            expectUiResponse = true;
                            IPaymentMethods resp = (IPaymentMethods)item.Object;
                            if (item.ErrorCode != AldavoError.None && resp.PaymentMethod != "sms") { 
                                break;//if the item got an error in a downloading (not for sms always true)
                            }
                            if (item.Object2 == null)
                            {
                                RecordPurchase(resp);
                            }
                            else {
                                HandleEntityIdDependency(resp, item.Object2);
                            }
                        }
                        break;
                    case ECommandNumber.GetCookies_HTTP :         
                        SyncCookies_HTTP(item);
                        break;
                    case ECommandNumber.GetCookies_Preminet:
                        SyncCookies_Preminet(item);
                        break;

                    case ECommandNumber.ConfApplyResponse:
                        // Configuration is applied only when the response has no error and Object2
                        // is null. The steps are: browser URLs, then shared and configured
                        // cookies, then the merged HTTP cookies are pushed to the browser once
                        // more. The item is not re-enqueued either way.
                        if ((item.ErrorCode == AldavoError.None) && (item.Object2 == null))
                        {
                            ConfigurationResponse conf = (ConfigurationResponse)item.Object;
                            UpdateBrowserUrls(conf);
                            UpdateSharedCookies(item);
                            UpdateBrowserCookies(m_CookieSync.GetHttpCookies());
                        }
                        expectUiResponse = true;
                        break;                    

                    default:
                        break;
                }
            }
            catch(ArgumentNullException )
            {
                // ArgumentNullException derives from ArgumentException, so it is caught first to
                // get its own error code.
                item.ErrorCode = AldavoError.Invalid_Argument_Object_Null;
            }
            catch (ArgumentException )
            {
                item.ErrorCode = AldavoError.Invalid_Arguments_Exception;
            }
            catch (Exception )
            {
                // Anything else becomes Implementation_Error. This includes an
                // InvalidCastException from an Object of the wrong type and a
                // NullReferenceException when GetPurchaseSync found no usable device.
                item.ErrorCode = AldavoError.Implementation_Error;
            }
            finally
            {
                // Runs after an exception too, so a failed item with expectUiResponse false is
                // still re-enqueued, now carrying its error code. Items already marked Processed
                // are never re-enqueued here.
                if (expectUiResponse == false && !item.Processed)
                {
                    EnqueueCommand(item);
                }
            }
        }

        /// <summary>
        /// Copies two URL entries of the PC client configuration into the matching settings
        /// properties when they are present. A null response, a missing PC configuration or a
        /// missing key leaves the corresponding setting unchanged.
        /// </summary>
        private void UpdateBrowserUrls(ConfigurationResponse conf)
        {
            String url = String.Empty;

            if (conf != null)
            {
                PCClientConfiguration pcConf = conf.ClientConfiguration.PCClientConfiguration;

                if(pcConf != null){
                    if(pcConf.PCClientConfigurations.TryGetValue("myNokiaMainView",out url))
                    {
                        m_Settings.MyNokiaMiniview = url;
                    }                    
                    if (pcConf.PCClientConfigurations.TryGetValue("myNokiaLandingView", out url))
                    {
                        m_Settings.MyNokia = url;
                    }
                }
            }
        }       

        /// <summary>
        /// The order matters. The cookie store is set up for the SSID before either cookie list is
        /// read, and browser cookies are written directly. The SetCookies_Preminet item is then
        /// queued ahead of the IE browse command, so consumers see the new cookies before the
        /// browse request.
        /// </summary>
        private void SetupCookies(String strSSID)
        {         
            m_CookieSync.Setup(strSSID);

            CommandItem cItemPreminet = new CommandItem(ECommandNumber.SetCookies_Preminet);
            cItemPreminet.Object = m_CookieSync.GetPreminetCookies();
            
            UpdateBrowserCookies(m_CookieSync.GetHttpCookies());

            EnqueueCommand(cItemPreminet);

            this.BrowseToMyNokia(ETargetBrowser.IE);
        }

        /// <summary>
        /// Each CookieString is split at its first '=' only, so "id=a=b" gives the name "id" and
        /// the value "a=b"; every string is expected to contain '='. The source URL is URL-decoded
        /// before it is passed to InternetSetCookie.
        /// </summary>
        private void UpdateBrowserCookies(List<ALDAVOHttpCookie> lstCookies)
        {            
            String[] aCookie;

            foreach (ALDAVOHttpCookie cookie in lstCookies)
            {
                aCookie = cookie.CookieString.Split(new char[] { '=' }, 2);

                Common.BrowserCookieUpdater.InternetSetCookie(
                            System.Web.HttpUtility.UrlDecode(cookie.SourceUrl),
                            aCookie[0], aCookie[1]);

                //Set cookie twice as first setting the cookie in IEonVISTA fails sometimes
                //and the second attempt always succeeds
                Common.BrowserCookieUpdater.InternetSetCookie(
                            System.Web.HttpUtility.UrlDecode(cookie.SourceUrl),
                            aCookie[0], aCookie[1]);
    
                              

            }           
        }

        /// <summary>
        /// Only queues the browse command, with the target browser in Object. No browser is opened
        /// by this method itself.
        /// </summary>
        public void BrowseToMyNokia(ETargetBrowser target)
        {
            CommandItem cmdItem = new CommandItem(ECommandNumber.BrowseToMyNokia);
            cmdItem.Object = target;

            EnqueueCommand(cmdItem);            
        }

        /// <summary>
        /// Merges one cookie from item.Object into the store. If that changes the store, the
        /// browser cookies are rewritten and the next browser in the chain is told to browse:
        /// ECookieSource.Preminet leads to IE, IE to Firefox, Firefox to Miniview, and any other
        /// source to none. The updated cookies are then queued in a SetCookies_Preminet item.
        /// Example: a changed cookie reported by IE queues a Firefox browse and then the cookie
        /// item. CookiesChanged is cleared in every case.
        /// </summary>
        public void SyncCookies_HTTP(CommandItem item)
        {
            ALDAVOHttpCookie cookie = (ALDAVOHttpCookie)item.Object;
            ECookieSource source = cookie.ESource;
            ETargetBrowser target = ETargetBrowser.None;
            String sourceUrl = cookie.SourceUrl;
            String cookieInfo = cookie.CookieString;
            CommandItem cItemPreminetCookies = new CommandItem(ECommandNumber.SetCookies_Preminet);
            // update cookies
            m_CookieSync.SyncCookies(cookieInfo, sourceUrl);

            if (m_CookieSync.CookiesChanged)
            {
                if (source == ECookieSource.Preminet)
                {
                    target = ETargetBrowser.IE;
                }
                else if (source == ECookieSource.IE)
                {
                    target = ETargetBrowser.Firefox;
                }
            else if (source == ECookieSource.Firefox)
                {
                    target = ETargetBrowser.Miniview;
                }

                UpdateBrowserCookies(m_CookieSync.GetHttpCookies());

                if (target != ETargetBrowser.None)
                {
                    BrowseToMyNokia(target);
                }                

                // there is cookies changes, notify Preminet
                cItemPreminetCookies.Object = m_CookieSync.GetPreminetCookies();
                EnqueueCommand(cItemPreminetCookies);
            }
            m_CookieSync.CookiesChanged = false;
        }

        /// <summary>
        /// Differs from the HTTP path in three ways: the outgoing item is tagged with
        /// ECookieSource.Preminet in Object2, a null item returns before anything changes, and
        /// CookiesChanged is cleared only when it was set. item.Object must be a string-keyed
        /// dictionary of cookie operations.
        /// </summary>
        public void SyncCookies_Preminet(CommandItem item)
        {
            CommandItem cItemPreminetCookies = new CommandItem(ECommandNumber.SetCookies_Preminet);
            cItemPreminetCookies.Object2 = ECookieSource.Preminet;
            if (item == null)
            {
                return;
            }
            Dictionary<String, CookieOperation> cookies = (Dictionary<String, CookieOperation>)item.Object;

            m_CookieSync.SyncCookies(cookies);

            if (m_CookieSync.CookiesChanged)
            {
                cItemPreminetCookies.Object = m_CookieSync.GetPreminetCookies();
                UpdateBrowserCookies(m_CookieSync.GetHttpCookies());
                EnqueueCommand(cItemPreminetCookies);            
                
                BrowseToMyNokia(ETargetBrowser.IE);
                
                m_CookieSync.CookiesChanged = false;
            }
        }

        /// <summary>
        /// Applies configuration cookies. The "sharedCookies" entry goes to the store first (an
        /// empty string when it is absent), then the configuration's own cookie list is merged.
        /// Nothing happens when the client or PC configuration is missing. On a change, the
        /// SetCookies_Preminet item is queued before the browser cookies are rewritten and IE is
        /// told to browse.
        /// </summary>
        public void UpdateSharedCookies(CommandItem cmdItem)
        {
            ConfigurationResponse config = (ConfigurationResponse)cmdItem.Object;
            CommandItem cItemPreminetCookies = new CommandItem(ECommandNumber.SetCookies_Preminet);
            String sharedCookies = String.Empty;

            if ((config.ClientConfiguration != null) && (config.ClientConfiguration.PCClientConfiguration != null))
            {
                if (config.ClientConfiguration.PCClientConfiguration.PCClientConfigurations.ContainsKey("sharedCookies"))
                {
                    sharedCookies = config.ClientConfiguration.PCClientConfiguration.PCClientConfigurations["sharedCookies"];
                }

                // update sharded cookies   
                m_CookieSync.UpdateSharedCookies(sharedCookies);

                m_CookieSync.SyncCookies(config.ClientConfiguration.Cookies);

                if (m_CookieSync.CookiesChanged)
                {
                    // there is cookies changes, notify Preminet            
                    cItemPreminetCookies.Object = m_CookieSync.GetPreminetCookies();
                    EnqueueCommand(cItemPreminetCookies);

                    UpdateBrowserCookies(m_CookieSync.GetHttpCookies());

                    BrowseToMyNokia(ETargetBrowser.IE);

                    m_CookieSync.CookiesChanged = false;
                }
            }
        }

		/// <summary>
		/// Starts the process described by procInfo. A Win32Exception, which Process.Start throws
		/// when the system cannot start the file, becomes a queued SendNotificationMessage item
		/// whose description is the exception message. Any other exception is swallowed, so callers
		/// never see a failure.
		/// </summary>
		public void RunCommandLineCommand(ProcessStartInfo procInfo)
        {
            try
            {
                Process.Start(procInfo);
            }
            catch (Win32Exception ex)
            {
                CommandItem cmd = new CommandItem(ECommandNumber.SendNotificationMessage);
                NotificationMessage msg = new NotificationMessage();
                msg.NotificationForum = NotificationForum.NAND;
                msg.Name = "Nokia Download!";
                msg.Description = ex.Message;
                cmd.Object = msg;
                EnqueueCommand(cmd);
            }
            catch (Exception)
            {
                // ignore
            }
        }

        /// <summary>
        /// Favorites come from the FavoritesManager singleton for this engine, settings and device.
        /// Each of the three edit methods below fetches them, makes one change and calls Save at
        /// once, so every edit is persisted on its own.
        /// </summary>
        public global::Engine.EngineServices.Favorites.Favorites GetFavorites(Aldavo.Common.DataTypes.IDevice device)
        {
            return EngineServices.Favorites.FavoritesManager.GetInstance().GetFavorites(this, m_Settings, device);
        }

        public void AddFavorite(Aldavo.Common.DataTypes.IFavorite f, Aldavo.Common.DataTypes.IDevice device)
        {
            global::Engine.EngineServices.Favorites.Favorites favorites = GetFavorites(device);
            favorites.Add(f);
            favorites.Save();
        }

        public void RemoveFavorite(List<IFavorite> f, Aldavo.Common.DataTypes.IDevice device)
        {
            global::Engine.EngineServices.Favorites.Favorites favorites = GetFavorites(device);
            favorites.Remove(f);
            favorites.Save();
        }

        public void UpdateFavorite(Aldavo.Common.DataTypes.IFavorite f, Aldavo.Common.DataTypes.IDevice device)
        {
            global::Engine.EngineServices.Favorites.Favorites favorites = GetFavorites(device);
            favorites.Update(f);
            favorites.Save();
        }

        /// <summary>
        /// Uses the given device if it has a serial number, otherwise the active device, and
        /// returns null when neither has one. Instances are cached by serial, so repeated calls for
        /// one serial return the same object. A new instance is initialised with the device's
        /// FamilyUid before it is stored. The methods below dereference the result directly, so
        /// with no usable device the exception ends in OnEngineEvent's generic catch.
        /// </summary>
        private PurchaseSync GetPurchaseSync(IDevice device)
        {
            IDevice newDev = device;
            if (m_purchaseSyncs == null)
            {
                m_purchaseSyncs = new Dictionary<string, PurchaseSync>();
            }
            PurchaseSync result = null;
            if (newDev == null || String.IsNullOrEmpty(newDev.SerialNumber))
            {
                if (m_activeDevice == null || String.IsNullOrEmpty(m_activeDevice.SerialNumber))
                {
                    return result;
                }
                else {
                    newDev = m_activeDevice;
                }
            }
            char directorySeparatorChar = System.IO.Path.DirectorySeparatorChar;
            // One folder per device. For example, a UserFolder of "D:\Data" with serial "123"
            // gives "D:\Data\123" on Windows.
            string userPurchaseFolder = m_Settings.UserFolder + directorySeparatorChar + newDev.SerialNumber;
            if (m_purchaseSyncs.ContainsKey(newDev.SerialNumber))
            {
                result = m_purchaseSyncs[newDev.SerialNumber];
            }
            else {
                result = new PurchaseSync(userPurchaseFolder, this, m_Settings, newDev);
                result.Initialize(newDev.FamilyUid);
                m_purchaseSyncs.Add(newDev.SerialNumber, result);
            }
            return result;
        }

        /// <summary>
        /// Calls Terminate on every cached instance but leaves them all in the dictionary. A later
        /// GetPurchaseSync for the same serial therefore returns the same instance Terminate was
        /// called on.
        /// </summary>
        public void TerminatePurchaseSyncs()
        {
            if (m_purchaseSyncs != null)
            {
                Dictionary<string, PurchaseSync>.Enumerator iter = m_purchaseSyncs.GetEnumerator();
                while (iter.MoveNext())
                {
                    PurchaseSync ps = iter.Current.Value;
                    ps.Terminate();
                }
            }
        }

        /// <summary>
        /// Publishes the active device's history as a DataSync item with EContentFilter.New in
        /// Object2.
        /// </summary>
        public void NotifyUi()
        { 
            PurchaseSync ps = GetPurchaseSync(null);
            CommandItem item = new CommandItem(ECommandNumber.DataSync);
            item.Object = ps.GetHistoryData();
            item.Object2 = EContentFilter.New;
            this.EnqueueCommand(item);
        }

        /// <summary>
        /// Synchronize takes the path by ref and may replace it. The DataSyncCompleted item carries
        /// the device and the path as it stands after the call. The OnEngineEvent case for that
        /// command then cleans up the device's sync files.
        /// </summary>
        public void SynchronizePurchaseHistory(String xmlFilePath, IDevice device)
        {
            PurchaseSync ps = GetPurchaseSync(device);
            ps.Synchronize(ref xmlFilePath);            
            CommandItem item = new CommandItem(ECommandNumber.DataSyncCompleted);
            item.Object = device;
            item.Object2 = xmlFilePath;
            this.EnqueueCommand(item);
        }

        public void CleanUpPurchaseSyncFiles(IDevice device)
        {
            PurchaseSync ps = GetPurchaseSync(device);
            ps.CleanUpPurchaseSyncFiles();
        }

        /// <summary>
        /// Works on the active device, as do the following handlers. Both the PurchaseSync and the
        /// downloads folder come from m_activeDevice, and the folder is given a trailing directory
        /// separator.
        /// </summary>
        public void RecordPurchase(IPaymentMethods paymentMethods)
        {
            PurchaseSync ps = GetPurchaseSync(null);
            string downLoadDir = Common.Folders.GetDownloadsFolder(m_Settings, m_activeDevice) + System.IO.Path.DirectorySeparatorChar;
            ps.AddPurchase(paymentMethods, m_Settings, downLoadDir);
        }


        public void RecordFreePurchase(CatalogNode node)
        {
            PurchaseSync ps = GetPurchaseSync(null);
            string downLoadDir = Common.Folders.GetDownloadsFolder(m_Settings, m_activeDevice) + System.IO.Path.DirectorySeparatorChar;
            ps.AddFreePurchase(node, m_Settings, downLoadDir);
        }


        public void HandleClientUpdate(Aldavo.Common.DataTypes.Configuration10.Action action, String itemName)
        {
            PurchaseSync ps = GetPurchaseSync(null);
            string downLoadDir = Common.Folders.GetDownloadsFolder(m_Settings, m_activeDevice) + System.IO.Path.DirectorySeparatorChar;
            ps.AddClientUpdate(action, itemName, m_Settings, downLoadDir);
        }

        public void HandleEntityIdDependency(IPaymentMethods paymentMethods, object Data2)
        {
            PurchaseSync ps = GetPurchaseSync(null);
            string downLoadDir = Common.Folders.GetDownloadsFolder(m_Settings, m_activeDevice) + System.IO.Path.DirectorySeparatorChar;
            ps.HandleEntityIdDependency(paymentMethods, Data2, m_Settings, downLoadDir);
        }

        public void HandleDownloadAgain(string Key)
        {
            PurchaseSync ps = GetPurchaseSync(null);
            string downLoadDir = Common.Folders.GetDownloadsFolder(m_Settings, m_activeDevice) + System.IO.Path.DirectorySeparatorChar;            
            ps.StartDownload(Key, m_Settings, downLoadDir, true);            
        }

        public Dictionary<EContentFilter, List<HistoryData>> HandleQueryPurchaseHistory()
        {
            PurchaseSync ps = GetPurchaseSync(null);
            return ps.GetHistoryData();
        }

        public void HandleClearNotificationFlag(string Key)
        {
            PurchaseSync ps = GetPurchaseSync(null);
            ps.ClearNotificationFlag(Key);
        }

        public void HandleDeletePCFile(String Key)
        {
            PurchaseSync ps = GetPurchaseSync(null);
            ps.DeletePCFile(Key);
        }
        
        /// <summary>
        /// Entries with null UserData are skipped. Every other entry updates its PC purchase. An
        /// entry with DirectMobileClientUpdate queues a NotifyUi for the active device with Object2
        /// true, once per such entry. A Send transfer clears the notification flag for its key,
        /// taken either from a string UserData or from a PurchaseHistory's Key; any other UserData
        /// type clears nothing.
        /// </summary>
        public void HandleTransferInfos(List<BaseFileTransferInfo> fileTransferInfos)
        {
            PurchaseSync ps = this.GetPurchaseSync(null);
            foreach (BaseFileTransferInfo i in fileTransferInfos)
            {
                if (i.UserData != null)
                {
                    ps.UpdatePCPurchase(i);

                    if (i.DirectMobileClientUpdate) {
                        CommandItem item2 = new CommandItem(ECommandNumber.NotifyUi);
                        item2.Object = this.m_activeDevice;
                        item2.Object2 = true;
                        this.EnqueueCommand(item2);
                    }

                    if (i.Direction == EFileTransferDirection.Send)
                    {
                        if (i.UserData is String)
                        {
                            ps.ClearNotificationFlag((String)i.UserData);
                        }
                        else if (i.UserData is PurchaseHistory)
                        {
                            ps.ClearNotificationFlag(((PurchaseHistory)i.UserData).Key);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns one entry per key, in key order, with duplicate keys repeated as given. An empty
        /// key list gives an empty result.
        /// </summary>
        public List<PurchaseHistory> GetItems(List<String> keys)
        {
            PurchaseSync ps = this.GetPurchaseSync(null);
            List<PurchaseHistory> items = new List<PurchaseHistory>();
            foreach (string s in keys)
            {
                items.Add(ps.GetPurchaseHistory(s));
            }
            return items;
        }

        /// <summary>
        /// Only apps flagged Uninstalled are passed on. HandleDeletedFiles below does the same for
        /// files flagged Deleted.
        /// </summary>
        public void HandleUninstalledApps(List<ApplicationInfo> Apps)
        {
            PurchaseSync ps = this.GetPurchaseSync(null);
            foreach (ApplicationInfo app in Apps)
            {
                if (app.Uninstalled)
                {
                    ps.UpdateRemoveDetail(app);
                }
            }
        }

        public void HandleDeletedFiles(List<DeleteFileInfo> Files)
        {
            PurchaseSync ps = this.GetPurchaseSync(null);
            foreach (DeleteFileInfo file in Files)
            {
                if (file.Deleted)
                {
                    ps.UpdateRemoveDetail(file);
                }
            }
        }
        #region AbstractRunnable members

        /// <summary>
        /// Signals m_startEvent before handing this thread to the queue's HandleQueue, so anything
        /// waiting on the start event is released before queue handling begins.
        /// </summary>
        protected override void Run()
        {
            this.m_startEvent.Set();
            this.m_CommandQueue.HandleQueue();
        }

        #endregion

        #region IEngine Members

        public void CloseEngine()
        {
            // Stops the queue that Run is serving. The CloseEngine command reaches this method
            // through OnEngineEvent.
            this.m_CommandQueue.StopQueue();
        }

        public ulong EnqueueCommand(CommandItem commandItem)
        {
            // Every item this class sends out, including re-enqueued ones, goes through this
            // method. It returns whatever the queue returns for the item.
            return this.m_CommandQueue.EnqueueCommand(commandItem);
        }

        /// <summary>
        /// Both properties return this engine, which implements IEngine and IEngineDispatcher. The
        /// plugins pass EngineInstance on with every dispatch.
        /// </summary>
        public IEngine EngineInstance { get { return this; } }

        public IEngineDispatcher EngineDispatcher { get { return this; } }

        #endregion

        #region IEngineDispatcher members

        /// <summary>
        /// Each dispatcher is created on first read and then kept. Listeners added through a
        /// property therefore stay attached for every later read of it.
        /// </summary>
        public Common.IEventDispatcher UIEvent
        {
            get {
                if (m_uiDispatcher == null)
                {
                    m_uiDispatcher = new EventDispatcher();
                }

                return m_uiDispatcher; 
            }            
        }

        public Common.IEventDispatcher ServerCommEvent
        {
            get {
                if (m_serverCommDispatcher == null)
                {
                    m_serverCommDispatcher = new EventDispatcher();
                }

                return m_serverCommDispatcher; 
            }
        }

        public Common.IEventDispatcher PhoneCommEvent
        {
            get {
                if (m_phoneCommDispatcher == null)
                {
                    m_phoneCommDispatcher = new EventDispatcher();
                }

                return m_phoneCommDispatcher; 
            }
        }

        public Common.IEventDispatcher EngineEvent
        {
            get {
                if (m_engineDispatcher == null)
                {
                    m_engineDispatcher = new EventDispatcher();
                }

                return m_engineDispatcher; 
            }
        }

        #endregion

        #region IQueueMessageHandler members

        public void HandleQueueMessage(CommandItem cmdItem)
        {
            // The queue was constructed with this engine as its handler. Each item it delivers
            // goes to the command processor, with this engine as the dispatcher and the shared
            // settings.
            m_CommandProcessor.ProcessCommand(cmdItem, this, m_Settings);
        }

        #endregion

        private delegate void StartEngineCompletedEventHandler();
    }
}
