/*
 * Gives every message passed between the engines a ulong number. Commands 1 to 79 are each
 * declared once, grouped by sender or receiver. The same numbers then appear again under the names
 * used by the engine, ServerComm and the UI, and a few values from 80 up are carried only by such
 * names. Aliases are plain constants with the same value, so once a command is stored or compared
 * as a number its spelling is lost. For example, NotifyUi, PART_CMD_SETACTIVECONNECTION and
 * EShowHome are all 6.
 */
namespace Aldavo.Common.Queueing
{
    /// <summary>
    /// Command numbers exchanged between the engines.
    /// </summary>
    public enum ECommandNumber : ulong
    {
        // Init flow
        AllCreated              = 1,

        // From UI
        UIInitialized           = 2,
        /// <summary>
        /// CreateDevice through GetDeviceMemoryStatus take 3 to 11. Each value is written out, so a
        /// new command must use an unused number, or it merges with the member that already holds
        /// that number.
        /// </summary>
        CreateDevice            = 3,
        GetDeviceList           = 4,
        GetActiveDevice         = 5,
        SetActiveDevice         = 6,
        RemoveDevice            = 7,
        GetDeviceFileList       = 8,
        GetDevicePaths          = 9,  // to device engine
        GetDeviceApplicationList= 10,
        GetDeviceMemoryStatus   = 11,

        // to device engine
        
        UninstallApplication    = 12, 
        
        // to sms sending engine
        SendSMS                 = 13,

        // to purchase history engine
        PurchaseHistorySyncNtf  = 14,
        /// <summary>
        /// The purchase history commands run from 14 to 20. Several aliases below fold more than
        /// one name onto 14.
        /// </summary>
        PurchaseHistoryItemUpdated = 15,
        QueryPurchaseHistory    = 16,
        ReceivePurchaseHistory  = 17,
        // now sent to PHE from GCW after ReceivePurchaseHistory has finished
        SendPurchaseHistory     = 18,
        SyncDevice              = 19,
        AddPurchaseToHistory    = 20, 

        // file engine to PHE notifications
        PurchaseDownloadCompleted = 21,
        /// <summary>
        /// Each completion notice, 21 to 23, has its own UI alias: EDownloadCompleted,
        /// EDependencyDownloaded and EMultipleFilesItemDownloaded.
        /// </summary>
        DependencyDownloadCompleted = 22,
        MultipleFilesItemDownloadCompleted = 23,

        // to platform engine
        ClientUpdate            = 24,
        /// <summary>
        /// The platform engine commands fill 24 to 34 without gaps. DownloadDRM (25) and
        /// GetDeviceModel (34) have no alias in any block below.
        /// </summary>
        DownloadDRM             = 25,
        SetWallpaper            = 26,
        SetRingtone             = 27,
        SetTheme                = 28,
        SetFriendlyName         = 29,
        GetClientInfo           = 30,
        GetDeviceInfo           = 31,
        GetVersionInfo          = 32,
        GetNetworkInfo          = 33,
        GetDeviceModel          = 34,

        // From Device engine
        DeviceListUpdatedNtf    = 35,
        /// <summary>
        /// Most UI aliases land on the device notifications, 35 to 39. EAddDevice,
        /// EDeviceConnected, CmdNotifyNewMobileConnection and four more UI names, as well as the
        /// engine's NOTIFY_DEVICE_ADD, all equal DeviceAddedNtf, 36.
        /// </summary>
        DeviceAddedNtf          = 36,
        DeviceRemovedNtf        = 37,
        DeviceUpdatedNtf        = 38,
        DeviceProgressNtf       = 39,
        // Device discovery
        EnumeratingConnectedDevicesNtf = 40,          // Enumerating connected devices.
        EnumeratingKnownDevicesNtf = 41,              // Enumerating known devices.
        EnumeratingDevicesDoneNtf = 42,               // Device enumeration completed.
        ProtocolMessageNtf       = 43,                // Send dev connection protocol message.
                
        // propegate down from UI. 
        DownloadAgain           = 44,
        /// <summary>
        /// Manage (45) is also reached as ManageSettings, EManageCmd, ECommand45 and ESetHistory.
        /// </summary>
        Manage                  = 45,
        
