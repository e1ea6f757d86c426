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
        Send = ToDevice
    };
    #endregion    
}
