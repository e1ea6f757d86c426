/*
 * Builds the simplest catalog browse request: the shared header, an empty browse element, and the
 * shared tail, all written by CGWBaseRequest helpers.
 */
using Aldavo.Common.DataTypes.Preminet20;
using Common;
using Aldavo.Common.DataTypes;
using System.Xml;
namespace Aldavo.ServerComm.Preminet20.Request
{

    public class BrowseCatalogReq : CGWBaseRequest
    {
        public BrowseCatalogReq(ICatalogBrowse catalog, IDevice device, ISettings settings) : base(catalog, device, settings, null)
        {
        }
		protected override void CreateRequest(System.Xml.XmlWriter writer)
		{
			#region -- requestHeader --
			CreateRequestHeader(writer);
			#endregion
			writer.WriteElementString("browse", "");
			#region -- requestTail --
			CreateRequestTail(writer);
			#endregion
		}
    }
}
