/*
 * Builds a search request from the search settings of the ActionData stored under the catalog's
 * own id. It writes the entity to search, a response filter and a keyword filter between the
 * shared header and tail. Everything is read from m_catalog, so the catalog data must hold that
 * ActionData with at least one search entity.
 */
using Aldavo.Common.DataTypes.Preminet20;
using Common;
using Aldavo.Common.DataTypes;
using System.Collections.Generic;
using System.Xml;
namespace Aldavo.ServerComm.Preminet20.Request
{

    public class SearchRequest20 : CGWBaseRequest
    {
        public SearchRequest20(ICatalogBrowse catalog, IDevice device, ISettings settings)
            : base(catalog, device, settings, null)
        {
        }
		protected override void CreateRequest(XmlWriter writer)
		{
			// the search action browsed, and the entity it searches
			ActionData actionData = (ActionData)m_catalog.GetCatalog20().Entities[m_catalog.Id];
			// Takes the first search entity by copying the values into a list. With several
			// entities, enumeration order decides which one is used. With none, indexing [0]
			// throws ArgumentOutOfRangeException.
			RemoteEntity entity = new List<RemoteEntity>(actionData.Search.Entity.Values)[0];
            
			#region -- requestHeader --
			CreateRequestHeader(writer);
			#endregion
			
			writer.WriteStartElement("search");
			
			#region -- entity --
            writer.WriteStartElement("entity");
            writer.WriteAttributeString("id", entity.Id);
            writer.WriteAttributeString("includeMetaData", entity.IncludeMetaData.ToString());
            writer.WriteEndElement();
			#endregion
			
			#region -- ResponseFilter
			writer.WriteStartElement("responseFilter");
            writer.WriteAttributeString("structureDepth", actionData.Search.ResponseFilter.StructureDepth.ToString() );
            writer.WriteAttributeString("metaDataDepth", actionData.Search.ResponseFilter.MetadataDepth.ToString());
            writer.WriteAttributeString("metaDataPerLevel", actionData.Search.ResponseFilter.MetadataPerLevel.ToString());
            writer.WriteEndElement();
			#endregion
			
			#region -- entityFilter --
			writer.WriteStartElement("entityFilter");
            writer.WriteStartElement("keywords");
            writer.WriteAttributeString("all", actionData.Search.EntityFilter.Keywords.All.ToString());
            writer.WriteAttributeString("caseSensitive", actionData.Search.EntityFilter.Keywords.CaseSensitive.ToString()) ;
            // Keywords are fetched by the loop index as a string, so keys "0" up to Count-1 must
            // exist.
            for (int i = 0; i < actionData.Search.EntityFilter.Keywords.Keyword.Count; i++)
            {
				writer.WriteStartElement("keyword");
				writer.WriteAttributeString("exclude", actionData.Search.EntityFilter.Keywords.Keyword[i.ToString()].Exclude.ToString() );
				writer.WriteString(actionData.Search.EntityFilter.Keywords.Keyword[i.ToString()].Value);
				writer.WriteEndElement();
            }

            writer.WriteEndElement();
            writer.WriteEndElement();
			#endregion 

			#region -- endOfSearch --
			// Closes search before the shared tail.
			writer.WriteEndElement();
			#endregion
			
			#region -- requestTail --
			CreateRequestTail(writer);
			#endregion			
		}  
    }
}
