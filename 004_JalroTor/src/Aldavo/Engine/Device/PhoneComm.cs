using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Aldavo.Common;
using Aldavo.Common.Queueing;
using Common;
using PhoneConnectivity;

namespace Aldavo.Engine.Device
{
    /// <summary>
    /// The phone module: listens on the engine's PhoneCommEvent and does each device command on its own
    /// queue and thread, through the phones the connectivity layer finds in the phones folder.
    /// It knows every phone that has been connected (kept in Devices.xml in the user folder), which one is
    /// active, and tells the engine when phones are connected, disconnected or changed.
    /// </summary>
    public class PhoneComm : AbstractRunnable, IEngineModule
    {
        private IEngine m_engine;
        private ISettings m_settings;
        private CommandQueue m_phoneCommQueue;
        private HandsetMonitor m_monitor;
        private readonly string m_phonesFolder;
        private readonly List<MobileDevice> m_devices = new List<MobileDevice>();
        private MobileDevice m_activeDevice;
        private string m_lastActiveSerial = String.Empty;
        private bool m_uiInitialized;
        private readonly object m_lock = new object();

        public PhoneComm(string phonesFolder)
        {
            m_phonesFolder = phonesFolder;
        }

        public IEngine Engine { get { return m_engine; } }
        public ISettings Settings { get { return m_settings; } }

        #region IEngineModule

        public void InitializeModule(IEngine engine, int queueLimit, ISettings settings)
        {
            m_engine = engine;
            m_settings = settings;
            m_phoneCommQueue = new CommandQueue(new PhoneCommMessageHandler(this), queueLimit);
            m_monitor = new HandsetMonitor(m_phonesFolder);
            m_monitor.Connected += OnConnected;
            m_monitor.Disconnected += OnDisconnected;
            m_monitor.Changed += OnChanged;
            LoadKnownDevices();
            m_engine.EngineDispatcher.PhoneCommEvent.AddListener(new CommandDelegate(OnPhoneCommEvent));
        }

        #endregion

        private void OnPhoneCommEvent(CommandItem item, IEngine engine, ISettings settings)
        {
            m_phoneCommQueue.EnqueueCommand(item);
        }

        protected override void Run()
        {
            m_startEvent.Set();
            m_phoneCommQueue.HandleQueue();
        }

        /// <summary>
        /// Starts watching the phones folder.
        /// </summary>
        public void StartMonitor()
        {
            m_monitor.Start();
        }

        /// <summary>
        /// Stops watching the phones, keeps the known ones, and ends the module's queue.
        /// </summary>
        public void ShutDown(bool quit)
        {
            m_monitor.Stop();
            SaveKnownDevices();
            if (quit)
            {
                m_phoneCommQueue.StopQueue();
            }
        }

        #region Phones

        public List<MobileDevice> Devices
        {
            get { lock (m_lock) { return new List<MobileDevice>(m_devices); } }
        }

        public MobileDevice ActiveDevice
        {
            get { return m_activeDevice; }
            set
            {
                m_activeDevice = value;
                if (value != null)
                {
                    m_lastActiveSerial = value.SerialNumber;
                }
            }
        }

        /// <summary>
        /// The active phone, or else the one active last time, the first connected, the first known.
        /// </summary>
        public MobileDevice PreferredDevice
        {
            get
            {
                if (m_activeDevice != null)
                {
                    return m_activeDevice;
                }
                MobileDevice connected = null;
                foreach (MobileDevice device in Devices)
                {
                    if (device.SerialNumber == m_lastActiveSerial)
                    {
                        return device;
                    }
                    if (connected == null && device.IsConnected)
                    {
                        connected = device;
                    }
                }
                return connected != null ? connected : (Devices.Count > 0 ? Devices[0] : null);
            }
        }

        /// <summary>
        /// The known phone of that serial number, or null.
        /// </summary>
        public MobileDevice Find(string serialNumber)
        {
            lock (m_lock)
            {
                return m_devices.Find(device => device.SerialNumber == serialNumber);
            }
        }

