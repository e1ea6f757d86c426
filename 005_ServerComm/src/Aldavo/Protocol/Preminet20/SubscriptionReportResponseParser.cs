/*
 * Parses the content of a subscription report response into a SubscriptionStatusReport and hands
 * it out together with the common response data held by the base parser. Parsing enters through
 * the ParseContentData override. ParseSubscriptionStatusReport walks the optional
 * validSubscriptions and oldSubscriptions lists and passes each subscription element to
 * ParseValidSubscription or ParseOldSubscription. Those in turn use the shared detail and renewal
 * parsers. Each helper expects the reader on its start element and leaves it just past what it
 * consumed, so the caller's ReadEndElement can close the element. GetSubscriptionStatus and
 * GetSubscriptionStatusReport are meant to be called after parsing.
 */
using Aldavo.ServerComm.Preminet20;
using Aldavo.Common.DataTypes.Preminet20;
using System.Xml;
using Aldavo.Common.DataTypes;
using Aldavo.Protocol.Preminet20;
using Aldavo.Common.DataTypes.Configuration10;

namespace Aldavo.Protocol.Preminet20
{
	public class SubscriptionReportResponseParser:Preminet20ResponseParser
	{
		/// <summary>
		/// Result of the last parse. It stays null when the content does not start with
		/// subscriptionReport, and both getters then return null for it.
		/// </summary>
		private SubscriptionStatusReport m_statusReport;
		
		#region - Parsing Methods -
		
		#region -- Override Methods --
		protected override void ParseContentData(XmlReader reader)
		{
			// Only a subscriptionReport element is parsed, but the end element is read either way.
			if(reader.Name.Equals("subscriptionReport"))
			{
				m_statusReport = ParseSubscriptionStatusReport(reader);
			}
			ReadEndElement(reader, "subscriptionReport");
		}
		
		#endregion		
		
		#region -- Private Methods --
		/// <summary>
		/// Returns null when the reader is not on a subscription element. Otherwise it reads the
		/// attributes, returns to the element and steps inside with Read. It then takes usageRights
		/// and renewalDetails only if they appear in that order. Any missing attribute leaves its
		/// property at its default.
		/// </summary>
		private OldSubscription ParseOldSubscription(XmlReader reader)
		{
			OldSubscription subscription = null;
			if(reader.Name.Equals("subscription"))
			{
				subscription = new OldSubscription();
				if(reader.HasAttributes == true)
				{
					if(reader.MoveToAttribute("expiredOn") == true)
					{
						subscription.ExpiredOn = reader.Value;
					}
					if(reader.MoveToAttribute("entityId") == true)
					{
						subscription.Entityid = reader.Value;
					}
					if(reader.MoveToAttribute("purchaseOptionId") == true)
					{
						subscription.PurchaseOptionId = reader.Value;
					}
					if(reader.MoveToAttribute("timestamp") == true)
					{
						subscription.Timestamp = reader.Value;
					}
					if(reader.MoveToAttribute("type") == true)
					{
						subscription.Type = (ESubscription)DefineSubscriptionType(reader.Value);
					}
					// Returns the reader from the last visited attribute to the element node
					// before Read steps into the children.
					reader.MoveToElement();
				}
				reader.Read();
				if(reader.Name.Equals("usageRights"))
				{
                    subscription.UsageRights = ParseSubscriptionDetails(reader);
					ReadEndElement(reader,"usageRights");
				}
            // renewalDetails is handled only when ReadElement also succeeds on it;
            // ParseRenewalDetails then reads its children from the new position.
            if (reader.Name.Equals("renewalDetails") && ReadElement(reader, "renewalDetails"))
            {
                subscription.RenewalDetails = ParseRenewalDetails(reader);
                ReadEndElement(reader, "renewalDetails");
            }
			}
			return subscription;
		}

		/// <summary>
		/// Maps the type attribute text to an ESubscription value returned as int. Matching is
		/// exact and case-sensitive. For example, "manualContinous" gives ManualContinous, while
		/// "Manual" or any other unknown text falls back to Periodic.
		/// </summary>
		private int DefineSubscriptionType(string value)
		{
			int type = (int)ESubscription.Periodic;
			switch(value)
			{
				case "periodic":
				type = (int)ESubscription.Periodic;
					break;
				case "automaticContinous":
				type = (int)ESubscription.AutoContinous;
				break;
				case "manualContinous":
				type = (int)ESubscription.ManualContinous;
				break;
			}
			return type;
		}

