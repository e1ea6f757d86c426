using System.Runtime.InteropServices.ComTypes;
using Aldavo.Common.DataTypes;

namespace Aldavo.Engine.Device
{
    /// <summary>
    /// A file in a folder of the phone, as the file list reports it.
    /// </summary>
    public class DeviceFileInfo : IDeviceFileInfo
    {
        private string m_name;
        private uint m_fileSize;
        private string m_mimeType;
        private string m_location;

        public DeviceFileInfo(string name, uint fileSize, string mimeType, string location)
        {
            m_name = name;
            m_fileSize = fileSize;
            m_mimeType = mimeType;
            m_location = location;
        }

        public string Name { get { return m_name; } }

        public uint Attributes { get { return 0; } }

        public FILETIME FileTime { get { return new FILETIME(); } }

        public uint FileSize { get { return m_fileSize; } }

        public string MIMEType { get { return m_mimeType; } }

        /// <summary>
        /// The folder of the phone the file is in, as it was asked for.
        /// </summary>
        public string Location { get { return m_location; } }
    }
}
