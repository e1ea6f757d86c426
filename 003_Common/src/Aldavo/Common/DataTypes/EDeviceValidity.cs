namespace Aldavo.Common.DataTypes
{
    #region Enumerations
    /// <summary>
    /// Client definitions enumeration.
    /// </summary>
    public enum EDeviceValidity
    {
        // Definitions for the compatibility report.
        Compatible = 1,                         /**< Compatible.*/
        NeedToConfirm = 2,                      /**< Need to confirm.*/
        Incompatible = 3,                       /**< Incompatible.*/

        // Names used by ServerComm (005)
        Valid = Compatible,
        Invalid = Incompatible,
        INVALID = Incompatible,

        // Names used by the UI (004)
        EActivated = NeedToConfirm,
        EDeviceIncompatible = Incompatible
    };
    #endregion
}
