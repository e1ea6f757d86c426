// Stand-in for the content store's server: its catalog data, read from data/store.xml (see that file).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace StoreServer
{
    /// <summary>
    /// An item for sale: what it is, its file, icon and preview (paths under the data folder), its price
    /// (none: free), and where it goes ("terminal", "PC" or "services").
    /// </summary>
    public class StoreItem
    {
        public string Id, Name, Description, Purpose, Mime, File, Icon, Preview, Target, Price, Currency, Version;
        public bool RequirePurchaseProcess;

        public bool Free
        {
            get { return String.IsNullOrEmpty(Price); }
        }
    }

    /// <summary>
    /// A folder of a catalog, with folders, items and searches in it.
    /// </summary>
    public class StoreFolder
    {
        public string Id, Name, Description, Icon, Role, Disclaimer;
        public readonly List<StoreFolder> Folders = new List<StoreFolder>();
        public readonly List<StoreItem> Items = new List<StoreItem>();
        public readonly List<StoreFolder> Searches = new List<StoreFolder>();
    }

    public class StoreSubscription
    {
        public string Id, Type, Price, Currency, ExpiredOn;
        public int Days, Downloads;
        public bool Valid;
    }

    public class Store
    {
        /// <summary>
        /// The catalogs: the store's content sources, and the ones in the role "extras" or "userGuides".
        /// </summary>
        public readonly List<StoreFolder> Catalogs = new List<StoreFolder>();
        public readonly List<StoreSubscription> Subscriptions = new List<StoreSubscription>();
        public readonly Dictionary<string, string> Cookies = new Dictionary<string, string>();
        /// <summary>
        /// Plain configuration values: id, and a path on this server (or an absolute value).
        /// </summary>
        public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        /// <summary>
        /// By phone model (product code): the device picture and theme archives.
        /// </summary>
        public readonly Dictionary<string, KeyValuePair<string, string>> Devices = new Dictionary<string, KeyValuePair<string, string>>();
        /// <summary>
        /// The updates offered: target ("pcclient" or "client"), id, version, path.
        /// </summary>
        public readonly List<string[]> Updates = new List<string[]>();
        public readonly string Namespace;
        public readonly string SmsNumber;
        public readonly int ValidMinutes;

        public Store(string file)
        {
            XmlDocument document = new XmlDocument();
            document.Load(file);
            XmlElement store = document.DocumentElement;
            Namespace = store.GetAttribute("namespace");
            SmsNumber = store.GetAttribute("smsNumber");
            ValidMinutes = int.Parse(store.GetAttribute("validMinutes"), CultureInfo.InvariantCulture);
            foreach (XmlElement catalog in store.SelectNodes("catalog"))
                Catalogs.Add(ReadFolder(catalog));
            foreach (XmlElement cookie in store.SelectNodes("configuration/cookie"))
                Cookies[cookie.GetAttribute("key")] = cookie.GetAttribute("value");
            foreach (XmlElement value in store.SelectNodes("configuration/value"))
                Values[value.GetAttribute("id")] = value.GetAttribute("path");
            foreach (XmlElement device in store.SelectNodes("configuration/device"))
                Devices[device.GetAttribute("model")] = new KeyValuePair<string, string>(device.GetAttribute("image"), device.GetAttribute("theme"));
            foreach (XmlElement update in store.SelectNodes("configuration/update"))
                Updates.Add(new[] { update.GetAttribute("target"), update.GetAttribute("id"), update.GetAttribute("version"), update.GetAttribute("path") });
            foreach (XmlElement subscription in store.SelectNodes("subscription"))
            {
                Subscriptions.Add(new StoreSubscription
                {
                    Id = subscription.GetAttribute("id"), Type = subscription.GetAttribute("type"),
                    Price = subscription.GetAttribute("price"), Currency = subscription.GetAttribute("currency"),
                    Days = int.Parse(subscription.GetAttribute("days")), Downloads = int.Parse(subscription.GetAttribute("downloads")),
                    Valid = subscription.GetAttribute("state") == "valid", ExpiredOn = subscription.GetAttribute("expiredOn")
                });
            }
        }

        private static StoreFolder ReadFolder(XmlElement element)
        {
            StoreFolder folder = new StoreFolder
            {
                Id = element.GetAttribute("id"), Name = element.GetAttribute("name"), Description = element.GetAttribute("description"),
                Icon = element.GetAttribute("icon"), Role = element.GetAttribute("role"), Disclaimer = element.GetAttribute("disclaimer")
            };
            foreach (XmlElement child in element.ChildNodes.OfType())
            {
                if (child.Name == "folder")
                    folder.Folders.Add(ReadFolder(child));
                else if (child.Name == "search")
                    folder.Searches.Add(new StoreFolder { Id = child.GetAttribute("id"), Name = child.GetAttribute("name"), Description = child.GetAttribute("description"), Icon = child.GetAttribute("icon") });
                else if (child.Name == "item")
                {
                    folder.Items.Add(new StoreItem
                    {
                        Id = child.GetAttribute("id"), Name = child.GetAttribute("name"), Description = child.GetAttribute("description"),
                        Purpose = child.GetAttribute("purpose"), Mime = child.GetAttribute("mime"), File = child.GetAttribute("file"),
                        Icon = child.GetAttribute("icon"), Preview = child.GetAttribute("preview"), Target = child.GetAttribute("target"),
                        Price = child.GetAttribute("price"), Currency = child.GetAttribute("currency"), Version = child.GetAttribute("version"),
                        RequirePurchaseProcess = child.GetAttribute("requirePurchaseProcess") == "true"
                    });
                }
            }
            return folder;
        }

        /// <summary>
        /// The folder (catalog, folder or search) of that id, and the folder it is in; null if there is none.
        /// </summary>
        public StoreFolder FindFolder(string id)
        {
            foreach (StoreFolder catalog in Catalogs)
            {
                StoreFolder found = FindFolder(catalog, id);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static StoreFolder FindFolder(StoreFolder folder, string id)
        {
            if (folder.Id == id)
                return folder;
            foreach (StoreFolder search in folder.Searches)
                if (search.Id == id)
                    return search;
            foreach (StoreFolder child in folder.Folders)
            {
                StoreFolder found = FindFolder(child, id);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// The folder a search looks in.
        /// </summary>
        public StoreFolder FolderOfSearch(string searchId)
        {
            foreach (StoreFolder catalog in Catalogs)
            {
                StoreFolder found = FolderOfSearch(catalog, searchId);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static StoreFolder FolderOfSearch(StoreFolder folder, string searchId)
        {
            if (folder.Searches.Exists(search => search.Id == searchId))
                return folder;
            foreach (StoreFolder child in folder.Folders)
            {
                StoreFolder found = FolderOfSearch(child, searchId);
                if (found != null)
                    return found;
            }
            return null;
        }

        public StoreItem FindItem(string id)
        {
            return AllItems(null).Find(item => item.Id == id);
        }

        /// <summary>
        /// Every item in a folder and the folders in it (in all catalogs when null).
        /// </summary>
        public List<StoreItem> AllItems(StoreFolder folder)
        {
            List<StoreItem> items = new List<StoreItem>();
            if (folder == null)
            {
                foreach (StoreFolder catalog in Catalogs)
                    items.AddRange(AllItems(catalog));
                return items;
            }
            items.AddRange(folder.Items);
            foreach (StoreFolder child in folder.Folders)
                items.AddRange(AllItems(child));
            return items;
        }
    }

    internal static class XmlExtensions
    {
        public static IEnumerable<XmlElement> OfType(this XmlNodeList nodes)
        {
            foreach (XmlNode node in nodes)
                if (node is XmlElement)
                    yield return (XmlElement)node;
        }
    }
}
