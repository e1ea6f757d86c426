namespace Aldavo.Common.DataTypes
{
    #region Enumerations
    /// <summary>
    /// File transfer directions enumeration.
    /// </summary>
    public enum EFileTransferDirection
    {
        ToDevice = 1,   /** Send file to a device. */    
        ToPC = 2,       /** Get file to PC**/
        Send = ToDevice,

        // Names used by the UI (004)
        EPCToDevice = ToDevice,
        ETransferToMobileDevice = ToDevice,
        EToTerminal = ToDevice,
        FromPC = ToDevice,
        EDeviceToPc = ToDevice,         // DownloadsItemList: "Cancel copying to the phone?"
        EDeviceToPC = ToPC,
        EToComputer = ToPC,
        EFileTransferDirectionDownload = ToPC
    };
    #endregion    
}