        // From notification service
        AddNewItemNotification  = 46,
        /// <summary>
        /// ClearNotificationFlag (48) also carries the UI names ECommandDetails and
        /// EViewDownloadDetail, so opening a detail view and clearing a flag arrive as the same
        /// number.
        /// </summary>
        UpdateNotificationItem  = 47,
        ClearNotificationFlag   = 48,

        // from UI 
        DeletePCFile            = 49,  // to file engine
        
        // to Server engine
        SCGetCatalogs           = 50,
        /// <summary>
        /// The server requests run from 50 to 56. SCGetCatalogs (50) alone has sixteen aliases
        /// across the three blocks, including GetSubscriptions, while GetSubscriptionsList is
        /// SCManageSubscriptions (53).
        /// </summary>
        SCBrowsePCClientConfigurations=51,
        SCMakeSearch            =52,
        SCManageSubscriptions   =53,
        SCBrowseCatalogChildNodes=54,
        SCGetPaymentMethods     =55,
        SCMakePayment           =56,

        // from UI
        Download                =57,

        //to server engine
        SCGetDownloadingStatus  =58,

        // Favorites
        GetFavorites = 59,             // From UI to Server Engine
        /// <summary>
        /// Each favorites command has at least one alias, and GetFavorites (59) has four, among
        /// them DEVICE_GET_ENGINE_ITEM.
        /// </summary>
        AddFavorite = 60,              // From (UI | Server Engine) to (Server Engine | UI)
        RemoveFavorite = 61,           // From UI to Server Engine
        UpdateFavorite = 62,           // From (UI | Server Engine) to (Server Engine | UI)
        FavoritesUpdated = 63,         // From (UI | Server Engine) to (Server Engine | UI)

        //HTTP File Transfer
        TransferFile = 64,   // file engine
		TransferDependencyItem = 65,  // file engine to file engine, contains dependent Items to be transfered
		TransferMultipleFilesItem = 66, 
        // file operation
        DeleteFile           = 67,  // from UI to file engine

        //Send target mobiole notifications
        SendNotificationMessageNtf = 68,  // to Notification service

        //Settings
        SaveSettings = 69, // From CMD_HANDLER to Settings
        /// <summary>
        /// SaveSettings (69) has no alias. PART_CMD_UI_SETTINGSCHANGED, SaveSettingsAdditional and
        /// ECmdRecentDevicesSaveStatus are all SettingsChanged, 70.
        /// </summary>
        SettingsChanged = 70, // From Settings to plugins

        // Cookie Syncronization related.
        HTTPCookiesReceived             = 71,
        /// <summary>
        /// The four cookie commands take 71 to 74. UPDATE_COOKIE is PreminetCookiesReceived (72),
        /// while UpdateCookies is UpdatePreminetCookies (74).
        /// </summary>
        PreminetCookiesReceived         = 72,
        UpdateBrowsers                  = 73,
        UpdatePreminetCookies           = 74,
        // Win Mobile / Hosted mode functions
        RunCommandLine = 75,
        /// <summary>
        /// ClearCache (76) is also named CleanCache and EContentPackageRemoved. SendInstallNotify
        /// (77) is also InstallNotification.
        /// </summary>
        ClearCache = 76,
        SendInstallNotify = 77,
        // Platform Engine (To avoid brutal crashes -> reboot) 
        Shutdown = 78,
        
        // Quit command
        Quit = 79,

