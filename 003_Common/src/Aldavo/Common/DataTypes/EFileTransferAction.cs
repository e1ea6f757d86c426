namespace Aldavo.Common.DataTypes
{
    /// <summary>
    /// Defines something that should be performed automatically when file is downloaded.
    /// </summary>
    public enum EFileTransferAction
    {
        CopyOnly = 0,                           /** Just copies files. */
        Install = 1,                            /** Launch install application. */
        SetWallPaper = 2,                       /** Set wallpaper. **/
        SetRingTone = 3,                        /** Set ringtone. **/
        SetTheme = 4,                           /** Set theme. **/
        FileInstall = Install,

        // Names used by the UI (004)
        SaveToDevice = Install,
        EInstall = Install,
        SetAsWallpaper = SetWallPaper,
        SetAsRingtone = SetRingTone,
        SetAsTheme = SetTheme
    }
}
