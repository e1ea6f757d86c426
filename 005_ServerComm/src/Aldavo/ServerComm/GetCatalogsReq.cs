/*
 * Writes a configurationRequest element with version "1.0" and type "preminet". Inside it,
 * base-class helpers write network, device, PC client, cookie, GPS location, query response and
 * details sections, in that order. Null is passed for cookies, location and details, and empty
 * strings for the query response.
 */
using Aldavo.Common.DataTypes;
using Common;
using System.Xml;

namespace Aldavo.ServerComm
{
	public class GetCatalogsReq:BaseRequest
	{
		public GetCatalogsReq(ISettings settings, IDevice activeDevice)
            : base(activeDevice, settings)
        {
		}

        protected override void CreateRequest(XmlWriter writer)
        {
            writer.WriteStartElement("configurationRequest");
            writer.WriteAttributeString("version", "1.0");
            writer.WriteAttributeString("type", "preminet");
           
            PrepareNetworkInfo(writer, m_activeDevice);
            PrepareDeviceClient(writer, m_activeDevice);
            PreparePCClient(writer);
            PrepareCookies(writer, null);
            PrepareGPSLocation(writer, null);
            WriteQueryResponse(writer, "", "");
            PrepareDetails(writer, null);
            writer.WriteEndElement();            
        }
	}
}