        public bool Forget(MobileDevice device)
        {
            bool removed;
            lock (m_lock)
            {
                removed = m_devices.Remove(device);
            }
            if (device == m_activeDevice)
            {
                m_activeDevice = null;
            }
            SaveKnownDevices();
            return removed;
        }

        /// <summary>
        /// The phone of a connected handset, known from now on.
        /// </summary>
        private MobileDevice Know(Handset handset)
        {
            lock (m_lock)
            {
                MobileDevice device = m_devices.Find(known => known.SerialNumber == handset.SerialNumber);
                if (device == null)
                {
                    device = new MobileDevice(handset);
                    m_devices.Add(device);
                }
                else
                {
                    device.Connect(handset);
                }
                return device;
            }
        }

        /// <summary>
        /// Registers the connected phone of that serial number; null if none is connected.
        /// </summary>
        public MobileDevice Create(string serialNumber)
        {
            MobileDevice known = Find(serialNumber);
            if (known != null)
            {
                return known;
            }
            if (Directory.Exists(m_phonesFolder))
            {
                foreach (string folder in Directory.GetDirectories(m_phonesFolder))
                {
                    try
                    {
                        Handset handset = new Handset(folder);
                        if (handset.SerialNumber == serialNumber)
                        {
                            MobileDevice device = Know(handset);
                            SaveKnownDevices();
                            return device;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return null;
        }

        private void OnConnected(Handset handset)
        {
            MobileDevice device = Know(handset);
            SaveKnownDevices();
            Notify(ECommandNumber.DeviceAddedNtf, device);
        }

        private void OnDisconnected(string folder)
        {
            foreach (MobileDevice device in Devices)
            {
                if (device.Folder == folder)
                {
                    device.Disconnect();
                    Notify(ECommandNumber.DeviceRemovedNtf, device);
                }
            }
        }

        private void OnChanged(Handset handset)
        {
            Notify(ECommandNumber.DeviceUpdatedNtf, Know(handset));
        }

        /// <summary>
        /// Sends a device notice to the engine, once the UI is there to hear it.
        /// </summary>
        public void Notify(ECommandNumber notice, object data)
        {
            if (m_uiInitialized)
            {
                CommandItem item = new CommandItem(notice);
                item.Object = data;
                m_engine.EnqueueCommand(item);
            }
        }

        /// <summary>
        /// Tells the UI how the phones were found: connected ones, known ones, done.
        /// </summary>
        public void EnumerateDevices()
        {
            m_uiInitialized = true;
            Notify(ECommandNumber.EnumeratingConnectedDevicesNtf, null);
            m_monitor.Scan();
            Notify(ECommandNumber.EnumeratingKnownDevicesNtf, null);
            Notify(ECommandNumber.EnumeratingDevicesDoneNtf, null);
        }

        private string KnownDevicesFile
        {
            get { return Path.Combine(m_settings.UserFolder, "Devices.xml"); }
        }

        private void LoadKnownDevices()
        {
            if (!File.Exists(KnownDevicesFile))
            {
                return;
            }
            XmlDocument document = new XmlDocument();
            document.Load(KnownDevicesFile);
            m_lastActiveSerial = document.DocumentElement.GetAttribute("active");
            lock (m_lock)
            {
                foreach (XmlElement device in document.DocumentElement.SelectNodes("device"))
                {
                    m_devices.Add(new MobileDevice(device));
                }
            }
        }

        public void SaveKnownDevices()
        {
            XmlDocument document = new XmlDocument();
            XmlElement devices = document.CreateElement("devices");
            devices.SetAttribute("active", m_lastActiveSerial);
            document.AppendChild(devices);
            foreach (MobileDevice device in Devices)
            {
                devices.AppendChild(device.ToXml(document));
            }
            Directory.CreateDirectory(m_settings.UserFolder);
            lock (m_lock)
            {
                document.Save(KnownDevicesFile);
            }
        }

        #endregion
    }
}
