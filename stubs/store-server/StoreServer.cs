// Stand-in for the content store's server. It answers, on 127.0.0.1, what the client (005_ServerComm) sends:
//   POST /config         the configuration request: catalogs, PC client configuration, cookies, updates
//   POST /store          Preminet 2.0 requests: browse, payment methods, make payment, subscriptions, search
//   GET  /files/..., /icons/..., /previews/..., /devices/..., /themes/..., /updates/..., /web/...   files of data/
//   GET  /notify/<ticket> an install notification
// Every answer is made from data/store.xml, the files in data/ and the request. It is also a billing stand-in:
// a paid item is not paid for (the purchase answers "payment required") unless a test calls MarkPaid for it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

namespace StoreServer
{
    public class StoreServer : IDisposable
    {
        private const string Preminet = "http://catalog.example/protocol/v/2/0";
        private const string Xsi = "http://www.w3.org/2001/XMLSchema-instance";

        private readonly HttpListener m_listener = new HttpListener();
        private readonly string m_data;
        private readonly Store m_store;
        private readonly HashSet<string> m_paid = new HashSet<string>();
        private readonly Dictionary<string, List<string>> m_transactions = new Dictionary<string, List<string>>();
        private readonly HashSet<string> m_cancelled = new HashSet<string>();
        private int m_counter;

        /// <summary>
        /// The tickets of the install notifications received.
        /// </summary>
        public readonly List<string> InstallNotifications = new List<string>();

        public readonly string BaseUri;

        /// <param name="port">0 for any free port</param>
        public StoreServer(string dataFolder, int port)
        {
            m_data = dataFolder;
            m_store = new Store(Path.Combine(dataFolder, "store.xml"));
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseUri = "http://127.0.0.1:" + port + "/";
            m_listener.Prefixes.Add(BaseUri);
            m_listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "StoreServer" }.Start();
        }

        /// <summary>
        /// Billing: the item counts as paid from now on. Only a test's own call does this.
        /// </summary>
        public void MarkPaid(string itemId)
        {
            lock (m_paid) { m_paid.Add(itemId); }
        }

        public void Dispose()
        {
            m_listener.Close();
        }

