/*
 * Builds a Purchase object from the XML body of a purchase response by walking an XmlReader
 * forward once. ParseContentData is the entry point. It reads the purchase attributes, then the
 * optional information and processed sections, and helper methods fill everything into the shared
 * m_purchase field. Each child section is tested by name in a fixed order and the reader never
 * moves back, so an element that appears out of that order is not matched by the later checks.
 * GetPaymentMethods is meant to run after parsing: it wraps m_purchase together with the session,
 * messages and embedded data held in inherited fields.
 */
using System;
using System.Xml;

using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Configuration10;
using Aldavo.Common.DataTypes.Preminet20;

namespace Aldavo.Protocol.Preminet20{
	public class PurchaseResponseParser : Preminet20ResponseParser
	{
		/// <summary>
		/// Created once per parser instance and filled in place by the Parse methods; nothing here
		/// resets it, so one instance holds one response's data.
		/// </summary>
		protected Purchase m_purchase = new Purchase() ;
		
		public PurchaseResponseParser()
		{ }

		protected override void ParseContentData(XmlReader reader)
		{
			ParsePurchase(reader);
			// ParsePurchase leaves the reader on the closing purchase tag, which is consumed here.
			ReadEndElement(reader, "purchase");//read purchase
		}

		private void ParsePurchase(XmlReader reader)
		{
			if (reader.HasAttributes)
			{
				if (reader.MoveToAttribute("transactionId"))
				{
					m_purchase.TransactionId = reader.Value ;
				}
				if (reader.MoveToAttribute("queryId"))
				{
					m_purchase.QueryId = reader.Value ;
				}
				// MoveToAttribute leaves the reader on an attribute node, so it must return to the
				// element before Read and Name refer to child nodes again.
				reader.MoveToElement();
			}
			
			// Steps from the purchase start tag to its first child, which may be information,
			// processed or neither.
			reader.Read();
			if (reader.Name.Equals("information"))
			{
				ParsePurchaseInformation(reader);
				ReadNext(reader);
			}
			if (reader.Name.Equals("processed"))
			{
				ParsePurchaseProcessed(reader);
				ReadEndElement(reader, "processed");//read processed
			} 
		}
	
