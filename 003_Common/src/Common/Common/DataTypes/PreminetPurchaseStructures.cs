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
        PCClient
    }

    public enum EContentFilter
    {
        NotDefined,
        MobileContent,
        PCContent,
        ServiceContent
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
        DownloadAgainFailed
    }

    public enum EHistoryStatus
    {
        NotDefined,
        NewItem,
        UpdatedByPC,
        KnownItem,
        ToBeDeleted, //for internal purpose only
        Deleted
    }

    public enum EItemCreator
    {
        PCClient = 1,
        MobileClient
    }

    public struct DownloadedContentFile
    {
        public string Filename;  //the full path name of the file in PC
        public EContentFilter ContentType;  // indicate what kind of content file is it
    }

}
