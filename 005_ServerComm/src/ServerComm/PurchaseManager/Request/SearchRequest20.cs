using Aldavo.Common.DataTypes.Preminet20;
using Common;
using Aldavo.Common.DataTypes;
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
			Entity entity = GetEntity(m_catalog.GetCatalog20());
            
			#region -- requestHeader --
			CreateRequestHeader(writer);
			#endregion
			
			writer.WriteStartElement("search");
			
			#region -- entity --
            writer.WriteStartElement("entity");
            writer.WriteAttributeString("id", entity.Id);
            RemoteEntity remoteEntity = (RemoteEntity) entity;
            writer.WriteAttributeString("includeMetaData", remoteEntity.IncludeMetaData.ToString());
            writer.WriteEndElement();
			#endregion
			
            ActionData actionData = (ActionData)entity;
			#region -- ResponseFilter
			writer.WriteStartElement("responseFilter");
            writer.WriteAttributeString("structureDepth", actionData.RemoteContent.ResponseFilter.StructureDepth.ToString() );
            writer.WriteAttributeString("metaDataDepth", actionData.RemoteContent.ResponseFilter.MetadataDepth.ToString());
            writer.WriteAttributeString("metaDataPerLevel", actionData.RemoteContent.ResponseFilter.MetadataPerLevel.ToString());
            writer.WriteEndElement();
			#endregion
			
			#region -- entityFilter --
			writer.WriteStartElement("entityFilter");
            writer.WriteStartElement("keywords");
            writer.WriteAttributeString("all", actionData.RemoteContent.EntityFilter.Keywords.All.ToString());
            writer.WriteAttributeString("caseSensitive", actionData.RemoteContent.EntityFilter.Keywords.CaseSensitive.ToString()) ;
            for (int i = 0; i < actionData.RemoteContent.EntityFilter.Keywords.Keyword.Count; i++)
            {
				writer.WriteStartElement("keyword");
				writer.WriteAttributeString("exclude", actionData.RemoteContent.EntityFilter.Keywords.Keyword[i.ToString()].Exclude.ToString() );
				writer.WriteString(actionData.RemoteContent.EntityFilter.Keywords.Keyword[i.ToString()].Value);
				writer.WriteEndElement();
            }

            writer.WriteEndElement();
            writer.WriteEndElement();
			#endregion 

			#region -- endOfSearch --
			writer.WriteEndElement();
			#endregion
			
			#region -- requestTail --
			CreateRequestTail(writer);
			#endregion			
		}  
    }
}
