/*
 * Builds the UTF-8 XML text of a server request and supplies the pieces that many request types
 * share. A subclass writes its body in CreateRequest. createXMLRequest wraps that call in a
 * document start and end, keeps the result as a string in XmlRequest, and reports failure through
 * the returned AldavoError instead of throwing. The Prepare and Write helpers all take the same
 * writer. They write the device network and client blocks, a description of this PC gathered
 * through WMI and the file system, cookies from the Cookies dictionary, and a query response taken
 * from the payment confirmation data given to the constructor.
 */
using System;
using System.Text;
using System.Xml;

using System.Collections.Generic;
using System.Management;
using System.IO;


using Common;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Configuration10;
using Aldavo.Common.DataTypes.Preminet20;
using System.Windows.Forms;
using System.Drawing;

namespace Aldavo.ServerComm
{
    public abstract class BaseRequest
    {
        /// <summary>
        /// Source of the theme, version, language and provisioning values used by PreparePCClient;
        /// every constructor sets it.
        /// </summary>
        protected ISettings m_settings;
        /// <summary>
        /// Read by the request header of derived requests; only the settings-only constructor
        /// leaves it null.
        /// </summary>
        protected Aldavo.Common.DataTypes.IDevice m_activeDevice = null;
        protected ICatalogBrowse m_catalog = null;
        /// <summary>
        /// Source of WriteQueryResponse; when it is null (the first two constructors leave it
        /// null), no queryResponse element is written.
        /// </summary>
        protected IPaymentMethods m_confirmationInfo;

        /// <summary>
        /// Set only by a successful createXMLRequest; it stays null until then and keeps its
        /// earlier value if a later build fails.
        /// </summary>
        private string m_xmlRequest;
        /// <summary>
        /// Read by WriteCookies; a null or empty dictionary writes no cookies element, and each
        /// cookie's name comes from the entry value's Key, not from the dictionary key.
        /// </summary>
        private Dictionary<string, CookieOperation> m_cookies;

        protected abstract void CreateRequest(XmlWriter writer);

        public BaseRequest(ISettings settings)
        {
            m_settings = settings;
        }

        public BaseRequest(IDevice activeDevice, ISettings settings)
        {
            m_activeDevice = activeDevice;
            m_settings = settings;
        }

        public BaseRequest(IDevice activeDevice, ISettings settings, ICatalogBrowse catalog, IPaymentMethods confirmationInfo)
        {
            m_activeDevice = activeDevice;
            m_settings = settings;
            m_catalog = catalog;
            m_confirmationInfo = confirmationInfo;
        }

        #region Properties
        public Dictionary<string, CookieOperation> Cookies
        {
            get
            {
                return m_cookies;
            }
            set
            {
                m_cookies = value;
            }
        }

        public string XmlRequest
        {
            get
            {
                return m_xmlRequest;
            }
        }
        #endregion
        #region CGW Request Creator Helper Functions

        /// <summary>
        /// Creates XML request for selected runnable.
        /// </summary>
        /// <returns></returns>
        public AldavoError createXMLRequest()
        {
            AldavoError Result = AldavoError.NONE;

            MemoryStream xmlRequest = null;
            try
            {
                // Two-space indentation on a document-level writer; CloseOutput is false so
                // disposing the writer leaves the memory stream open for reading below.
                XmlWriterSettings xmlOutSettings = new XmlWriterSettings();
                xmlOutSettings.Indent = true;
                xmlOutSettings.IndentChars = ("  ");
                xmlOutSettings.CloseOutput = false;
                xmlOutSettings.Encoding = Encoding.UTF8;
                xmlOutSettings.ConformanceLevel = ConformanceLevel.Document;

                xmlRequest = new MemoryStream();
                using (XmlWriter writer = XmlWriter.Create(xmlRequest, xmlOutSettings))
                {
                    writer.WriteStartDocument();
                    // The subclass must write exactly one root element here; a missing or second
                    // root makes the writer throw, and the catch turns that into an error code.
                    CreateRequest(writer);
                    writer.WriteEndDocument();
                    writer.Flush();
                    writer.Close();
                }

                // Write the document to a buffer.
                // And convert it to string and remove first three character which indicates the char format.
                byte[] outRequestbuffer = xmlRequest.GetBuffer();
                // Encoding.UTF8 makes the writer emit the three-byte byte order mark, which is
                // skipped here. GetBuffer can return a larger array than was written, so the
                // length comes from the stream's Length. The XML declaration at the start of the
                // text still names utf-8.
                m_xmlRequest = Encoding.UTF8.GetString(outRequestbuffer, 3, (int)xmlRequest.Length - 3);

            }
            catch (System.Exception e)
            {
                // Any exception, including one thrown inside a subclass's CreateRequest, is
                // reported as CATALOG_SERVICE_ERROR, and m_xmlRequest is not updated.
                Result = AldavoError.CATALOG_SERVICE_ERROR;
            }
            finally
            {
                // Close mem. stream
                if (xmlRequest != null) xmlRequest.Close();
            }
            return Result;
        }

