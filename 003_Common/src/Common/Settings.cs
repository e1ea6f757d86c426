using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using Aldavo.Common;
using Aldavo.Common.Generic;
using Aldavo.Common.Queueing;

namespace Common
{
    /// <summary>
    /// The client's settings: defaults from AldavoConsts, kept in Settings.xml in the user folder
    /// (%APPDATA%\Nokia\Nokia Download!, ~/.config/Nokia/Nokia Download! under Mono).
    /// Listeners hear of each change, or of a batch of changes once Delay is set back to false.
    /// </summary>
    public class Settings : ISettings
    {
        private Dictionary<string, string> m_values = new Dictionary<string, string>();
        private string m_userFolder;
        private SettingsChanged m_settingsChanged;
        private bool m_delay;
        private bool m_changedWhileDelayed;
        private Process m_gcwProcess;

        /// <summary>
        /// Settings of the user folder of this user.
        /// </summary>
        public Settings()
            : this(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                             AldavoConsts.Company), AldavoConsts.ApplicationName))
        {
        }

        /// <summary>
        /// Settings kept in the given user folder.
        /// </summary>
        public Settings(string userFolder)
        {
            m_userFolder = userFolder;
            m_values["MasterUri"] = AldavoConsts.MasterUri;
            m_values["ProxyAddress"] = String.Empty;
            m_values["ServerTimeOut"] = "30000";
            m_values["Provisioning"] = AldavoConsts.Provisioning;
            m_values["Language"] = AldavoConsts.DefaultLanguage;
            m_values["MaxIconSize"] = String.Empty;
            m_values["CacheStoragePath"] = Path.Combine(userFolder, "Cache.dat");
            m_values["CacheExpirationPollingFrequency"] = "600";
            m_values["CacheMaxItemCount"] = "500";
            m_values["CacheScavengingTarget"] = "200";
            m_values["EnableCache"] = "True";
            m_values["FirstTimeDisclaimer"] = "True";
            m_values["DirectCopy"] = "False";
            m_values["AllowUpdate"] = "True";
            m_values["CookiesBaseDir"] = Path.Combine(userFolder, "Cookies");
            m_values["MyNokiaMiniview"] = String.Empty;
            m_values["MyNokia"] = String.Empty;
            m_values["DateFormatString"] = DateFormatStrings.YearMonthDayFull;
            m_values["DateSeparator"] = DateSeparators.Dash;
            m_values["PhonesFolder"] = Path.Combine(userFolder, "Phones");
            Load();
        }

        /// <summary>
        /// Path of the settings file.
        /// </summary>
        public string FileName
        {
            get { return Path.Combine(m_userFolder, AldavoConsts.SettingsFileName); }
        }

        private void Load()
        {
            if (!File.Exists(FileName))
            {
                return;
            }
            XmlDocument document = new XmlDocument();
            document.Load(FileName);
            foreach (XmlNode node in document.DocumentElement.ChildNodes)
            {
                if (node is XmlElement && m_values.ContainsKey(node.Name))
                {
                    m_values[node.Name] = node.InnerText;
                }
            }
        }

        /// <summary>
        /// Writes the settings file.
        /// </summary>
        public void Save()
        {
            Directory.CreateDirectory(m_userFolder);
            XmlWriterSettings xmlSettings = new XmlWriterSettings();
            xmlSettings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(FileName, xmlSettings))
            {
                writer.WriteStartElement("Settings");
                foreach (KeyValuePair<string, string> value in m_values)
                {
                    writer.WriteElementString(value.Key, value.Value);
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Listener of the engine's EngineEvent: saves the settings on SaveSettings.
        /// </summary>
        public void OnEngineEvent(CommandItem item, IEngine engine, ISettings settings)
        {
            if (item.CommandNumber == ECommandNumber.SaveSettings)
            {
                Save();
            }
        }

        private string Get(string name)
        {
            return m_values[name];
        }

        private void Set(string name, string value)
        {
            if (m_values[name] == value)
            {
                return;
            }
            m_values[name] = value;
            if (m_delay)
            {
                m_changedWhileDelayed = true;
            }
            else
            {
                FireSettingsChanged();
            }
        }

        private int GetInt(string name)
        {
            return Int32.Parse(Get(name), CultureInfo.InvariantCulture);
        }

        private void SetInt(string name, int value)
        {
            Set(name, value.ToString(CultureInfo.InvariantCulture));
        }

        private bool GetBool(string name)
        {
            return Boolean.Parse(Get(name));
        }

        private void SetBool(string name, bool value)
        {
            Set(name, value.ToString());
        }

        private void FireSettingsChanged()
        {
            SettingsChanged settingsChanged = m_settingsChanged;
            if (settingsChanged != null)
            {
                settingsChanged();
            }
        }

        /// <summary>
        /// Where the phone connectivity finds the connected phones.
        /// </summary>
        public string PhonesFolder
        {
            get { return Get("PhonesFolder"); }
            set { Set("PhonesFolder", value); }
        }

        #region ISettings Members

        public string MasterUri
        {
            get { return Get("MasterUri"); }
            set { Set("MasterUri", value); }
        }

        public string ProxyAddress
        {
            get { return Get("ProxyAddress"); }
            set { Set("ProxyAddress", value); }
        }

        /// <summary>
        /// Server time-out in milliseconds (it goes to HttpWebRequest.Timeout).
        /// </summary>
        public int ServerTimeOut
        {
            get { return GetInt("ServerTimeOut"); }
            set { SetInt("ServerTimeOut", value); }
        }

        public string Provisioning
        {
            get { return Get("Provisioning"); }
            set { Set("Provisioning", value); }
        }

        public string ApplicationFolder
        {
            get { return Folders.GetExecutingFolder(); }
        }

        public string UserFolder
        {
            get { return m_userFolder; }
        }

        public string DefaultTheme
        {
            get { return AldavoConsts.DefaultTheme; }
        }

        public string Language
        {
            get { return Get("Language"); }
            set { Set("Language", value); }
        }

        public string MaxIconSize
        {
            get { return Get("MaxIconSize"); }
            set { Set("MaxIconSize", value); }
        }

        public string ApplicationVersion
        {
            get { return RunningVersion.ToString(); }
        }

        /// <summary>
        /// The cache file.
        /// </summary>
        public string CacheStoragePath
        {
            get { return Get("CacheStoragePath"); }
            set { Set("CacheStoragePath", value); }
        }

        /// <summary>
        /// Seconds between two expiration checks of the cache.
        /// </summary>
        public int CacheExpirationPollingFrequency
        {
            get { return GetInt("CacheExpirationPollingFrequency"); }
            set { SetInt("CacheExpirationPollingFrequency", value); }
        }

        public int CacheMaxItemCount
        {
            get { return GetInt("CacheMaxItemCount"); }
            set { SetInt("CacheMaxItemCount", value); }
        }

        public int CacheScavengingTarget
        {
            get { return GetInt("CacheScavengingTarget"); }
            set { SetInt("CacheScavengingTarget", value); }
        }

        public bool EnableCache
        {
            get { return GetBool("EnableCache"); }
            set { SetBool("EnableCache", value); }
        }

        /// <summary>
        /// True until the first-time disclaimer is accepted.
        /// </summary>
        public bool FirstTimeDisclaimer
        {
            get { return GetBool("FirstTimeDisclaimer"); }
            set { SetBool("FirstTimeDisclaimer", value); }
        }

        public DateFormat DateFormat
        {
            get
            {
                DateFormat format = new DateFormat();
                format.DateFormatString = Get("DateFormatString");
                format.DateSeparator = Get("DateSeparator");
                return format;
            }
            set
            {
                Set("DateFormatString", value.DateFormatString);
                Set("DateSeparator", value.DateSeparator);
            }
        }

        public bool DirectCopy
        {
            get { return GetBool("DirectCopy"); }
            set { SetBool("DirectCopy", value); }
        }

        /// <summary>
        /// While true, changes are gathered; setting it back to false tells the listeners once.
        /// </summary>
        public bool Delay
        {
            get { return m_delay; }
            set
            {
                m_delay = value;
                if (!m_delay && m_changedWhileDelayed)
                {
                    m_changedWhileDelayed = false;
                    FireSettingsChanged();
                }
            }
        }

        public Process GCWProcess
        {
            get { return m_gcwProcess; }
            set { m_gcwProcess = value; }
        }

        public Version RunningVersion
        {
            get
            {
                Assembly assembly = Assembly.GetEntryAssembly();
                return (assembly == null ? Assembly.GetExecutingAssembly() : assembly).GetName().Version;
            }
        }

        public bool AllowUpdate
        {
            get { return GetBool("AllowUpdate"); }
        }

        public string CookiesBaseDir
        {
            get { return Get("CookiesBaseDir"); }
            set { Set("CookiesBaseDir", value); }
        }

        public string MyNokiaMiniview
        {
            get { return Get("MyNokiaMiniview"); }
            set { Set("MyNokiaMiniview", value); }
        }

        public string MyNokia
        {
            get { return Get("MyNokia"); }
            set { Set("MyNokia", value); }
        }

        public void AddListener(SettingsChanged stgChanged)
        {
            m_settingsChanged += stgChanged;
        }

        public void RemoveListener(SettingsChanged stgChanged)
        {
            m_settingsChanged -= stgChanged;
        }

        #endregion
    }
}