		/// <summary>
		/// Works like ParseOldSubscription but for current subscriptions. It reads entityId,
		/// timestamp, type and cancelled, then the optional totalUsageRights, remainingUsageRights
		/// and renewalDetails children in that order. Children are matched by LocalName, so a
		/// namespace prefix does not stop the match. Returns null off a subscription element.
		/// </summary>
		private Subscription ParseValidSubscription(XmlReader reader)
		{
			Subscription subscription = null; 
			if(reader.Name.Equals("subscription"))
			{
				subscription = new Subscription();
				if(reader.HasAttributes == true)
				{
					if(reader.MoveToAttribute("entityId") == true)
					{
						subscription.EntityId = reader.Value;
					}
					if(reader.MoveToAttribute("timestamp") == true)
					{
						subscription.TimeStamp = reader.Value;
					}
					if(reader.MoveToAttribute("type") == true)
					{
						subscription.Type = (ESubscription)DefineSubscriptionType(reader.Value);
					}
					if(reader.MoveToAttribute("cancelled") == true)
					{
						// bool.Parse accepts "true" or "false" in any letter case and throws
						// FormatException on other text such as "1".
						subscription.Cancelled = bool.Parse(reader.Value);
					}
					reader.MoveToElement();
				}
				reader.Read();
				if(reader.LocalName.Equals("totalUsageRights"))
				{
					subscription.TotalUsageRights = ParseSubscriptionDetails(reader);
					ReadEndElement(reader,"totalUsageRights");
				}
				if(reader.LocalName.Equals("remainingUsageRights"))
				{
					subscription.RemainingUsageRights = ParseSubscriptionDetails(reader);
					ReadEndElement(reader, "remainingUsageRights");
				}
				if(reader.LocalName.Equals("renewalDetails"))
				{
					subscription.RenewalDetails = ParseSubscriptionRenewalDetails(reader);
					ReadEndElement(reader, "renewalDetails");
				}
			}
			return subscription;
		}

		/// <summary>
		/// Consumes the wrapper's start tag with ReadStartElement, then reads the optional
		/// validity, amountOfCredits and numberOfDownloads children, in that order only. The caller
		/// closes the wrapper element.
		/// </summary>
		private SubscriptionDetails ParseSubscriptionDetails(XmlReader reader)
		{
			SubscriptionDetails subscriptionDetails = new SubscriptionDetails();
			reader.ReadStartElement();
			if(reader.Name.Equals("validity"))
			{
				subscriptionDetails.Validity = ParseValidUntil(reader);
			}
			if(reader.Name.Equals("amountOfCredits"))
			{
				subscriptionDetails.AmountOfCredits = ParsePrice(reader);
				ReadEndElement(reader ,"amountOfCredits");
			}
			if(reader.Name.Equals("numberOfDownloads"))
			{
				LocalizedString numberOfDownloadsString = ParseLocalizedString(reader);
				// Empty text leaves NumberOfDownloads at its default; non-numeric text such as
				// "ten" makes int.Parse throw.
				if (numberOfDownloadsString.Value.Length > 0)
				{
					subscriptionDetails.NumberOfDownloads = int.Parse(numberOfDownloadsString.Value);
				}
				ReadEndElement(reader,"numberOfDownloads");
			}
			return subscriptionDetails;
		}

		/// <summary>
		/// Reads renewalDelta and transactionId from the renewalDetails attributes. renewalDelta
		/// must be an integer or int.Parse throws. It then steps inside and copies payment, price
		/// and message from ParseRenewalDetails.
		/// </summary>
		private SubscriptionRenewalDetails ParseSubscriptionRenewalDetails(XmlReader reader)
		{
			SubscriptionRenewalDetails renewalDetails = new  SubscriptionRenewalDetails();
			if(reader.HasAttributes == true)
			{
				if(reader.MoveToAttribute("renewalDelta") == true)
				{
					renewalDetails.RenewalDelta = int.Parse(reader.Value);
				}
				if(reader.MoveToAttribute("transactionId") == true)
				{
					renewalDetails.TransactionId = reader.Value;
				}
				reader.MoveToElement();
			}
			reader.Read();
			RenewalDetails detail = ParseRenewalDetails(reader);
			if(detail != null)
			{
				renewalDetails.Payment = detail.Payment;
				renewalDetails.Price = detail.Price;
				renewalDetails.Message = detail.Message;   
			}	
			return renewalDetails;
		}