        // The same commands under the names that the engine (002) uses
        DEVICE_CREATE = CreateDevice,
        /// <summary>
        /// Every name from here to CloseEngine is assigned from a member above and adds no new
        /// number. The base member, not the alias, decides each value.
        /// </summary>
        DEVICE_GET_DEVICES = GetDeviceList,
        PART_CMD_SETACTIVECONNECTION = SetActiveDevice,
        /// <summary>
        /// NotifyUi is 6, so one switch cannot have case labels for both NotifyUi and
        /// SetActiveDevice, because C# rejects duplicate case values.
        /// </summary>
        NotifyUi = SetActiveDevice,
        Command_DeleteDevice = RemoveDevice,
        DeviceListApplications = GetDeviceApplicationList,
        DEVICE_GET_MEMORY_STATUS = GetDeviceMemoryStatus,
        UninstallApplicationResponse = UninstallApplication,
        AppsUninstalled = UninstallApplication,
        PART_CMD_GWREQUEST = SendSMS,
        /// <summary>
        /// PurchaseHistoryNotify, DataSync and PURCHASE_HISTORY_CHANGE_ITEM all collapse onto 14.
        /// </summary>
        PurchaseHistoryNotify = PurchaseHistorySyncNtf,
        DataSync = PurchaseHistorySyncNtf,
        PURCHASE_HISTORY_CHANGE_ITEM = PurchaseHistorySyncNtf,
        PURCHASE_ITEM_CHANGED = PurchaseHistoryItemUpdated,
        PART_CMD_REQ_PURCHASE_HISTORY = QueryPurchaseHistory,
        HistoryRequest = QueryPurchaseHistory,
        PART_CMD_RD_PURCHASE_HISTORY = ReceivePurchaseHistory,
        SynchronizePurchaseHistory = ReceivePurchaseHistory,
        /// <summary>
        /// DataSyncCompleted is SendPurchaseHistory (18) and Command_UpdateSyncStatus is SyncDevice
        /// (19).
        /// </summary>
        DataSyncCompleted = SendPurchaseHistory,
        Command_UpdateSyncStatus = SyncDevice,
        RecordFreePurchase = AddPurchaseToHistory,
        PART_CMD_PURCHASE_DOWNLOAD_COMPLETED = PurchaseDownloadCompleted,
        DownloadedContentsInsert = PurchaseDownloadCompleted,
        MultipleDownloadCompleted = MultipleFilesItemDownloadCompleted,
        DEVICE_INITIATE_SW_UPDATE = ClientUpdate,
        DEVICE_SET_WALLPAPER = SetWallpaper,
        DEVICE_SET_FRIENDLY_NAME = SetFriendlyName,
        PART_CMD_GETCLIENTINFO = GetClientInfo,
        DEVICE_GET_DEVICE_INFO = GetDeviceInfo,
        DEVICE_GET_VERSION_INFO = GetVersionInfo,
        GetDeviceNetworkInfo = GetNetworkInfo,
        NOTIFY_DIRECT_CONNECTIONS_NTF = DeviceListUpdatedNtf,
        NOTIFY_DEVICE_ADD = DeviceAddedNtf,
        NOTIFY_DEVICE_REMOVE = DeviceRemovedNtf,
        NOTIFY_DEVICE_UPDATE = DeviceUpdatedNtf,
        NOTIFY_DEVICE_PROGRESS = DeviceProgressNtf,
        NOTIFY_ENUMERATING_CONNECTED_DEVICES = EnumeratingConnectedDevicesNtf,
        NOTIFY_ENUMERATING_KNOWN_DEVICES = EnumeratingKnownDevicesNtf,
        NOTIFY_ENUMERATING_DEVICES_DONE = EnumeratingDevicesDoneNtf,
        NOTIFY_PROTOCOL_MESSAGE = ProtocolMessageNtf,
        DownloadItem = DownloadAgain,
        ManageSettings = Manage,
        PART_CMD_UPDATE_NOTIFICATION_ITEM = UpdateNotificationItem,
        PART_CMD_CLEAR_NOTIFY_FLAG = ClearNotificationFlag,
        ClearNotifFlag = ClearNotificationFlag,
        Command_DeleteFile = DeletePCFile,
        /// <summary>
        /// GetCatalogs and ConfApplyResponse are both 50, the number the server engine uses for
        /// SCGetCatalogs.
        /// </summary>
        GetCatalogs = SCGetCatalogs,
        ConfApplyResponse = SCGetCatalogs,
        PART_CMD_BROWSE_PC_CLIENT_CFGS = SCBrowsePCClientConfigurations,
        MakeSearch = SCMakeSearch,
        ManageSubscriptions = SCManageSubscriptions,
        BrowseCatalogChildNodes = SCBrowseCatalogChildNodes,
        PaymentMethods = SCGetPaymentMethods,
        MakePayment = SCMakePayment,
        /// <summary>
        /// HandlePurchaseDependencyEntity and MakePayment are both 56.
        /// </summary>
        HandlePurchaseDependencyEntity = SCMakePayment,
        PART_CMD_SVCDOWNLOAD = Download,
        ExecuteDownload = Download,
        Command_GetDownloadingStatus = SCGetDownloadingStatus,
        DEVICE_GET_ENGINE_ITEM = GetFavorites,
        FavoriteRequest = GetFavorites,
        PART_CMD_UPDATE_FAVORITE = UpdateFavorite,
        DEVICE_FAVORITES_UPDATED = FavoritesUpdated,
        /// <summary>
        /// ENGINE_CANCEL_FILETRANSFER and TransferInfos are both TransferFile, 64.
        /// </summary>
        ENGINE_CANCEL_FILETRANSFER = TransferFile,
        TransferInfos = TransferFile,
        TransferDependency = TransferDependencyItem,
        GetItems = TransferDependencyItem,
        PART_CMD_TRANSFER_MULTI_FILES_ITEM = TransferMultipleFilesItem,
        GetItemsForTransfer = TransferMultipleFilesItem,
        /// <summary>
        /// DeviceFileDelete and FilesDeleted are DeleteFile (67). This is a different number from
        /// Command_DeleteFile, which is DeletePCFile (49).
        /// </summary>
        DeviceFileDelete = DeleteFile,
        FilesDeleted = DeleteFile,
        SendNotificationMessage = SendNotificationMessageNtf,
        ShowProgressFormError = SendNotificationMessageNtf,
        PART_CMD_UI_SETTINGSCHANGED = SettingsChanged,
        CompletedHttpCookieSync = HTTPCookiesReceived,
        GetCookies_HTTP = HTTPCookiesReceived,
        CompletedPreminetCookieSync = PreminetCookiesReceived,
        GetCookies_Preminet = PreminetCookiesReceived,
        /// <summary>
        /// UpdateHttpCookie and BrowseToMyNokia are both UpdateBrowsers (73).
        /// </summary>
        UpdateHttpCookie = UpdateBrowsers,
        BrowseToMyNokia = UpdateBrowsers,
        PART_CMD_UPDATE_PREMIENT_COOKIES = UpdatePreminetCookies,
        SetCookies_Preminet = UpdatePreminetCookies,
        ExecuteLaunch = RunCommandLine,
        /// <summary>
        /// Shutdown (78) and Quit (79) stay separate. TerminateApplication, ShutdownServerModule,
        /// EApplicationExit and EQuitApplicationCmd are 78, while Command_NotifyQuit and
        /// CloseEngine are 79.
        /// </summary>
        PART_CMD_SHUTODWN = Shutdown,
        TerminateApplication = Shutdown,
        Command_NotifyQuit = Quit,
        CloseEngine = Quit,

