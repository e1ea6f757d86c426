/*
 * Builds the XML body of a payment-methods purchase request. The constructor wraps the catalog
 * node and a dictionary of purchase entities in a GetPaymentMethodsWrapper. CreateRequest then
 * writes the base-class header, one purchase element with an entityDetails child per dictionary
 * entry, and the base-class tail.
 */
using System;
using System.Xml;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Configuration10;
using Aldavo.Common.DataTypes.Preminet20;
using Aldavo.Common;
using Common;
using Aldavo.ServerComm.Preminet20.Request;

namespace Aldavo.Request
{
	public class GetPaymentMethodsRequest20 : CGWBaseRequest
	{
        private CatalogNode m_node;
        private IGetPaymentMethodsWrapper m_wrapper = null;

        /// <summary>
        /// The base class receives the node's catalog and null as its last argument. The node must
        /// be non-null, because node.Catalog is read before the constructor body runs.
        /// </summary>
        public GetPaymentMethodsRequest20(IDevice device, ISettings settings,
            CatalogNode node, System.Collections.Generic.Dictionary<string, Aldavo.Common.DataTypes.Preminet20.PurchaseEntity> purchaseEntity)
            : base(
            node.Catalog,
            device,
            settings,
            null)
		{
            m_node = node;
			// CreateRequest reads all request data back through this wrapper, not from the
			// constructor arguments.
			m_wrapper = new GetPaymentMethodsWrapper(node, purchaseEntity);
        }

        protected override void CreateRequest(XmlWriter writer)
        {
            // Create header
            CreateRequestHeader(writer);

            //
            // <purchase
            //    transactionId="transactionId"? 
            //    cancel="cancel"?>
            writer.WriteStartElement("purchase");
            // transactionId is written only when it differs from the empty string. cancel is
            // written only when true, as bool.ToString(), so its value is "True".
            if (m_wrapper.TransactionId != String.Empty)
            {
    			writer.WriteAttributeString("transactionId", m_wrapper.TransactionId);
            }
			if (m_wrapper.Cancel)
			{
				writer.WriteAttributeString("cancel", m_wrapper.Cancel.ToString());
			}
			
			//   <entityDetails
			//    id="id"
			//    timestamp="timestamp"
			//    purchaseOptionId="purchaseOptionId"
			//    ticket="ticket"
			//    gift="gift" >
			System.Collections.Generic.Dictionary<string, Aldavo.Common.DataTypes.Preminet20.PurchaseEntity> purchaseEntityColl = 
                m_wrapper.PurchaseEntity;

            // Writes one entityDetails element per entry, in dictionary enumeration order. An
            // empty dictionary gives a purchase element with no children.
            foreach (
                 System.Collections.Generic.KeyValuePair<string, 
                    Aldavo.Common.DataTypes.Preminet20.PurchaseEntity> 
                    pair
                in purchaseEntityColl)
            {
                writer.WriteStartElement("entityDetails");
                // The dictionary key becomes the id attribute, so no two entityDetails elements in
                // one request share an id.
                writer.WriteAttributeString("id", pair.Key);
                if (pair.Value.Timestamp != String.Empty)
                {
                    writer.WriteAttributeString("timestamp", pair.Value.Timestamp);
                }
                if (pair.Value.PurchaseOptionId != String.Empty)
                {
                    writer.WriteAttributeString("purchaseOptionId", pair.Value.PurchaseOptionId);
                }
                // Ticket is the only entity field that is also skipped when it is null.
                if (pair.Value.Ticket != String.Empty && pair.Value.Ticket != null)
                {
                    writer.WriteAttributeString("ticket", pair.Value.Ticket);
                }
                if (pair.Value.Gift)
                {
                    // Like cancel, gift appears only when true and is written as "True".
                    writer.WriteAttributeString("gift", pair.Value.Gift.ToString());
                }
                writer.WriteEndElement();
            }
            // Closes purchase before CreateRequestTail runs, so the tail is written outside the
            // purchase element.
            writer.WriteEndElement();

            // Create tail
            CreateRequestTail(writer);
        }		
    }
}
