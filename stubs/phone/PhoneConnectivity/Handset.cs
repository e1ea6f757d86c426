// Stand-in for a handset reached through the PC connectivity layer. A phone is a folder:
//   phone.xml          identity (serial number, model, friendly name, SSID, family UID, versions, network and
//                      client info), its drives with their total size, and what is set as wallpaper, ringtone, theme
//   C/, E/ ...         the files of each drive: the phone path C:\Data\Images\a.jpg is the file C/Data/Images/a.jpg
//   applications.xml   the installed applications
//   history.xml        the purchase history kept on the phone
//   sms/               the text messages the phone sent, one file each
// A drive's free memory is its total size less the size of its files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace PhoneConnectivity
{
    public enum HandsetError
    {
        NotConnected,
        FileNotFound,
        FolderNotFound,
        MemoryFull,
        Cancelled
    }

    public class HandsetException : Exception
    {
        public HandsetException(HandsetError error, string message)
            : base(message)
        {
            Error = error;
        }

        public HandsetError Error { get; private set; }
    }

    /// <summary>
    /// A drive of the phone: its letter, kind ("device", "memcard" or "harddrive"), the folder the
    /// phone's content lives in ("C:\Data\"), and its memory.
    /// </summary>
    public class HandsetDrive
    {
        public string Letter;
        public string MediaType;
        public string Root;
        public long Total;
        public long Available;
    }

    public class HandsetFile
    {
        public string Name;
        public long Size;
        public DateTime Modified;
    }

    public class HandsetApplication
    {
        public string Uid;
        public string Name;
        public string Version;
        public bool IsTheme;
    }

    public class Handset
    {
        private readonly XmlDocument m_phone = new XmlDocument();
        private readonly object m_lock = new object();

        public Handset(string folder)
        {
            Folder = folder;
            m_phone.Load(Path.Combine(folder, "phone.xml"));
        }

        public string Folder { get; private set; }

        private string Value(string name)
        {
            XmlNode node = m_phone.DocumentElement.SelectSingleNode(name);
            return node == null ? String.Empty : node.InnerText;
        }

        private string Fragment(string name)
        {
            XmlNode node = m_phone.DocumentElement.SelectSingleNode(name);
            return node == null ? String.Empty : node.InnerXml;
        }

        private void SetValue(string name, string value)
        {
            lock (m_lock)
            {
                XmlNode node = m_phone.DocumentElement.SelectSingleNode(name);
                if (node == null)
                    node = m_phone.DocumentElement.AppendChild(m_phone.CreateElement(name));
                node.InnerText = value;
                m_phone.Save(Path.Combine(Folder, "phone.xml"));
            }
        }

        public bool IsConnected
        {
            get { return File.Exists(Path.Combine(Folder, "phone.xml")); }
        }

        public string SerialNumber { get { return Value("serialNumber"); } }
        public string Model { get { return Value("model"); } }
        public string DeviceModel { get { return Value("deviceModel"); } }
        public string FamilyUid { get { return Value("familyUid"); } }
        public string Ssid { get { return Value("ssid"); } }
        public string DeviceInfo { get { return Value("deviceInfo"); } }
        public string VersionInfo { get { return Value("versionInfo"); } }
        public string MobileClientVersion { get { return Value("mobileClientVersion"); } }
        public string NetworkInfo { get { return Fragment("networkInfo"); } }
        public string ClientInfo { get { return Fragment("clientInfo"); } }
        public bool IsCatalogsCompatible { get { return Value("catalogsCompatible") != "false"; } }
        public string Wallpaper { get { return Value("wallpaper"); } }
        public string Ringtone { get { return Value("ringtone"); } }
        public string Theme { get { return Value("theme"); } }

        public string FriendlyName
        {
            get { return Value("friendlyName"); }
            set { SetValue("friendlyName", value); }
        }

        /// <summary>
        /// The phone's folders by what they hold (keys such as PhoneMemoryRoot, MemoryCardRoot, Images, DigitalSounds),
        /// in the order of phone.xml: the drives' roots, then folders relative to a root ("Sounds\Digital\").
        /// </summary>
        public List<KeyValuePair<string, string>> Paths
        {
            get
            {
                List<KeyValuePair<string, string>> paths = new List<KeyValuePair<string, string>>();
                foreach (XmlElement node in m_phone.DocumentElement.SelectNodes("path"))
                    paths.Add(new KeyValuePair<string, string>(node.GetAttribute("key"), node.InnerText));
                return paths;
            }
        }

        public List<HandsetDrive> Drives
        {
            get
            {
                List<HandsetDrive> drives = new List<HandsetDrive>();
                foreach (XmlElement node in m_phone.DocumentElement.SelectNodes("drive"))
                {
                    HandsetDrive drive = new HandsetDrive();
                    drive.Letter = node.GetAttribute("letter");
                    drive.MediaType = node.GetAttribute("type");
                    drive.Root = node.GetAttribute("root");
                    drive.Total = Int64.Parse(node.GetAttribute("total"), CultureInfo.InvariantCulture);
                    drive.Available = drive.Total - Used(Path.Combine(Folder, drive.Letter));
                    drives.Add(drive);
                }
                return drives;
            }
        }

        private static long Used(string folder)
        {
            long used = 0;
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                    used += new FileInfo(file).Length;
            }
            return used;
        }

        /// <summary>
        /// The file or folder of the phone that a phone path names ("\\C:\Data\Images\a.jpg" or "C:\Data\Images\").
        /// </summary>
        public string LocalPath(string phonePath)
        {
            string path = phonePath.TrimStart('\\');
            if (path.Length < 2 || path[1] != ':')
                throw new HandsetException(HandsetError.FolderNotFound, "Not a path of the phone: " + phonePath);
            string local = Path.Combine(Folder, path.Substring(0, 1).ToUpperInvariant());
            foreach (string part in path.Substring(2).Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
                local = Path.Combine(local, part);
            return local;
        }

        private HandsetDrive DriveOf(string phonePath)
        {
            string letter = phonePath.TrimStart('\\').Substring(0, 1).ToUpperInvariant();
            foreach (HandsetDrive drive in Drives)
                if (drive.Letter.ToUpperInvariant() == letter)
                    return drive;
            throw new HandsetException(HandsetError.FolderNotFound, "The phone has no drive " + letter + ":");
        }

        public List<HandsetFile> ListFiles(string phoneFolder)
        {
            string folder = LocalPath(phoneFolder);
            if (!Directory.Exists(folder))
                throw new HandsetException(HandsetError.FolderNotFound, "No folder " + phoneFolder);
            List<HandsetFile> files = new List<HandsetFile>();
            foreach (string file in Directory.GetFiles(folder))
            {
                FileInfo info = new FileInfo(file);
                files.Add(new HandsetFile { Name = info.Name, Size = info.Length, Modified = info.LastWriteTime });
            }
            return files;
        }

        /// <summary>
        /// Copies a PC file into a folder of the phone, telling the percentage done; progress returns false to cancel.
        /// A name that is taken gets a number. Returns the name written.
        /// </summary>
        public string CopyToPhone(string pcFile, string phoneFolder, string name, Func<int, bool> progress)
        {
            if (!File.Exists(pcFile))
                throw new HandsetException(HandsetError.FileNotFound, "No file " + pcFile);
            HandsetDrive drive = DriveOf(phoneFolder);
            if (new FileInfo(pcFile).Length > drive.Available)
                throw new HandsetException(HandsetError.MemoryFull, "Not enough memory on " + drive.Letter + ":");
            string folder = LocalPath(phoneFolder);
            Directory.CreateDirectory(folder);
            string target = Path.Combine(folder, name);
            for (int i = 1; File.Exists(target); i++)
                target = Path.Combine(folder, Path.GetFileNameWithoutExtension(name) + "(" + i + ")" + Path.GetExtension(name));
            Copy(pcFile, target, progress);
            return Path.GetFileName(target);
        }

        /// <summary>
        /// Copies a file of the phone to the PC.
        /// </summary>
        public void CopyFromPhone(string phoneFile, string pcFile, Func<int, bool> progress)
        {
            string source = LocalPath(phoneFile);
            if (!File.Exists(source))
                throw new HandsetException(HandsetError.FileNotFound, "No file " + phoneFile);
            Copy(source, pcFile, progress);
        }

        private void Copy(string source, string target, Func<int, bool> progress)
        {
            byte[] buffer = new byte[16384];
            try
            {
                using (FileStream input = File.OpenRead(source))
                using (FileStream output = File.Create(target))
                {
                    long done = 0;
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        if (!IsConnected)
                            throw new HandsetException(HandsetError.NotConnected, "The phone was disconnected");
                        output.Write(buffer, 0, read);
                        done += read;
                        if (!progress((int)(done * 99 / Math.Max(1, input.Length))))
                            throw new HandsetException(HandsetError.Cancelled, "Cancelled");
                    }
                }
            }
            catch (Exception)
            {
                File.Delete(target);
                throw;
            }
        }

        public void DeleteFile(string phoneFile)
        {
            string file = LocalPath(phoneFile);
            if (!File.Exists(file))
                throw new HandsetException(HandsetError.FileNotFound, "No file " + phoneFile);
            File.Delete(file);
        }

        public void SetWallpaper(string phoneFile) { SetContent("wallpaper", phoneFile); }
        public void SetRingtone(string phoneFile) { SetContent("ringtone", phoneFile); }
        public void SetTheme(string phoneFile) { SetContent("theme", phoneFile); }

        private void SetContent(string name, string phoneFile)
        {
            if (!File.Exists(LocalPath(phoneFile)))
                throw new HandsetException(HandsetError.FileNotFound, "No file " + phoneFile);
            SetValue(name, phoneFile.TrimStart('\\'));
        }

        private XmlDocument LoadApplications()
        {
            XmlDocument document = new XmlDocument();
            string file = Path.Combine(Folder, "applications.xml");
            if (File.Exists(file))
                document.Load(file);
            else
                document.AppendChild(document.CreateElement("applications"));
            return document;
        }

        public List<HandsetApplication> Applications
        {
            get
            {
                List<HandsetApplication> applications = new List<HandsetApplication>();
                lock (m_lock)
                {
                    foreach (XmlElement node in LoadApplications().DocumentElement.SelectNodes("application"))
                    {
                        applications.Add(new HandsetApplication { Uid = node.GetAttribute("uid"), Name = node.GetAttribute("name"),
                                                                  Version = node.GetAttribute("version"), IsTheme = node.GetAttribute("theme") == "true" });
                    }
                }
                return applications;
            }
        }

        /// <summary>
        /// Installs an installation package copied to the phone: the application (or theme) is named after the file,
        /// and its UID is made from the name.
        /// </summary>
        public HandsetApplication Install(string phoneFile, bool theme)
        {
            string file = LocalPath(phoneFile);
            if (!File.Exists(file))
                throw new HandsetException(HandsetError.FileNotFound, "No file " + phoneFile);
            string name = Path.GetFileNameWithoutExtension(file);
            uint hash = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
                hash = (hash ^ b) * 16777619;
            HandsetApplication application = new HandsetApplication { Uid = "0x" + hash.ToString("X8"), Name = name, Version = "1.0", IsTheme = theme };
            lock (m_lock)
            {
                XmlDocument document = LoadApplications();
                foreach (XmlElement node in document.DocumentElement.SelectNodes("application[@uid='" + application.Uid + "']"))
                    document.DocumentElement.RemoveChild(node);
                XmlElement element = document.CreateElement("application");
                element.SetAttribute("uid", application.Uid);
                element.SetAttribute("name", application.Name);
                element.SetAttribute("version", application.Version);
                if (theme)
                    element.SetAttribute("theme", "true");
                document.DocumentElement.AppendChild(element);
                document.Save(Path.Combine(Folder, "applications.xml"));
            }
            return application;
        }

        /// <summary>
        /// Removes an installed application; false if there is none with that UID.
        /// </summary>
        public bool Uninstall(string uid)
        {
            lock (m_lock)
            {
                XmlDocument document = LoadApplications();
                XmlNodeList nodes = document.DocumentElement.SelectNodes("application[@uid='" + uid + "']");
                foreach (XmlNode node in nodes)
                    document.DocumentElement.RemoveChild(node);
                document.Save(Path.Combine(Folder, "applications.xml"));
                return nodes.Count > 0;
            }
        }

        /// <summary>
        /// Sends a text message: it is kept in sms/, one file a message ("to: number", then the text).
        /// </summary>
        public void SendSms(string address, string message)
        {
            if (!IsConnected)
                throw new HandsetException(HandsetError.NotConnected, "The phone is not connected");
            string folder = Path.Combine(Folder, "sms");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff", CultureInfo.InvariantCulture) + ".txt");
            for (int i = 1; File.Exists(file); i++)
                file = Path.Combine(folder, Path.GetFileNameWithoutExtension(file) + "-" + i + ".txt");
            File.WriteAllText(file, "to: " + address + Environment.NewLine + message);
        }

        public List<string> SentSms
        {
            get
            {
                string folder = Path.Combine(Folder, "sms");
                List<string> messages = new List<string>();
                if (Directory.Exists(folder))
                {
                    string[] files = Directory.GetFiles(folder, "*.txt");
                    Array.Sort(files, StringComparer.Ordinal);
                    foreach (string file in files)
                        messages.Add(File.ReadAllText(file));
                }
                return messages;
            }
        }

        /// <summary>
        /// Copies the phone's purchase history to a PC file (an empty history if the phone has none).
        /// </summary>
        public void ReadPurchaseHistory(string pcFile)
        {
            string history = Path.Combine(Folder, "history.xml");
            if (File.Exists(history))
                File.Copy(history, pcFile, true);
            else
                File.WriteAllText(pcFile, "<PurchaseHistory><Element /></PurchaseHistory>");
        }

        /// <summary>
        /// Merges the history elements of a PC file into the phone's purchase history: an element of the same
        /// catalog namespace and entity id is replaced; the file's removed elements are taken out.
        /// </summary>
        public void WritePurchaseHistory(string pcFile)
        {
            lock (m_lock)
            {
                XmlDocument phone = new XmlDocument();
                string history = Path.Combine(Folder, "history.xml");
                if (File.Exists(history))
                    phone.Load(history);
                else
                    phone.LoadXml("<PurchaseHistory><Element /></PurchaseHistory>");
                XmlNode items = phone.DocumentElement.SelectSingleNode("Element");

                XmlDocument pc = new XmlDocument();
                pc.Load(pcFile);
                foreach (XmlNode element in pc.SelectNodes("/PurchaseHistory/Element/HistoryElement | /PurchaseHistory/RemovedElement/HistoryElement"))
                {
                    foreach (XmlNode same in items.SelectNodes("HistoryElement"))
                        if (Same(same, element))
                            items.RemoveChild(same);
                    if (element.ParentNode.Name == "Element")
                        items.AppendChild(phone.ImportNode(element, true));
                }
                phone.Save(history);
            }
        }

        private static bool Same(XmlNode a, XmlNode b)
        {
            return a["CatalogNamespace"].InnerText == b["CatalogNamespace"].InnerText && a["EntityId"].InnerText == b["EntityId"].InnerText;
        }
    }
}
