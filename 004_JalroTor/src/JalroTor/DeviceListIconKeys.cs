namespace JalroTor
{
    /// <summary>
    /// Media types that a device reports (IDevice.MediaTypes) and that DeviceListComboBox shows as icons.
    /// </summary>
    public static class DataTransfer
    {
        public enum EDataTypeFlag
        {
            ENotSupported   = 0,
            EMimeMedia      = 1,
            ELocalStorage   = 2,
            ESDCard         = 4
        }
    }

    /// <summary>
    /// Keys of the device icons that DeviceListComboBox loads (PNG10004, PNG10005, PNG10006).
    /// </summary>
    public static class SkinDefaultKeys
    {
        public enum ReManagerIcons
        {
            FRONT   = 0,
            BACK    = 1,
            SIDE    = 2
        }
    }
}
