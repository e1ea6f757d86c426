using System;
using System.Collections.Generic;
using System.Xml;
using Aldavo.Common.DataTypes;
using PhoneConnectivity;

namespace Aldavo.Engine.Device
{
    /// <summary>
    /// A phone the client knows: while it is connected, the handset it is reached through; otherwise the values
    /// last read from it. One instance a phone for the whole session; two are equal when their serial numbers are.
    /// </summary>
    public class MobileDevice : IDevice
    {
        private Handset m_handset;
        private string m_serialNumber = String.Empty;
        private string m_friendlyName = String.Empty;
        private string m_model = String.Empty;
        private string m_deviceModel = String.Empty;
        private string m_familyUid = String.Empty;
        private string m_ssid = "N/A";
        private string m_deviceInfo = String.Empty;
        private string m_versionInfo = String.Empty;
        private string m_mobileClientVersion = String.Empty;
        private string m_networkInfo = String.Empty;
        private string m_clientInfo = String.Empty;
        private bool m_catalogsCompatible;
        private string m_themeFileName = String.Empty;
        private EDeviceValidity m_deviceValidity = EDeviceValidity.Compatible;

        public MobileDevice(Handset handset)
        {
            Connect(handset);
        }

        /// <summary>
        /// A known phone that is not connected, as it was saved (see ToXml).
        /// </summary>
        public MobileDevice(XmlElement saved)
        {
            m_serialNumber = saved.GetAttribute("serialNumber");
            m_friendlyName = saved.GetAttribute("friendlyName");
            m_model = saved.GetAttribute("model");
            m_deviceModel = saved.GetAttribute("deviceModel");
            m_familyUid = saved.GetAttribute("familyUid");
            m_ssid = saved.GetAttribute("ssid");
            m_deviceInfo = saved.GetAttribute("deviceInfo");
            m_versionInfo = saved.GetAttribute("versionInfo");
            m_mobileClientVersion = saved.GetAttribute("mobileClientVersion");
            m_catalogsCompatible = saved.GetAttribute("catalogsCompatible") == "true";
            m_networkInfo = saved["networkInfo"] == null ? String.Empty : saved["networkInfo"].InnerXml;
            m_clientInfo = saved["clientInfo"] == null ? String.Empty : saved["clientInfo"].InnerXml;
        }

        public XmlElement ToXml(XmlDocument document)
        {
            XmlElement device = document.CreateElement("device");
            device.SetAttribute("serialNumber", m_serialNumber);
            device.SetAttribute("friendlyName", m_friendlyName);
            device.SetAttribute("model", m_model);
            device.SetAttribute("deviceModel", m_deviceModel);
            device.SetAttribute("familyUid", m_familyUid);
            device.SetAttribute("ssid", m_ssid);
            device.SetAttribute("deviceInfo", m_deviceInfo);
            device.SetAttribute("versionInfo", m_versionInfo);
            device.SetAttribute("mobileClientVersion", m_mobileClientVersion);
            device.SetAttribute("catalogsCompatible", m_catalogsCompatible ? "true" : "false");
            device.AppendChild(document.CreateElement("networkInfo")).InnerXml = m_networkInfo;
            device.AppendChild(document.CreateElement("clientInfo")).InnerXml = m_clientInfo;
            return device;
        }

        /// <summary>
        /// The phone is connected through this handset; its values are read again.
        /// </summary>
        public void Connect(Handset handset)
        {
            m_handset = handset;
            m_serialNumber = handset.SerialNumber;
            m_friendlyName = handset.FriendlyName;
            m_model = handset.Model;
            m_deviceModel = handset.DeviceModel;
            m_familyUid = handset.FamilyUid;
            m_ssid = String.IsNullOrEmpty(handset.Ssid) ? "N/A" : handset.Ssid;
            m_deviceInfo = handset.DeviceInfo;
            m_versionInfo = handset.VersionInfo;
            m_mobileClientVersion = handset.MobileClientVersion;
            m_networkInfo = handset.NetworkInfo;
            m_clientInfo = handset.ClientInfo;
            m_catalogsCompatible = handset.IsCatalogsCompatible;
            m_deviceValidity = m_catalogsCompatible ? EDeviceValidity.Compatible : EDeviceValidity.Incompatible;
        }

