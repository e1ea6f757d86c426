using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.Text;
using System.IO;
using Common.Generic;
using System.Web;

#pragma warning disable 1591 // XML-kommentarer saknas

namespace JalroTor.ManualsPanel
{
/// <summary>
/// Keeps every ManualEntry by Id and persists them as XML. The plain XML file exists only between
/// the Encrypt/Decrypt calls and is deleted afterwards.
/// </summary>
public class ManualHistory : FileCryptoService
{
    private class DocumentStrings
    {
        public static readonly string Documents = "documents";
        public static readonly string Document = "document";
        public static readonly string Versions = "versions";
        public static readonly string Version = "version";
        public static readonly string Id = "id";
        public static readonly string Name = "name";
        public static readonly string FileName = "filename";
        public static readonly string Description = "description";
        public static readonly string Icon = "icon";
        public static readonly string Uri = "uri";
        public static readonly string TimeStamp = "timestamp";
        public static readonly string Downloaded = "downloaded";
        public static readonly string Issue = "issue";
    }

    /// <summary>
    /// Only LoadFromFile and SaveToFile take this lock. AddDocument and the Manuals property do
    /// not.
    /// </summary>
    private object m_lock = new object();
    private Dictionary<string, ManualEntry> m_manuals = new Dictionary<string, ManualEntry>();

    public Dictionary<string, ManualEntry> Manuals
    {
        get
        {
            return m_manuals;
        }
    }

    /// <summary>
    /// Dictionary.Add throws for a duplicate Id and for a null Id. Entries without a name element
    /// keep an empty Id, so a second such entry collides.
    /// </summary>
    public void AddDocument(ManualEntry document)
    {
        m_manuals.Add(document.Id, document);
        document.History = this;
    }

