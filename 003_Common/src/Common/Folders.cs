using System;
using System.IO;
using Aldavo.Common;
using Aldavo.Common.DataTypes;

namespace Common
{
    /// <summary>
    /// Where the client keeps its files. Each folder is made when asked for,
    /// and returned without a trailing separator.
    /// Per-phone folders are under the user folder, in a folder named by the phone's serial number.
    /// </summary>
    public static class Folders
    {
        private static string Ensure(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Folder of the running program.
        /// </summary>
        public static string GetExecutingFolder()
        {
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Folder of the help files.
        /// </summary>
        public static string GetHelpFolder()
        {
            return Path.Combine(GetExecutingFolder(), "Help");
        }

        /// <summary>
        /// Folder of the device pictures (model_device.zip).
        /// </summary>
        public static string GetDevicesFolder()
        {
            return Ensure(Path.Combine(GetExecutingFolder(), "Devices"));
        }

        /// <summary>
        /// Folder of one phone (the user folder when there is no phone).
        /// </summary>
        public static string GetDeviceFolder(ISettings settings, IDevice device)
        {
            if (device == null || String.IsNullOrEmpty(device.SerialNumber))
            {
                return Ensure(settings.UserFolder);
            }
            return Ensure(Path.Combine(settings.UserFolder, device.SerialNumber));
        }

        public static string GetDownloadsFolder(ISettings settings, IDevice device)
        {
            return Ensure(Path.Combine(GetDeviceFolder(settings, device), AldavoConsts.DownloadedFolder));
        }

        public static string GetIconDownloadsFolder(ISettings settings, IDevice device)
        {
            return Ensure(Path.Combine(GetDeviceFolder(settings, device), "Icons"));
        }

        public static string GetGuidesAndManualsFolder(ISettings settings, IDevice device)
        {
            return Ensure(Path.Combine(GetDeviceFolder(settings, device), AldavoConsts.GuidesAndManualsFolder));
        }

        /// <summary>
        /// Files copied from the phone to the PC.
        /// </summary>
        public static string GetImportedFolder(ISettings settings, IDevice device)
        {
            return Ensure(Path.Combine(GetDeviceFolder(settings, device), "Imported"));
        }

        /// <summary>
        /// Files transferred to the phone.
        /// </summary>
        public static string GetTransferredFolder(ISettings settings, IDevice device)
        {
            return Ensure(Path.Combine(GetDeviceFolder(settings, device), "Transferred"));
        }

        public static string GetTempFolder(ISettings settings)
        {
            return Ensure(Path.Combine(settings.UserFolder, "Temp"));
        }

        /// <summary>
        /// Downloaded themes (model_theme.zip), where SkinReaderFactory reads them: the skins folder of the program.
        /// </summary>
        public static string GetThemesFolder(ISettings settings)
        {
            return Ensure(Path.Combine(settings.ApplicationFolder, "skins"));
        }
    }
}
