/*
 * Builds a purchase confirmation request from payment method data. MakePaymentWrapper turns the
 * IPaymentMethods into a PurchaseConfirmation in its constructor. That confirmation holds the
 * first query response key, the payment method, and one DeliverablePurchaseEntity per purchase
 * entity, each with its ticket and pull delivery. MakePaymentRequest20 creates the wrapper. Its
 * CreateRequest writes a purchase element with confirmation, entities and payment between the
 * shared request header and tail.
 */
using System.Collections.Generic;
using System.Xml;

using Aldavo.Common;
using Aldavo.Common.DataTypes.Configuration10;
using Aldavo.Common.DataTypes.Preminet20;


using Aldavo.Common.DataTypes;
using Common;
using Aldavo.ServerComm.Preminet20.Request;

namespace Aldavo.Request
{
    public class MakePaymentWrapper : BasePurchaseWrapper, IMakePaymentWrapper
    {
        /// <summary>
        /// Created at field initialisation, so PurchaseConfirmation never returns null, even when
        /// confirmationInfo is null; its Entities may still be null.
        /// </summary>
        private PurchaseConfirmation m_purchaseConfirmation = new PurchaseConfirmation();


        public MakePaymentWrapper(IPaymentMethods confirmationInfo) : base(confirmationInfo)
        {
            if (confirmationInfo != null)
            {
                if (confirmationInfo.QueryResponseDict != null)
                {
                    // Only the first key is taken, since the loop breaks after one pass. With
                    // several query responses, enumeration order decides which key that is.
                    foreach (KeyValuePair<string, QueryResponse> pair in confirmationInfo.QueryResponseDict)
                    {
                        m_purchaseConfirmation.QueryResponseId = pair.Key;
                        break;
                    }
                }

                // GetDeliverablePurchaseEntity returns null when PurchaseEntity is null, leaving
                // Entities null.
                m_purchaseConfirmation.Entities = GetDeliverablePurchaseEntity(confirmationInfo);
                m_purchaseConfirmation.Payment = confirmationInfo.PaymentMethod;
            }
        
        }

        public PurchaseConfirmation PurchaseConfirmation
        {
            get { return m_purchaseConfirmation; }
        }

        /// <summary>
        /// Copies each purchase entity into a DeliverablePurchaseEntity under the same id. Id,
        /// timestamp, purchase option and gift flag are copied over, the ticket comes from
        /// GetTicket, and a new Delivery is set to Pull.
        /// </summary>
        private Dictionary<string, DeliverablePurchaseEntity> GetDeliverablePurchaseEntity(IPaymentMethods confirmationInfo)
        {
            Dictionary<string, DeliverablePurchaseEntity> purchaseEntity = new Dictionary<string, DeliverablePurchaseEntity>();
            if (confirmationInfo.PurchaseEntity == null)
            {
                return null;
            }
            foreach (KeyValuePair<string, PurchaseEntity> pair in confirmationInfo.PurchaseEntity)
            {
                DeliverablePurchaseEntity deliverEntity = new DeliverablePurchaseEntity();
                deliverEntity.Id = pair.Key;
                deliverEntity.Timestamp = pair.Value.Timestamp;
                deliverEntity.PurchaseOptionId = pair.Value.PurchaseOptionId;
                deliverEntity.Ticket = GetTicket(deliverEntity.Id, confirmationInfo);
                deliverEntity.Gift = pair.Value.Gift;
                deliverEntity.Delivery = new Delivery();
                deliverEntity.Delivery.DeliveryMethod = EDeliveryMethod.Pull;
                purchaseEntity.Add(deliverEntity.Id, deliverEntity);
            }
            return purchaseEntity;
        }

