using System.Runtime.InteropServices.ComTypes;

namespace Aldavo.Common.DataTypes
{
    #region Classes
    /// <summary>
    /// Represents one file in the device.
    /// </summary>
    public interface IDeviceFileInfo
    {       
        string Name { get; }            /**< Filename without path.*/
        uint Attributes { get; }        /**< Datasource dependent file attributes.*/
        /// <summary>
        /// FILETIME holds the time as two 32-bit halves of one 64-bit value.
        /// </summary>
        FILETIME FileTime { get; }

        /// <summary>
        /// As a uint, the size cannot exceed 4294967295 bytes, just under 4 GiB.
        /// </summary>
        uint FileSize { get; }          /**< Filesize in bytes. */
        string MIMEType { get; }        /**< Content type of the file. Mandatory, if Media type is not defined. */
        string Location { get; }        /**< Location where to save or remove this file in the device. */
    }
    #endregion
}
