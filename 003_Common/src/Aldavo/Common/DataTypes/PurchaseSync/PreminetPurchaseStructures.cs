using Aldavo.Common.DataTypes.Preminet20;

// Structures needed for Purchase Engine
namespace Aldavo.Common.DataTypes.PurchaseSync
{
    public enum ELocation
    {
        NotDefined,
        Device,
        PC,
        Removed
    }

    public enum ESpecialContent
    {
        NotDefined,
        MobileClient,
        PCClient,

        // Names used by the engine (002)
        Firmware = MobileClient,
        OwlSoftware = PCClient,

        // Names used by the UI (004)
        EMobileClientUpdate = MobileClient,
        SpecialContentNokiaClient = MobileClient,
        MOSS = MobileClient
    }

    public enum EContentFilter
    {
        NotDefined,
        MobileContent,
        PCContent,
        ServiceContent,

        // Names used by the engine (002)
        New = NotDefined,
        FILTER_NONE = NotDefined,
        DeviceContentOnly = MobileContent,
        MUSIC = MobileContent,
        PCContentOnly = PCContent,
        CONTENT = PCContent,
        ServicesContent = ServiceContent,

        // Names used by the UI (004)
        EMobileClient = MobileContent,
        EMobileContent = MobileContent,
        ECF_S1 = MobileContent,
        EMobilePC = MobileContent,      // mobile content kept on the PC
        CopyToDevice = MobileContent,
        EPCClient = PCContent,
        PC = PCContent,
        EFilterPc = NotDefined,
        EContentFilterInDevice = PCContent, // PCFolderListViewManager: the PC tab's items
        LaunchFromPC = PCContent,
        EServices = ServiceContent
    }

    public enum EUpdateType
    {
        AddDownloadFile = 1,
        RemoveDownloadFile,
        AddInstallationDetail,
        RemoveInstallationDetail,
        FileRemovedFromDevice,
        AddDependency,
        NotificationFlagCleared,
        InitialAdd,
        RenameDownloadFile,
        AddMultipleFile,
        DownloadAgainFailed,

        // Names used by the engine (002): PurchaseSync's, then PurchaseHistories'
        AddDownloadedInfo = AddDownloadFile,
        NoteDownloadedFailed = DownloadAgainFailed,
        RenamedFile = RenameDownloadFile,
        RemovedFile = FileRemovedFromDevice,
        AddInstallationInfo = AddInstallationDetail,
        RemovedPurchase = RemoveInstallationDetail,
        AddDependencyFile = AddDependency,
        AddDownloadedFile = AddMultipleFile,
        ModifiedDetail = RemoveDownloadFile,
        ADD = InitialAdd,
        DOWNLOADED = AddDownloadFile,
        DOWNLOADED_REJECTED = DownloadAgainFailed,
        DOWNLOADED_RENAMED = RenameDownloadFile,
        DOWNLOADED_OTHER_FILE_DELETED = FileRemovedFromDevice,
        INSTALLED = AddInstallationDetail,
        UNINSTALLED = RemoveInstallationDetail,
        DEPENDENCY_DOWNLOADED = AddDependency,
        DOWNLOADED_FILE_RENAMED = AddMultipleFile,
        DEVICE_UPDATE = NotificationFlagCleared,

        // Names used by the UI (004)
        EAddNewDownloadFile = AddDownloadFile,
        ERemoveDownloadFile = RemoveDownloadFile,
        Removed = RemoveDownloadFile,
        EAddNewInstallationDetail = AddInstallationDetail,
        ERemoveInstallationDetail = RemoveInstallationDetail,
        EDownloadFileRemoved = FileRemovedFromDevice,
        EAddDependency = AddDependency,
        ENotificationFlagCleared = NotificationFlagCleared,
        NoAction = NotificationFlagCleared,
        EInitialAdd = InitialAdd,
        ERenameDownloadFile = RenameDownloadFile,
        EAddNewMultipleFile = AddMultipleFile,
        EDownloadAgainFailed = DownloadAgainFailed
    }

    public enum EHistoryStatus
    {
        NotDefined,
        NewItem,
        UpdatedByPC,
        KnownItem,
        ToBeDeleted, //for internal purpose only
        Deleted,

        // Names used by the engine (002)
        NEW = NewItem,
        CHANGED = UpdatedByPC,
        RECORDED = KnownItem,
        DELETED = Deleted,
        PENDING_DELETE = ToBeDeleted
    }

    public enum EItemCreator
    {
        PCClient = 1,
        MobileClient,

        // Names used by the engine (002)
        PC = PCClient,
        TINA = PCClient
    }

    public struct DownloadedContentFile
    {
        public string Filename;  //the full path name of the file in PC
        public EContentFilter ContentType;  // indicate what kind of content file is it
    }

}
