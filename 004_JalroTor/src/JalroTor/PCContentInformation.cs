/*
 * Resolves the downloads folder and the guides-and-manuals folder for the stored settings and
 * active device, passing both to Folders on each call so every result reflects their current
 * state.
 */
using System;

using Common;

using Aldavo.Common;
using Aldavo.Common.DataTypes;

namespace JalroTor
{
    public class PCContentInformation : IPCContentInformation
    {
        ISettings m_settings = null;
        IDevice m_activeDevice = null;

        public PCContentInformation(ISettings settings, IDevice activeDevice)
        {
            m_settings = settings;
            m_activeDevice = activeDevice;
        }

        public String DownloadedFolder()
        {
            return Folders.GetDownloadsFolder(m_settings, m_activeDevice);
        }

        public String GuidesAndManualsFolder()
        {
            return Folders.GetGuidesAndManualsFolder(m_settings, m_activeDevice);
        }
    }
}