        private void Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = m_listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(delegate { Answer(context); });
            }
        }

        private void Answer(HttpListenerContext context)
        {
            try
            {
                string path = context.Request.Url.AbsolutePath;
                if (context.Request.HttpMethod == "POST")
                {
                    XmlDocument request = new XmlDocument();
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        request.LoadXml(reader.ReadToEnd());
                    string answer = path == "/config" ? Configuration(request.DocumentElement) : Preminet20(request.DocumentElement);
                    Send(context.Response, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(answer));
                }
                else if (path.StartsWith("/notify/"))
                {
                    lock (InstallNotifications) { InstallNotifications.Add(Uri.UnescapeDataString(path.Substring(8))); }
                    Send(context.Response, "text/plain", Encoding.ASCII.GetBytes("OK"));
                }
                else
                {
                    string file = Path.Combine(m_data, Uri.UnescapeDataString(path.TrimStart('/')).Replace('/', Path.DirectorySeparatorChar));
                    if (!Path.GetFullPath(file).StartsWith(Path.GetFullPath(m_data)) || !File.Exists(file))
                    {
                        context.Response.StatusCode = 404;
                        context.Response.Close();
                        return;
                    }
                    Send(context.Response, MimeOf(file), File.ReadAllBytes(file));
                }
            }
            catch (Exception ex)
            {
                try
                {
                    context.Response.StatusCode = 500;
                    Send(context.Response, "text/plain", Encoding.UTF8.GetBytes(ex.Message));
                }
                catch (Exception) { }
            }
        }

        private static void Send(HttpListenerResponse response, string contentType, byte[] body)
        {
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        private string MimeOf(string file)
        {
            foreach (StoreItem item in m_store.AllItems(null))
                if (item.File != null && Path.GetFullPath(Path.Combine(m_data, item.File)) == Path.GetFullPath(file))
                    return item.Mime;
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".png": return "image/png";
                case ".svg": return "image/svg+xml";
                case ".zip": return "application/zip";
                case ".html": return "text/html";
                case ".pdf": return "application/pdf";
                default: return "application/octet-stream";
            }
        }

        private string Url(string path)
        {
            return path.StartsWith("http") ? path : BaseUri + path;
        }

        private static XmlWriter Writer(StringBuilder text)
        {
            return XmlWriter.Create(text, new XmlWriterSettings { Indent = true, Encoding = Encoding.UTF8, OmitXmlDeclaration = true });
        }

        #region Configuration

        /// <summary>
        /// The configuration: the content sources, the PC client's catalogs and values (the device picture and theme
        /// for the phone model the request names), the cookies, and the updates.
        /// </summary>
        private string Configuration(XmlElement request)
        {
            string model = null;
            foreach (XmlElement identification in request.SelectNodes("*[local-name()='client']/*[local-name()='hardware']/*[local-name()='identification']"))
                if (identification.InnerText != "PC")
                    model = identification.InnerText;

            StringBuilder text = new StringBuilder();
            using (XmlWriter writer = Writer(text))
            {
                writer.WriteStartElement("configurationResponse");
                writer.WriteAttributeString("version", "1.0");
                writer.WriteAttributeString("expirationDelta", "86400");
                writer.WriteStartElement("clientConfiguration");
                writer.WriteStartElement("cookies");
                foreach (KeyValuePair<string, string> cookie in m_store.Cookies)
                {
                    writer.WriteStartElement("cookie");
                    writer.WriteAttributeString("key", cookie.Key);
                    writer.WriteAttributeString("type", "set");
                    writer.WriteAttributeString("expirationDelta", "0");
                    writer.WriteAttributeString("scope", "sim");
                    writer.WriteElementString("value", cookie.Value);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteStartElement("details");
                writer.WriteStartElement("detail");
                writer.WriteAttributeString("id", "contentSources");
                foreach (StoreFolder catalog in m_store.Catalogs)
                    if (catalog.Role == "")
                        ContentSource(writer, catalog);
                writer.WriteEndElement();
                writer.WriteStartElement("detail");
                writer.WriteAttributeString("id", "pcClientConfigurations");
                foreach (StoreFolder catalog in m_store.Catalogs)
                {
                    if (catalog.Role == "extrasUri" || catalog.Role == "userGuides")
                    {
                        writer.WriteStartElement("detail");
                        writer.WriteAttributeString("id", catalog.Role);
                        ContentSource(writer, catalog);
                        writer.WriteEndElement();
                    }
                }
                Dictionary<string, string> values = new Dictionary<string, string>();
                foreach (KeyValuePair<string, string> value in m_store.Values)
                    values[value.Key] = Url(value.Value);
                KeyValuePair<string, string> device;
                if (model != null && m_store.Devices.TryGetValue(model, out device))
                {
                    values["deviceImage"] = Url(device.Key);
                    if (device.Value != "")
                        values["deviceTheme"] = Url(device.Value);
                }
                values["sharedCookies"] = String.Join(" ", new List<string>(m_store.Cookies.Keys).ToArray());
                foreach (KeyValuePair<string, string> value in values)
                {
                    writer.WriteStartElement("detail");
                    writer.WriteAttributeString("id", value.Key);
                    writer.WriteAttributeString("value", value.Value);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
                foreach (string[] update in m_store.Updates)
                {
                    writer.WriteStartElement("actionRequest");
                    writer.WriteAttributeString("force", "false");
                    writer.WriteAttributeString("type", "update");
                    writer.WriteAttributeString("target", update[0]);
                    writer.WriteStartElement("updateDetails");
                    writer.WriteAttributeString("id", update[1]);
                    writer.WriteAttributeString("version", update[2]);
                    writer.WriteAttributeString("uri", Url(update[3]));
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            return text.ToString();
        }

        private void ContentSource(XmlWriter writer, StoreFolder catalog)
        {
            writer.WriteStartElement("detail");
            writer.WriteAttributeString("id", "namespace");
            writer.WriteAttributeString("value", m_store.Namespace);
            writer.WriteStartElement("content");
            writer.WriteAttributeString("key", "id");
            writer.WriteAttributeString("value", catalog.Id);
            writer.WriteEndElement();
            writer.WriteStartElement("detail");
            writer.WriteAttributeString("id", "uri");
            writer.WriteAttributeString("value", BaseUri + "store");
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        #endregion

        #region Preminet 2.0

        private static XmlElement Child(XmlElement element, string name)
        {
            foreach (XmlNode node in element.ChildNodes)
                if (node is XmlElement && node.LocalName == name)
                    return (XmlElement)node;
            return null;
        }

        private static List<XmlElement> Children(XmlElement element, string name)
        {
            List<XmlElement> children = new List<XmlElement>();
            if (element != null)
                foreach (XmlNode node in element.ChildNodes)
                    if (node is XmlElement && node.LocalName == name)
                        children.Add((XmlElement)node);
            return children;
        }

        private string Preminet20(XmlElement request)
        {
            StringBuilder text = new StringBuilder();
            using (XmlWriter writer = Writer(text))
            {
                writer.WriteStartElement("preminetResponse", Preminet);
                writer.WriteAttributeString("xmlns", "xsi", null, Xsi);
                writer.WriteAttributeString("namespace", request.GetAttribute("namespace"));
                writer.WriteAttributeString("id", request.GetAttribute("id"));
                writer.WriteAttributeString("version", "2.0");
                XmlElement purchase = Child(request, "purchase");
                if (Child(request, "browse") != null)
                    Browse(writer, Child(Child(request, "browse"), "entity").GetAttribute("id"));
                else if (Child(request, "search") != null)
                    Search(writer, Child(request, "search"));
                else if (purchase != null && Child(purchase, "confirmation") != null)
                    MakePayment(writer, purchase);
                else if (purchase != null)
                    PaymentMethods(writer, purchase);
                else if (Child(request, "manageSubscriptions") != null)
                    Subscriptions(writer, Child(request, "manageSubscriptions"));
                else
                    Error(writer, 400, "Unknown request", "The store does not know this request.");
                writer.WriteEndElement();
            }
            return text.ToString();
        }

        private static void Error(XmlWriter writer, int code, string semantics, string text)
        {
            writer.WriteStartElement("error");
            writer.WriteAttributeString("code", code.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("id", "error-" + code);
            writer.WriteStartElement("message");
            writer.WriteAttributeString("semantics", semantics);
            writer.WriteElementString("title", semantics);
            writer.WriteElementString("bodyText", text);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// The entity asked for, with its children one level deep, and their metadata.
        /// </summary>
        private void Browse(XmlWriter writer, string id)
        {
            StoreFolder folder = m_store.FindFolder(id);
            if (folder == null)
            {
                // the error, and the entity asked for, empty
                Error(writer, 404, "Not found", "The store has no " + id + ".");
                StoreFolder none = new StoreFolder { Id = id, Name = id, Description = "" };
                Tree(writer, none, none.Folders, none.Items, none.Searches, false);
                return;
            }
            StoreFolder searched = m_store.FolderOfSearch(id);
            if (searched != null)
            {
                // a search: the action that searches its folder
                writer.WriteStartElement("entity");
                writer.WriteAttributeString("id", folder.Id);
                writer.WriteAttributeString("type", Xsi, "ActionRef");
                writer.WriteFullEndElement();
                writer.WriteStartElement("embeddedData");
                writer.WriteStartElement("entities");
                SearchEntity(writer, folder, searched);
                writer.WriteEndElement();
                writer.WriteEndElement();
                return;
            }
            Tree(writer, folder, folder.Folders, folder.Items, folder.Searches, true);
        }

        private void Tree(XmlWriter writer, StoreFolder folder, List<StoreFolder> folders, List<StoreItem> items, List<StoreFolder> searches, bool cached)
        {
            writer.WriteStartElement("entity");
            writer.WriteAttributeString("id", folder.Id);
            writer.WriteAttributeString("type", Xsi, "FolderRef");
            if (cached)
            {
                writer.WriteStartElement("validUntil");
                writer.WriteAttributeString("delta", m_store.ValidMinutes.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("autoUpdate", "false");
                writer.WriteEndElement();
            }
            foreach (StoreFolder search in searches)
                EntityRef(writer, search.Id, "ActionRef");
            foreach (StoreFolder child in folders)
                EntityRef(writer, child.Id, "FolderRef");
            foreach (StoreItem item in items)
                EntityRef(writer, item.Id, "ItemRef");
            writer.WriteFullEndElement();

            writer.WriteStartElement("embeddedData");
            writer.WriteStartElement("entities");
            foreach (StoreFolder search in searches)
                SearchEntity(writer, search, folder);
            FolderEntity(writer, folder);
            foreach (StoreFolder child in folders)
                FolderEntity(writer, child);
            foreach (StoreItem item in items)
                ItemEntity(writer, item);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        private static void EntityRef(XmlWriter writer, string id, string type)
        {
            writer.WriteStartElement("entity");
            writer.WriteAttributeString("id", id);
            writer.WriteAttributeString("type", Xsi, type);
            writer.WriteFullEndElement();
        }

        private void Icon(XmlWriter writer, string id, string icon)
        {
            if (String.IsNullOrEmpty(icon))
                return;
            writer.WriteStartElement("icon");
            writer.WriteAttributeString("id", "icon-" + id);
            writer.WriteAttributeString("uri", Url(icon));
            writer.WriteAttributeString("mime", MimeOf(Path.Combine(m_data, icon)));
            writer.WriteEndElement();
        }

        private void FolderEntity(XmlWriter writer, StoreFolder folder)
        {
            writer.WriteStartElement("dataEntity");
            writer.WriteAttributeString("id", folder.Id);
            writer.WriteAttributeString("namespace", m_store.Namespace);
            writer.WriteElementString("name", folder.Name);
            writer.WriteElementString("description", folder.Description);
            Icon(writer, folder.Id, folder.Icon);
            if (!String.IsNullOrEmpty(folder.Disclaimer))
            {
                writer.WriteStartElement("disclaimer");
                writer.WriteElementString("title", folder.Name);
                writer.WriteElementString("bodyText", folder.Disclaimer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        private void SearchEntity(XmlWriter writer, StoreFolder search, StoreFolder searched)
        {
            writer.WriteStartElement("actionEntity");
            writer.WriteAttributeString("id", search.Id);
            writer.WriteAttributeString("namespace", m_store.Namespace);
            writer.WriteElementString("name", search.Name);
            writer.WriteElementString("description", search.Description);
            Icon(writer, search.Id, search.Icon);
            writer.WriteStartElement("remoteContent");
            writer.WriteAttributeString("uri", BaseUri + "store");
            writer.WriteAttributeString("namespace", m_store.Namespace);
            writer.WriteEndElement();
            writer.WriteStartElement("search");
            writer.WriteAttributeString("uri", BaseUri + "store");
            writer.WriteAttributeString("namespace", m_store.Namespace);
            writer.WriteStartElement("entity");
            writer.WriteAttributeString("id", searched.Id);
            writer.WriteAttributeString("includeMetaData", "true");
            writer.WriteEndElement();
            writer.WriteStartElement("responseFilter");
            writer.WriteAttributeString("pageSize", "20");
            writer.WriteAttributeString("pageStart", "0");
            writer.WriteAttributeString("structureDepth", "1");
            writer.WriteAttributeString("metadataDepth", "1");
            writer.WriteAttributeString("metadataPerLevel", "20");
            writer.WriteEndElement();
            writer.WriteStartElement("entityFilter");
            writer.WriteAttributeString("subscribableContent", "false");
            writer.WriteAttributeString("freeContent", "false");
            writer.WriteStartElement("keywords");
            writer.WriteAttributeString("all", "true");
            writer.WriteAttributeString("caseSensitive", "false");
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        private void ItemEntity(XmlWriter writer, StoreItem item)
        {
            writer.WriteStartElement("dataEntity");
            writer.WriteAttributeString("id", item.Id);
            writer.WriteAttributeString("timestamp", "20090501000000");
            writer.WriteAttributeString("namespace", m_store.Namespace);
            writer.WriteElementString("name", item.Name);
            writer.WriteElementString("description", item.Description);
            Icon(writer, item.Id, item.Icon);
            if (!String.IsNullOrEmpty(item.Preview))
            {
                writer.WriteStartElement("preview");
                writer.WriteAttributeString("uri", Url(item.Preview));
                writer.WriteAttributeString("mime", MimeOf(Path.Combine(m_data, item.Preview)));
                writer.WriteEndElement();
            }
            writer.WriteStartElement("details");
            writer.WriteStartElement("detail");
            writer.WriteAttributeString("identifier", "target");
            writer.WriteAttributeString("value", item.Target);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteStartElement("downloadableContent");
            writer.WriteAttributeString("id", "content-" + item.Id);
            writer.WriteAttributeString("version", item.Version);
            writer.WriteAttributeString("size", Size(item).ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("mime", item.Mime);
            writer.WriteStartElement("contentPurposes");
            writer.WriteElementString("contentPurpose", item.Purpose);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteStartElement("purchaseOptions");
            writer.WriteStartElement("purchaseOption");
            writer.WriteAttributeString("id", "po-" + item.Id);
            writer.WriteAttributeString("name", item.Free ? "Free download" : "Buy");
            writer.WriteAttributeString("purchase", "content");
            writer.WriteAttributeString("free", item.Free ? "true" : "false");
            if (item.RequirePurchaseProcess)
                writer.WriteAttributeString("requirePurchaseProcess", "true");
            if (item.Free && !item.RequirePurchaseProcess)
                DownloadDetails(writer, item, null);
            writer.WriteElementString("priceText", item.Free ? "Free" : PriceText(item));
            if (!item.Free)
            {
                Price(writer, item.Currency, item.Price);
            }
            writer.WriteFullEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        private long Size(StoreItem item)
        {
            return new FileInfo(Path.Combine(m_data, item.File)).Length;
        }

        private static void Price(XmlWriter writer, string currency, string price)
        {
            writer.WriteStartElement("price");
            writer.WriteAttributeString("currency", currency);
            writer.WriteString(price);
            writer.WriteEndElement();
        }

        private static string PriceText(StoreItem item)
        {
            return item.Currency + " " + item.Price;
        }

        private void DownloadDetails(XmlWriter writer, StoreItem item, string ticket)
        {
            writer.WriteStartElement("downloadDetails");
            writer.WriteAttributeString("target", "downloadable");
            writer.WriteAttributeString("uri", Url(item.File) + (ticket == null ? "" : "?ticket=" + Uri.EscapeDataString(ticket)));
            writer.WriteAttributeString("mime", item.Mime);
            writer.WriteAttributeString("size", Size(item).ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("installNotificationUri", BaseUri + "notify/" + Uri.EscapeDataString(ticket == null ? item.Id : ticket));
            writer.WriteEndElement();
        }

        /// <summary>
        /// The ways to pay for the items asked for: a free one is confirmed ("custom"), a paid one by credit card or SMS.
        /// </summary>
        private void PaymentMethods(XmlWriter writer, XmlElement purchase)
        {
            List<StoreItem> items = new List<StoreItem>();
            foreach (XmlElement details in Children(purchase, "entityDetails"))
            {
                StoreItem item = m_store.FindItem(details.GetAttribute("id"));
                if (item == null)
                {
                    Error(writer, 404, "Not found", "The store has no " + details.GetAttribute("id") + ".");
                    return;
                }
                items.Add(item);
            }
            bool free = items.TrueForAll(item => item.Free);
            string transaction = "T-" + Interlocked.Increment(ref m_counter);
            lock (m_transactions) { m_transactions[transaction] = items.ConvertAll(item => item.Id); }

            writer.WriteStartElement("purchase");
            writer.WriteAttributeString("transactionId", transaction);
            writer.WriteStartElement("information");
            writer.WriteStartElement("payments");
            if (free)
            {
                Payment(writer, "custom", "q-free", "Free", null);
            }
            else
            {
                Payment(writer, "creditcard", "q-card", "Credit card", null);
                if (!String.IsNullOrEmpty(m_store.SmsNumber))
                    Payment(writer, "sms", "q-sms", "Pay by SMS", "BUY " + transaction);
            }
            writer.WriteEndElement();
            writer.WriteStartElement("entities");
            foreach (StoreItem item in items)
            {
                writer.WriteStartElement("entity");
                writer.WriteAttributeString("id", item.Id);
                writer.WriteAttributeString("ticket", "TK-" + item.Id + "-" + transaction);
                writer.WriteStartElement("delivery");
                writer.WriteAttributeString("method", "direct");
                writer.WriteEndElement();
                if (!item.Free)
                {
                    Price(writer, item.Currency, item.Price);
                }
                writer.WriteElementString("priceText", item.Free ? "Free" : PriceText(item));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteStartElement("embeddedData");
            writer.WriteStartElement("queries");
            if (free)
            {
                Query(writer, "q-free", "confirmation");
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement("query");
                writer.WriteAttributeString("id", "q-card");
                writer.WriteAttributeString("semantics", "creditcard");
                writer.WriteElementString("title", "Card details");
                writer.WriteElementString("bodyText", "Enter your card details.");
                foreach (string field in new[] { "cardNumber", "cardExpMonth", "cardExpYear" })
                {
                    writer.WriteStartElement("queryElement");
                    writer.WriteAttributeString("id", field);
                    writer.WriteAttributeString("semantics", field);
                    writer.WriteAttributeString("type", "numeric");
                    writer.WriteElementString("label", field == "cardNumber" ? "Card number" : field == "cardExpMonth" ? "Expiry month" : "Expiry year");
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                Query(writer, "q-sms", "sms");
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        private void Payment(XmlWriter writer, string method, string query, string name, string sms)
        {
            writer.WriteStartElement("payment");
            writer.WriteAttributeString("method", method);
            writer.WriteAttributeString("queryId", query);
            writer.WriteElementString("name", name);
            if (sms != null)
            {
                writer.WriteStartElement("smsDetails");
                writer.WriteStartElement("smsDetail");
                writer.WriteAttributeString("address", m_store.SmsNumber);
                writer.WriteAttributeString("message", sms);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteFullEndElement();
        }

        private static void Query(XmlWriter writer, string id, string semantics)
        {
            writer.WriteStartElement("query");
            writer.WriteAttributeString("id", id);
            writer.WriteAttributeString("semantics", semantics);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Delivers the items of the confirmed purchase: the free ones, and the paid ones billing has marked paid;
        /// otherwise payment is required.
        /// </summary>
        private void MakePayment(XmlWriter writer, XmlElement purchase)
        {
            string transaction = purchase.GetAttribute("transactionId");
            List<StoreItem> items = new List<StoreItem>();
            foreach (XmlElement entity in Children(Child(Child(purchase, "confirmation"), "entities"), "entity"))
            {
                StoreItem item = m_store.FindItem(entity.GetAttribute("id"));
                if (item == null)
                {
                    Error(writer, 404, "Not found", "The store has no " + entity.GetAttribute("id") + ".");
                    return;
                }
                items.Add(item);
            }
            lock (m_paid)
            {
                StoreItem unpaid = items.Find(item => !item.Free && !m_paid.Contains(item.Id));
                if (unpaid != null)
                {
                    Error(writer, 402, "Payment required", "The payment for " + unpaid.Name + " was not received.");
                    return;
                }
            }
            writer.WriteStartElement("purchase");
            writer.WriteAttributeString("transactionId", transaction);
            writer.WriteStartElement("processed");
            writer.WriteAttributeString("resultCode", "0");
            writer.WriteStartElement("entities");
            foreach (StoreItem item in items)
            {
                string ticket = "TK-" + item.Id + "-" + transaction;
                writer.WriteStartElement("entity");
                writer.WriteAttributeString("id", item.Id);
                writer.WriteAttributeString("ticket", ticket);
                DownloadDetails(writer, item, ticket);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// The subscriptions: the valid ones (less those cancelled by an unsubscribe) and the old ones.
        /// </summary>
        private void Subscriptions(XmlWriter writer, XmlElement manage)
        {
            foreach (XmlElement subscription in Children(manage, "subscription"))
                if (subscription.GetAttribute("operation") == "unsubscribe")
                    lock (m_cancelled) { m_cancelled.Add(subscription.GetAttribute("entityId")); }

            writer.WriteStartElement("subscriptionReport");
            writer.WriteStartElement("validSubscriptions");
            foreach (StoreSubscription subscription in m_store.Subscriptions.FindAll(s => s.Valid))
            {
                writer.WriteStartElement("subscription");
                writer.WriteAttributeString("entityId", subscription.Id);
                writer.WriteAttributeString("timestamp", "20090501000000");
                writer.WriteAttributeString("type", subscription.Type);
                lock (m_cancelled) { writer.WriteAttributeString("cancelled", m_cancelled.Contains(subscription.Id) ? "true" : "false"); }
                writer.WriteStartElement("totalUsageRights");
                Validity(writer, subscription.Days);
                writer.WriteElementString("numberOfDownloads", subscription.Downloads.ToString(CultureInfo.InvariantCulture));
                writer.WriteEndElement();
                writer.WriteStartElement("renewalDetails");
                writer.WriteAttributeString("renewalDelta", (subscription.Days * 1440).ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("transactionId", "R-" + subscription.Id);
                Price(writer, subscription.Currency, subscription.Price);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteStartElement("oldSubscriptions");
            foreach (StoreSubscription subscription in m_store.Subscriptions.FindAll(s => !s.Valid))
            {
                writer.WriteStartElement("subscription");
                writer.WriteAttributeString("expiredOn", subscription.ExpiredOn);
                writer.WriteAttributeString("entityId", subscription.Id);
                writer.WriteAttributeString("purchaseOptionId", "po-" + subscription.Id);
                writer.WriteAttributeString("timestamp", "20080501000000");
                writer.WriteAttributeString("type", subscription.Type);
                writer.WriteStartElement("usageRights");
                writer.WriteElementString("numberOfDownloads", subscription.Downloads.ToString(CultureInfo.InvariantCulture));
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        private static void Validity(XmlWriter writer, int days)
        {
            writer.WriteStartElement("validity");
            writer.WriteAttributeString("delta", (days * 1440).ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        /// <summary>
        /// The items of the searched folder whose name or description has the keywords (all or any of them).
        /// </summary>
        private void Search(XmlWriter writer, XmlElement search)
        {
            string id = Child(search, "entity").GetAttribute("id");
            StoreFolder folder = m_store.FindFolder(id);
            if (folder == null)
            {
                Error(writer, 404, "Not found", "The store has no " + id + ".");
                return;
            }
            XmlElement keywords = Child(Child(search, "entityFilter"), "keywords");
            bool all = keywords.GetAttribute("all").ToLowerInvariant() == "true";
            StringComparison comparison = keywords.GetAttribute("caseSensitive").ToLowerInvariant() == "true" ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            List<XmlElement> words = Children(keywords, "keyword").FindAll(keyword => keyword.GetAttribute("exclude").ToLowerInvariant() != "true");
            List<StoreItem> found = m_store.AllItems(folder).FindAll(item =>
            {
                Predicate<XmlElement> has = word => (item.Name + " " + item.Description).IndexOf(word.InnerText, comparison) >= 0;
                return words.Count > 0 && (all ? words.TrueForAll(has) : words.Exists(has));
            });
            StoreFolder results = new StoreFolder { Id = "search-results", Name = "Search results", Description = "Found in " + folder.Name };
            Tree(writer, results, new List<StoreFolder>(), found, new List<StoreFolder>(), false);
        }

        #endregion
    }
}