		private void ParsePurchaseInformation(XmlReader reader)
		{
			m_purchase.Information = new PurchaseInformation() ;
			if (reader.HasAttributes)
			{
				if (reader.MoveToAttribute("uri"))
				{
					m_purchase.Information.Uri = reader.Value ;
				}
				if (reader.MoveToAttribute("namespace"))
				{
					m_purchase.Information.Namespace = reader.Value ;
				}
				if (reader.MoveToAttribute("initiateSession"))
				{
						// bool.Parse accepts only "true" or "false" (any case), so a value such as
						// "1" throws FormatException and aborts the parse.
						m_purchase.Information.InitiateSession = bool.Parse(reader.Value);
				}
				reader.MoveToElement();
			}
			
			reader.Read();
			//parse payments
			if (reader.Name.Equals("payments"))
			{
				ReadElement(reader, "payments");//read payments
				int payments = 0 ;
				// Requiring a start element as well as the name stops the loop on the closing
				// payments tag.
				while (reader.LocalName.Equals("payment") && reader.IsStartElement() )
				{
					//The paymentDetails objects are stored into a Hashtable structure, please note the method key.
					PaymentDetails paymentDetails = ParsePaymentDetails(reader);
					// Payments are keyed by the string form of their method, so each method is
					// expected at most once; a later lookup goes by method rather than by
					// position.
					m_purchase.Information.Payments.Add(paymentDetails.Method.ToString(), paymentDetails);
					ReadEndElement(reader, "payment");//read payment
					payments++;
				}
				ReadEndElement(reader, "payments");//read payments
			}

			//parse disclaimer
			if (reader.Name.Equals("disclaimer"))
			{
				m_purchase.Information.Disclamer = ParseServerMessage(reader) ;
				ReadEndElement(reader, "disclaimer");//read disclaimer
			}
			//parse totalPrice
			if (reader.Name.Equals("totalPrice"))
			{
				m_purchase.Information.TotalPrice = ParsePrice(reader);
				ReadEndElement(reader, "totalPrice");//read totalPrice
			}
			//parse entities tag (information)
			if (reader.Name.Equals("entities"))
			{
				ReadElement(reader, "entities");//read entities
				int entities = 0 ;
				while (reader.LocalName.Equals("entity") && reader.IsStartElement())
				{
					PurchaseInformationEntity entity = ParsePurchaseInformationEntity(reader);
					// Entities are keyed by their id attribute; an entity with no id attribute
					// keeps whatever default Id PurchaseInformationEntity gives it.
					m_purchase.Information.Entities.Add(entity.Id, entity);
					ReadEndElement(reader, "entity");//read entity
					entities++;
				}
				ReadEndElement(reader, "entities");//read entities
			}

			//parse redirected entities
			if (reader.Name.Equals("redirectedEntities"))
			{
				ReadElement(reader, "redirectedEntities");//read redirectedEntities
				int entities = 0;
				while (reader.LocalName.Equals("redirectedEntity") && reader.IsStartElement())
				{
					// originalId belongs to the redirectedEntity element itself and is read before
					// ParsePurchaseEntity reads that element's other attributes.
					string originalId = null;
					if (reader.HasAttributes)
					{
						if (reader.MoveToAttribute("originalId"))
						{
							originalId = reader.Value;
						}
						reader.MoveToElement();
					}

					PurchaseEntity pEntity = ParsePurchaseEntity(reader);
					// The parsed PurchaseEntity is wrapped so the redirect can carry the id it
					// replaced; the wrapper is keyed by its own Id.
					RedirectedEntity entity = new RedirectedEntity(pEntity);
					entity.OriginalId = originalId;
					m_purchase.Information.RedirectedEntities.Add(entity.Id, entity);
					entities++;
				}
				ReadEndElement(reader, "redirectedEntities");//read redirectedEntities
			}
		}
		
		private PurchaseEntity ParsePurchaseEntity(XmlReader reader)
		{
			PurchaseEntity partialEntity = new PurchaseEntity();
			// MoveToContent skips whitespace and comments so the attribute checks below run on the
			// element itself.
			reader.MoveToContent();

			if (reader.HasAttributes)
			{
				if (reader.MoveToAttribute("id"))
				{
					partialEntity.Id = reader.Value;
				}
				if (reader.MoveToAttribute("timestamp"))
				{
					partialEntity.Timestamp = reader.Value;
				}
				if (reader.MoveToAttribute("purchaseOptionId"))
				{
					partialEntity.PurchaseOptionId = reader.Value;
				}
				if (reader.MoveToAttribute("ticket"))
				{
					partialEntity.Ticket = reader.Value;
				}
				if (reader.MoveToAttribute("gift"))
				{
					partialEntity.Gift = bool.Parse(reader.Value);
				}
				reader.MoveToElement();
			}
			// Moves past the start tag, so the caller gets back a reader on the node that follows.
			reader.Read();
			return partialEntity;
		}
		
		private Delivery ParseDelivery(XmlReader reader)
		{
			Delivery delivery = new Delivery();
			
			if (reader.HasAttributes)
			{
				if (reader.MoveToAttribute("method"))
				{
					// Any other method string leaves DeliveryMethod at Delivery's default; the
					// reader is not advanced here, so the caller moves on with ReadNext.
					switch (reader.Value)
					{
						case "direct":
							delivery.DeliveryMethod = EDeliveryMethod.DIRECT ;
							break;
						case "sms":
							delivery.DeliveryMethod = EDeliveryMethod.SMS ;
							break;
						case "wap-push":
							delivery.DeliveryMethod = EDeliveryMethod.WAPPUSH ;
							break;
						case "none":
							delivery.DeliveryMethod = EDeliveryMethod.NONE ;
							break;
					}
				}
				reader.MoveToElement();
			}
			return delivery;
		}