        /// <summary>
        /// The folder of the handset the phone was last connected through.
        /// </summary>
        public string Folder
        {
            get { return m_handset == null ? null : m_handset.Folder; }
        }

        public void Disconnect()
        {
            m_handset = null;
        }

        /// <summary>
        /// The handset of the connected phone; null when it is not connected.
        /// </summary>
        public Handset Handset
        {
            get { return IsConnected ? m_handset : null; }
        }

        public void Rename(string friendlyName)
        {
            if (Handset != null)
            {
                Handset.FriendlyName = friendlyName;
            }
            m_friendlyName = friendlyName;
        }

        #region IDevice Members

        public string SerialNumber { get { return m_serialNumber; } }

        public string FriendlyName { get { return m_friendlyName; } }

        public string Model { get { return m_model; } }

        public string DeviceModel { get { return m_deviceModel; } }

        public List<int> MediaTypes { get { return new List<int>(); } }

        public bool IsConnected { get { return m_handset != null && m_handset.IsConnected; } }

        public bool IsFileSystemOpen { get { return IsConnected; } }

        public string ThemeFileName
        {
            get { return m_themeFileName; }
            set { m_themeFileName = value; }
        }

        public string SSID { get { return m_ssid; } }

        public bool IsCatalogsCompatible { get { return m_catalogsCompatible; } }

        public bool IsNSeriesDevice { get { return m_deviceModel.StartsWith("NokiaN"); } }

        public EDeviceValidity DeviceValidity
        {
            get { return m_deviceValidity; }
            set { m_deviceValidity = value; }
        }

        public string DeviceInfo { get { return m_deviceInfo; } }

        public string ClientInfo { get { return m_clientInfo; } }

        public string FamilyUid { get { return m_familyUid; } }

        public string NetworkInfo { get { return m_networkInfo; } }

        public string VersionInfo { get { return m_versionInfo; } }

        /// <summary>
        /// The memory card, when the connected phone has one; else null.
        /// </summary>
        public MemoryStatus ExternalMemoryStatus
        {
            get
            {
                foreach (MemoryStatus status in MemoryStatuses)
                {
                    if (status.MediaType == "memcard")
                    {
                        return status;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Copies the phone's purchase history to a PC file; 0 when done.
        /// </summary>
        public uint GetPurchaseHistoryFromDevice(string strHistoryFilePath)
        {
            try
            {
                Handset.ReadPurchaseHistory(strHistoryFilePath);
                return 0;
            }
            catch (Exception)
            {
                return 1;
            }
        }

        /// <summary>
        /// Writes the history of a PC file into the phone's purchase history; 0 when done.
        /// </summary>
        public uint SetPurchaseHistoryToDevice(string strHistoryFilePath)
        {
            try
            {
                Handset.WritePurchaseHistory(strHistoryFilePath);
                return 0;
            }
            catch (Exception)
            {
                return 1;
            }
        }

        public string MobileClientVersion { get { return m_mobileClientVersion; } }

        #endregion

        /// <summary>
        /// The memory of each drive of the connected phone (none when it is not connected).
        /// </summary>
        public List<MemoryStatus> MemoryStatuses
        {
            get
            {
                List<MemoryStatus> statuses = new List<MemoryStatus>();
                Handset handset = Handset;
                if (handset != null)
                {
                    foreach (HandsetDrive drive in handset.Drives)
                    {
                        MemoryStatus status = new MemoryStatus();
                        status.DriveLetter = drive.Letter;
                        status.TotalAmount = drive.Total.ToString();
                        status.AvailableAmount = drive.Available.ToString();
                        status.MediaType = drive.MediaType;
                        statuses.Add(status);
                    }
                }
                return statuses;
            }
        }

        public override bool Equals(object obj)
        {
            IDevice device = obj as IDevice;
            return device != null && device.SerialNumber == m_serialNumber;
        }

        public override int GetHashCode()
        {
            return m_serialNumber.GetHashCode();
        }

        public override string ToString()
        {
            return m_friendlyName;
        }
    }
}