        /// <summary>
        /// Writes an XML fragment, prefixing its child elements when a prefix is given.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="xmlFragment"></param>
        /// <param name="prefix"></param>
        /// <param name="ns"></param>
        private void WriteWithAlternateNamespace(XmlWriter writer, string xmlFragment, String prefix, String ns)
        {
            StringReader tempStringReader = new StringReader(xmlFragment);
            using (XmlReader reader = XmlReader.Create(tempStringReader))
            {
                // Skips the declaration and whitespace so the reader sits on the fragment's root
                // element; the fragment must be well-formed with a single root or reading throws.
                reader.MoveToContent();

                // The root element is rewritten without a prefix, and its attributes are copied by
                // name and value.
                writer.WriteStartElement(reader.Name);

                if (reader.HasAttributes)
                {
                    while (reader.MoveToNextAttribute())
                    {
                        writer.WriteAttributeString(reader.Name, reader.Value);
                    }
                    reader.MoveToElement();
                }

                using (XmlReader childReader = reader.ReadSubtree())
                {
                    childReader.MoveToContent();

                    // ReadInnerXml returns the root's children as text, so they go out through
                    // WriteRaw and the writer does no escaping or namespace checks on them.
                    string childXml = childReader.ReadInnerXml();
                    if (!prefix.Equals(String.Empty))
                    {
                        // Any non-empty prefix turns on a textual rewrite that inserts the literal
                        // cp: into every tag. For example, <a x="1"/> becomes <cp:a x="1"/>, and
                        // </a> becomes <cp:/a> after the first Replace and </cp:a> after the
                        // second.
                        writer.WriteRaw(childXml.Replace("<", "<cp:").Replace("<cp:/", "</cp:"));
                    }
                    else
                    {
                        writer.WriteRaw(childXml);
                    }

                    childReader.Close();
                    reader.ReadToNextSibling(reader.Name);
                }


                writer.WriteEndElement();

                reader.Close();
            }
        }


        /// <summary>
        /// Copies the device's NetworkInfo XML into the request as it is; its child tags get cp:
        /// when prefix is non-empty.
        /// </summary>
        protected void PrepareNetworkInfo(XmlWriter writer, IDevice activeDevice, String prefix, String ns)
        {
            WriteWithAlternateNamespace(writer, activeDevice.NetworkInfo, prefix, ns);
        }

        protected void PrepareNetworkInfo(XmlWriter writer, IDevice activeDevice)
        {
            PrepareNetworkInfo(writer, activeDevice, "", "");
        }

        /// <summary>
        /// Same as PrepareNetworkInfo, but for the device's ClientInfo XML.
        /// </summary>
        protected void PrepareDeviceClient(XmlWriter writer, IDevice activeDevice, String prefix, String ns)
        {
            WriteWithAlternateNamespace(writer, activeDevice.ClientInfo, prefix, ns);
        }

        protected void PrepareDeviceClient(XmlWriter writer, IDevice activeDevice)
        {
            PrepareDeviceClient(writer, activeDevice, "", "");
        }

