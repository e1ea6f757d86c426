/*
 * Turns a configuration response XML stream into a ConfigurationResponse that GetConfiguration
 * hands back. ParseContextResponse starts on the root element, reads its attributes, then walks
 * the child sections in a fixed order and passes each one to a helper. Client configuration
 * details are loaded into Custom10 trees with ParseCustomUsingDom, and those trees are then
 * searched for content-source catalogs, groups and PC client settings. The reader-based helpers
 * start on their element's start tag and advance the reader, and the caller then reads the end
 * tag, so both sides must agree on where the reader stops.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.DataTypes.Configuration10;
using Aldavo.Protocol.Preminet20;

using Action = Aldavo.Common.DataTypes.Configuration10.Action;

namespace Aldavo.Protocol.Configuration10
{
    public class ConfigurationParser : BaseResponseParser
    {
        #region Parse methods
        /// <summary>
        /// Parse all contexts
        /// </summary>
        /// <param name="reader">reader</param>
        protected override void ParseContextResponse(XmlReader reader)
        {
            //into a deep
            if (reader.HasAttributes)
            {
                // Attributes other than version and expirationDelta are skipped; expirationDelta
                // goes through int.Parse, so a non-integer or out-of-range value throws and ends
                // the parse.
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name)
                    {
                        case "version":
                            m_configurationResponse.Version = reader.Value;
                            break;
                        case "expirationDelta":
                            m_configurationResponse.ExpirationDelta = int.Parse(reader.Value);
                            break;
                        default:
                            break;
                    }
                }

                //move to the element
                reader.MoveToElement();
            }

            // Steps from the root start tag to its first child; each section below is checked
            // once, in this order, so a section is recognised only when it follows all earlier
            // ones.
            reader.Read();
            if (reader.Name.Equals("message"))
            {
                m_configurationResponse.Messages = new Dictionary<string, QueryRequest>();
                int i = 0;
                while (reader.Name.Equals("message"))
                {
                    // Messages are keyed by position as strings, so the first is "0" and the
                    // second "1"; XmlReader.ReadEndElement throws unless ParseQueryRequest has
                    // left the reader on the closing tag.
                    m_configurationResponse.Messages.Add((i++).ToString(), ParseQueryRequest(reader));
                    reader.ReadEndElement();
                }
            }

            if (reader.Name.Equals("serverDetails"))
            {
                m_configurationResponse.ServerDetails = ParseServerDetails(reader);
                ReadEndElement(reader, "serverDetails");
            }

            if (reader.Name.Equals("clientConfiguration"))
            {
                m_configurationResponse.ClientConfiguration = ParseClientConfiguration(reader);
                ReadEndElement(reader, "clientConfiguration");
            }

            if (reader.Name.Equals("actionRequest"))
            {
                int i = 0;
                // Action requests get the same position-based keys; the loop stops at the first
                // sibling with another name, which then falls through to the error check.
                m_configurationResponse.ActionRequest = new Dictionary<string, Action>();
                while (reader.Name.Equals("actionRequest"))
                {
                    m_configurationResponse.ActionRequest.Add((i).ToString(), ParseActionRequest(reader));
                    ReadEndElement(reader, "actionRequest");
                    i++;
                }
            }

            if (reader.Name.Equals("error"))
            {
                int i = 0;
                // Errors are keyed "0", "1" and so on, like the messages.
                m_configurationResponse.Error = new Dictionary<string, Error>();
                while (reader.Name.Equals("error"))
                {
                    m_configurationResponse.Error.Add((i).ToString(), ParseError(reader));
                    reader.ReadEndElement();
                    i++;
                }
            }

            if (reader.Name.Equals("details"))
            {
                // The details section is used only when ReadElement returns true; m_details is
                // replaced with an empty dictionary, and the whole content is loaded through
                // ParseCustomUsingDom before the end tag is consumed.
                if (ReadElement(reader, "details"))
                {
                    m_details = new Dictionary<string, Custom10>();
                    m_configurationResponse.Details = ParseCustomUsingDom(reader);

                    reader.ReadEndElement();
                }
            }

            //close root node
            ReadEndElement(reader, "configurationResponse");
        }
        /// <summary>
        /// Starts on the clientConfiguration start tag, steps to the first child and takes optional
        /// cookies, disabledCapabilities and details sections in that order; the caller closes
        /// clientConfiguration.
        /// </summary>
        private ClientConfiguration ParseClientConfiguration(XmlReader reader)
        {
            ClientConfiguration clientConfig = new ClientConfiguration();

            reader.Read();
            if (reader.Name.Equals("cookies"))
            {
                clientConfig.Cookies = ParseCookies(reader);
                ReadEndElement(reader, "cookies");
            }

            if (reader.Name.Equals("disabledCapabilities"))
            {
                ReadElement(reader, "disabledCapabilities");
                clientConfig.DisabledCapabilities = ParseCapabilities(reader);
                ReadEndElement(reader, "disabledCapabilities");
            }

            if (reader.Name.Equals("details"))
            {
                ReadElement(reader, "details");
                // The details subtree fills clientConfig with catalogs, groups and PC client
                // settings.
                ParseClientConfigurationDetails(reader, ref clientConfig);
                ReadEndElement(reader, "details");
            }

            return clientConfig;
        }
        /// <summary>
        /// Splits a pcClientConfigurations node: children with Id extrasUri or userGuides hold
        /// content sources, and each valid one is stored under its catalog id and also under the
        /// group name, so that key ends up pointing at the last valid catalog of the group. For
        /// example, userGuides entries with ids a and b give keys a, b and userGuides, the last
        /// holding b. Every other child is stored as its dictionary key mapped to its string Value.
        /// </summary>
        private PCClientConfiguration ParsePCClientConfigurations(Custom10 ClientConfiguration)
        {
            PCClientConfiguration pcClientConfig = new PCClientConfiguration();

            ICatalogBrowse catalog = null;
            foreach (KeyValuePair<String, Custom10> config in ClientConfiguration.Detail)
            {
                switch (config.Value.Id)
                {
                    case "extrasUri":
                        foreach (KeyValuePair<String, Custom10> extrasUriObj in config.Value.Detail)
                        {
                            catalog = ParseContentSources(extrasUriObj.Value);
                            if (catalog != null)
                            {
                                pcClientConfig.PCConfigurationCatalogs.Add(catalog.Id, catalog);
                                pcClientConfig.PCConfigurationCatalogs[config.Value.Id] = catalog;
                            }
                        }
                        break;
                    case "userGuides":
                        foreach (KeyValuePair<String, Custom10> userGuideObj in config.Value.Detail)
                        {
                            catalog = ParseContentSources(userGuideObj.Value);
                            if (catalog != null)
                            {
                                pcClientConfig.PCConfigurationCatalogs.Add(catalog.Id, catalog);
                                pcClientConfig.PCConfigurationCatalogs[config.Value.Id] = catalog;
                            }
                        }
                        break;
                    default:
                        {
                            pcClientConfig.PCClientConfigurations.Add(config.Key, config.Value.Value);
                            break;
                        }
                }
            }

            return pcClientConfig;
        }
        /// <summary>
        /// Builds a Catalog10 only when three parts are present: the node's own Id is "namespace"
        /// with a non-empty Value, which becomes the namespace; ContentDict holds id; and Detail
        /// holds a uri child. Otherwise it returns null, which callers use to skip the node. For
        /// example, Id namespace, Value games, id 42 and a uri child give a catalog in namespace
        /// games with Id 42.
        /// </summary>
        private ICatalogBrowse ParseContentSources(Custom10 detail)
        {
            Catalog10 catalog = null;
            String ns = null, uri = null, id = null;
            bool transparent = false;

            if ((!String.Empty.Equals(detail.Id)) && (!String.Empty.Equals(detail.Value)))
            {
                if (detail.Id.Equals("namespace")) ns = detail.Value;
            }
            if (detail.ContentDict.ContainsKey("id"))
            {
                id = detail.ContentDict["id"].Value;
            }
            if (detail.Detail.ContainsKey("uri"))
            {
                uri = detail.Detail["uri"].Value;
            }
            if (detail.ContentDict.ContainsKey("transparent"))
            {
                // Only the exact lower-case string true sets Transparent; True or 1 leave it
                // false.
                transparent = detail.ContentDict["transparent"].Value == "true";
            }

            if (ns != null && uri != null && id != null)
            {
                catalog = new Catalog10(ns);
                catalog.UriAddress = uri;
                catalog.Id = id;
                catalog.Transparent = transparent;
            }

            return catalog;
        }
        /// <summary>
        /// Acts only when the reader is on a detail element, which is loaded whole with
        /// ParseCustomUsingDom; each top-level entry is then dispatched by its Id, and ids other
        /// than contentSources and pcClientConfigurations are ignored.
        /// </summary>
        private void ParseClientConfigurationDetails(XmlReader reader, ref ClientConfiguration clientConfig)
        {
            if (reader.LocalName.Equals("detail"))
            {
                Dictionary<String, Custom10> configs = ParseCustomUsingDom(reader);
                foreach (KeyValuePair<String, Custom10> config in configs)
                {
                    switch (config.Value.Id)
                    {
                        case "contentSources":
                            // Both dictionaries are recreated here, so a later contentSources
                            // entry replaces what an earlier one produced.
                            clientConfig.Catalogs = new Dictionary<string, ICatalogBrowse>();
                            clientConfig.Groups = new Dictionary<string, Custom10>();

                            String groupId = null;
                            String groupvalue = null;
                            String key = null;

                            // Catalogs come from every depth of the content-source tree, while the
                            // group pass below looks only at direct children.
                            ParseSubCatalogs(config.Value.Detail, clientConfig.Catalogs);

                            //get the group config here
                            foreach (KeyValuePair<string, Custom10> item in config.Value.Detail)
                            {
                                // A null GroupId also passes this test, but key is then null and
                                // nothing is added.
                                if (!( String.Empty == item.Value.GroupId ))
                                {
                                    if (item.Value.ContentDict.ContainsKey("id"))
                                    {
                                        groupId = item.Value.ContentDict["id"].Value;
                                    }

                                    if (null != item.Value)
                                    {
                                        groupvalue = item.Value.Value;
                                        key = item.Value.GroupId;
                                    }

                                    if (null != groupId && null != groupvalue && null != key)
                                    {
                                        // The key joins GroupId, the item's Value and the most
                                        // recently read id with underscores, so g1, top and 7 give
                                        // g1_top_7; Dictionary.Add throws ArgumentException when
                                        // two items produce the same key.
                                        clientConfig.Groups.Add(key + "_" + groupvalue + "_" + groupId, item.Value);
                                    }
                                }
                            }
                            break;
                        case "pcClientConfigurations":
                            clientConfig.PCClientConfiguration = ParsePCClientConfigurations(config.Value);
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Walks the tree depth first, recursing into an item's children before testing the item
        /// itself, so nested catalogs are added before their parents. Keys are namespace_id, e.g.
        /// games_42, and Catalogs is a Dictionary, so a repeated pair throws ArgumentException from
        /// Add.
        /// </summary>
        private void ParseSubCatalogs(Dictionary<String, Custom10> detail, Dictionary<String, ICatalogBrowse> Catalogs)
        {
            ICatalogBrowse catalog;
            foreach (KeyValuePair<string, Custom10> item in detail)
            {
                if (item.Value.Detail != null && item.Value.Detail.Count != 0)
                {
                    ParseSubCatalogs(item.Value.Detail, Catalogs);
                }
                catalog = ParseContentSources(item.Value);
                if (catalog != null)
                {
                    Catalogs.Add(catalog.Namespace + "_" + catalog.Id, catalog);
                }
            }
        }

        /// <summary>
        /// Reads the optional id, version and uri attributes, returns to the element and steps past
        /// its start tag, leaving the reader on the first child or the following node for the
        /// caller.
        /// </summary>
        protected UpdateDetails ParseUpdateDetails( XmlReader reader )
        {
            UpdateDetails updateDetails = new UpdateDetails();

            if( reader.HasAttributes )
            {
                if( reader.MoveToAttribute( "id" ) )
                {
                    updateDetails.Id = reader.Value;
                }

                if( reader.MoveToAttribute( "version" ) )
                {
                    updateDetails.Version = reader.Value;
                }

                if( reader.MoveToAttribute( "uri" ) )
                {
                    updateDetails.Uri = reader.Value;
                }

                reader.MoveToElement();
            }

            reader.Read();
            return updateDetails;
        }

        /// <summary>
        /// Starts on an actionRequest start tag: force, type and target come from attributes, then
        /// optional message, detail and updateDetails children are taken in that order, and the end
        /// tag is left to the caller.
        /// </summary>
        protected Action ParseActionRequest(XmlReader reader)
        {
            Action actionRequest = new Action{};

            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("force"))
                {
                    // Boolean.Parse accepts true or false in any letter case and throws
                    // FormatException for anything else, such as 1.
                    actionRequest.Force = Boolean.Parse(reader.Value);
                }

                if (reader.MoveToAttribute("type"))
                {
                    actionRequest.Type = reader.Value;
                }

                if (reader.MoveToAttribute("target"))
                {
                    actionRequest.Target = reader.Value;
                }

                reader.MoveToElement();
            }

            reader.Read();
            if (reader.Name.Equals("message"))
            {
                actionRequest.Message = ParseServerMessage(reader);
                ReadEndElement(reader, "message");
            }

            if (reader.Name.Equals("detail"))
            {
                actionRequest.Details = ParseCustomUsingDom(reader);
            }

            if( reader.Name.Equals( "updateDetails" ) )
            {
                actionRequest.UpdateDetails = ParseUpdateDetails( reader );
            }
            return actionRequest;
        }
        #endregion

        /// <summary>
        /// Return ConfigurationResponse
        /// </summary>
        public ConfigurationResponse GetConfiguration()
        {
            // Always the same instance, created with the field; it holds parsed values only after
            // ParseContextResponse has run, and a later parse writes into it, so sections absent
            // from that response keep their earlier values.
            return m_configurationResponse;
        }

        #region member fields
        /// <summary>
        /// Represents catalog
        /// </summary>
        private ConfigurationResponse m_configurationResponse = new ConfigurationResponse();
        #endregion
    }
}
