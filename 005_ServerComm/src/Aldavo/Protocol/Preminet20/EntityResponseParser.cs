/*
 * Builds a Catalog20 tree from the entity elements of a content-data response and fills the
 * catalog with header data held in inherited fields. ParseContentData puts a sentinel root node
 * into the catalog and hands each run of top-level entities to ParseEntityRefs. ParseEntityRefs
 * turns every entity into a CatalogNode through ParseEntityRef and uses reader depth to decide
 * whether the next entity is a child to recurse into. GetCatalog copies the shared fields into the
 * same catalog and takes its Id from the tree, so it gives a full result only after parsing.
 */
using System;
using System.Xml;
using Aldavo.Common.DataTypes.Preminet20;

namespace Aldavo.Protocol.Preminet20
{
    public class EntityResponseParser : Preminet20ResponseParser
    {
        /// <summary>
        /// Parse "contentData" xml node
        /// </summary>
        protected override void ParseContentData(XmlReader reader)
        {
            CatalogNode rootNode = new CatalogNode();
            // This fixed key marks the artificial root; real entities hang below it, and
            // GetCatalog reads the first child's key as the catalog Id.
            rootNode.Key = "_#r00t#_";

            m_catalog.AddRootNode(rootNode);

            while (reader.Name.Equals("entity"))
            {
                ParseEntityRefs(reader, rootNode);
                ReadNext(reader);
            }
        }
        /// <summary>
        /// Returns null without reading anything unless the reader is on an entity start tag;
        /// otherwise it reads the attributes, steps inside and takes optional queries and
        /// validUntil children.
        /// </summary>
        private EntityRef ParseEntityRef(XmlReader reader)
        {
            EntityRef entityRef = null;

            if (reader.Name.Equals("entity"))
            {
                if (reader.IsStartElement())
                {
                    entityRef = new EntityRef();

                    if (reader.HasAttributes)
                    {
                        while (reader.MoveToNextAttribute())
                        {
                            switch (reader.Name)
                            {
                                case "id":
                                    entityRef.Id = reader.Value;
                                    break;
                                case "timestamp":
                                    entityRef.Timestamp = reader.Value;
                                    break;
                                case "uri":
                                    entityRef.Uri = reader.Value;
                                    break;
                                case "namespace":
                                    entityRef.Namespace = reader.Value;
                                    break;
                                case "description":
                                    entityRef.Description = reader.Value;
                                    break;
                                // Matched by qualified name, so the prefix must be exactly xsi for
                                // the type to be read.
                                case "xsi:type":
                                    entityRef.Type = reader.Value;
                                    break;
                                case "count":
                                    // count and authorizedCount use int.Parse, so a non-numeric or
                                    // out-of-range value throws.
                                    entityRef.Count = int.Parse(reader.Value);
                                    break;
                                case "authorizedCount":
                                    entityRef.AuthorizedCount = int.Parse(reader.Value);
                                    break;
                            }
                        }
                        reader.MoveToElement();
                    }

                    reader.Read();

                    if (reader.Name.Equals("queries"))
                    {
                        ParseQueries(reader, entityRef);
                        ReadEndElement(reader, "queries");
                    }

                    if (reader.Name.Equals("validUntil"))
                    {
                        entityRef.ValidUntil = ParseValidUntil(reader);
                    }
                }
            }

            return entityRef;
        }
        private void ParseEntityRefs(XmlReader reader, CatalogNode parentNode)
        {
            // Depth of the first entity in this run; an entity found deeper than this, right after
            // one is parsed, is treated as that entity's child.
            int depth = reader.Depth;
            EntityRef entityRef = null;
            CatalogNode catalogNode = null;
            bool result = false;

            // The loop runs while the reader sits on an entity start tag; anything else ends this
            // level and returns to the caller.
            while ((entityRef = ParseEntityRef(reader)) != null)
            {
                catalogNode = new CatalogNode();
                catalogNode.Key = entityRef.Id;
                catalogNode.Value = entityRef;

                // add catalogNode to the parent node
                if (parentNode != null)
                {
                    // AddChild's result decides whether this node may receive children; with no
                    // parent it stays false, so nested entities are not attached.
                    result = parentNode.AddChild(catalogNode);
                }

                if (reader.Name.Equals("entity"))
                {
                    if (depth < reader.Depth)
                    {
                        //depth has been increased, so deep travel
                        if (result == true)
                        {
                            // Recurses with the new node as parent; for example, entity A at depth
                            // 1 followed directly by B at depth 2 puts B under A.
                            ParseEntityRefs(reader, catalogNode);
                        }
                        else
                        {
                            //neglect this catalog node, because something is wrong with the node
                            ReadNext(reader);
                        }
                    }
                    else
                    {
                        ReadNext(reader);
                    }
                }
            }
        }
        /// <summary>
        /// Always returns a Query; if the reader is not on a query element, the Id stays unset and
        /// the reader does not move.
        /// </summary>
        private Query ParseQuery(XmlReader reader)
        {
            Query query = new Query();

            if (reader.Name.Equals("query"))
            {

                if (reader.HasAttributes)
                {
                    if (reader.MoveToAttribute("id"))
                    {
                        query.Id = reader.Value;
                    }
                    reader.MoveToElement();
                }

                ReadNext(reader);
            }

            return query;
        }
        /// <summary>
        /// Adds each consecutive query start element to the entity's Queries, keyed by its id
        /// attribute.
        /// </summary>
        private void ParseQueries(XmlReader reader, EntityRef entityRef)
        {
            if (ReadElement(reader, "queries"))
            {
                while (reader.LocalName.Equals("query") && reader.IsStartElement())
                {
                    Query query = ParseQuery(reader);
                    entityRef.Queries.Add(query.Id, query);
                }
            }
        }
        /// <summary>
        /// Return catalog
        /// </summary>
        public Catalog20 GetCatalog()
        {
            //filling up main info
            m_catalog.Namespace = m_namespace;
            // Together with the namespace above, these copy the inherited header state into the
            // catalog; each call overwrites them from the current fields.
            m_catalog.PreminetResponseId = m_id;
            m_catalog.Version = m_protocolVersion;

            //filling up extra info
            m_catalog.Session = m_session;
            m_catalog.Information = m_information;
            m_catalog.Error = m_errors;
            m_catalog.Notification = m_notifications;
            // Entities, queries, activities and data blocks are copied only when embedded data
            // exists; otherwise the catalog keeps its earlier values.
            if (m_embeddedData != null)
            {
                m_catalog.Entities = m_embeddedData.Entities;
                m_catalog.Queries = m_embeddedData.Queries;
                m_catalog.Activities = m_embeddedData.Activities;
                m_catalog.DataBlocks = m_embeddedData.DataBlocks;
            }

            //catalog tree is ready, so fill remaining up
            try
            {
                // Any exception while reading the tree is caught and ignored, leaving Id
                // unchanged.
                CatalogNode rootNode = m_catalog.GetRootNode();
                // The first child of the sentinel root is the first top-level entity, so its key,
                // the entity id, becomes the catalog Id.
                CatalogNode node = (CatalogNode)rootNode.FirstChild;

                if (null != node)
                {
                    m_catalog.Id = node.Key;
                }
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception)
            {
            }

            // Returns the same catalog instance every time, the one created with the field.
            return m_catalog;
        }

        #region member fields

        /// <summary>
        /// Represents catalog
        /// </summary>
        private Catalog20 m_catalog = new Catalog20("");

        #endregion
    }
}