        /// <summary>
        /// Writes a client element that describes this PC: a software block built from settings and
        /// a hardware block built from the OS, the primary monitor, WMI and drive C. The outer
        /// client element has no prefix or namespace, while its descendants use prefix and ns.
        /// </summary>
        protected void PreparePCClient(XmlWriter writer, String prefix, String ns)
        {
            writer.WriteStartElement("client");
            writer.WriteStartElement(prefix, "software", ns);
            writer.WriteAttributeString("type", m_settings.DefaultTheme);
            // Version.ToString(4) throws ArgumentException unless the running version has all four
            // parts, such as 1.2.3.4.
            writer.WriteAttributeString("version", m_settings.RunningVersion.ToString(4));
            writer.WriteElementString(prefix, "language", ns, m_settings.Language);

            writer.WriteStartElement(prefix, "capabilities", ns);
            writer.WriteElementString(prefix, "capability", ns, "subscriptions");
            writer.WriteEndElement();

            writer.WriteStartElement(prefix, "details", ns);
            writer.WriteStartElement(prefix, "detail", ns);
            writer.WriteAttributeString("id", "skinId");
            writer.WriteAttributeString("value", "");
            writer.WriteEndElement();
            writer.WriteStartElement(prefix, "detail", ns);
            writer.WriteAttributeString("id", "provisioning");
            writer.WriteAttributeString("value", m_settings.Provisioning);
            writer.WriteEndElement();
            writer.WriteEndElement();

            // Closes software; the hardware block below is its sibling inside client.
            writer.WriteEndElement();

            writer.WriteStartElement(prefix, "hardware", ns);
            writer.WriteElementString(prefix, "identification", ns, "PC");
            writer.WriteElementString(prefix, "language", ns, System.Globalization.CultureInfo.CurrentUICulture.Name);
            writer.WriteElementString(prefix, "platform", ns, System.Environment.OSVersion.Platform.ToString());
            writer.WriteElementString(prefix, "firmwareVersion", ns, System.Environment.OSVersion.Version.ToString());

            writer.WriteStartElement(prefix, "display", ns);
            writer.WriteAttributeString("colors", GetDisplayColors());
            Size displaySize = SystemInformation.PrimaryMonitorSize;
            writer.WriteAttributeString("height", displaySize.Height.ToString());
            writer.WriteAttributeString("width", displaySize.Width.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement(prefix, "details", ns);
            writer.WriteStartElement(prefix, "detail", ns);
            writer.WriteAttributeString("id", "FreeStorage");
            writer.WriteAttributeString("value", GetFreeStorageInfo());
            writer.WriteEndElement();
            writer.WriteStartElement(prefix, "detail", ns);
            writer.WriteAttributeString("id", "ramSize");
            writer.WriteAttributeString("value", GetRamSizeInfo());
            writer.WriteEndElement();
            writer.WriteStartElement(prefix, "detail", ns);
            writer.WriteAttributeString("id", "ServicePack");
            writer.WriteAttributeString("value", System.Environment.OSVersion.ServicePack);
            writer.WriteEndElement();
            writer.WriteStartElement(prefix, "detail", ns);
            writer.WriteAttributeString("id", "cpuArchitecture");
            writer.WriteAttributeString("value", GetCPUInfo());
            writer.WriteEndElement();
            writer.WriteEndElement();

            // Closes hardware, then client.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads BitsPerPixel from Win32_DisplayControllerConfiguration. When there are several
        /// configurations the last one read wins, and a failed query yields "0".
        /// </summary>
        private string GetDisplayColors()
        {
            // The lock serializes this and the other WMI and drive helpers on the same request
            // instance.
            lock (this)
            {
                string retVal;
                UInt32 colors = 0;
                ManagementObjectSearcher searcher;
                try
                {
                    searcher = new ManagementObjectSearcher("SELECT * FROM Win32_DisplayControllerConfiguration");
                    foreach (ManagementObject o in searcher.Get())
                    {
                        colors = (UInt32)o["BitsPerPixel"];
                    }
                }
                catch (Exception)
                {
                }
                retVal = (colors * -1L).ToString();
                return retVal;
            }
        }

        /// <summary>
        /// Returns the free bytes on drive C as a decimal string; it is empty when the drive is not
        /// ready or DriveInfo throws.
        /// </summary>
        private string GetFreeStorageInfo()
        {
            lock (this)
            {
                string retVal;
                string freeStorage = string.Empty;
                try
                {
                    System.IO.DriveInfo driveInfo = new DriveInfo("c");
                    if (driveInfo.IsReady)
                    {
                        freeStorage = driveInfo.TotalFreeSpace.ToString();
                    }
                }
                catch (Exception)
                {
                }
                retVal = freeStorage;
                return retVal;
            }
        }

        /// <summary>
        /// Adds up Capacity in bytes over all memory modules and divides by 1,000,000. For example,
        /// two 4 GiB modules give 8589934592 / 1000000 = 8589. The result is "0" when the query
        /// fails before any module is read.
        /// </summary>
        private string GetRamSizeInfo()
        {
            lock (this)
            {
                string retVal;
                UInt64 ramSize = 0;
                UInt64 moduleCapacity = 0;
                ManagementObjectSearcher searcher;
                try
                {
                    searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMemory");
                    foreach (ManagementObject o in searcher.Get())
                    {
                        moduleCapacity = (UInt64)o["Capacity"];
                        ramSize += moduleCapacity;
                    }
                    ramSize = ramSize / 1000000;
                }
                catch (Exception)
                {
                }
                retVal = ramSize.ToString();
                return retVal;
            }
        }

        /// <summary>
        /// Returns the caption of the first processor WMI reports; the break stops after one entry.
        /// The result is empty on failure.
        /// </summary>
        private string GetCPUInfo()
        {
            lock (this)
            {
                string retVal;
                string cpuInfo = string.Empty;
                ManagementObjectSearcher searcher;
                try
                {
                    searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Processor");
                    foreach (ManagementObject o in searcher.Get())
                    {
                        cpuInfo = o["caption"].ToString();
                        break;
                    }
                }
                catch (Exception)
                {
                }
                retVal = cpuInfo;
                return retVal;
            }
        }

        protected void PreparePCClient(XmlWriter writer)
        {
            PreparePCClient(writer, "", "");
        }

        /// <summary>
        /// These short overloads write their blocks with an empty prefix and empty namespace.
        /// </summary>
        protected void PrepareGPSLocation(XmlWriter writer, object obj)
        {
            PrepareGPSLocation(writer, obj, "", "");
        }

        protected void PrepareCookies(XmlWriter writer, object obj)
        {
            PrepareCookies(writer, obj, "", "");
        }

        protected void PrepareDetails(XmlWriter writer, object obj)
        {
            PrepareDetails(writer, obj, "", "");
        }
        #endregion

        #region CGW Details
        /// <summary>
        /// Writes nothing for a null obj. For any other value it writes a details/detail skeleton
        /// whose attributes are all empty; obj itself is never read.
        /// </summary>
        protected void PrepareDetails(XmlWriter writer, Object obj, String prefix, String ns)
        {
            if (obj == null)
            {
                return;
            }

            writer.WriteStartElement(prefix, "details", ns);
            writer.WriteStartElement(prefix, "detail", ns);
            writer.WriteAttributeString("id", "");
            writer.WriteAttributeString("value", "");
            writer.WriteAttributeString("groupId", "");
            writer.WriteAttributeString("label", "");
            writer.WriteStartElement(prefix, "content", ns);
            writer.WriteAttributeString("key", "");
            writer.WriteAttributeString("value", "");
            writer.WriteEndElement();
            writer.WriteStartElement(prefix, "xmlFragment", ns);
            writer.WriteAttributeString("key", "");
            writer.WriteAttributeString("value", "");
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        #endregion

        #region Cookies
        /// <summary>
        /// Writes nothing for a null obj, otherwise an empty cookies element; WriteCookies is the
        /// method that writes real cookie data.
        /// </summary>
        protected void PrepareCookies(XmlWriter writer, Object obj, String prefix, String ns)
        {
            if (obj == null)
            {
                return;
            }

            writer.WriteStartElement(prefix, "cookies", ns);
            writer.WriteEndElement();
        }
        #endregion

        #region GPS Location
        /// <summary>
        /// Writes nothing for a null obj, otherwise a gpsLocation element whose coordinates are all
        /// empty strings.
        /// </summary>
        protected void PrepareGPSLocation(XmlWriter writer, object obj, String prefix, String ns)
        {
            if (obj == null)
            {
                return;
            }

            writer.WriteStartElement(prefix, "gpsLocation", ns);
            writer.WriteAttributeString("latitude", "");
            writer.WriteAttributeString("longitude", "");
            writer.WriteAttributeString("elevation", "");
            writer.WriteAttributeString("time", "");
            writer.WriteAttributeString("velocity", "");
            writer.WriteEndElement();
        }
        #endregion

        #region Cookies
        /// <summary>
        /// Cookies
        /// </summary>
        protected virtual void WriteCookies(XmlWriter writer)
        {
            CookieOperation oper = null;

            string value = string.Empty;

            // Returning early keeps an empty cookies element out of the request.
            if ((Cookies == null) || (Cookies.Count == 0))
                return;

            writer.WriteStartElement("cookies");
            {
                foreach (KeyValuePair<string, CookieOperation> p in Cookies)
                {
                    oper = p.Value;

                    writer.WriteStartElement("cookie");
                    {
                        writer.WriteAttributeString("key", oper.Key);
                        // Every cookie is sent with expirationDelta 0 and scope sim; only Key and
                        // Values are taken from the CookieOperation.
                        writer.WriteAttributeString("expirationDelta", "0");
                        writer.WriteAttributeString("scope", "sim");

                        foreach (KeyValuePair<string, string> p2 in oper.Values)
                        {
                            // With a null namespace the writer must resolve cp from a declaration
                            // already in scope, or it throws ArgumentException. Only the values of
                            // oper.Values are written, not their keys.
                            writer.WriteStartElement("cp", "value", null);
                            {
                                value = p2.Value;
                                writer.WriteValue(value);
                            }
                            writer.WriteEndElement();
                        }
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }
        #endregion

        #region Query Responses
        /// <summary>
        /// QueryResponses
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="prefix"></param>
        /// <param name="ns"></param>
        protected virtual void WriteQueryResponse(XmlWriter writer, String prefix, String ns)
        {
            // Three guards return without writing anything: no confirmation data or response
            // dictionary, an incomplete purchase chain, or a selected PaymentMethod that is not
            // among the purchase's payments.
            if (m_confirmationInfo == null || m_confirmationInfo.QueryResponseDict == null)
                return;

            if (m_confirmationInfo.Purchase == null || m_confirmationInfo.Purchase.Information == null || m_confirmationInfo.Purchase.Information.Payments == null)
                return;

            if (!m_confirmationInfo.Purchase.Information.Payments.ContainsKey(m_confirmationInfo.PaymentMethod))
                return;

            // The QueryId of the selected payment picks the response; it must be a key of
            // QueryResponseDict or the indexers below throw KeyNotFoundException.
            string key = m_confirmationInfo.Purchase.Information.Payments[m_confirmationInfo.PaymentMethod].QueryId;

            // queryResponse itself has no prefix; its response and value children use prefix and
            // ns.
            writer.WriteStartElement("queryResponse");
            writer.WriteAttributeString("id", m_confirmationInfo.QueryResponseDict[key].Id);
            writer.WriteAttributeString("semantics", m_confirmationInfo.QueryResponseDict[key].Semantics);
            // cancel is written only when true; false is expressed by leaving the attribute out.
            if (m_confirmationInfo.QueryResponseDict[key].Cancel)
            {
                writer.WriteAttributeString("cancel", "true");
            }
            foreach (KeyValuePair<string, Response> pair in m_confirmationInfo.QueryResponseDict[key].Response)
            {
                writer.WriteStartElement(prefix, "response", ns);

                // An empty id or semantics is left out instead of being written as an empty
                // attribute.
                if (pair.Key != string.Empty)
                {
                    writer.WriteAttributeString("id", pair.Key);
                }

                if (pair.Value.Semantics != string.Empty)
                {
                    //The optional semantics attribute specifies the semantics for this response - these values MUST be a URI or a controlled vocabulary such as referenceNumber or paymentMethod.
                    writer.WriteAttributeString("semantics", pair.Value.Semantics);
                }

                // A response with no values still gets one empty value element, so every response
                // has at least one value child. When values exist, one element is written per
                // value, in list order.
                if (pair.Value.Value.Count == 0)
                {
                    writer.WriteStartElement(prefix, "value", ns);
                    writer.WriteString("");
                    writer.WriteEndElement();
                }


                for (int i = 0; i < pair.Value.Value.Count; i++)
                {
                    writer.WriteStartElement(prefix, "value", ns);
                    writer.WriteString(pair.Value.Value[i]);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        #endregion

    }
}