        // The same commands under the names that ServerComm (005) uses
        GetSubCatalogs = SCGetCatalogs,
        /// <summary>
        /// Every ServerComm name maps onto an existing command except BrowseCatalog and
        /// PluginCommit. GET_CONFIGURATION and GetSubCatalogs are also 50.
        /// </summary>
        GET_CONFIGURATION = SCGetCatalogs,
        GetCatalogChildNodes = SCBrowseCatalogChildNodes,
        BROWSE_CHILD_NODES = SCBrowseCatalogChildNodes,
        GetPaymentMethods = SCGetPaymentMethods,
        GetPaymentMethodsRequest = SCGetPaymentMethods,
        MakePaymentRequest = SCMakePayment,
        Subscribe = SCManageSubscriptions,
        ManageSubscriptionsRequest = SCManageSubscriptions,
        DownloadFile = Download,
        UpdateCookies = UpdatePreminetCookies,
        UPDATE_COOKIE = PreminetCookiesReceived,
        InstallNotification = SendInstallNotify,
        CleanCache = ClearCache,
        ShutdownServerModule = Shutdown,
        /// <summary>
        /// SetActiveDeviceAdditional is GetActiveDevice (5) and SaveSettingsAdditional is
        /// SettingsChanged (70).
        /// </summary>
        SetActiveDeviceAdditional = GetActiveDevice,
        SaveSettingsAdditional = SettingsChanged,
        ExecuteScriptCommands = RunCommandLine,
        /// <summary>
        /// NOTIFMSG, ShowMessageBoxRequest and PreminetNotification all equal 68.
        /// </summary>
        NOTIFMSG = SendNotificationMessageNtf,
        ShowMessageBoxRequest = SendNotificationMessageNtf,
        PreminetNotification = SendNotificationMessageNtf,

