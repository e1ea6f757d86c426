/*
 * Reads a download descriptor stream as XML and copies the name, type, object URI and
 * install-notify URI of its media children into a ParsedDescriptor value. The result is a struct
 * with no shared state, and each Parse call stands alone.
 */
namespace Common
{
    using System;
    using System.Xml;
    using System.Xml.XPath;
    using System.IO;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Helps Download Manager to pass along received downloads
    /// </summary>
    internal static class DownloadDescriptorParser
    {
        /// <summary>
        /// Each field not found in the descriptor stays String.Empty, never null.
        /// </summary>
        public struct ParsedDescriptor
        {
            public string m_extension;
            public string m_name;
            public string m_type;
            public string m_objectUri;
            public string m_installNotifyUri;
        }

        //dd v1.0
        public static DownloadDescriptorParser.ParsedDescriptor Parse(Stream dataStream)
        {
            StreamReader sr = new StreamReader(dataStream);
            string xmlStr = sr.ReadToEnd();
            // Escapes each '&' that does not begin a known entity or character reference, so bare
            // ampersands in URIs do not make LoadXml throw. For example, "a?x=1&y=2" becomes
            // "a?x=1&amp;y=2", while "&amp;" and "&#38;" are left alone.
            xmlStr = Regex.Replace(xmlStr, "&(?!(?:amp|lt|gt|quot|apos|#[0-9]+|#x[0-9A-Fa-f]+);)", "&amp;");

            DownloadDescriptorParser.ParsedDescriptor descriptor;
            descriptor.m_extension = String.Empty;
            descriptor.m_name = String.Empty;
            descriptor.m_type = String.Empty;
            descriptor.m_objectUri = String.Empty;
            descriptor.m_installNotifyUri = String.Empty;

            try
            {
                XmlDocument ddXmlDocument = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities.
                ddXmlDocument.XmlResolver = null;
                ddXmlDocument.LoadXml(xmlStr);
                XPathNavigator xpNavTag = ddXmlDocument.DocumentElement.CreateNavigator();
                XPathNodeIterator iter = xpNavTag.Select("media");
                XPathNavigator mediaElement = iter.Current; //media element
                XPathNavigator mediaChild = null;

                // Child elements are matched by name and unknown names are skipped. If name,
                // objectURI or installNotifyURI appears twice, the last value wins.
                iter = mediaElement.SelectChildren(XPathNodeType.All); //media children
                while (iter.MoveNext())
                {
                    mediaChild = iter.Current;
                    switch (mediaChild.Name)
                    {
                        case "name":
                            descriptor.m_name = mediaChild.Value;
                            break;
                        // Types accumulate, joined by ';'. The types "application/java-archive"
                        // and "text/plain" give m_type "application/java-archive;text/plain" and
                        // m_extension ".jar".
                        case "type":
                            if (mediaChild.Value.Equals("application/java-archive"))
                            {
                                descriptor.m_extension = ".jar";
                            }
                            if (!descriptor.m_type.Equals(String.Empty))
                            {
                                descriptor.m_type = descriptor.m_type + ";" + mediaChild.Value;
                            }
                            else
                            {
                                descriptor.m_type = mediaChild.Value;
                            }
                            break;
                        case "objectURI":
                            descriptor.m_objectUri = mediaChild.Value;
                            break;
                        case "installNotifyURI":
                            descriptor.m_installNotifyUri = mediaChild.Value;
                            break;
                        default:
                            break;
                    } //switch ends
                } //while ends
            }
            catch (Exception e)
            {
                // Read and XML failures reach the caller, which for PostProcessVndOmaDd becomes
                // PostProcessFailed.
                throw e;
            }


            return descriptor;
        }
    }
}