        /// <summary>
        /// Looks up the entity's ticket in Purchase.Information.Entities. It returns string.Empty
        /// when confirmationInfo, Purchase or Information is null or when the id is absent;
        /// CreateRequest treats that value as no ticket.
        /// </summary>
        private string GetTicket(string entityId, IPaymentMethods confirmationInfo)
        {
            if ( confirmationInfo != null && confirmationInfo.Purchase != null && confirmationInfo.Purchase.Information != null )
            {
                if (confirmationInfo.Purchase.Information.Entities.ContainsKey(entityId))
                {
                    return confirmationInfo.Purchase.Information.Entities[entityId].Ticket;
                }
            }

            return string.Empty;
        }
    }

    public class MakePaymentRequest20 : CGWBaseRequest
    {
        private IMakePaymentWrapper m_wrapper;

        /// <summary>
        /// node must be non-null, since node.Catalog is read when the base constructor is called.
        /// </summary>
        public MakePaymentRequest20(IDevice device, ISettings settings, IPaymentMethods confirmationInfo, CatalogNode node)
            : base(node.Catalog, device, settings, confirmationInfo)
        {
            m_wrapper = new MakePaymentWrapper(confirmationInfo);
        }

        protected override void CreateRequest(XmlWriter writer)
        {
            #region -- request header --
            CreateRequestHeader(writer);
            #endregion
            #region -- content data --
            writer.WriteStartElement("purchase");
            // Optional attributes are written only when set: transactionId when not empty, and
            // cancel only when true.
            if (m_wrapper.TransactionId != string.Empty)
            {
                writer.WriteAttributeString("transactionId", m_wrapper.TransactionId);
            }
            if (m_wrapper.Cancel == true)
            {
                writer.WriteAttributeString("cancel", m_wrapper.Cancel.ToString());
            }
            writer.WriteStartElement("confirmation");
            if (m_wrapper.PurchaseConfirmation.QueryResponseId != null)
            {
                writer.WriteAttributeString("queryResponseId", m_wrapper.PurchaseConfirmation.QueryResponseId);
            }

            writer.WriteStartElement("entities");
            // Entities is enumerated directly, so the wrapper must have been built from
            // confirmation data with a PurchaseEntity dictionary.
            foreach (KeyValuePair<string, DeliverablePurchaseEntity> pair in m_wrapper.PurchaseConfirmation.Entities)
            {
                writer.WriteStartElement("entity");
                writer.WriteAttributeString("id", pair.Value.Id);
                // Each optional attribute is compared with string.Empty, so empty values are left
                // out. For example, the "" returned by GetTicket for an unknown id produces no
                // ticket attribute.
                if (pair.Value.Timestamp != string.Empty)
                {
                    writer.WriteAttributeString("timestamp", pair.Value.Timestamp);
                }
            
                if (pair.Value.PurchaseOptionId != string.Empty)
                {
                    writer.WriteAttributeString("purchaseOptionId", pair.Value.PurchaseOptionId);
                }
                if (pair.Value.Ticket != string.Empty)
                {
                    writer.WriteAttributeString("ticket", pair.Value.Ticket);
                }
                if (pair.Value.Gift == true)
                {
                    writer.WriteAttributeString("gift", pair.Value.Gift.ToString());
                }

                // The delivery element is always written; its method attribute is the enum name,
                // "Pull" for entities built by the wrapper.
                writer.WriteStartElement("delivery");
                if (pair.Value.Delivery != null)
                {
                    writer.WriteAttributeString("method", pair.Value.Delivery.DeliveryMethod.ToString());
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            writer.WriteStartElement("payment");
            // The payment element is always written; its method attribute appears only when a
            // payment method was supplied.
            if (m_wrapper.PurchaseConfirmation.Payment != null)
            {
                writer.WriteAttributeString("method", m_wrapper.PurchaseConfirmation.Payment.ToString());
            }
            writer.WriteEndElement();

            // Closes confirmation, then purchase, before the tail.
            writer.WriteEndElement();

            writer.WriteEndElement();
            #endregion
            #region -- request tail --
            CreateRequestTail(writer);
            #endregion
        }

    }
}
