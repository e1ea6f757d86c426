/*
 * Builds a browse request for the children of a catalog node. It writes an entity, a response
 * filter and, when ActionData is available, an entity filter, placed between the header and tail
 * written by CGWBaseRequest helpers. The filter values come from ActionData found through
 * GetEntity on the catalog's Preminet 2.0 data. When no ActionData is found, fixed response filter
 * values are written and the entity filter is left out. With no node, the catalog's own id is
 * browsed.
 */
using System;
using System.Xml;

using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common.DataTypes.Configuration10;
using Common;
using Aldavo.ServerComm.Preminet20.Request;

namespace Aldavo.Request
{
    public class BrowseChildNodesRequest20 : CGWBaseRequest
    {
        /// <summary>
        /// Node whose children are browsed; may be null, in which case m_catalog.Id is used as the
        /// entity id.
        /// </summary>
        CatalogNode m_node;
        public BrowseChildNodesRequest20(ICatalogBrowse catalog, CatalogNode node, 
                        IDevice activeDevice, ISettings settings) :base(catalog,activeDevice, settings, null)
		{
            m_node = node;
		}

        protected override void CreateRequest(XmlWriter writer)
        {
            ActionData actionData = null;
            Entity entity = GetEntity(m_catalog.GetCatalog20());
            // The check compares the runtime type name, so only an object whose exact type is
            // ActionData passes; a subclass would not match.
            if (entity != null && entity.GetType().Name.Equals("ActionData"))
            {
                actionData = GetEntity(m_catalog.GetCatalog20()) as ActionData;

            }
            
            CreateRequestHeader(writer);
            writer.WriteStartElement("browse");            

            #region entity    
            writer.WriteStartElement("entity");
            string entityId = ((m_node != null) ? m_node.Key : m_catalog.Id);
            writer.WriteAttributeString("id", entityId );
            writer.WriteAttributeString("includeMetaData", "true" );
            writer.WriteEndElement();
            #endregion


            #region responseFilter
            // ActionData values go into the attributes in their ToString form.
            if (actionData != null)
            {
                writer.WriteStartElement("responseFilter");
                writer.WriteAttributeString("pageSize", actionData.RemoteContent.ResponseFilter.PageSize.ToString());
                writer.WriteAttributeString("pageStart", actionData.RemoteContent.ResponseFilter.PageStart.ToString());
                writer.WriteAttributeString("structureDepth", actionData.RemoteContent.ResponseFilter.StructureDepth.ToString());
                writer.WriteAttributeString("metadataDepth", actionData.RemoteContent.ResponseFilter.MetadataDepth.ToString());
                writer.WriteAttributeString("metadataPerLevel", actionData.RemoteContent.ResponseFilter.MetadataPerLevel.ToString());
                writer.WriteEndElement();
            }
            else
            {
                // Fallback when no ActionData is found: only pageSize "-1" and metadataPerLevel
                // "10000" are written.
                writer.WriteStartElement("responseFilter");
                writer.WriteAttributeString("pageSize", "-1");
                writer.WriteAttributeString("metadataPerLevel", "10000");
                writer.WriteEndElement();
            }
            
            #endregion

            #region entityFilter

            if (actionData != null)
            {
                writer.WriteStartElement("entityFilter");
                writer.WriteAttributeString("subscribableContent", actionData.RemoteContent.EntityFilter.SubscribableContent.ToString());
                writer.WriteAttributeString("freeContent", actionData.RemoteContent.EntityFilter.FreeContent.ToString());
                                             
                writer.WriteStartElement("keywords");
                writer.WriteAttributeString("all", actionData.RemoteContent.EntityFilter.Keywords.All.ToString());
                writer.WriteAttributeString("caseSensitive", actionData.RemoteContent.EntityFilter.Keywords.CaseSensitive.ToString());
                // Keywords are fetched by the loop index turned into a string, so the collection
                // must hold keys "0" up to Count-1.
                for (int i = 0; i < actionData.RemoteContent.EntityFilter.Keywords.Keyword.Count; i++)
                {
                    writer.WriteStartElement("keyword");
                    writer.WriteAttributeString("exclude", actionData.RemoteContent.EntityFilter.Keywords.Keyword[i.ToString()].Exclude.ToString());
                    writer.WriteString(actionData.RemoteContent.EntityFilter.Keywords.Keyword[i.ToString()].Value);
                    writer.WriteEndElement();
                }

                // Closes keywords, then entityFilter.
                writer.WriteEndElement();
                writer.WriteEndElement();
                
            }                
            #endregion
            // Closes browse before the shared tail is written.
            writer.WriteEndElement();

            #region -- requestTail --
            CreateRequestTail(writer);
            #endregion  
        }
    }
}
