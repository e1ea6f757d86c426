using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;

namespace Aldavo.Common.DataTypes
{
    /// <summary>
    /// Mostly read-only view of a device; only ThemeFileName and DeviceValidity can be set through
    /// it.
    /// </summary>
    public interface IDevice
    {
        /// <summary>
        /// Gets the serial number of the device.
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// Friendly name, can be set by user within client software. 
        /// Default will be queried from device or filled with something nice.
        /// </summary>
        string FriendlyName { get; }

        /// <summary>
        /// Device model, can be empty if device Compatibility is Unknown.
        /// </summary>
        string Model { get; }

        string DeviceModel { get; }

        /// <summary>
        /// Get the content types supported by the device
        /// </summary>
        List<int> MediaTypes { get; }

        /// <summary>
        /// True if device is currently connected.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// True if internal file system of device is currently accessible.
        /// </summary>
        bool IsFileSystemOpen { get; }


        #region For the moment we use device Engine to deal with
        /// <summary>
        /// Selected theme for this device, filename of zip file.
        /// </summary>
        string ThemeFileName { get; set; }
        #endregion

        /// <summary>
        /// Service Set Identifier. SSID uses both uppercase and lowercase letters in its encoding.
        /// </summary>
        string SSID { get; }

        /// <summary>
        /// Explains whether it is possible to browse a Preminet 2.0 Aldavo.
        /// </summary>
        bool IsCatalogsCompatible { get; }

        //NSeries Feature
        bool IsNSeriesDevice { get; }
        #region Device Info
        /// <summary>
        /// Unlike the other device info members, validity is writable, so callers can change it
        /// after the device is read.
        /// </summary>
        EDeviceValidity DeviceValidity { get; set; }
        string DeviceInfo { get; }
        string ClientInfo { get; }
        string FamilyUid { get; }
        string NetworkInfo { get; }  //  this field is not include in Mobile Device File Class
        string VersionInfo { get; }  //  this field is not include in Mobile Device File Class
    #endregion
        /// <summary>
        /// MemoryStatus is a struct, so each read returns a copy; changing its fields does not
        /// change the device's value.
        /// </summary>
        MemoryStatus ExternalMemoryStatus { get; }

        uint GetPurchaseHistoryFromDevice(string strHistoryFilePath);
        uint SetPurchaseHistoryToDevice(string strHistoryFilePath);

        //Engine Version
        string MobileClientVersion { get; }
    }
}
