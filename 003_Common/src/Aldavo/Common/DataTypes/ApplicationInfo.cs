using System;

namespace Aldavo.Common.DataTypes
{
    /// <summary>
    /// Information about an application installed in the device.
    /// </summary>
    [Serializable]
    public struct ApplicationInfo
    {
        public string Uid;
        public string Name;
        public string Version;
        public bool Uninstalled;
    }

    /// <summary>
    /// Result of deleting one file.
    /// </summary>
    public struct DeleteFileInfo
    {
        public string FileName;
        public bool Deleted;
    }

    /// <summary>
    /// Rights object of a DRM protected content.
    /// </summary>
    public struct RightsObject
    {
        public string Uri;
        public string Mime;
        public string DataBlock;
    }
}