        // Names that ServerComm (005) ignores, with no command of the engine
        BrowseCatalog = 80,
        PluginCommit = 81,

        // The same commands under the names that the UI (004) uses
        EDeviceConnectionEvent = AllCreated,
        ECmdGetDeviceList = UIInitialized,
        ECmdUpdateDeviceList = GetDeviceList,
        ECmdListReadableDevices = GetDeviceList,
        /// <summary>
        /// The five UI names from ECmdGetActiveDevice to UI_ACTIVATE_DEVICE_FINISHED are 5, and
        /// ESetActiveDevice below is also 5.
        /// </summary>
        ECmdGetActiveDevice = GetActiveDevice,
        EGetActiveDevice = GetActiveDevice,
        EDeviceActive = GetActiveDevice,
        EActiveDeviceChanged = GetActiveDevice,
        UI_ACTIVATE_DEVICE_FINISHED = GetActiveDevice,
        /// <summary>
        /// Apart from ESetActiveDevice, every name from here to ECommandNumber_DeviceReady is 6, so
        /// ECmdSetActiveDevice and ECmdDeactivateDevice carry the same number.
        /// </summary>
        ECmdSetActiveDevice = SetActiveDevice,
        ESetActiveDevice = GetActiveDevice,
        ECmdDeactivateDevice = SetActiveDevice,
        EDeviceActivated = SetActiveDevice,
        EDeviceActiveChanged = SetActiveDevice,
        EPluginEvent = SetActiveDevice,
        EGetDeviceConnectionStatus = SetActiveDevice,
        CmdNotifyNewMobileConnectionInit = SetActiveDevice,
        /// <summary>
        /// With this many names on 6, ((ECommandNumber)6).ToString() returns one of them and .NET
        /// does not promise which, so a log may show a different name than the one the sender
        /// wrote.
        /// </summary>
        EShowHome = SetActiveDevice,
        ECommandNumber_DeviceReady = SetActiveDevice,
        UI_PROVIDER_SITES_STARTED = SCGetCatalogs,
        EDeviceRemoved = RemoveDevice,
        ERemoveDevice = RemoveDevice,
        CmdGetDeviceFileList = GetDeviceFileList,
        ERefreshDevice = GetDeviceFileList,
        CmdGetDevicePath = GetDevicePaths,
        EGetDevicePaths = GetDevicePaths,
        CmdGetAppListFromDevice = GetDeviceApplicationList,
        EGetDeviceApplicationsInfo = GetDeviceApplicationList,
        /// <summary>
        /// EMemoryStatusRequest and EMemoryStatusReceived are both 11, so a request and its reply
        /// cannot be told apart by number.
        /// </summary>
        EMemoryStatusRequest = GetDeviceMemoryStatus,
        EMemoryStatusReceived = GetDeviceMemoryStatus,
        ECommandNumber_GetDiscInfoReady = GetDeviceMemoryStatus,
        CmdUninstallApplication = UninstallApplication,
        EUninstallApplication = UninstallApplication,
        EMSARequest = SendSMS,
        EPurchaseSyncReceived = PurchaseHistorySyncNtf,
        EPurchaseHistoryItemUpdated = PurchaseHistoryItemUpdated,
        /// <summary>
        /// EStartDownload is AddPurchaseToHistory (20), not Download (57).
        /// </summary>
        EStartDownload = AddPurchaseToHistory,
        EDownloadCompleted = PurchaseDownloadCompleted,
        EDependencyDownloaded = DependencyDownloadCompleted,
        EMultipleFilesItemDownloaded = MultipleFilesItemDownloadCompleted,
        /// <summary>
        /// EDownloadClientUpdateAndReconnectCmd is ClientUpdate (24), while
        /// EDownloadAndReconnectCmd further down is Download (57).
        /// </summary>
        EDownloadClientUpdateAndReconnectCmd = ClientUpdate,
        CmdSetAllAsWallpaper = SetWallpaper,
        ESetAsWallpaper = SetWallpaper,
        CmdSetAllAsRingtone = SetRingtone,
        ESetAsRingingTone = SetRingtone,
        CmdSetAllAsTheme = SetTheme,
        ESetAsTheme = SetTheme,
        EUpdatePhoneInfo = GetDeviceInfo,
        ECmdDeviceListUpdated = DeviceListUpdatedNtf,
        ECmdDeviceAdded = DeviceAddedNtf,
        EAddDevice = DeviceAddedNtf,
        EConnectedDeviceReceived = DeviceAddedNtf,
        EDeviceConnected = DeviceAddedNtf,
        EDeviceListDeviceAttached = DeviceAddedNtf,
        CommandNumberDeviceFound = DeviceAddedNtf,
        CmdNotifyNewMobileConnection = DeviceAddedNtf,
        ECmdDeviceRemoved = DeviceRemovedNtf,
        EDeviceLost = DeviceRemovedNtf,
        EDeviceDisconnected = DeviceRemovedNtf,
        EDeviceListDeviceDetached = DeviceRemovedNtf,
        CommandNumberDeviceRemoved = DeviceRemovedNtf,
        ECmdDeviceUpdated = DeviceUpdatedNtf,
        CmdNotifyCatalogsFromDevice = DeviceUpdatedNtf,
        ESetFlashingProcessStarted = DeviceProgressNtf,
        /// <summary>
        /// UI_UPDATE_DEVICES_STARTED is 40 and UI_ACTIVATE_DEVICE_STARTED is 42.
        /// </summary>
        UI_UPDATE_DEVICES_STARTED = EnumeratingConnectedDevicesNtf,
        UI_ACTIVATE_DEVICE_STARTED = EnumeratingDevicesDoneNtf,
        EDownloadAgainCmd = DownloadAgain,
        EManageCmd = Manage,
        ECommand45 = Manage,
        ECommandNumber_CheckDownloadNotificationStatus = AddNewItemNotification,
        ECommandNumber_CheckDownloadNotificationStatusUpdate = UpdateNotificationItem,
        EClearNotificationFlagCmd = ClearNotificationFlag,
        ECommandNumber_ClearDownloadNotification = ClearNotificationFlag,
        /// <summary>
        /// CommandNumberHistorySetIsTransferredMobile is 48 (ClearNotificationFlag), while
        /// CommandNumberHistorySetIsTransferredPC is 49 (DeletePCFile).
        /// </summary>
        CommandNumberHistorySetIsTransferredMobile = ClearNotificationFlag,
        EDeletePCFileCmd = DeletePCFile,
        DeleteContentFromPC = DeletePCFile,
        ECommandDeleteContentFromPC = DeletePCFile,
        CommandNumberHistorySetIsTransferredPC = DeletePCFile,
        CheckPCExisting = DeletePCFile,
        EGetCatalogs = SCGetCatalogs,
        EGetUserCatalogs = SCGetCatalogs,
        EGetCatalogItems = SCGetCatalogs,
        EGetCatalogContents = SCGetCatalogs,
        EGetConfiguration = SCGetCatalogs,
        EConfigurationRequest = SCGetCatalogs,
        ECatalogDownload = SCGetCatalogs,
        EProductCatalogItemsCmd = SCGetCatalogs,
        ENUMERATE_OBJ_COMPLETE = SCGetCatalogs,
        DM_BROWSE_CATALOG = SCGetCatalogs,
        GetSubscriptions = SCGetCatalogs,
        GetSubscriptionsList = SCManageSubscriptions,
        EXMPPreminetEntitySend = SCManageSubscriptions,
        EBrowseCatalogIndex = SCBrowseCatalogChildNodes,
        EBrowseCatalogNodeV2 = SCBrowseCatalogChildNodes,
        ECatalogBrowse = SCBrowseCatalogChildNodes,
        DM_BROWSE_CHILD_NODE = SCBrowseCatalogChildNodes,
        ENUMERATE_OBJ_COMPLETE1 = SCBrowseCatalogChildNodes,
        /// <summary>
        /// CMD_POST_TICKET, SendBCUCreatePurchase and EPaymentMethodsReceived are all
        /// SCGetPaymentMethods, 55.
        /// </summary>
        CMD_POST_TICKET = SCGetPaymentMethods,
        SendBCUCreatePurchase = SCGetPaymentMethods,
        EPaymentMethodsReceived = SCGetPaymentMethods,
        EOMADownloadDescriptorProcess = SCMakePayment,
        /// <summary>
        /// The five names from EFileDownloadRequest to STORE_ICON are all 57, so a progress update
        /// and an icon store share the Download number.
        /// </summary>
        EFileDownloadRequest = Download,
        EFileProgressStatus = Download,
        EDownloadAndReconnectCmd = Download,
        EHandleFileDownload = Download,
        STORE_ICON = Download,
        EGetFavorites = GetFavorites,
        CMD_LOAD_FAVORITES = GetFavorites,
        ECmdCatalogFavoritesAdd = AddFavorite,
        CMD_ADD_FAVORITE = AddFavorite,
        DeleteFavorites = RemoveFavorite,
        /// <summary>
        /// ETransferFiles through CommandNumberTransferComplete are 64. The next three names,
        /// including CommandNumberPurchaseSyncInstall, are 65, and the three after those are 66.
        /// </summary>
        ETransferFiles = TransferFile,
        EUploadFilesToDevice = TransferFile,
        CmdNotifyFileTransferred = TransferFile,
        CommandNumberTransferComplete = TransferFile,
        EMultipleFilesItemTransferCmd = TransferDependencyItem,
        CommandNumberPurchaseSyncInstall = TransferDependencyItem,
        ECommandNumber_CopyFileToDevice = TransferDependencyItem,
        EMultipleFilesItemTransfer = TransferMultipleFilesItem,
        CommandNumberPurchaseSyncCheckUpdate = TransferMultipleFilesItem,
        ECommandNumber_DownloadMultipleFiles = TransferMultipleFilesItem,
        CmdDeleteFileFromMobile = DeleteFile,
        EDeleteFilesFromDevice = DeleteFile,
        ENotifyUser = SendNotificationMessageNtf,
        ENotifyMessage = SendNotificationMessageNtf,
        ENotificationMessage = SendNotificationMessageNtf,
        SHOW_MESSAGE_NOTIFICATION_COMMAND = SendNotificationMessageNtf,
        CmdShowTrayNotification = SendNotificationMessageNtf,
        EUpdateNotifications = SendNotificationMessageNtf,
        ECmdRecentDevicesSaveStatus = SettingsChanged,
        ALDAVO_COMMAND_SET_COOKIE = HTTPCookiesReceived,
        LogHttpCookie = HTTPCookiesReceived,
        EBrowserCookieChanged = UpdateBrowsers,
        ERunCommandLineCmd = RunCommandLine,
        /// <summary>
        /// ERunCommandLineCmd, OnOpenExternalFile, ECommandOpenContainingFolder and InstallToDevice
        /// are all RunCommandLine, 75.
        /// </summary>
        OnOpenExternalFile = RunCommandLine,
        ECommandOpenContainingFolder = RunCommandLine,
        InstallToDevice = RunCommandLine,
        ECommandDetails = ClearNotificationFlag,
        EViewDownloadDetail = ClearNotificationFlag,
        EContentPackageRemoved = ClearCache,
        EApplicationExit = Shutdown,
        EQuitApplicationCmd = Shutdown,

        // Names of the UI (004) with no command of the engine
        ECommandNumber_GetDownloadNotifications = 82,
        EIconOverlayEnable = 83,
        EGetPreviewIcon = 84,
        EProgram = 85,
        EBUY = 86,
        SortowByColumn = 91,
        /// <summary>
        /// ESetHistory sits in this group but reuses Manage's 45 rather than taking a new number.
        /// </summary>
        ESetHistory = Manage,
    };
}