		private PurchaseInformationEntity ParsePurchaseInformationEntity(XmlReader reader)
		{
			PurchaseInformationEntity entity = new PurchaseInformationEntity();
			
			if (reader.HasAttributes)
			{
				if (reader.MoveToAttribute("ticket"))
				{
					entity.Ticket = reader.Value;
				}
				if (reader.MoveToAttribute("id"))
				{
					entity.Id = reader.Value;
				}
				reader.MoveToElement();
			}

			reader.Read();
			int deliveries = 0;
			while(reader.Name.Equals("delivery"))
			{
				Delivery delivery = ParseDelivery(reader);
                // Deliveries are keyed by their position: three delivery elements give keys "0",
                // "1" and "2".
                entity.Deliveries.Add(Convert.ToString(deliveries), delivery.DeliveryMethod);
				ReadNext(reader);
				deliveries++;
			}

			// The counter is reset so download details are numbered from "0" independently of the
			// deliveries.
			deliveries = 0;
			while(reader.Name.Equals("downloadDetails"))
			{
				Download download = ParseDownload1(reader);
				entity.DownloadDetails.Add(Convert.ToString(deliveries), download);
				ReadEndElement(reader, "downloadDetails");//read downloadDetails
				deliveries++;
			}

			if (reader.Name.Equals("price"))
			{
				entity.Price = ParsePrice(reader);
				ReadEndElement(reader, "price");
			}

			if (reader.Name.Equals("priceText"))
			{
				LocalizedString text = ParseLocalizedString(reader);
				// Only the text of the localized string is kept; its other fields are dropped.
				entity.PriceText = text.Value;
				ReadEndElement(reader, "priceText");
			}
			return entity ;
		}
				
		private void ParsePurchaseProcessed(XmlReader reader)
		{
			m_purchase.Prosessed = new PurchaseProcessed();
			if (reader.HasAttributes)
			{
				if (reader.MoveToAttribute("resultCode"))
				{
					// int.Parse throws FormatException on a non-numeric resultCode.
					m_purchase.Prosessed.ResultCode = int.Parse(reader.Value);
				}
			}
			
			reader.Read();
			if (reader.Name.Equals("information"))
			{
				m_purchase.Prosessed.Information = ParseServerMessage(reader);
				// XmlReader.ReadEndElement throws XmlException unless the current node is an end
				// tag.
				reader.ReadEndElement();
			}
			//parse entities tag
			if (reader.Name.Equals("entities"))
			{
				// XmlReader.ReadStartElement checks that the reader is on an element and moves to
				// its first child.
				reader.ReadStartElement();
				int e = 0 ;
				while (reader.Name.Equals("entity") && reader.IsStartElement())
				{
					// Processed entities are keyed by their order in the response ("0", "1", ...),
					// not by id.
					m_purchase.Prosessed.Entities.Add(e.ToString(), ParseEntity(reader));
					ReadEndElement(reader, "entity");
					e++ ;
				}
				ReadEndElement(reader, "entities");
			}
		}

		public IPaymentMethods GetPaymentMethods(CatalogNode catalogNode)
		{
			IPaymentMethods result = new PaymentMethods(m_purchase, catalogNode);
			// catalogNode may be null; when it and its Catalog are set, the catalog takes over the
			// session from this response.
			if (catalogNode != null && catalogNode.Catalog != null)
			{
				catalogNode.Catalog.Session = m_session;
			}
			result.Session = m_session;
			result.Information = m_information;
			result.Error = m_errors;
			result.Notification = m_notifications;
			result.Entities = m_embeddedData.Entities;
			result.DataBlocks = m_embeddedData.DataBlocks;
			result.Queries = m_embeddedData.Queries;
			result.Activities = m_embeddedData.Activities;

			return result;
		}
	}
}