		/// <summary>
		/// Reads the optional payment, price, priceText and message children from the current
		/// position, in that order, and leaves absent ones unset.
		/// </summary>
		private RenewalDetails ParseRenewalDetails(XmlReader reader)
		{
			RenewalDetails renewalDetails = new RenewalDetails();
			if(reader.Name.Equals("payment"))
			{
				renewalDetails.Payment = ParsePaymentDetails(reader);
				ReadEndElement(reader, "payment");
			}
			if(reader.Name.Equals("price"))
			{
				renewalDetails.Price = ParsePrice(reader);
				ReadEndElement(reader, "price");
			}
			if (reader.Name.Equals("priceText") && ReadElement(reader, "priceText"))
            {
				// The priceText content is stepped over with Read and is not stored anywhere.
				reader.Read();
				ReadEndElement(reader, "priceText");
			}
			if(reader.Name.Equals("message"))
			{
				renewalDetails.Message = ParseServerMessage(reader);
				ReadEndElement(reader, "message");
			}			
			return renewalDetails;
		}

		/// <summary>
		/// Steps past the subscriptionReport start tag and fills ValidSubscriptions keyed by
		/// EntityId and OldSubscriptions keyed by Entityid. Each loop runs while the reader sits on
		/// a subscription start tag, and either list may be absent.
		/// </summary>
		private SubscriptionStatusReport ParseSubscriptionStatusReport(XmlReader reader)
		{
			SubscriptionStatusReport statusReport = new SubscriptionStatusReport();
			
			reader.ReadStartElement();
			if(ReadElement(reader, "validSubscriptions") == true)
			{
				while(reader.Name.Equals("subscription") && reader.IsStartElement())
				{
					Subscription validSubscription = ParseValidSubscription(reader);
					statusReport.ValidSubscriptions.Add(validSubscription.EntityId, validSubscription);
					ReadEndElement(reader, "subscription");
				}
				ReadEndElement(reader, "validSubscriptions");
			}
			if(ReadElement(reader, "oldSubscriptions") == true)
			{
				while(reader.Name.Equals("subscription") && reader.IsStartElement())
				{
					OldSubscription oldSubscription = ParseOldSubscription(reader);
					statusReport.OldSubscriptions.Add(oldSubscription.Entityid, oldSubscription);
					ReadEndElement(reader, "subscription");
				}
				ReadEndElement(reader, "oldSubscriptions");
			}
			return statusReport;
		}
		
		#endregion
		
		#endregion

		#region - Retrieving Results
		/// <summary>
		/// Bundles the base parser's header fields, error and notification lists, embedded data and
		/// the parsed report into one new SubscriptionStatus.
		/// </summary>
		public ISubscriptionStatus GetSubscriptionStatus()
		{
			ISubscriptionStatus subscriptionStatus = new SubscriptionStatus();
            subscriptionStatus.Namespace = m_namespace;                
            subscriptionStatus.Session = m_session;                   
            subscriptionStatus.PreminetResponseId = m_id;                  
            subscriptionStatus.Information = m_information;                 
            subscriptionStatus.Error = m_errors;                       
            subscriptionStatus.Notification = m_notifications;            
            subscriptionStatus.SubscriptionStatusReport = m_statusReport;    
            subscriptionStatus.Entities = m_embeddedData.Entities;         
            subscriptionStatus.Queries = m_embeddedData.Queries;          
            subscriptionStatus.Activities = m_embeddedData.Activities ;       
            subscriptionStatus.DataBlocks = m_embeddedData.DataBlocks;        
            subscriptionStatus.EmbeddedSession = m_embeddedData.EmbeddedSession;  
            subscriptionStatus.Details = m_details;
			return subscriptionStatus;
		}
		public SubscriptionStatusReport GetSubscriptionStatusReport()
		{
			return m_statusReport;
		}
		#endregion

	}
}