    /// <summary>
    /// Loads and decrypts stored information about manuals from the specified file.
    /// </summary>
    public void LoadFromFile(string fileName)
    {
        Decrypt(RemoveFileExtension(fileName), fileName);
        lock(m_lock)
        {
            try
            {
                // The collection is cleared before parsing. Exceptions are swallowed, so a failure
                // partway leaves only the documents read before it.
                m_manuals.Clear();
                XmlDocument xdoc = new XmlDocument();
                xdoc.Load(fileName);
                XPathNavigator navigator = xdoc.DocumentElement.CreateNavigator();
                XPathNodeIterator iterator = null;
                XPathNavigator node = null;
                XPathNavigator subnode = null;
                
                // The path is relative to the root element, so only its direct "document" children
                // are read.
                iterator = navigator.Select(DocumentStrings.Document);
                while(iterator.MoveNext())
                {
                    node = iterator.Current;
                    ManualEntry entry = new ManualEntry();
                    if ((subnode = node.SelectSingleNode(DocumentStrings.Name)) != null)
                    {
                        entry.Name = subnode.Value;
                        Dictionary<string, string> idDic = ReadAttributes(subnode);
                        if (idDic.ContainsKey(DocumentStrings.Id))
                        {
                            entry.Id = idDic[DocumentStrings.Id];
                        }
                    }
                    if ((subnode = node.SelectSingleNode(DocumentStrings.Description)) != null)
                    {
                        entry.Description = subnode.Value;
                    }
                    if ((subnode = node.SelectSingleNode(DocumentStrings.Icon)) != null)
                    {
                        entry.SetIconData(subnode.Value);
                    }
                    XPathNodeIterator versionIterator = node.Select(DocumentStrings.Versions + "/" + DocumentStrings.Version);
                    XPathNavigator versionNode = null;
                    while (versionIterator.MoveNext())
                    {
                        VersionData version = new VersionData();
                        versionNode = versionIterator.Current;
                        if ((subnode = versionNode.SelectSingleNode(DocumentStrings.Uri)) != null)
                        {
                            // Empty uri text keeps the empty default. UrlDecode reverses the
                            // UrlEncode applied in SaveToFile.
                            if (!string.IsNullOrEmpty(subnode.Value))
                            {
                                version.DocumentUri = HttpUtility.UrlDecode(subnode.Value);
                            }
                            Dictionary<string, string> uriDic = ReadAttributes(subnode);
                            if (uriDic.ContainsKey(DocumentStrings.Issue))
                            {
                                // A missing or non-numeric issue attribute leaves Version at 0. A
                                // second such version in the same document is then rejected by
                                // AddVersion as a duplicate.
                                try
                                {
                                    version.Version = Convert.ToInt32(uriDic[DocumentStrings.Issue]);
                                }
                                catch (Exception e1)
                                {
                                }
                            }
                            if (uriDic.ContainsKey(DocumentStrings.Downloaded))
                            {
                                // Convert.ToBoolean accepts "True"/"False" in any case, which
                                // matches bool.ToString in SaveToFile. Other text throws, and the
                                // outer handler ends the whole load.
                                version.Downloaded = Convert.ToBoolean(uriDic[DocumentStrings.Downloaded]);
                            }
                            if (uriDic.ContainsKey(DocumentStrings.TimeStamp))
                            {
                                version.Timestamp = uriDic[DocumentStrings.TimeStamp];
                            }
                        }
                        if ((subnode = versionNode.SelectSingleNode(DocumentStrings.FileName)) != null)
                        {
                            version.DocumentName = subnode.Value;
                        }
                        // The return value is ignored. When issue numbers repeat, only the first
                        // version is kept.
                        entry.AddVersion(version);
                    }
                    AddDocument(entry);
                }
            }
            catch(Exception e1)
            {
            }
        }
        // Runs outside the lock and whether or not parsing succeeded.
        File.Delete(fileName);
    }
    /// <summary>
    /// Encrypts and saves stored information about manuals to the specified file.
    /// </summary>
    public void SaveToFile(string fileName)
    {
        lock(m_lock)
        {
            try
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                // The writer owns the file stream, so disposing it releases the file before
                // Encrypt reads it.
                settings.CloseOutput = true;
                settings.ConformanceLevel = ConformanceLevel.Document;
                settings.Encoding = Encoding.UTF8;
                settings.Indent = true;
                settings.IndentChars = "  ";

                using (XmlWriter writer = XmlWriter.Create(fileName, settings))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement(DocumentStrings.Documents);
                    // Format marker on the root. LoadFromFile does not read it.
                    writer.WriteAttributeString(DocumentStrings.Version, "4");
                    foreach (KeyValuePair<string, ManualEntry> pair in m_manuals)
                    {
                        ManualEntry entry = pair.Value;
                        writer.WriteStartElement(DocumentStrings.Document);
                        writer.WriteStartElement(DocumentStrings.Name);
                        writer.WriteAttributeString(DocumentStrings.Id, entry.Id);
                        // Written for the record only. Loading ignores this attribute and
                        // recomputes CurrentVersion from the downloaded flags.
                        writer.WriteAttributeString(DocumentStrings.Version, entry.CurrentVersion.ToString());
                        writer.WriteString(entry.Name);
                        writer.WriteEndElement();
                        writer.WriteElementString(DocumentStrings.Description, entry.Description);
                        writer.WriteElementString(DocumentStrings.Icon, entry.GetIconData());
                        writer.WriteStartElement(DocumentStrings.Versions);
                        foreach (KeyValuePair<int, VersionData> pair2 in entry.Versions)
                        {
                            writer.WriteStartElement(DocumentStrings.Version);
                            VersionData data = pair2.Value;
                            writer.WriteStartElement(DocumentStrings.Uri);
                            writer.WriteAttributeString(DocumentStrings.Issue, data.Version.ToString());
                            writer.WriteAttributeString(DocumentStrings.Downloaded, data.Downloaded.ToString());
                            writer.WriteAttributeString(DocumentStrings.TimeStamp, data.Timestamp);
                            // Encoded so that LoadFromFile's UrlDecode restores the same text.
                            writer.WriteString(HttpUtility.UrlEncode(data.DocumentUri));
                            writer.WriteEndElement();
                            writer.WriteElementString(DocumentStrings.FileName, data.DocumentName);
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    writer.WriteEndDocument();
                    writer.Close();
                }

            }
            catch(Exception e1)
            {
            }
        }
        // Runs after the lock is released, even if writing failed.
        Encrypt(fileName, RemoveFileExtension(fileName));
        File.Delete(fileName);
    }

    /// <summary>
    /// Returns null, not an empty dictionary, when there are no attributes. Otherwise the navigator
    /// passed in is left on its last attribute, so callers reselect before reusing it. A repeated
    /// attribute name would make Add throw.
    /// </summary>
    private Dictionary<string, string> ReadAttributes(XPathNavigator node)
    {
        Dictionary<string, string> attributeDic = null;
        if (!node.HasAttributes )
        {
            return null;
        }
        attributeDic = new Dictionary<string, string>();
        if (node.HasAttributes)
        {
            if (node.MoveToFirstAttribute())
            {
                attributeDic.Add(node.Name, node.Value);
                while (node.MoveToNextAttribute())
                {
                    attributeDic.Add(node.Name, node.Value);
                }
            }
        }
        return attributeDic;
    }
}
}
