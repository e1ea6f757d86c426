namespace Aldavo.Common.DataTypes
{
    /// <summary>
    /// Enumerates possible ways to handle overwriting of files.
    /// </summary>
    public enum EFileTransferOption
    {
        /// <summary>
        /// Rename is 0, so it is the default value of this enum.
        /// </summary>
        Rename = 0,     /** Save extra copy with unique name. */
        Overwrite = 1,  /** Overwrite existing items. */
        SkipIfExist = 2 /** Don't save new file, but keep old. */
    }
}
