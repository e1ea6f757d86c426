/*
 * Parses the root preminetResponse element of a Preminet 2.0 reply. It first copies the namespace,
 * id, version and session attributes into inherited fields. It then checks the child elements in a
 * fixed order: information, error, notification, the subclass payload, embeddedData and details.
 * Last, it consumes the closing root tag. Subclasses supply only ParseContentData, and the reader
 * must be on the root start tag when ParseContextResponse is called.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Configuration10;
using Preminet20 = Aldavo.Common.DataTypes.Preminet20;

namespace Aldavo.Protocol.Preminet20
{
    public abstract class Preminet20ResponseParser : BaseResponseParser
    {
        protected abstract void ParseContentData(XmlReader reader);
		
        protected override void ParseContextResponse(XmlReader reader)
        {
            if ( reader.HasAttributes )
			{
				if(reader.MoveToAttribute("namespace"))
				{
                    m_namespace = reader.Value;
				}
				
				if(reader.MoveToAttribute("id"))
				{   
					m_id = reader.Value;
				}
                if (reader.MoveToAttribute("version"))
                {
                    m_protocolVersion = reader.Value;
                }
                // The session is cleared first, so a response with no session attribute does not
                // keep the value from an earlier parse.
                m_session = string.Empty;
                if (reader.MoveToAttribute("session"))
                {
                    m_session = reader.Value;
                }
			    
			    // This moves the reader back from the last attribute to the element itself, so
			    // that IsEmptyElement and Read act on preminetResponse.
			    reader.MoveToElement();
			

			}
			if(reader.IsEmptyElement)
			{
				throw new XmlException("preminetResponse element is empty element");
			}
			//read next intenal XML node
			reader.Read();
			if(reader.Name.Equals("information"))
			{
				ParseInformation(reader);
				ReadEndElement(reader, "information");
			}
			if(reader.Name.Equals("error"))
			{
				ParseErrors(reader);
			}
            if (reader.Name.Equals("notification"))
            {
                ParseNotifications(reader);
            }
            // Any node that is neither the root tag nor an end element goes to the subclass. This
            // lets a subclass consume its own payload between the notification and embeddedData
            // checks.
            if (!reader.Name.Equals("preminetResponse") && reader.NodeType != XmlNodeType.EndElement)
            {
                ParseContentData(reader);
            }
            if(reader.Name.Equals("embeddedData"))
            {
                // ParseEmbeddedData runs only when ReadElement returns true, but the closing tag
                // is read in either case.
                if ( ReadElement(reader, "embeddedData") )
                    ParseEmbeddedData(reader);
                ReadEndElement(reader, "embeddedData");
            }
            if (reader.Name.Equals("details"))
            {
                if ( ReadElement(reader, "details") )
                {
                    m_details = new Dictionary<string, Custom10>();
                    m_details = ParseCustomUsingDom(reader);
                    reader.ReadEndElement();
                }
            }
            // The reader must finish on the root tag. Leftover content puts it elsewhere, and the
            // whole response is then rejected.
            if(reader.LocalName.Equals("preminetResponse") )
            {
                reader.ReadEndElement();
            }
            else
			{
				throw new XmlException("XML content is not valid");
			}
        }

    }

}
