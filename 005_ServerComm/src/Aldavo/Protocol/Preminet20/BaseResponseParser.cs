/*
 * Turns an XML server response into protocol objects with a forward-only XmlReader. ParseResponse
 * creates the reader, moves it to the root element and hands it to the subclass's
 * ParseContextResponse, which calls the protected parsers below for errors, notifications,
 * information, embedded data and so on. Most parsers read attributes from the current start tag,
 * step inside with Read, and then test optional children once each in a fixed order. The position
 * each parser leaves the reader at is the contract with its caller: some parsers consume their own
 * end tag, and others leave it for the caller, usually through the ReadEndElement and ReadNext
 * helpers. Repeated elements go into dictionaries keyed either by position as a string or by an
 * id-like attribute, and a few nested structures are copied out with ReadOuterXml and walked as a
 * DOM. Results are either returned or stored in the protected fields m_errors, m_notifications,
 * m_information and m_embeddedData.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Diagnostics;

using Aldavo.Protocol;
using Aldavo.Common;
using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Configuration10;
using Aldavo.Common.DataTypes.Preminet20;
using Uri = Aldavo.Common.DataTypes.Preminet20.Uri;

namespace Aldavo.Protocol.Preminet20
{
    /// <summary>
    /// Abstract: a subclass supplies ParseContextResponse and decides which of these parsers run
    /// and in what order; this class holds the parse results shared between those calls.
    /// </summary>
    public abstract class BaseResponseParser
    {
        // protocol level attributes
        protected string m_namespace;
        protected string m_id;
        protected string m_protocolVersion;
        protected string m_session;

        // message elements which are common to all responses
        protected Information m_information;
        /// <summary>
        /// Errors keyed by their numeric code as text, e.g. code 7 is stored under "7"; each
        /// ParseErrors call replaces it with a fresh dictionary.
        /// </summary>
        protected Dictionary<string, Error> m_errors;
        /// <summary>
        /// Notifications keyed by order of appearance ("0", "1", …); each ParseNotifications call
        /// rebuilds it.
        /// </summary>
        protected Dictionary<string, Notification> m_notifications;
        protected Session m_embeddedSession;
        protected Dictionary<string, Custom10> m_details;
        /// <summary>
        /// Created once with the parser instance and filled section by section by
        /// ParseEmbeddedDataMessage; a later parse on the same instance overwrites the sections it
        /// finds and keeps the others.
        /// </summary>
        protected EmbeddedData m_embeddedData = new EmbeddedData();

        /// <summary>
        /// Called by ParseResponse with the reader already on the root element; the subclass walks
        /// the response body from there using the protected parsers in this class.
        /// </summary>
        protected abstract void ParseContextResponse(XmlReader reader);

        /// <summary>
        /// Collects consecutive notification elements, starting from wherever the reader currently
        /// is.
        /// </summary>
        protected void ParseNotifications(XmlReader reader)
        {
            // A new dictionary on every call, so notifications from an earlier response do not
            // carry over; if the reader is not on a notification start tag it stays empty.
            m_notifications = new Dictionary<string, Notification>();
            int count = 0;
            while (reader.LocalName.Equals("notification") && reader.IsStartElement())
            {
                // Keys are the running count as text: the third notification is stored under "2".
                m_notifications.Add(count.ToString(), ParseNotification(reader));
                ++count;
                // ParseNotification does not consume the closing tag of a non-empty notification;
                // if the reader is not already at the next start tag, the end tag is read here so
                // the loop test sees the following sibling.
                if (!reader.IsStartElement())
                {
                    ReadEndElement(reader, "notification");
                }
            }
        }

        /// <summary>
        /// Returns null when the reader is not on a notification element, and in that case leaves
        /// the reader where it is.
        /// </summary>
        private Notification ParseNotification(XmlReader reader)
        {
            Notification notification = null;
            if (reader.LocalName.Equals("notification"))
            {
                notification = new Notification();

                if (reader.HasAttributes)
                {
                    if (reader.MoveToAttribute("statusCode"))
                    {
                        // int.Parse throws FormatException on a non-numeric status code;
                        // ParseResponse catches only XmlException, so this reaches its caller.
                        notification.StatusCode = int.Parse(reader.Value);
                    }
                    // Back from the attribute to the element node, so the IsEmptyElement check and
                    // the Read below act on the element itself.
                    reader.MoveToElement();
                }

                // An empty notification has no children and no end tag, so stepping past it
                // completes the element.
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                    return notification;
                }
                // Steps inside to the first child; whitespace nodes never appear here because
                // ParseResponse sets IgnoreWhitespace.
                reader.Read();

                // Optional children are tested once each, message before entity;
                // ParseServerMessage leaves the message end tag, which is read here.
                if (reader.LocalName.Equals("message"))
                {
                    notification.Message = ParseServerMessage(reader);
                    ReadEndElement(reader, "message");
                }

                if (reader.LocalName.Equals("entity"))
                {
                    notification.Entity = ParseEntity(reader);
                    ReadEndElement(reader, "entity");
                }
            }
            return notification;
        }

        /// <summary>
        /// Type comes from the type attribute; Value is whatever ReadStringContentElement returns
        /// at the reader's current node, which is string.Empty when that node is not a text node.
        /// </summary>
        private Layout ParseLayout(XmlReader reader)
        {
            Layout layout = new Layout();

            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("type"))
                {
                    layout.Type = reader.Value;
                }
                reader.MoveToElement();
            }

            layout.Value = ReadStringContentElement(reader);
            return layout;
        }

        /// <summary>
        /// Reads only the id attribute and steps one node past the start tag; the session element's
        /// content and end tag are left to the following reads.
        /// </summary>
        private Session ParseSession(XmlReader reader)
        {
            Session session = new Session();
            reader.MoveToContent();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("id"))
                {
                    session.Id = reader.Value;
                }
                reader.MoveToElement();
            }
            reader.Read();

            return session;
        }

        /// <summary>
        /// Reads sibling purchaseOption elements; the do-while parses the current node once before
        /// any name check, so the caller must already be on the first option.
        /// </summary>
        private Dictionary<string, PurchaseOption> ParsePurchaseOption(XmlReader reader)
        {
            Dictionary<string, PurchaseOption> purchaseOptions = new Dictionary<string, PurchaseOption>();
            PurchaseOption purchaseOption;
            int count = 0;

            do
            {
                purchaseOption = ParsePurchaseOptionMessage(reader);
                // Keyed by order: "0" for the first option, "1" for the second.
                purchaseOptions.Add(count.ToString(), purchaseOption);
                ++count;
                // ParsePurchaseOptionMessage stops after its last recognised child, so the
                // option's end tag is consumed here before testing for another sibling.
                ReadEndElement(reader, "purchaseOption");
            } while (reader.Name.Equals("purchaseOption") && reader.IsStartElement());

            return purchaseOptions;
        }

        /// <summary>
        /// MoveToContent first skips any non-content nodes so the attributes are read from the
        /// option's start tag.
        /// </summary>
        private PurchaseOption ParsePurchaseOptionMessage(XmlReader reader)
        {
            PurchaseOption purchaseOption = new PurchaseOption();
            reader.MoveToContent();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("name"))
                {
                    purchaseOption.Name = reader.Value;
                }
                if (reader.MoveToAttribute("id"))
                {
                    purchaseOption.Id = reader.Value;
                }
                if (reader.MoveToAttribute("dependencyId"))
                {
                    purchaseOption.DependencyId = reader.Value;
                }
                if (reader.MoveToAttribute("purchase"))
                {
                    // Only the four listed values map to EPurchase; any other text leaves Purchase
                    // at its default.
                    switch (reader.Value)
                    {
                        case "content":
                            purchaseOption.Purchase = EPurchase.Content;
                            break;
                        case "subscription":
                            purchaseOption.Purchase = EPurchase.Subscription;
                            break;
                        case "partOfSubscription":
                            purchaseOption.Purchase = EPurchase.PartOfSubscription;
                            break;
                        case "upgrade":
                            purchaseOption.Purchase = EPurchase.Upgrade;
                            break;
                        default:
                            break;
                    }
                }
                if (reader.MoveToAttribute("free"))
                {
                    // bool.Parse accepts "true" and "false" in any letter case and throws
                    // FormatException for values such as "1" or "yes", which ParseResponse does
                    // not catch.
                    purchaseOption.Free = bool.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("requirePurchaseProcess"))
                {
                    purchaseOption.RequirePurchaseProcess = bool.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("canBeGift"))
                {
                    purchaseOption.CanBeGift = bool.Parse(reader.Value);
                }
                reader.MoveToElement();
            }
            // From here the children are tested once each in a fixed order: description,
            // downloadDetails, subscriptionDetails, parentSubscription, priceText, price,
            // creditPrice; a child that appears after a later one in that list has already been
            // passed over is not picked up.
            reader.Read();
            // ReadElement returns false and steps over an empty description, so Description keeps
            // its initial value in that case.
            if (reader.Name.Equals("description") && ReadElement(reader, "description"))
            {
                purchaseOption.Description = ReadTextNode(reader);
                ReadEndElement(reader, "description");
            }
            if (reader.Name.Equals("downloadDetails"))
            {
                purchaseOption.DownloadDetails = ParseExtendedDownload(reader);
                ReadEndElement(reader, "downloadDetails");
            }
            if (reader.Name.Equals("subscriptionDetails"))
            {
                // ParseSubscriptionDetails consumes its own end tag, so no ReadEndElement follows
                // it here.
                purchaseOption.SubscriptionDetails = ParseSubscriptionDetails(reader);
            }
            if (reader.Name.Equals("parentSubscription"))
            {
                // ParseParentSubscription only steps past the start tag.
                purchaseOption.ParentSubscription = ParseParentSubscription(reader);
            }
            // ReadElement performs the name test itself; for an empty priceText it just steps over
            // the element and returns false.
            if (ReadElement(reader, "priceText"))
            {
                purchaseOption.PriceText = ReadTextNode(reader);
                ReadEndElement(reader, "priceText");
            }
            if (reader.Name.Equals("price"))
            {
                // ParsePrice leaves the reader on the price end tag after the text; ReadEndElement
                // consumes it.
                purchaseOption.Price = ParsePrice(reader);
                ReadEndElement(reader, "price");
            }
            if (ReadElement(reader, "creditPrice"))
            {
                purchaseOption.CreditPrice = ReadTextNode(reader);
                ReadEndElement(reader, "creditPrice");
            }

            return purchaseOption;
        }

        /// <summary>
        /// The entityId attribute is stored as Id; only the start tag is consumed, so the caller's
        /// next read lands on whatever follows it.
        /// </summary>
        private PurchaseEntity ParsePurchase(XmlReader reader)
        {
            PurchaseEntity purchase = new PurchaseEntity();

            reader.MoveToContent();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("entityId"))
                {
                    purchase.Id = reader.Value;
                }
                if (reader.MoveToAttribute("purchaseOptionId"))
                {
                    purchase.PurchaseOptionId = reader.Value;
                }
                reader.MoveToElement();
            }
            reader.Read();

            return purchase;
        }

        /// <summary>
        /// Attributes are walked one by one with MoveToNextAttribute, so any order works and
        /// unknown names fall through the default case.
        /// </summary>
        private Icon ParseIcon(XmlReader reader)
        {
            Icon icon = new Icon();

            reader.MoveToContent();
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name)
                    {
                        case "id":
                            icon.Id = reader.Value;
                            continue;
                        case "dataBlock":
                            icon.DataBlock = reader.Value;
                            continue;
                        case "uri":
                            icon.Uri = reader.Value;
                            continue;
                        case "mime":
                            icon.Mime = reader.Value;
                            continue;
                        default:
                            continue;
                    }
                }
                reader.MoveToElement();
            }
            // Steps past the icon start tag; the IsEmptyElement test below then applies to the
            // node that follows.
            reader.Read();

            // Inline text is read only when DataBlock and Uri both equal string.Empty; an icon
            // that sets a uri or dataBlock attribute keeps InlineIcon unchanged.
            if (!(reader.IsEmptyElement) && icon.DataBlock.Equals(string.Empty) && icon.Uri.Equals(string.Empty))
            {
                icon.InlineIcon = ReadTextNode(reader);
            }
            return icon;
        }

        /// <summary>
        /// The do-while calls ParseContentPurposeMessage at least once; that call does nothing when
        /// the reader is not on a contentPurpose, and the loop then ends on the name test.
        /// </summary>
        private Dictionary<string, ContentPurpose> ParseContentPurpose(XmlReader reader)
        {
            Dictionary<string, ContentPurpose> contentPurposeDict = new  Dictionary<string, ContentPurpose>();
            int count = 0;
            do
            {
                // Keys are positions: three purposes give "0", "1" and "2".
                contentPurposeDict.Add(count.ToString(), ParseContentPurposeMessage(reader));
                ++count;
            } while (reader.Name.Equals("contentPurpose") && reader.IsStartElement());
            return contentPurposeDict;
        }

        /// <summary>
        /// Consumes one complete contentPurpose element: start tag, optional text and end tag.
        /// </summary>
        private ContentPurpose ParseContentPurposeMessage(XmlReader reader)
        {
            ContentPurpose contentPurpose = new ContentPurpose();

            if (reader.Name.Equals("contentPurpose"))
            {
                reader.ReadStartElement("contentPurpose");
                // HasValue is true on the text node, so an element with no text leaves Value unset
                // and goes straight to the end-tag read.
                if (reader.HasValue)
                {
                    contentPurpose.Value = reader.Value;
                    reader.Read();
                }
                ReadEndElement(reader, "contentPurpose");
            }
            return contentPurpose;
        }

        /// <summary>
        /// Same shape as ParsePurchase: two id attributes, then one step past the start tag.
        /// </summary>
        private ParentSubscription ParseParentSubscription(XmlReader reader)
        {
            ParentSubscription parentSubscription = new ParentSubscription();
            reader.MoveToContent();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("entityId"))
                {
                    parentSubscription.EntityId = reader.Value;
                }
                if (reader.MoveToAttribute("purchaseOptionId"))
                {
                    parentSubscription.PurchaseOptionId = reader.Value;
                }
                reader.MoveToElement();
            }
            reader.Read();
            return parentSubscription;
        }

        /// <summary>
        /// Reads the type attribute, then an optional applicationDetails child whose end tag is
        /// consumed here; the clientAction end tag is read by ParseActionEntity.
        /// </summary>
        private ClientAction ParseClientAction(XmlReader reader)
        {
            ClientAction clientAction = new ClientAction();
            reader.MoveToContent();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("type"))
                {
                    clientAction.Type = reader.Value;
                }
                reader.MoveToElement();
            }
            reader.Read();
            if (reader.Name.Equals("applicationDetails"))
            {
                clientAction.ApplicationDetails = ParseApplicationDetails(reader);
                ReadEndElement(reader, "applicationDetails");
            }
            return clientAction;
        }

        /// <summary>
        /// amount stays a string; home goes through bool.Parse and throws on anything but true or
        /// false.
        /// </summary>
        private UpLevel ParseUpLevel(XmlReader reader)
        {
            UpLevel upLevel = new UpLevel();
            reader.MoveToContent();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("amount"))
                {
                    upLevel.Amount = reader.Value;
                }
                if (reader.MoveToAttribute("home"))
                {
                    upLevel.Home = bool.Parse(reader.Value);
                }
                reader.MoveToElement();
            }
            reader.Read();
            return upLevel;
        }

        /// <summary>
        /// Reads attributes and then the optional children in order contentPurposes, dependencies,
        /// preview, review, validUntil, childAccessibility, and finally reads the
        /// subscribableContent end tag itself, unlike ParseDownloadableContent.
        /// </summary>
        private SubscribableContent ParseSubscribableContent(XmlReader reader)
        {
            SubscribableContent subscribableContent = new SubscribableContent();

            reader.MoveToContent();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("timestamp"))
                {
                    subscribableContent.TimeStamp = reader.Value;
                }
                if (reader.MoveToAttribute("size"))
                {
                    // int.Parse: a size above Int32.MaxValue (2147483647) throws
                    // OverflowException, and a non-numeric one FormatException.
                    subscribableContent.Size = int.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("mime"))
                {
                    subscribableContent.Mime = reader.Value;
                }
                if (reader.MoveToAttribute("id"))
                {
                    subscribableContent.Id = reader.Value;
                }
                if (reader.MoveToAttribute("version"))
                {
                    subscribableContent.Version = reader.Value;
                }
                if (reader.MoveToAttribute("type"))
                {
                    subscribableContent.Type = reader.Value;
                }
                reader.MoveToElement();
            }
            reader.Read();

            if (reader.Name.Equals("contentPurposes"))
            {
                // ReadStartElement steps into the wrapper so ParseContentPurpose starts on the
                // first contentPurpose child.
                reader.ReadStartElement("contentPurposes");
                subscribableContent.ContentPurposes = ParseContentPurpose(reader);
                ReadEndElement(reader, "contentPurposes");
            }
            if (reader.Name.Equals("dependencies"))
            {
                reader.ReadStartElement("dependencies");
                subscribableContent.Dependencies = ParseDependency(reader);
                ReadEndElement(reader, "dependencies");
            }
            if (reader.Name.Equals("preview"))
            {
                subscribableContent.Preview = ParsePreview(reader);
                ReadEndElement(reader, "preview");
            }
            if (reader.Name.Equals("review"))
            {
                subscribableContent.Review = ParseReview(reader);
                ReadEndElement(reader, "review");
            }
            if (reader.Name.Equals("validUntil"))
            {
                // ParseValidUntil handles its own closing, so nothing follows it.
                subscribableContent.ValidUntil = ParseValidUntil(reader);
            }
            if (reader.Name.Equals("childAccessibility"))
            {
                subscribableContent.ChildAccessibility = ParseChildAccessibility(reader);
            }
            // Acts only if the reader is on the subscribableContent end tag or on an empty
            // subscribableContent element; otherwise the call does nothing.
            ReadEndElement(reader, "subscribableContent");

            return subscribableContent;
        }

        /// <summary>
        /// Same attributes as subscribable content minus type, and the same children minus
        /// childAccessibility; the downloadableContent end tag is not read here, ParseDataEntity
        /// calls ReadNext for it.
        /// </summary>
        private DownloadableContent ParseDownloadableContent(XmlReader reader)
        {
            DownloadableContent downloadableContent = new DownloadableContent();
            reader.MoveToContent();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("timestamp"))
                {
                    downloadableContent.TimeStamp = reader.Value;
                }
                if (reader.MoveToAttribute("size"))
                {
                    downloadableContent.Size = int.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("mime"))
                {
                    downloadableContent.Mime = reader.Value;
                }
                if (reader.MoveToAttribute("id"))
                {
                    downloadableContent.Id = reader.Value;
                }
                if (reader.MoveToAttribute("version"))
                {
                    downloadableContent.Version = reader.Value;
                }
                reader.MoveToElement();
            }
            reader.Read();

            if (reader.Name.Equals("contentPurposes"))
            {
                reader.ReadStartElement("contentPurposes");
                downloadableContent.ContentPurposes = ParseContentPurpose(reader);
                ReadEndElement(reader, "contentPurposes");
            }
            if (reader.Name.Equals("dependencies"))
            {
                reader.ReadStartElement("dependencies");
                downloadableContent.Dependencies = ParseDependency(reader);
                ReadEndElement(reader, "dependencies");
            }
            if (reader.Name.Equals("preview"))
            {
                downloadableContent.Preview = ParsePreview(reader);
                ReadEndElement(reader, "preview");
            }
            if (reader.Name.Equals("review"))
            {
                downloadableContent.Review = ParseReview(reader);
                ReadEndElement(reader, "review");
            }
            if (reader.Name.Equals("validUntil"))
            {
                downloadableContent.ValidUntil = ParseValidUntil(reader);
            }
            return downloadableContent;
        }

        /// <summary>
        /// Reads consecutive dataBlock elements keyed by their id attribute, so two blocks with the
        /// same id make Dictionary.Add throw ArgumentException.
        /// </summary>
        private Dictionary<string, DataBlock> ParseDataBlocks(XmlReader reader)
        {
            Dictionary<string, DataBlock> dataBlocks = new  Dictionary<string, DataBlock>();
            DataBlock dataBlock = null;
            while (reader.Name.Equals("dataBlock"))
            {
                dataBlock = ParseDataBlock(reader);
                dataBlocks.Add(dataBlock.Id, dataBlock);
                // ParseDataBlock leaves the reader after the text; the end tag is consumed here
                // before the next name test.
                ReadEndElement(reader, "dataBlock");
            }
            return dataBlocks;
        }

        /// <summary>
        /// No MoveToContent here: the caller must already be on the dataBlock start tag for the
        /// attributes to be found.
        /// </summary>
        private DataBlock ParseDataBlock(XmlReader reader)
        {
            DataBlock dataBlock = new DataBlock();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("id"))
                {
                    dataBlock.Id = reader.Value;
                }
                if (reader.MoveToAttribute("namespace"))
                {
                    dataBlock.Namespace = reader.Value;
                }
            }
            reader.Read();

            // Data is the text directly inside the block, or string.Empty when the first child is
            // not text.
            dataBlock.Data = ReadStringContentElement(reader);

            return dataBlock;
        }

        /// <summary>
        /// Reads the score summary and any comments; the review end tag is left to the caller.
        /// </summary>
        private Review ParseReview(XmlReader reader)
        {
            Review review = new Review();
            reader.MoveToContent();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("averageScore"))
                {
                    // decimal.Parse uses the current thread culture, so whether "4.5" or "4,5"
                    // parses depends on that culture.
                    review.AverageScore = decimal.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("reviewCount"))
                {
                    review.ReviewCount = int.Parse(reader.Value);
                }
                reader.MoveToElement();
            }
            reader.Read();

            // ParseComment consumes each comment's end tag.
            if (reader.Name.Equals("comment"))
            {
                review.Comments = ParseComment(reader);
            }
            return review;
        }

        /// <summary>
        /// Builds a PromoData from a promotionalEntity element: the common entity attributes, then
        /// optional children name, description, icon, disclaimer, targets, actionName, descriptor
        /// and download, tested once each in that order. The promotionalEntity end tag is read by
        /// ParseEntitiesMessageElement.
        /// </summary>
        private PromoData promotionalEntity(XmlReader reader)
        {
            PromoData entity = new PromoData();
            reader.MoveToContent();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("id"))
                {
                    entity.Id = reader.Value;
                }
                if (reader.MoveToAttribute("timestamp"))
                {
                    entity.Timestamp = reader.Value;
                }
                if (reader.MoveToAttribute("namespace"))
                {
                    entity.Namespace = reader.Value;
                }
                if (reader.MoveToAttribute("hidden"))
                {
                    entity.Hidden = bool.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("parentalControl"))
                {
                    entity.ParentalControl = bool.Parse(reader.Value);
                }
                reader.MoveToElement();
            }
            reader.Read();
            // The name and description helpers also consume their end tags, so each following test
            // sees the next sibling.
            if (reader.LocalName.Equals("name"))
            {
                entity.Name = ReadNameElement(reader);
            }
            if (reader.LocalName.Equals("description"))
            {
                entity.Description = ReadDescriptionElement(reader);
            }
            if (reader.LocalName.Equals("icon"))
            {
                entity.Icon = ReadIconElement(reader);
            }
            if (reader.LocalName.Equals("disclaimer"))
            {
                entity.Disclaimer = ReadDisclaimerElement(reader);
            }
            if (reader.LocalName.Equals("targets"))
            {
                entity.Targets = ReadTargetsElement(reader);
            }
            if (reader.LocalName.Equals("actionName"))
            {
                // ParseLocalizedString stops after the text, before the actionName end tag.
                entity.ActionName = ParseLocalizedString(reader);
            }
            if (reader.LocalName.Equals("descriptor"))
            {
                entity.Descriptor = ParseDescriptor(reader);
            }
            if (reader.Name.Equals("download"))
            {
                // ParseDownload1 reads both the download attributes and, through ParseUri, the uri
                // attributes and children of the same element.
                entity.Download = ParseDownload1(reader);
            }
            return entity;
        }

        /// <summary>
        /// caseSensitive and all apply to the whole keyword set; each keyword then carries its own
        /// exclude flag.
        /// </summary>
        private Keywords ParseKeywords(XmlReader reader)
        {
            Keywords keywords = new Keywords();
            reader.MoveToContent();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("caseSensitive"))
                {
                    keywords.CaseSensitive = bool.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("all"))
                {
                    keywords.All = bool.Parse(reader.Value);
                }
                reader.MoveToElement();
            }
            reader.Read();

            int count = 0;
            // Loops over keyword start tags; each pass leaves the reader on the next sibling.
            while (reader.Name.Equals("keyword") && reader.IsStartElement())
            {
                Keyword keyword = new Keyword();
                // Attributes are read before ReadElement because ReadElement moves past the start
                // tag.
                reader.MoveToContent();
                if (reader.HasAttributes)
                {
                    if (reader.MoveToAttribute("exclude"))
                    {
                        keyword.Exclude = bool.Parse(reader.Value);
                    }
                    reader.MoveToElement();
                }

                // ReadElement returns false for an empty keyword and steps over it, so that
                // keyword is stored with Value unset.
                if (ReadElement(reader, "keyword"))
                {
                    keyword.Value = ReadTextNode(reader);
                }
                // Keyed by position as text, e.g. "0" for the first keyword.
                keywords.Keyword.Add(count.ToString(), keyword);
                ++count;
                ReadEndElement(reader, "keyword");
            }
            return keywords;
        }

        /// <summary>
        /// Each screenshot is parsed as a Uri; the do-while parses the current element before any
        /// name check and continues while the next node is named screenshot.
        /// </summary>
        private Dictionary<string, Aldavo.Common.DataTypes.Preminet20.Uri> ParseScreenshot(XmlReader reader)
        {
            Dictionary<string, Aldavo.Common.DataTypes.Preminet20.Uri> uriList = new  Dictionary<string,Aldavo.Common.DataTypes.Preminet20.Uri>();
            int count = 0;
            do
            {
                uriList.Add(count.ToString(), ParseUri(reader));
                ++count;
                // ParseUri stops after its last recognised child, so the screenshot end tag is
                // read here.
                ReadEndElement(reader, "screenshot");
            } while (reader.Name.Equals("screenshot"));
            return uriList;
        }

        /// <summary>
        /// Parses the same attributes and children as ParseUri but calls MoveToContent first; the
        /// moreInfo end tag is consumed by ParseDataEntity.
        /// </summary>
        private Uri ParseMoreInfo(XmlReader reader)
        {
            Uri moreInfo = new Uri();
            reader.MoveToContent();

            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("uri"))
                {
                    moreInfo.UriAddress = reader.Value;
                }
                if (reader.MoveToAttribute("autoDownload"))
                {
                    moreInfo.AutoDownload = bool.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("delayDelta"))
                {
                    // delayDelta and validityDelta go through int.Parse; the other attributes stay
                    // strings.
                    moreInfo.DelayDelta = int.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("deliveryMethod"))
                {
                    moreInfo.DeliveryMethod = reader.Value;
                }
                if (reader.MoveToAttribute("validityDelta"))
                {
                    moreInfo.ValidityDelta = int.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("mime"))
                {
                    moreInfo.Mime = reader.Value;
                }
                reader.MoveToElement();
            }
            reader.Read();

            if (reader.Name.Equals("message"))
            {
                moreInfo.Message = ParseServerMessage(reader);
                ReadEndElement(reader, "message");
            }
            if (reader.Name.Equals("fingerprint"))
            {
                // ParseFingerPrint consumes only the fingerprint start tag.
                moreInfo.FingerPrint = ParseFingerPrint(reader);
            }
            if (reader.Name.Equals("descriptor"))
            {
                moreInfo.Descriptor = ParseDescriptor(reader);
            }

            return moreInfo;
        }

        /// <summary>
        /// The five numeric attributes use Int32.Parse, so each must be a plain integer when
        /// present.
        /// </summary>
        private ResponseFilter ParseResponseFilter(XmlReader reader)
        {
            ResponseFilter responseFilter = new ResponseFilter();
            reader.MoveToContent();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("pageSize"))
                {
                    responseFilter.PageSize = Int32.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("pageStart"))
                {
                    responseFilter.PageStart = Int32.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("structureDepth"))
                {
                    responseFilter.StructureDepth = Int32.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("metadataDepth"))
                {
                    responseFilter.MetadataDepth = Int32.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("metadataPerLevel"))
                {
                    responseFilter.MetadataPerLevel = Int32.Parse(reader.Value);
                }
                reader.MoveToElement();
            }
            reader.Read();

            int count = 0;
            IncludeElement includeElement = null;
            // All includeElement entries come before any excludeElement entry; each list is keyed
            // by position within itself.
            while (reader.Name.Equals("includeElement"))
            {
                reader.MoveToContent();
                if (reader.HasAttributes)
                {
                    // A new IncludeElement is created only when the element has attributes; name
                    // is the only field read.
                    includeElement = new IncludeElement();

                    if (reader.MoveToAttribute("name"))
                    {
                        includeElement.Name = reader.Value;
                    }
                    reader.MoveToElement();
                }
                // Steps one node past each include element's start tag.
                reader.Read();
                responseFilter.IncludeElement.Add(count.ToString(), includeElement);
                ++count;
            }

            int counter = 0;
            ExcludeElement excudeElement = null;
            // Excluded names, collected after all included ones.
            while (reader.Name.Equals("excludeElement"))
            {
                if (reader.HasAttributes)
                {
                    excudeElement = new ExcludeElement();

                    if (reader.MoveToAttribute("name"))
                    {
                        excudeElement.Name = reader.Value;
                    }
                    reader.MoveToElement();
                }
                reader.Read();
                responseFilter.ExcludeElement.Add(counter.ToString(), excudeElement);
                ++counter;
            }
            // ParseResponseFilter reads its own end tag, so ParseRemoteFilterMessage does not read
            // it again.
            ReadEndElement(reader, "responseFilter");

            return responseFilter;
        }

        /// <summary>
        /// search and remoteContent elements share one layout, so both wrappers delegate to
        /// ParseRemoteFilterMessage; they differ only at the call site, where ParseActionEntity
        /// reads the end tag after search.
        /// </summary>
        private RemoteFilter ParseSearch(XmlReader reader)
        {
            return ParseRemoteFilterMessage(reader);
        }

        private RemoteFilter ParseRemoteContent(XmlReader reader)
        {
            return ParseRemoteFilterMessage(reader);
        }

        /// <summary>
        /// Reads uri and namespace, then optional entity, responseFilter and entityFilter children
        /// in that order.
        /// </summary>
        private RemoteFilter ParseRemoteFilterMessage(XmlReader reader)
        {
            RemoteFilter remoteFilter = new RemoteFilter();

            reader.MoveToContent();
            if (reader.HasAttributes)
            {
                if( reader.MoveToAttribute("uri"))
                {
                    remoteFilter.Uri = reader.Value;
                }
                if (reader.MoveToAttribute("namespace"))
                {
                    remoteFilter.NameSpace = reader.Value;
                }
                reader.MoveToElement();
            }
            reader.Read();

            if (reader.Name.Equals("entity"))
            {
                // ParseRemoteEntity collects all consecutive entity siblings.
                remoteFilter.Entity = ParseRemoteEntity(reader);
            }
            if (reader.Name.Equals("responseFilter"))
            {
                remoteFilter.ResponseFilter = ParseResponseFilter(reader);
            }
            if (reader.Name.Equals("entityFilter"))
            {
                remoteFilter.EntityFilter = ParseEntityFilter(reader);
                ReadEndElement(reader, "entityFilter");
            }

            return remoteFilter;
        }

        /// <summary>
        /// Builds a DataEntity from a dataEntity element. Attributes are read in any order, but
        /// children are tested once each in a fixed sequence, so all of them are captured only when
        /// they appear in that sequence.
        /// </summary>
        private DataEntity ParseDataEntity(XmlReader reader)
        {

            DataEntity dataEntity = new DataEntity();

            reader.MoveToContent();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("id"))
                {
                    dataEntity.Id = reader.Value;
                }
                if (reader.MoveToAttribute("timestamp"))
                {
                    dataEntity.Timestamp = reader.Value;
                }
                if (reader.MoveToAttribute("namespace"))
                {
                    dataEntity.Namespace = reader.Value;
                }
                if (reader.MoveToAttribute("hidden"))
                {
                    dataEntity.Hidden = bool.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("parentalControl"))
                {
                    dataEntity.ParentalControl = bool.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("promoId"))
                {
                    dataEntity.PromoId = reader.Value;
                }
                reader.MoveToElement();
            }
            // Steps into the first child; each branch below leaves the reader on the next sibling
            // or on a node that later branches do not match.
            reader.Read();
            if (reader.LocalName.Equals("name"))
            {
                dataEntity.Name = ReadNameElement(reader);
            }
            if (reader.LocalName.Equals("description"))
            {
                dataEntity.Description = ReadDescriptionElement(reader);
            }
            if (reader.LocalName.Equals("icon"))
            {
                dataEntity.Icon = ReadIconElement(reader);
            }
            if (reader.LocalName.Equals("disclaimer"))
            {
                dataEntity.Disclaimer = ReadDisclaimerElement(reader);
            }
            if (reader.LocalName.Equals("targets"))
            {
                dataEntity.Targets = ReadTargetsElement(reader);
            }
            if (reader.LocalName.Equals("actionName"))
            {
                dataEntity.ActionName = ParseLocalizedString(reader);
            }
            // ParseScreenshot reads every consecutive screenshot along with its end tag.
            if (reader.LocalName.Equals("screenshot"))
            {
                dataEntity.ScreenShot = ParseScreenshot(reader);
            }
            // ParsePreview loops over consecutive preview elements and closes each.
            if (reader.LocalName.Equals("preview"))
            {
                dataEntity.Preview = ParsePreview(reader);
            }
            if (reader.LocalName.Equals("moreInfo"))
            {
                dataEntity.MoreInfo = ParseMoreInfo(reader);
                ReadEndElement(reader, "moreInfo");
            }
            if (reader.Name.Equals("helpInformation"))
            {
                dataEntity.HelpInformation = ParseHelpInformation(reader);
                ReadEndElement(reader, "helpInformation");
            }
            if (reader.LocalName.Equals("skin"))
            {
                dataEntity.Skin = ParseSkin(reader);
                ReadEndElement(reader, "skin");
            }
            // ParseLayout reads no end tag.
            if (reader.LocalName.Equals("layout"))
            {
                dataEntity.Layout = ParseLayout(reader);
            }
            if (reader.Name.Equals("details"))
            {
                // ReadStartElement moves into details so ParseDetails starts on the first detail.
                reader.ReadStartElement("details");
                dataEntity.Details = ParseDetails(reader);
                ReadEndElement(reader, "details");
            }
            if (reader.Name.Equals("downloadableContent"))
            {
                dataEntity.DownloadableContent = ParseDownloadableContent(reader);
                // ParseDownloadableContent stops before its end tag; ReadNext sees a non-start
                // node there and reads it.
                ReadNext(reader);
            }
            if (reader.Name.Equals("subscribableContent"))
            {
                dataEntity.SubscribableContent = ParseSubscribableContent(reader);
            }
            if (reader.Name.Equals("purchaseOptions"))
            {
                // An empty purchaseOptions element is stepped over by ReadElement and produces no
                // options.
                if (ReadElement(reader, "purchaseOptions"))
                {
                    dataEntity.PurchaseOptions = ParsePurchaseOption(reader);
                }
                // For a non-empty list, consumes the purchaseOptions end tag left after the last
                // option.
                ReadEndElement(reader, "purchaseOptions");
            }
            if (reader.Name.Equals("activities"))
            {
                reader.ReadStartElement("activities");
                Activity activity;
                int count = 0;
                // Each activity contributes only its queryId, stored as Id; ParseActivities, by
                // contrast, parses a full query request per activity.
                while (reader.LocalName.Equals("activity"))
                {
                    activity = new Activity();
                    if (reader.HasAttributes)
                    {
                        if (reader.MoveToAttribute("queryId"))
                        {
                            activity.Id = reader.Value;
                        }
                        reader.MoveToElement();
                    }
                    // Steps past the start tag; ReadEndElement then consumes the matching end tag
                    // when the reader is on it.
                    reader.Read();
                    ReadEndElement(reader, "activity");

                    // Keyed by position: "0", "1", and so on.
                    dataEntity.Activities.Add(count.ToString(), activity);
                    ++count;
                }
                ReadEndElement(reader, "activities");
            }
            return dataEntity;
        }

        /// <summary>
        /// Reads the two flags without stepping inside; ReadEndElement then steps past the element
        /// when it is empty.
        /// </summary>
        private ChildAccessibility ParseChildAccessibility(XmlReader reader)
        {
            ChildAccessibility childAccessibility = new ChildAccessibility();
            reader.MoveToContent();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("viewable"))
                {
                    childAccessibility.Viewable = bool.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("separatelyPurchasable"))
                {
                    childAccessibility.SeparatelyPurchasable = bool.Parse(reader.Value);
                }
                reader.MoveToElement();
            }
            ReadEndElement(reader, "childAccessibility");
            return childAccessibility;
        }

        /// <summary>
        /// Queries are keyed by their id attribute, so duplicate ids make Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        private Dictionary<string, QueryRequest> ParseQueries(XmlReader reader)
        {
            QueryRequest queryRequest = null;
            Dictionary<string, QueryRequest> queries = new Dictionary<string, QueryRequest>();
            while (reader.Name.Equals("query") && reader.IsStartElement())
            {
                queryRequest = ParseQueryRequest(reader);
                queries.Add(queryRequest.Id, queryRequest);
                // ParseQueryRequest leaves the query end tag; it is read here before the next
                // sibling is tested.
                ReadEndElement(reader, "query");
            }
            return queries;
        }

        /// <summary>
        /// Works on a DOM node rather than the reader, as part of the query element tree built by
        /// ParseQueryElementChildUsingDom.
        /// </summary>
        private Option ParseOptionUsingDom(XmlNode root)
        {
            int queryIdx = 0;
            Option option = new Option();

            if (root.Attributes["key"] != null)
            {
                option.Key = root.Attributes["key"].Value;
            }
            if (root.Attributes["value"] != null)
            {
                option.Value = root.Attributes["value"].Value;
            }
            if (root.Attributes["name"] != null)
            {
                option.Name = root.Attributes["name"].Value;
            }
            if (root.Attributes["break"] != null)
            {
                // bool.Parse throws FormatException on anything other than true or false.
                option.Break = bool.Parse(root.Attributes["break"].Value);
            }

            if (root.HasChildNodes)
            {
                for (int i = 0; i < root.ChildNodes.Count; i++)
                {
                    if (root.ChildNodes[i].LocalName.Equals("queryElement"))
                    {
                        // The nested dictionary is created on the first queryElement child only,
                        // so an option without such children keeps QueryElement as Option
                        // constructed it.
                        if (queryIdx == 0)
                        {
                            option.QueryElement = new Dictionary<string, QueryElement>();
                        }
                        QueryElement queryElement = new QueryElement();
                        // Recursion: a nested queryElement can hold options that in turn hold
                        // further queryElements.
                        queryElement = ParseQueryElementChildUsingDom(root.ChildNodes[i]);
                        // Keyed by position among queryElement children; other child nodes do not
                        // advance the index.
                        option.QueryElement.Add(queryIdx.ToString(), queryElement);
                        queryIdx++;
                    }
                }
            }
            return option;
        }

        /// <summary>
        /// At least one parameter is parsed; the loop continues while the reader is on another
        /// parameter start tag.
        /// </summary>
        private Dictionary<string, Parameter> ParseParameter(XmlReader reader)
        {
            Dictionary<string, Parameter> parameters = new Dictionary<string, Parameter>();
            int count = 0;
            do
            {
                parameters.Add(count.ToString(), ParseParameterMessage(reader));
                ++count;
                // ParseParameterMessage does not consume the end tag; it is read here.
                ReadEndElement(reader, "parameter");
            } while (reader.LocalName.Equals("parameter") && reader.IsStartElement());
            return parameters;
        }

        /// <summary>
        /// Key comes from the attribute, value from the first node after the start tag.
        /// </summary>
        private Parameter ParseParameterMessage(XmlReader reader)
        {
            Parameter parameter = new Parameter();

            reader.MoveToContent();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("key"))
                {
                    parameter.Key = reader.Value;
                }
                reader.MoveToElement();
            }
            reader.Read();

            // Element and end-tag nodes have an empty Value, so only a text node fills
            // Parameter.Value; otherwise Value is left unset and no extra Read happens.
            if (!(reader.Value == string.Empty))
            {
                parameter.Value = reader.Value;
                reader.Read();
            }
            return parameter;
        }

        /// <summary>
        /// Runs ParseDetailMessage at least once and repeats while the current node is named
        /// detail; entries are keyed by position.
        /// </summary>
        protected Dictionary<string, Detail> ParseDetails(XmlReader reader)
        {
            Dictionary<string, Detail> detailDict = new Dictionary<string, Detail>();
            int count = 0;
            do
            {
                Detail detail = ParseDetailMessage(reader);
                detailDict.Add(count.ToString(), detail);
                ++count;
            } while (reader.Name.Equals("detail"));
            return detailDict;
        }

        /// <summary>
        /// Reads identifier and value and steps one node past the detail start tag, leaving any
        /// content to the caller, as ParseInformationDetails does with its content child. If the
        /// reader is not on a detail, an empty Detail is returned and nothing moves.
        /// </summary>
        protected Detail ParseDetailMessage(XmlReader reader)
        {
            Detail detail = new Detail();
            if (reader.Name.Equals("detail"))
            {
                if (reader.HasAttributes)
                {
                    if (reader.MoveToAttribute("identifier"))
                    {
                        detail.Identifier = reader.Value;
                    }
                    if (reader.MoveToAttribute("value"))
                    {
                        detail.Value = reader.Value;
                    }
                    reader.MoveToElement();
                }
                reader.Read();
                
            }
            return detail;
        }

        /// <summary>
        /// Builds an ActionData from an actionEntity element: the shared entity attributes, the
        /// same first six optional children as the other entity kinds, then upLevel, remoteContent,
        /// search, purchase and clientAction in that order. The actionEntity end tag is read by
        /// ParseEntitiesMessageElement.
        /// </summary>
        private ActionData ParseActionEntity(XmlReader reader)
        {
            ActionData actionEntity = new ActionData();
            reader.MoveToContent();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("id"))
                {
                    actionEntity.Id = reader.Value;
                }
                if (reader.MoveToAttribute("timestamp"))
                {
                    actionEntity.Timestamp = reader.Value;
                }
                if (reader.MoveToAttribute("namespace"))
                {
                    actionEntity.Namespace = reader.Value;
                }
                if (reader.MoveToAttribute("hidden"))
                {
                    actionEntity.Hidden = bool.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("parentalControl"))
                {
                    actionEntity.ParentalControl = bool.Parse(reader.Value);
                }
                reader.MoveToElement();
            }
            reader.Read();

            if (reader.LocalName.Equals("name"))
            {
                actionEntity.Name = ReadNameElement(reader);
            }
            if (reader.LocalName.Equals("description"))
            {
                actionEntity.Description = ReadDescriptionElement(reader);
            }
            if (reader.LocalName.Equals("icon"))
            {
                actionEntity.Icon = ReadIconElement(reader);
            }
            if (reader.LocalName.Equals("disclaimer"))
            {
                actionEntity.Disclaimer = ReadDisclaimerElement(reader);
            }
            if (reader.LocalName.Equals("targets"))
            {
                actionEntity.Targets = ReadTargetsElement(reader);
            }
            if (reader.LocalName.Equals("actionName"))
            {
                actionEntity.ActionName = ParseLocalizedString(reader);
            }
            if (reader.LocalName.Equals("upLevel"))
            {
                actionEntity.UpLevel = ParseUpLevel(reader);
            }
            if (reader.Name.Equals("remoteContent"))
            {
                // No end-tag read here, unlike search below.
                actionEntity.RemoteContent = ParseRemoteContent(reader);
            }
            if (reader.Name.Equals("search"))
            {
                actionEntity.Search = ParseSearch(reader);
                ReadEndElement(reader, "search");
            }
            if (reader.Name.Equals("purchase"))
            {
                actionEntity.Purchase = ParsePurchase(reader);
            }
            if (reader.Name.Equals("clientAction"))
            {
                actionEntity.ClientAction = ParseClientAction(reader);
                ReadEndElement(reader, "clientAction");
            }

            return actionEntity;
        }

        /// <summary>
        /// Public entry point: parses a complete response string and reports malformed XML as an
        /// error code instead of an exception.
        /// </summary>
        public AldavoError ParseResponse(string xmlResponse)
        {
            // Stays NO_ERROR unless the reader raises XmlException.
            AldavoError error = AldavoError.NO_ERROR;

            // create an xml reader using the response as it's input
            StringReader stringReader = new StringReader(xmlResponse);
            XmlReaderSettings settings = new XmlReaderSettings();

            try
            {
                // CloseInput makes disposing the reader also close the StringReader.
                settings.CloseInput = true;
                // Document conformance requires exactly one root element; a string with two
                // top-level elements raises XmlException.
                settings.ConformanceLevel = ConformanceLevel.Document;
                // With whitespace and comments ignored, those nodes never sit between elements, so
                // the parsers' name and node-type tests meet the next element, text or end tag
                // directly.
                settings.IgnoreWhitespace = true;
                settings.IgnoreComments = true;

                // The using block disposes the reader even when ParseContextResponse throws, and
                // with CloseInput set that also closes the StringReader.
                using (XmlReader reader = XmlReader.Create(stringReader, settings))
                {
                    // move to the xml content and beging the parse
                    reader.MoveToContent();

                    // The subclass drives the rest of the parse from the root element.
                    ParseContextResponse(reader);

                    // close the reader
                    reader.Close();
                }
            }
            catch (XmlException)
            {
                // Only XmlException is mapped here; FormatException from int.Parse or bool.Parse,
                // ArgumentException from duplicate dictionary keys and any other exception reach
                // the caller.
                error = (AldavoError.CORRUPT_OR_INVALID_XML);
            }
            return error;
        }

        /// <summary>
        /// Reads id, timestamp and ticket, steps inside and collects consecutive downloadDetails
        /// children; the entity end tag is left to the caller. There is no MoveToContent, so the
        /// reader must already be on the entity start tag.
        /// </summary>
        protected Entity ParseEntity(XmlReader reader)
        {
            Entity entity = new Entity();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("id"))
                {
                    entity.Id = reader.Value;
                }
                if (reader.MoveToAttribute("timestamp"))
                {
                    entity.Timestamp = reader.Value;
                }
                if (reader.MoveToAttribute("ticket"))
                {
                    entity.Ticket = reader.Value;
                }
                reader.MoveToElement();
            }
            reader.Read();

            if (reader.Name.Equals("downloadDetails"))
            {
                int counter = 0;
                // The dictionary exists only when at least one downloadDetails child is present.
                entity.DownloadDetails = new Dictionary<string, ExtendedDownload>();
                while (reader.LocalName.Equals("downloadDetails") && reader.IsStartElement())
                {
                    // Keyed by position, e.g. "0" for the first download.
                    entity.DownloadDetails.Add(counter.ToString(), ParseExtendedDownload(reader));
                    ++counter;
                    // Same pattern as ParseNotifications: the end tag is read only if the reader
                    // is not already at the next start tag.
                    if (!reader.IsStartElement())
                    {
                        ReadEndElement(reader, "downloadDetails");
                    }
                }
            }

            return entity;
        }

        /// <summary>
        /// Replaces m_errors with the consecutive error elements found from the current position.
        /// </summary>
        protected void ParseErrors(XmlReader reader)
        {
            m_errors = new Dictionary<string,Error>();
            Error error = null;
            while (reader.Name.Equals("error") && reader.IsStartElement())
            {
                error = ParseError(reader);
                // Keyed by the error code as text; two errors with the same code make Add throw
                // ArgumentException.
                m_errors.Add(error.Code.ToString(), error);
                ReadEndElement(reader, "error");
            }
        }

        /// <summary>
        /// Reads code and id, steps inside and parses an optional message child, closing it; the
        /// error's own end tag is left to ParseErrors.
        /// </summary>
        protected Error ParseError(XmlReader reader)
        {
            Error error = new Error();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("code"))
                {
                    error.Code = int.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("id"))
                {
                    error.Id = reader.Value;
                }
                reader.MoveToElement();
            }
            reader.Read();
            if (reader.Name.Equals("message"))
            {
                error.Message = ParseServerMessage(reader);
                ReadEndElement(reader, "message");
            }

            return error;
        }

        /// <summary>
        /// Returns null, consuming nothing, when the reader is not on a payment element.
        /// </summary>
        protected PaymentDetails ParsePaymentDetails(XmlReader reader)
        {
            if (reader.Name.Equals("payment"))
            {
                PaymentDetails paymentDetails = new PaymentDetails();
                if (reader.HasAttributes)
                {
                    if (reader.MoveToAttribute("method"))
                    {
                        paymentDetails.Method = reader.Value;
                    }
                    if (reader.MoveToAttribute("queryId"))
                    {
                        paymentDetails.QueryId = reader.Value;
                    }
                    reader.MoveToElement();
                }
                reader.Read();
                if (reader.Name.Equals("name"))
                {
                    // ParseLocalizedString stops after the text, so the name end tag is read here.
                    paymentDetails.Name = ParseLocalizedString(reader);
                    ReadEndElement(reader, "name");
                }
                if (reader.Name.Equals("customDetails"))
                {
                    string methodIdentifier = null;
                    if (reader.HasAttributes)
                    {
                        if (reader.MoveToAttribute("methodIdentifier"))
                        {
                            methodIdentifier = reader.Value;
                        }
                        reader.MoveToElement();
                    }
                    // ParseCustomUsingDom copies the customDetails element with ReadOuterXml,
                    // which also moves the reader past it.
                    Dictionary<string, Custom10> customDictionary = ParseCustomUsingDom(reader);
                    // Only the first parsed element is used; if the dictionary is empty, the "0"
                    // lookup throws KeyNotFoundException.
                    CustomDetails cusDetails = new CustomDetails(customDictionary["0"]);
                    cusDetails.MethodIdentifier = methodIdentifier;
                    paymentDetails.CustomDetails = cusDetails;
                    ReadEndElement(reader, "customDetails");
                }
                if (reader.Name.Equals("smsDetails"))
                {
                    // Steps into smsDetails so ParseSMSDetails starts on the first smsDetail.
                    ReadElement(reader, "smsDetails");
                    paymentDetails.SmsDetails = ParseSMSDetails(reader);
                    ReadEndElement(reader, "smsDetails");
                }
                return paymentDetails;
            }
            return null;
        }

        /// <summary>
        /// Keyed by the address attribute, so two smsDetail entries with the same address make Add
        /// throw ArgumentException.
        /// </summary>
        private Dictionary<string, SMSDetail> ParseSMSDetails(XmlReader reader)
        {
            Dictionary<string, SMSDetail> smsDetails = new Dictionary<string, SMSDetail>();
            SMSDetail smsDetail = null;
            do
            {
                smsDetail = ParseSMSDetail(reader);
                if (smsDetail != null)
                {
                    smsDetails.Add(smsDetail.Address, smsDetail);
                }
            } while (reader.LocalName.Equals("smsDetail") && reader.IsStartElement());
            return smsDetails;
        }

        /// <summary>
        /// Only attributes are read; the reader steps one node past the smsDetail start tag.
        /// </summary>
        private SMSDetail ParseSMSDetail(XmlReader reader)
        {
            SMSDetail smsDetail = new SMSDetail();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("address"))
                {
                    smsDetail.Address = reader.Value;
                }
                if (reader.MoveToAttribute("message"))
                {
                    smsDetail.Message = reader.Value;
                }
                reader.MoveToElement();
            }
            reader.Read();
            return smsDetail;
        }

        /// <summary>
        /// Reads delta and autoUpdate without stepping inside. It serves both validUntil elements
        /// from the content parsers and validity elements from ParseSubscriptionDetails.
        /// </summary>
        protected ValidUntil ParseValidUntil(XmlReader reader)
        {
            ValidUntil validUntil = new ValidUntil();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("delta"))
                {
                    validUntil.Delta = int.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("autoUpdate"))
                {
                    validUntil.AutoUpdate = bool.Parse(reader.Value);
                }
                reader.MoveToElement();
            }
            // Both names are tried because this parser serves validity and validUntil elements;
            // ReadEndElement acts only when the current node carries the given name, stepping past
            // an empty element or reading an end tag.
            ReadEndElement(reader, "validity");
            ReadEndElement(reader, "validUntil");
            return validUntil;
        }

        /// <summary>
        /// Reads a query request's attributes in any order and its optional title, bodyText and
        /// queryElement children; the element's own end tag is left to the caller. Information
        /// messages and activities are parsed through it too.
        /// </summary>
        protected QueryRequest ParseQueryRequest(XmlReader reader)
        {
            QueryRequest queryRequest = new QueryRequest();
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name)
                    {
                        case "id":
                            queryRequest.Id = reader.Value;
                            continue;
                        case "semantics":
                            queryRequest.Semantics = reader.Value;
                            continue;
                        case "trigger":
                            queryRequest.Trigger = reader.Value;
                            continue;
                        case "force":
                            queryRequest.Force = bool.Parse(reader.Value);
                            continue;
                        case "responseUri":
                            queryRequest.ResponseUri = reader.Value;
                            continue;
                        case "optional":
                            queryRequest.Optional = bool.Parse(reader.Value);
                            continue;
                        default:
                            continue;
                    }
                }
                reader.MoveToElement();
            }

            // An empty element has no children, so stepping past it finishes the request.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return queryRequest;
            }

            reader.Read();
            if (reader.LocalName.Equals("title"))
            {
                queryRequest.Title = ParseLocalizedString(reader);
                // ParseLocalizedString leaves the reader on the title end tag after the text;
                // ReadNext sees a non-start node there and consumes it.
                ReadNext(reader);
            }
            if (reader.LocalName.Equals("bodyText"))
            {
                queryRequest.BodyText = ParseLocalizedString(reader);
                ReadNext(reader);
            }

            if (reader.LocalName.Equals("queryElement"))
            {
                // Consumes all consecutive queryElement siblings through ReadOuterXml.
                queryRequest.QueryElement = ParseQueryElementUsingDom(reader);
            }

            return queryRequest;
        }

        /// <summary>
        /// Each queryElement subtree is copied out with ReadOuterXml, which returns the element's
        /// markup and moves the reader to the node after its end tag, and is then parsed as a DOM.
        /// </summary>
        public Dictionary<string, QueryElement> ParseQueryElementUsingDom(XmlReader reader)
        {
            Dictionary<string, QueryElement> queryElements = new Dictionary<string, QueryElement>();

            int count = 0;
            while (reader.LocalName.Equals("queryElement") && reader.IsStartElement())
            {
                XmlDocument queryElementDoc = new XmlDocument();
                queryElementDoc.LoadXml(reader.ReadOuterXml());
                // ReadOuterXml returns just the element, so the document's first child is that
                // queryElement.
                XmlNode queryElementRoot = queryElementDoc.FirstChild;

                QueryElement querElm = ParseQueryElementChildUsingDom(queryElementRoot);

                // Keyed by position: two consecutive queryElements give "0" and "1".
                queryElements.Add(count.ToString(), querElm);

                ++count;
            }
            return queryElements;
        }

        /// <summary>
        /// Builds a QueryElement from a DOM node, recursing into nested queryElement children.
        /// </summary>
        private QueryElement ParseQueryElementChildUsingDom(XmlNode root)
        {
            int queryIdx = 0;
            QueryElement queryElement = new QueryElement();

            if (root.Attributes["id"] != null)
            {
                queryElement.Id = root.Attributes["id"].Value;
            }
            if (root.Attributes["semantics"] != null)
            {
                queryElement.Semantics = root.Attributes["semantics"].Value;
            }
            if (root.Attributes["type"] != null)
            {
                queryElement.Type = root.Attributes["type"].Value;
            }
            if (root.Attributes["variant"] != null)
            {
                queryElement.Variant = root.Attributes["variant"].Value;
            }
            if (root.Attributes["optional"] != null)
            {
                queryElement.Optional = bool.Parse(root.Attributes["optional"].Value);
            }
            if (root.Attributes["target"] != null)
            {
                queryElement.Target = root.Attributes["target"].Value;
            }

            if(root.HasChildNodes)
            {
                // ChildNodes includes text nodes; their LocalName is "#text", so they match none
                // of the names below.
                for (int i = 0; i < root.ChildNodes.Count; i++)
                {
                    // label, message and description each become a LocalizedString from the key
                    // attribute and the inner text; a second child with the same name replaces the
                    // first.
                    if (root.ChildNodes[i].LocalName.Equals("label"))
                    {
                        LocalizedString localizedString = new LocalizedString();
                        if (root.ChildNodes[i].Attributes["key"] != null)
                        {
                            localizedString.Key = root.ChildNodes[i].Attributes["key"].Value;
                        }
                        if (root.ChildNodes[i].InnerText != null)
                        {
                            localizedString.Value = root.ChildNodes[i].InnerText;
                        }
                        queryElement.Label = localizedString;
                    }

                    if (root.ChildNodes[i].LocalName.Equals("message"))
                    {
                        LocalizedString localizedString = new LocalizedString();
                        if (root.ChildNodes[i].Attributes["key"] != null)
                        {
                            localizedString.Key = root.ChildNodes[i].Attributes["key"].Value;
                        }
                        if (root.ChildNodes[i].InnerText != null)
                        {
                            localizedString.Value = root.ChildNodes[i].InnerText;
                        }
                        queryElement.Message = localizedString;
                    }

                    if (root.ChildNodes[i].LocalName.Equals("description"))
                    {
                        LocalizedString localizedString = new LocalizedString();
                        if (root.ChildNodes[i].Attributes["key"] != null)
                        {
                            localizedString.Key = root.ChildNodes[i].Attributes["key"].Value;
                        }
                        if (root.ChildNodes[i].InnerText != null)
                        {
                            localizedString.Value = root.ChildNodes[i].InnerText;
                        }
                        queryElement.Description = localizedString;
                    }

                    // pinImage contributes only its uri and mime attributes.
                    if (root.ChildNodes[i].LocalName.Equals("pinImage"))
                    {
                        Resource resource = new Resource();
                        if (root.ChildNodes[i].Attributes["uri"] != null)
                        {
                            resource.Uri = root.ChildNodes[i].Attributes["uri"].Value;
                        }
                        if (root.ChildNodes[i].Attributes["mime"] != null)
                        {
                            resource.Mime = root.ChildNodes[i].Attributes["mime"].Value;
                        }
                        queryElement.PinImage = resource;
                    }

                    if (root.ChildNodes[i].LocalName.Equals("queryElement"))
                    {
                        // QueryElement1 is created on the first nested queryElement, so without
                        // nested elements it stays as QueryElement constructed it.
                        if (queryIdx == 0)
                        {
                            queryElement.QueryElement1 = new Dictionary<string, QueryElement>();
                        }
                        QueryElement queryElement1 = new QueryElement();
                        queryElement1 = ParseQueryElementChildUsingDom(root.ChildNodes[i]);
                        queryElement.QueryElement1.Add(queryIdx.ToString(), queryElement1);
                        queryIdx++;
                    }

                    if (root.ChildNodes[i].LocalName.Equals("option"))
                    {
                        Option optn = ParseOptionUsingDom(root.ChildNodes[i]);
                        // Options are keyed by their value attribute; two options with the same
                        // value make Add throw ArgumentException.
                        queryElement.Option.Add(optn.Value, optn);
                    }

                    if (root.ChildNodes[i].LocalName.Equals("details"))
                    {
                        // A fresh dictionary for each details child, so when several appear only
                        // the last one remains, under key "0".
                        queryElement.Details = new Dictionary<string, Custom10>();
                        Custom10 custom10 = new Custom10();
                        custom10 = ParseCustomChildUsingDom(root.ChildNodes[i]);
                        queryElement.Details.Add("0",custom10);
                    }
                }
            }
            return queryElement;
        }

        /// <summary>
        /// Reads the uri attribute family without MoveToContent, then steps inside and takes
        /// optional message, fingerprint and descriptor children in that order; the element's end
        /// tag is left to the caller.
        /// </summary>
        protected Uri ParseUri(XmlReader reader)
        {
            Uri uri = new Uri();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("uri"))
                {
                    uri.UriAddress = reader.Value;
                }
                if (reader.MoveToAttribute("autoDownload"))
                {
                    uri.AutoDownload = bool.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("delayDelta"))
                {
                    uri.DelayDelta = int.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("deliveryMethod"))
                {
                    uri.DeliveryMethod = reader.Value;
                }
                if (reader.MoveToAttribute("validityDelta"))
                {
                    uri.ValidityDelta = int.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("mime"))
                {
                    uri.Mime = reader.Value;
                }
                reader.MoveToElement();
            }
            reader.Read();

            if (reader.Name.Equals("message"))
            {
                uri.Message = ParseServerMessage(reader);
                ReadEndElement(reader, "message");
            }
            if (reader.Name.Equals("fingerprint"))
            {
                uri.FingerPrint = ParseFingerPrint(reader);
            }
            if (reader.Name.Equals("descriptor"))
            {
                uri.Descriptor = ParseDescriptor(reader);
            }
            return uri;
        }

        /// <summary>
        /// Only the algorithm attribute is read; the reader steps one node past the start tag, so
        /// fingerprint text is not stored.
        /// </summary>
        private FingerPrint ParseFingerPrint(XmlReader reader)
        {
            FingerPrint fingerPrint = new FingerPrint();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("algorithm"))
                {
                    fingerPrint.Algorithm = reader.Value;
                }
                reader.MoveToElement();
            }
            reader.Read();
            return fingerPrint;
        }

        /// <summary>
        /// Consumes a whole descriptor: attributes, text and, when the reader is on it, the end
        /// tag.
        /// </summary>
        protected Descriptor ParseDescriptor(XmlReader reader)
        {
            Descriptor descriptor = new Descriptor();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("type"))
                {
                    descriptor.Type = reader.Value;
                }
                if (reader.MoveToAttribute("name"))
                {
                    descriptor.Name = reader.Value;
                }
                if (reader.MoveToAttribute("uri"))
                {
                    descriptor.Uri = reader.Value;
                }
                reader.MoveToElement();
            }
            reader.Read();
            descriptor.Value = ReadTextNode(reader);
            ReadEndElement(reader, "descriptor");
            return descriptor;
        }

        /// <summary>
        /// Builds the plain Download first and wraps it, then adds rightsDetails when the reader
        /// stops on one.
        /// </summary>
        protected ExtendedDownload ParseExtendedDownload(XmlReader reader)
        {
            ExtendedDownload extendedDownload = new ExtendedDownload(ParseDownload1(reader));
            if (reader.Name.Equals("rightsDetails"))
            {
                extendedDownload.RightsDetails = ParseRights(reader);
            }
            return extendedDownload;
        }

        /// <summary>
        /// Reads the rights attributes, steps inside for an optional rightsObject, then always
        /// reads one more node.
        /// </summary>
        protected Rights ParseRights(XmlReader reader)
        {
            Rights rights = new Rights();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("activationKey"))
                {
                    rights.ActivationKey = reader.Value;
                }
                if (reader.MoveToAttribute("issuerUri"))
                {
                    rights.IssuerUri = reader.Value;
                }
                if (reader.MoveToAttribute("uri"))
                {
                    // The uri attribute is stored in AnyURI.
                    rights.AnyURI = reader.Value;
                }
                if (reader.MoveToAttribute("type"))
                {
                    rights.Type = reader.Value;
                }
                if (reader.MoveToAttribute("name"))
                {
                    rights.Name = reader.Value;
                }
                reader.MoveToElement();
            }
            reader.Read();
            if (reader.Name.Equals("rightsObject"))
            {
                rights.RightsObject = ParseRightsObject(reader);
            }
            reader.Read();
            return rights;
        }

        /// <summary>
        /// dataBlock and mime attributes only; one step past the start tag.
        /// </summary>
        private RightsObject ParseRightsObject(XmlReader reader)
        {
            RightsObject rightsObject = new RightsObject();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("dataBlock"))
                {
                    rightsObject.DataBlock = reader.Value;
                }
                if (reader.MoveToAttribute("mime"))
                {
                    rightsObject.Mime = reader.Value;
                }
                reader.MoveToElement();
            }
            reader.Read();
            return rightsObject;
        }

        /// <summary>
        /// Reads the download attributes and returns to the element, so ParseUri can read the uri
        /// attributes from the same start tag before stepping inside.
        /// </summary>
        protected Download ParseDownload1(XmlReader reader)
        {
            Download download1 = new Download();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("target"))
                {
                    // Only downloadable and consumable map to EDownloadTarget; other values leave
                    // Target at its default.
                    switch (reader.Value)
                    {
                        case "downloadable":
                            download1.Target = EDownloadTarget.Downloadable;
                            break;
                        case "consumable":
                            download1.Target = EDownloadTarget.Consumable;
                            break;
                        default:
                            break;
                    }
                }
                if (reader.MoveToAttribute("chunkSize"))
                {
                    download1.ChunkSize = int.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("launchable"))
                {
                    download1.Launchable = bool.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("installNotificationUri"))
                {
                    download1.InstallNotificationUri = reader.Value;
                }
                if (reader.MoveToAttribute("size"))
                {
                    download1.Size = int.Parse(reader.Value);
                }
                reader.MoveToElement();
            }
            // ParseUri also consumes the start tag and any message, fingerprint and descriptor
            // children; the end tag is left to the caller.
            Uri uri = ParseUri(reader);
            download1.SetUri(uri);
            return download1;
        }

        /// <summary>
        /// Returns the current text node's value and moves past it, or string.Empty without moving
        /// when the reader is not on text.
        /// </summary>
        protected string ReadStringContentElement(XmlReader reader)
        {
            string value = string.Empty;
            value = ReadTextNode(reader);
            return value;
        }

        /// <summary>
        /// Reads id, semantics, trigger and force, steps inside and takes optional title and
        /// bodyText children; the message element's end tag is left to the caller.
        /// </summary>
        protected ServerMessage ParseServerMessage(XmlReader reader)
        {
            ServerMessage serverMessage = new ServerMessage();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("id"))
                {
                    serverMessage.Id = reader.Value;
                }
                if (reader.MoveToAttribute("semantics"))
                {
                    serverMessage.Semantics = reader.Value;
                }
                if (reader.MoveToAttribute("trigger"))
                {
                    serverMessage.Trigger = reader.Value;
                }
                if (reader.MoveToAttribute("force"))
                {
                    serverMessage.Force = bool.Parse(reader.Value);
                }
                reader.MoveToElement();
            }

            reader.Read();
            if (reader.LocalName.Equals("title"))
            {
                serverMessage.Title = ParseLocalizedString(reader);
                // Only the title end tag is consumed here; after an empty title the reader is
                // already past it and this check fails.
                if (reader.LocalName.Equals("title") && reader.NodeType == XmlNodeType.EndElement)
                {
                    reader.ReadEndElement();
                }
            }
            if (reader.LocalName.Equals("bodyText"))
            {
                serverMessage.BodyText = ParseLocalizedString(reader);
                ReadEndElement(reader, "bodyText");
            }

            return serverMessage;
        }

        /*
         * This method should get rid of the common problem of calling reader.Read() in the tight conditions
         * that only move the reader through whitespace
         */
        protected void ReadNext(XmlReader reader)
        {
            // Empty element: no end tag exists, so one Read finishes it.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            // On text: skip the text, then read the end tag of the element enclosing it;
            // ReadEndElement throws XmlException if the node after the text is not an end tag.
            if (reader.NodeType == XmlNodeType.Text)
            {
                reader.Read();
                reader.ReadEndElement();
                return;
            }
            // IsStartElement calls MoveToContent; a false result here means an end tag, which is
            // read. A non-empty start tag is left where it is.
            if (!reader.IsStartElement())
            {
                reader.ReadEndElement();
            }
        }

        /*
         * This method should get rid of the common mistake of calling reader.ReadStartElement() with an
         * EmptyElement (IsEmptyElement==true), which causes an exception when ReadStartElement() is called
         * and returns true if the current node is recognized as the expected start element name specified.
         *
         */
        protected bool ReadElement(XmlReader reader, string elementName)
        {
            // The node must be a start tag named elementName; otherwise nothing moves and false is
            // returned.
            if (reader.LocalName.Equals(elementName) && reader.IsStartElement())
            {
                if (!(reader.IsEmptyElement))
                {
                    reader.ReadStartElement();
                    return true;
                }
                else
                {
                    // An empty element is stepped over and reported as false, so the caller skips
                    // its content read.
                    reader.Read();
                }
            }
            return false;
        }

        /// <summary>
        /// Takes the value only from a text node and advances past it; any other node yields
        /// string.Empty and the reader does not move, so callers can use it on optional text.
        /// </summary>
        protected string ReadTextNode(XmlReader reader)
        {
            string textValue = string.Empty;
            if (reader.NodeType == XmlNodeType.Text)
            {
                textValue = reader.Value;
                reader.Read();
            }
            return textValue;
        }

        /*
         * This method should be used in place of ReadStartElement() or Read() only when working with element that
         * are confirmed to HAVE an end element
         *
         */
        protected void ReadEndElement(XmlReader reader, string elementName)
        {
            // First case: the reader is on this element's end tag (IsStartElement is false), which
            // is consumed; e.g. after the text of <name>x</name> the reader sits on </name> and is
            // moved past it.
            if (reader.LocalName.Equals(elementName) && !reader.IsStartElement())
            {
                reader.ReadEndElement();
                return;
            }
            // Second case: an empty element of this name has no end tag, so it is stepped over. In
            // any other position, such as a non-empty start tag or a different name, the call does
            // nothing.
            if (reader.LocalName.Equals(elementName) && reader.IsEmptyElement)
            {
                reader.Read();
            }
        }

        /// <summary>
        /// Returns the text of a name element and consumes it wholly, or string.Empty without
        /// moving when the reader is not on name; an empty name element yields string.Empty and is
        /// stepped over.
        /// </summary>
        protected string ReadNameElement(XmlReader reader)
        {
            string name = string.Empty;
            if (reader.Name.Equals("name"))
            {
                if (ReadElement(reader, "name"))
                {
                    name = ReadTextNode(reader);
                }
                ReadEndElement(reader, "name");
            }

            return name;
        }

        /// <summary>
        /// Same shape as ReadNameElement, for description.
        /// </summary>
        protected string ReadDescriptionElement(XmlReader reader)
        {
            string description = string.Empty;
            if (reader.Name.Equals("description"))
            {
                if (ReadElement(reader, "description"))
                {
                    description = ReadStringContentElement(reader);
                }
                ReadEndElement(reader, "description");
            }

            return description;
        }

        /// <summary>
        /// Null when the reader is not on icon; otherwise ParseIcon's result, with the icon end tag
        /// consumed when the reader sits on it.
        /// </summary>
        protected Icon ReadIconElement(XmlReader reader)
        {
            Icon icon = null;
            if (reader.Name.Equals("icon"))
            {
                icon = new Icon();
                icon = ParseIcon(reader);
                ReadEndElement(reader, "icon");
            }
            return icon;
        }

        /// <summary>
        /// Parses the disclaimer as a ServerMessage. The raw ReadEndElement needs an end tag at the
        /// current position and throws XmlException otherwise, which ParseResponse reports as
        /// CORRUPT_OR_INVALID_XML.
        /// </summary>
        protected ServerMessage ReadDisclaimerElement(XmlReader reader)
        {
            ServerMessage disclaimer = null;
            if (reader.Name.Equals("disclaimer"))
            {
                disclaimer = new ServerMessage();
                disclaimer = ParseServerMessage(reader);
                reader.ReadEndElement();
            }
            return disclaimer;
        }

        /// <summary>
        /// Null when the reader is not on targets. The start and end of targets use the raw
        /// XmlReader calls, which throw XmlException if the expected tag is not where the reader
        /// is.
        /// </summary>
        protected Dictionary<string, Target> ReadTargetsElement(XmlReader reader)
        {
            Dictionary<string, Target> targets = null;
            if (reader.Name.Equals("targets"))
            {
                targets = new Dictionary<string, Target>();
                reader.ReadStartElement("targets");
                targets = ParseTargets(reader);
                reader.ReadEndElement();
            }
            return targets;
        }

        /// <summary>
        /// Currency from the attribute, value from the text; the reader ends on the end tag, which
        /// the caller closes as price or amountOfCredits.
        /// </summary>
        protected Price ParsePrice(XmlReader reader)
        {
            Price price = new Price();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("currency"))
                {
                    price.Currency = reader.Value;
                }
                reader.MoveToElement();
            }
            reader.Read();
            price.Value = ReadStringContentElement(reader);
            return price;
        }

        /// <summary>
        /// Reads the key attribute, steps past the start tag and takes the text; the reader then
        /// stands on the end tag, which each caller handles in its own way.
        /// </summary>
        protected LocalizedString ParseLocalizedString(XmlReader reader)
        {
            LocalizedString localizedString = null;
            localizedString = new LocalizedString();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("key"))
                {
                    localizedString.Key = reader.Value;
                }
            }
            reader.Read();
            localizedString.Value = ReadTextNode(reader);
            return localizedString;
        }

        /// <summary>
        /// Reads the application attribute, steps inside and collects parameter children; the
        /// applicationDetails end tag is closed by ParseClientAction.
        /// </summary>
        private ApplicationDetails ParseApplicationDetails(XmlReader reader)
        {
            ApplicationDetails applDetails = new ApplicationDetails();
            reader.MoveToContent();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("application"))
                {
                    applDetails.Application = reader.Value;
                }
                reader.MoveToElement();
            }

            reader.Read();
            if (reader.Name.Equals("parameter"))
            {
                applDetails.Parameters = ParseParameter(reader);
            }
            return applDetails;
        }

        /// <summary>
        /// Reads consecutive activity start tags, keyed by position, closing each activity's end
        /// tag after ParseActivity.
        /// </summary>
        private Dictionary<string, Activity> ParseActivities(XmlReader reader)
        {
            Activity activity = null;
            Dictionary<string, Activity> activities = new Dictionary<string, Activity>();
            int count = 0;

            while (reader.IsStartElement() && reader.LocalName.Equals("activity"))
            {
                activity = ParseActivity(reader);
                activities.Add(count.ToString(), activity);
                ++count;
                ReadEndElement(reader, "activity");
            }
            return activities;
        }

        /// <summary>
        /// Returns null when the reader is not on activity.
        /// </summary>
        private Activity ParseActivity(XmlReader reader)
        {
            Activity activity = null;
            bool inheritable = false;

            if (reader.Name.Equals("activity"))
            {
                if (reader.HasAttributes)
                {
                    if (reader.MoveToAttribute("inheritable"))
                    {
                        // Read before ParseQueryRequest walks the same start tag; that parser
                        // ignores inheritable in its default case, so the flag is kept here and
                        // set afterwards.
                        inheritable = bool.Parse(reader.Value);
                    }
                    reader.MoveToElement();
                }

                // The query request parser consumes the start tag and the title, bodyText and
                // queryElement children, so a name child is tested only after them.
                activity = new Activity(ParseQueryRequest(reader));
                activity.Inheritable = inheritable;

                if (reader.Name.Equals("name"))
                {
                    activity.Name = ParseLocalizedString(reader);
                    ReadEndElement(reader, "name");
                }
            }
            return activity;
        }

        /// <summary>
        /// Steps into subscriptionDetails, reads optional validity, amountOfCredits and
        /// numberOfDownloads in that order, and consumes its own end tag.
        /// </summary>
        private SubscriptionDetails ParseSubscriptionDetails(XmlReader reader)
        {
            SubscriptionDetails subscriptionDetails = new SubscriptionDetails();

            ReadElement(reader, "subscriptionDetails");
            if (reader.LocalName.Equals("validity"))
            {
                subscriptionDetails.Validity = ParseValidUntil(reader);
            }
            if (reader.LocalName.Equals("amountOfCredits"))
            {
                subscriptionDetails.AmountOfCredits = ParsePrice(reader);
                ReadEndElement(reader, "amountOfCredits");
            }
            if (reader.LocalName.Equals("numberOfDownloads"))
            {
                if (ReadElement(reader, "numberOfDownloads"))
                {
                    // int.Parse on the element text; when no text node follows,
                    // ReadStringContentElement gives string.Empty and int.Parse throws
                    // FormatException.
                    subscriptionDetails.NumberOfDownloads = int.Parse(ReadStringContentElement(reader));
                }
                ReadEndElement(reader, "numberOfDownloads");
            }
            ReadEndElement(reader, "subscriptionDetails");
            return subscriptionDetails;
        }

        /// <summary>
        /// Same loop as ParseNotifications: parse each preview and read its end tag unless the
        /// reader is already at the next start tag.
        /// </summary>
        private Dictionary<string, Preview> ParsePreview(XmlReader reader)
        {
            Dictionary<string, Preview> previewList = new Dictionary<string,Preview>();
            int count = 0;

            while( reader.Name.Equals("preview") && reader.IsStartElement())
            {
                previewList.Add(count.ToString(), ParsePreviewMessage(reader));
                ++count;
                if (!reader.IsStartElement())
                {
                    ReadEndElement(reader, "preview");
                }
            }
            return previewList;
        }

        /// <summary>
        /// Reads the uri attribute family plus type, returns early for an empty preview, and
        /// otherwise steps in for message, fingerprint and descriptor.
        /// </summary>
        private Preview ParsePreviewMessage(XmlReader reader)
        {
            Preview preview = new Preview();

            reader.MoveToContent();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("uri"))
                {
                    preview.UriAddress = reader.Value;
                }
                if (reader.MoveToAttribute("autoDownload"))
                {
                    preview.AutoDownload = bool.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("delayDelta"))
                {
                    preview.DelayDelta = int.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("deliveryMethod"))
                {
                    preview.DeliveryMethod = reader.Value;
                }
                if (reader.MoveToAttribute("validityDelta"))
                {
                    preview.ValidityDelta = int.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("mime"))
                {
                    preview.Mime = reader.Value;
                }
                if (reader.MoveToAttribute("type"))
                {
                    preview.Type = reader.Value;
                }
                reader.MoveToElement();
            }

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return preview;
            }
            reader.Read();
            if (reader.Name.Equals("message"))
            {
                preview.Message = ParseServerMessage(reader);
                ReadEndElement(reader, "message");
            }
            if (reader.Name.Equals("fingerprint"))
            {
                preview.FingerPrint = ParseFingerPrint(reader);
            }
            if (reader.Name.Equals("descriptor"))
            {
                preview.Descriptor = ParseDescriptor(reader);
            }
            return preview;
        }

        /// <summary>
        /// Consecutive dependency start tags, keyed by position, with each end tag read after its
        /// message.
        /// </summary>
        private Dictionary<string, EntityDependency> ParseDependency(XmlReader reader)
        {
            Dictionary<string, EntityDependency> entityDependency = new Dictionary<string,EntityDependency>();
            int count = 0;

            while (reader.Name.Equals("dependency") && reader.IsStartElement())
            {
                entityDependency.Add(count.ToString(), ParseEntityDependencyMessage(reader));
                ++count;
                ReadEndElement(reader, "dependency");
            }
            return entityDependency;
        }

        /// <summary>
        /// type maps "dependency" and "upgrade" to EDependency; any other value leaves Type at its
        /// default.
        /// </summary>
        private EntityDependency ParseEntityDependencyMessage(XmlReader reader)
        {
            EntityDependency dependency = new EntityDependency();

            if (reader.Name.Equals("dependency"))
            {
                reader.MoveToContent();
                if (reader.HasAttributes)
                {
                    if (reader.MoveToAttribute("type"))
                    {
                        switch (reader.Value)
                        {
                            case "dependency":
                                dependency.Type = EDependency.Dependency;
                                break;
                            case "upgrade":
                                dependency.Type = EDependency.Upgrade;
                                break;
                            default:
                                break;
                        }
                    }
                    if (reader.MoveToAttribute("name"))
                    {
                        dependency.Name = reader.Value;
                    }
                    if (reader.MoveToAttribute("contentId"))
                    {
                        dependency.ContentId = reader.Value;
                    }
                    if (reader.MoveToAttribute("contentVersion"))
                    {
                        dependency.ContentVersion = reader.Value;
                    }
                    reader.MoveToElement();
                }
                reader.Read();
            }
            if (reader.Name.Equals("entity"))
            {
                dependency.Entity = ParseEntity(reader);
            }
            if (reader.Name.Equals("downloadDetails"))
            {
                dependency.DownloadDetails = ParseExtendedDownload(reader);
            }
            return dependency;
        }

        /// <summary>
        /// Calls ParseTargetMessage at least once and repeats while the current node is named
        /// target; keys are positions.
        /// </summary>
        private Dictionary<string, Target> ParseTargets(XmlReader reader)
        {
            Dictionary<string, Target> targets = new Dictionary<string,Target>();
            int count = 0;
            Target target = new Target();
            do
            {
                target = ParseTargetMessage(reader);
                targets.Add(count.ToString(), target);
                ++count;
            } while (reader.Name.Equals("target"));
            return targets;
        }

        /// <summary>
        /// Only the recommended flag is read, then one step past the start tag.
        /// </summary>
        private Target ParseTargetMessage(XmlReader reader)
        {
            Target target = new Target();
            if (reader.Name.Equals("target"))
            {
                reader.MoveToContent();
                if (reader.HasAttributes)
                {
                    if (reader.MoveToAttribute("recommended"))
                    {
                        target.Recommended = bool.Parse(reader.Value);
                    }
                    reader.MoveToElement();
                }
                reader.Read();
            }
            return target;
        }

        /// <summary>
        /// Reads id, uri, timestamp, size and client as strings and steps past the start tag;
        /// ParseDataEntity reads the skin end tag.
        /// </summary>
        public Skin ParseSkin(XmlReader reader)
        {
            Skin skin = new Skin();

            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("id"))
                {
                    skin.Id = reader.Value;
                }
                if (reader.MoveToAttribute("uri"))
                {
                    skin.Uri = reader.Value;
                }
                if (reader.MoveToAttribute("timestamp"))
                {
                    skin.TimeStamp = reader.Value;
                }
                if (reader.MoveToAttribute("size"))
                {
                    skin.Size = reader.Value;
                }
                if (reader.MoveToAttribute("client"))
                {
                    skin.Client = reader.Value;
                }
                reader.MoveToElement();
            }

            reader.Read();

            return skin;
        }

        /// <summary>
        /// Collects entities until the reader reaches a node named entities or a non-start node;
        /// entries are keyed by entity Id, so duplicate ids make Add throw ArgumentException.
        /// </summary>
        private Dictionary<string, Entity> ParseEntities(XmlReader reader)
        {
            Dictionary<string, Entity> entities = new Dictionary<string, Entity>();

            do
            {
                Entity entity = ParseEntitiesMessageElement(reader);
                entities.Add(entity.Id, entity);
            } while (!(reader.Name.Equals("entities")) && reader.IsStartElement());
            return entities;
        }

        /// <summary>
        /// Dispatches on the element name to the data, action or promotional entity parser, each
        /// followed by reading that element's end tag; all three results are stored as Entity.
        /// </summary>
        private Entity ParseEntitiesMessageElement(XmlReader reader)
        {
            Entity entity = new Entity();

            if (reader.Name.Equals("dataEntity") && reader.IsStartElement())
            {
                entity = ParseDataEntity(reader);
                ReadEndElement(reader, "dataEntity");
            }
            if (reader.Name.Equals("actionEntity"))
            {
                entity = ParseActionEntity(reader);
                ReadEndElement(reader, "actionEntity");
            }
            if (reader.Name.Equals("promotionalEntity"))
            {
                entity = promotionalEntity(reader);
                ReadEndElement(reader, "promotionalEntity");
            }
            return entity;
        }

        /// <summary>
        /// At least one remote entity is parsed; keys are positions and the loop continues over
        /// sibling entity start tags.
        /// </summary>
        private Dictionary<string, RemoteEntity> ParseRemoteEntity(XmlReader reader)
        {
            Dictionary<string, RemoteEntity> entities = new Dictionary<string, RemoteEntity>();
            int count = 0;

            do
            {
                entities.Add(count.ToString(), ParseRemoteEntityMessage(reader));
                count++;
            } while (reader.Name.Equals("entity") && reader.IsStartElement());
            return entities;
        }

        /// <summary>
        /// id, timestamp and includeMetaData only; one step past the start tag.
        /// </summary>
        private RemoteEntity ParseRemoteEntityMessage(XmlReader reader)
        {
            RemoteEntity entity = new RemoteEntity();
            reader.MoveToContent();
            if(reader.HasAttributes)
            {
                if(reader.MoveToAttribute("id"))
                {
                    entity.Id = reader.Value;
                }
                if(reader.MoveToAttribute("timestamp"))
                {
                    entity.Timestamp = reader.Value;
                }
                if (reader.MoveToAttribute("includeMetaData"))
                {
                    entity.IncludeMetaData = bool.Parse(reader.Value);
                }
                reader.MoveToElement();
            }
            reader.Read();
            return entity;
        }

        /// <summary>
        /// Parses the information sections in a fixed order (messages, serverDetails,
        /// expiredCachedData, cookies, details, resendAfter) and assigns m_information only at the
        /// end, so an exception midway keeps the earlier value.
        /// </summary>
        protected void ParseInformation(XmlReader reader)
        {
            // ReadStartElement throws XmlException unless the reader is on an information start
            // tag.
            reader.ReadStartElement("information");
            Information information = new Information();
            if (reader.LocalName.Equals("messages"))
            {
                if (ReadElement(reader, "messages"))
                {
                    int queryCount = 0;
                    information.Messages = new Dictionary<string, QueryRequest>();
                    QueryRequest query;
                    // Each message is parsed as a query request and keyed by position.
                    while (reader.LocalName.Equals("message"))
                    {
                        query = ParseQueryRequest(reader);
                        information.Messages.Add(queryCount.ToString(), query);
                        ++queryCount;
                        // As in ParseNotifications, the message end tag is read only when the
                        // reader is not already at the next start tag.
                        if (!reader.IsStartElement())
                        {
                            ReadEndElement(reader, "message");
                        }
                    }
                    ReadEndElement(reader, "messages");
                }
            }
            if (reader.LocalName.Equals("serverDetails"))
            {
                information.ServerDetails = ParseServerDetails(reader);
                ReadEndElement(reader, "serverDetails");
            }
            if (reader.LocalName.Equals("expiredCachedData"))
            {
                if (ReadElement(reader, "expiredCachedData"))
                {
                    information.ExpiredCacheData = ParseExpiredCachedData(reader);
                }
                ReadEndElement(reader, "expiredCachedData");
            }
            if (reader.LocalName.Equals("cookies"))
            {
                information.Cookies = ParseCookies(reader);
                // ParseCookies stops after the last cookie; ReadNext consumes the cookies end tag.
                ReadNext(reader);
            }

            if (reader.LocalName.Equals("details"))
            {
                // After ReadElement steps into details, ParseInformationDetails parses the first
                // detail.
                if (ReadElement(reader, "details"))
                {
                    information.Details = ParseInformationDetails(reader);
                }
                ReadEndElement(reader, "details");
            }
            if (reader.LocalName.Equals("resendAfter"))
            {
                information.ResendAfter = ParseResendAfter(reader);
            }
            m_information = information;
        }

        /// <summary>
        /// ParseDetailMessage takes identifier and value and steps inside; the optional content
        /// text follows, then the detail end tag.
        /// </summary>
        private InformationDetail ParseInformationDetails(XmlReader reader)
        {
            InformationDetail details = new InformationDetail(ParseDetailMessage(reader));
            if (ReadElement(reader, "content"))
            {
                details.Content = ReadStringContentElement(reader);
                ReadEndElement(reader, "content");
            }
            ReadEndElement(reader, "detail");
            return details;
        }

        /// <summary>
        /// Reads seconds; ReadNext steps past an empty resendAfter or leaves a non-empty start tag
        /// in place.
        /// </summary>
        private ResendAfter ParseResendAfter(XmlReader reader)
        {
            ResendAfter resendAfter = new ResendAfter();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("seconds"))
                {
                    resendAfter.Seconds = int.Parse(reader.Value);
                }
                reader.MoveToElement();
            }
            ReadNext(reader);
            return resendAfter;
        }

        /// <summary>
        /// Exactly one of expiredEntity or clearOldEntities is parsed, chosen by the current
        /// element's name.
        /// </summary>
        private ExpiredCacheData ParseExpiredCachedData(XmlReader reader)
        {
            ExpiredCacheData expiredCacheData = new ExpiredCacheData();
            if (reader.LocalName.Equals("expiredEntity"))
            {
                expiredCacheData.ExpiredEntity = ParseExpiredEntities(reader);
                ReadEndElement(reader, "expiredEntity");
            }
            else if (reader.LocalName.Equals("clearOldEntities"))
            {
                expiredCacheData.ClearOldEntities = ParseClearOldEntities(reader);
                ReadEndElement(reader, "clearOldEntities");
            }
            return expiredCacheData;
        }

        /// <summary>
        /// Loops while the reader is on an expiredEntity; ParseExpiredEntity does not move the
        /// reader, so ReadNext does the advancing, e.g. stepping past each empty expiredEntity to
        /// its sibling.
        /// </summary>
        private Dictionary<string, ExpiredEntity> ParseExpiredEntities(XmlReader reader)
        {
            Dictionary<string, ExpiredEntity> expiredEntities = new Dictionary<string, ExpiredEntity>();
            ExpiredEntity entity = null;
            int count = 0;
            while((entity = ParseExpiredEntity(reader))!=null)
            {
                expiredEntities.Add(count.ToString(), entity);
                ++count;
                ReadNext(reader);
            }
            return expiredEntities;
        }

        /// <summary>
        /// Returns null when the reader is not on expiredEntity, which ends the caller's loop.
        /// </summary>
        private ExpiredEntity ParseExpiredEntity(XmlReader reader)
        {
            ExpiredEntity entity = null;
            if (reader.LocalName.Equals("expiredEntity"))
            {
                entity = new ExpiredEntity();
                if (reader.HasAttributes)
                {
                    if (reader.MoveToAttribute("entityId"))
                    {
                        entity.EntityId = reader.Value;
                    }
                    if (reader.MoveToAttribute("recursive"))
                    {
                        entity.Recursive = bool.Parse(reader.Value);
                    }
                    if (reader.MoveToAttribute("forceUpdate"))
                    {
                        entity.ForceUpdate = bool.Parse(reader.Value);
                    }
                    reader.MoveToElement();
                }
            }
            return entity;
        }

        /// <summary>
        /// startTimestamp and endTimeStamp are kept as strings; one step past the start tag.
        /// </summary>
        private ClearOldEntities ParseClearOldEntities(XmlReader reader)
        {
            ClearOldEntities clearEntities = new ClearOldEntities();
            if (reader.LocalName.Equals("clearOldEntities"))
            {
                if (reader.HasAttributes)
                {
                    if (reader.MoveToAttribute("startTimestamp"))
                    {
                        clearEntities.StartTimestamp = reader.Value;
                    }
                    if (reader.MoveToAttribute("endTimeStamp"))
                    {
                        clearEntities.EndTimeStamp = reader.Value;
                    }
                    reader.MoveToElement();
                }
                reader.Read();
            }
            return clearEntities;
        }

        /// <summary>
        /// Reads the cookie's attributes, then collects value children keyed by position.
        /// </summary>
        private CookieOperation ParseCookieOperation(XmlReader reader)
        {
            CookieOperation cookieOperation = new CookieOperation();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("key"))
                {
                    cookieOperation.Key = reader.Value;
                }
                if (reader.MoveToAttribute("type"))
                {
                    cookieOperation.Type = reader.Value;
                }
                if(reader.MoveToAttribute("expirationDelta"))
                {
                    // int.Parse: a non-integer expirationDelta throws FormatException.
                    cookieOperation.ExpirationDelta = int.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("scope"))
                {
                    cookieOperation.Scope = reader.Value;
                }
                reader.MoveToElement();
            }

            reader.Read();
            int count = 0;
            // Per value: ReadStartElement steps to its text, reader.Value is that text, and
            // ReadNext reads the text and the value end tag. For <value>a</value><value>b</value>,
            // Values becomes "0"→a and "1"→b.
            while (reader.LocalName.Equals("value"))
            {
                reader.ReadStartElement();
                // Values is created on the first value only; a cookie without values keeps Values
                // as CookieOperation constructed it.
                if (count == 0)
                {
                    cookieOperation.Values = new Dictionary<string, string>();
                }
                cookieOperation.Values.Add(count.ToString(), reader.Value);
                ++count;
                ReadNext(reader);
            }
            return cookieOperation;
        }

        /// <summary>
        /// Steps into cookies, parses each cookie and reads its end tag with ReadNext; cookies are
        /// keyed by their key attribute, so two with the same key make Add throw ArgumentException.
        /// </summary>
        protected Dictionary<string, CookieOperation> ParseCookies(XmlReader reader)
        {
            Dictionary<string, CookieOperation> cookies = new Dictionary<string, CookieOperation>();
            CookieOperation operation = null;

            reader.ReadStartElement();
            while (reader.LocalName.Equals("cookie"))
            {
                operation = ParseCookieOperation(reader);
                cookies.Add(operation.Key, operation);
                ReadNext(reader);
            }
            return cookies;
        }

        /// <summary>
        /// Loops over capability start tags, keyed by position; each call consumes one capability.
        /// </summary>
        protected Dictionary<string, Capability> ParseCapabilities(XmlReader reader)
        {
            Dictionary<string, Capability> capabilities = new Dictionary<string, Capability>();
            Capability capability = null;
            int count = 0;
            while (reader.LocalName.Equals("capability") && reader.IsStartElement())
            {
                capability = ParseCapability(reader);
                capabilities.Add(count.ToString(), capability);
                ++count;
            }
            return capabilities;
        }

        /// <summary>
        /// Null for an empty capability element, which ReadElement steps over; ParseCapabilities
        /// still adds that null under its position key.
        /// </summary>
        private Capability ParseCapability(XmlReader reader)
        {
            Capability capability = null;
            if (ReadElement(reader, "capability"))
           {
                capability = new Capability();
                capability.Type = ReadStringContentElement(reader);
            }
            ReadEndElement(reader, "capability");
            return capability;
        }

        /// <summary>
        /// Reads version, steps inside, then the optional capabilities list and detail elements.
        /// </summary>
        protected ServerDetails ParseServerDetails(XmlReader reader)
        {
            ServerDetails serverDetails = new ServerDetails();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("version"))
                {
                    serverDetails.Version = reader.Value;
                }
                reader.MoveToElement();
            }
            reader.Read();

            if (reader.LocalName.Equals("capabilities"))
            {
                if (ReadElement(reader, "capabilities"))
                {
                    serverDetails.Capabilities = ParseCapabilities(reader);
                }
                ReadEndElement(reader, "capabilities");
            }
            if (reader.LocalName.Equals("detail"))
            {
                // detail elements are copied out and parsed as DOM trees; ReadOuterXml moves the
                // reader past them.
                serverDetails.Detail = ParseCustomUsingDom(reader);
            }

            return serverDetails;
        }

        /// <summary>
        /// Parses each consecutive detail or customDetails element as a DOM tree, keyed by
        /// position. By operator precedence the start-tag test binds only to customDetails: the
        /// condition is Name == detail || (Name == customDetails &amp;&amp; IsStartElement()).
        /// </summary>
        public Dictionary<string, Custom10> ParseCustomUsingDom(XmlReader reader)
        {
            Dictionary<string, Custom10> customDictionary = new Dictionary<string, Custom10>();

            int customIdx = 0;
            while (reader.Name.Equals("detail") || reader.Name.Equals("customDetails") && reader.IsStartElement())
            {
                XmlDocument detailDoc = new XmlDocument();
                // ReadOuterXml returns the element with its subtree and moves the reader to the
                // node after it, which is what advances the loop.
                detailDoc.LoadXml(reader.ReadOuterXml());
                XmlNode detailRoot = detailDoc.FirstChild;

                Custom10 custom = ParseCustomChildUsingDom(detailRoot);

                customDictionary.Add(customIdx.ToString(), custom);
                customIdx++;
            }
            return customDictionary;
        }

        /// <summary>
        /// Reads id, value, groupId and label, then walks child nodes: content, nested detail
        /// (recursively) and xmlFragment.
        /// </summary>
        private Custom10 ParseCustomChildUsingDom(XmlNode root)
        {
            int detailIdx = 0;
            Custom10 custom = new Custom10();

            if(root.Attributes["id"] != null)
            {
                custom.Id = root.Attributes["id"].Value;
            }
            if (root.Attributes["value"] != null)
            {
                custom.Value = root.Attributes["value"].Value;
            }
            if (root.Attributes["groupId"] != null)
            {
                custom.GroupId = root.Attributes["groupId"].Value;
            }

            if (root.Attributes["label"] != null)
            {
                custom.Label = root.Attributes["label"].Value;
            }

            if (root.HasChildNodes)
            {
                for (int i = 0; i < root.ChildNodes.Count; i++)
                {
                    if (root.ChildNodes[i].Name.Equals("content"))
                    {
                        Content content = ParseContentUsingDom(root.ChildNodes[i]);
                        // Content entries are keyed by their key attribute; duplicate keys make
                        // Add throw ArgumentException.
                        custom.ContentDict.Add(content.Key, content);
                    }

                    if (root.ChildNodes[i].Name.Equals("detail"))
                    {
                        Custom10 custom1 = new Custom10();
                        custom1 = ParseCustomChildUsingDom(root.ChildNodes[i]);
                        // Nested details whose id is namespace are keyed by a running index ("0",
                        // "1", …), since several may share that id; all others are keyed by their
                        // id.
                        if (custom1.Id.Equals("namespace"))
                        {
                            custom.Detail.Add(detailIdx.ToString(), custom1);
                            detailIdx++;
                        }
                        else
                        {
                            custom.Detail.Add(custom1.Id, custom1);
                        }

                    }

                    if (root.ChildNodes[i].Name.Equals("xmlFragment"))
                    {
                        // Only the last xmlFragment child is kept.
                        custom.XmlFragment =ParseXmlFragmentUsingDom(root.ChildNodes[i]);
                    }
                }
            }
            return custom;
        }

        /// <summary>
        /// Returns null only for a null node.
        /// </summary>
        private Content ParseContentUsingDom(XmlNode contentNode)
        {
            Content content = null;
            if (contentNode != null)
            {
                content = new Content();
                if (contentNode.Attributes["key"] != null)
                {
                    content.Key = contentNode.Attributes["key"].Value;
                }

                // A value attribute wins; only when it is absent is the inner text stored, in Data
                // rather than Value.
                if (contentNode.Attributes["value"] != null)
                {
                    content.Value = contentNode.Attributes["value"].Value;
                }
                else if (contentNode.InnerText != null)
                {
                    content.Data = contentNode.InnerText;
                }
            }
            return content;
        }

        /// <summary>
        /// Only id and version are read from the fragment.
        /// </summary>
        private XmlFragment ParseXmlFragmentUsingDom(XmlNode contentNode)
        {
            XmlFragment xmlFragment = null; ;
            if (contentNode != null)
            {
                xmlFragment = new XmlFragment();
                if (contentNode.Attributes["id"] != null)
                {
                    xmlFragment.Id = contentNode.Attributes["id"].Value;
                }
                if (contentNode.Attributes["version"] != null)
                {
                    xmlFragment.Version = contentNode.Attributes["version"].Value;
                }
            }
            return xmlFragment;
        }

        /// <summary>
        /// Repeats the section pass until the reader reaches a node named embeddedData, so a
        /// section missed by one pass's fixed order is caught on a later pass.
        /// </summary>
        protected void ParseEmbeddedData(XmlReader reader)
        {
            do
            {
                ParseEmbeddedDataMessage(reader);
            }while(!(reader.Name.Equals("embeddedData")));
        }

        /// <summary>
        /// One pass over the sections in order entities, queries, activities, dataBlocks,
        /// embeddedSession; each section found overwrites the matching property of m_embeddedData.
        /// </summary>
        private void ParseEmbeddedDataMessage(XmlReader reader)
        {
            if (reader.Name.Equals("entities"))
            {
                // An empty entities element is stepped over and leaves Entities unchanged.
                if (ReadElement(reader, "entities"))
                {
                    m_embeddedData.Entities = ParseEntities(reader);
                }
                ReadEndElement(reader, "entities");
            }
            if (reader.Name.Equals("queries"))
            {
                // Raw ReadStartElement moves into queries so ParseQueries starts on the first
                // query.
                reader.ReadStartElement("queries");
                m_embeddedData.Queries = ParseQueries(reader);
                ReadEndElement(reader, "queries");
            }
            if (reader.Name.Equals("activities"))
            {
                // ReadElement moves into activities, or steps over an empty one, before
                // ParseActivities checks for activity children.
                ReadElement(reader, "activities");
                m_embeddedData.Activities = ParseActivities(reader);
                ReadEndElement(reader, "activities");
            }
            if (reader.Name.Equals("dataBlocks"))
            {
                ReadElement(reader, "dataBlocks");
                m_embeddedData.DataBlocks = ParseDataBlocks(reader);
                ReadEndElement(reader, "dataBlocks");
            }
            if (reader.Name.Equals("embeddedSession"))
            {
                // ParseSession only steps past the embeddedSession start tag.
                m_embeddedData.EmbeddedSession = ParseSession(reader);
            }
        }

        /// <summary>
        /// Parses the same uri attribute family as ParseUri, plus phoneNumber and eMail text
        /// children.
        /// </summary>
        private Help ParseHelpInformation(XmlReader reader)
        {
            Help helpInformation = new Help();
            reader.MoveToContent();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("uri"))
                {
                    helpInformation.UriAddress = reader.Value;
                }
                if (reader.MoveToAttribute("autoDownload"))
                {
                    helpInformation.AutoDownload = bool.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("delayDelta"))
                {
                    helpInformation.DelayDelta = int.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("deliveryMethod"))
                {
                    helpInformation.DeliveryMethod = reader.Value;
                }
                if (reader.MoveToAttribute("validityDelta"))
                {
                    helpInformation.ValidityDelta = int.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("mime"))
                {
                    helpInformation.Mime = reader.Value;
                }
                reader.MoveToElement();
            }
            reader.Read();

            if (reader.Name.Equals("message"))
            {
                helpInformation.Message = ParseServerMessage(reader);
                ReadEndElement(reader, "message");
            }
            if (reader.Name.Equals("fingerprint"))
            {
                helpInformation.FingerPrint = ParseFingerPrint(reader);
            }
            if (reader.Name.Equals("phoneNumber"))
            {
                // ReadStartElement steps onto the text, Value takes it, Read moves to the end tag
                // and ReadEndElement consumes it.
                reader.ReadStartElement("phoneNumber");
                helpInformation.PhoneNumber = reader.Value;
                reader.Read();
                ReadEndElement(reader, "phoneNumber");
            }
            if (reader.Name.Equals("eMail"))
            {
                reader.ReadStartElement("eMail");
                helpInformation.EMail = reader.Value;
                reader.Read();
                ReadEndElement(reader, "eMail");
            }

            return helpInformation;
        }

        /// <summary>
        /// Reads the two flags, then optional keywords, mimes, contentPurposes, reviewScore and
        /// details children in that order.
        /// </summary>
        private EntityFilter ParseEntityFilter(XmlReader reader)
        {
            EntityFilter entityFilter = new EntityFilter();

            reader.MoveToContent();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("subscribableContent"))
                {
                    entityFilter.SubscribableContent = bool.Parse(reader.Value);
                }
                if (reader.MoveToAttribute("freeContent"))
                {
                    entityFilter.FreeContent = bool.Parse(reader.Value);
                }
                reader.MoveToElement();
            }
            reader.Read();

            if (reader.Name.Equals("keywords"))
            {
                entityFilter.Keywords = ParseKeywords(reader);
                ReadEndElement(reader, "keywords");
            }

            if (reader.Name.Equals("mimes"))
            {
                int count = 0;
                entityFilter.Mimes = new Dictionary<string, Mime>();
                // ReadElement steps into mimes, or over an empty mimes element.
                ReadElement(reader, "mimes");
                while(reader.Name.Equals("mime") && reader.IsStartElement())
                {
                    Mime mime = new Mime();

                    reader.MoveToContent();
                    if (reader.HasAttributes)
                    {
                        if (reader.MoveToAttribute("exclude"))
                        {
                            mime.Exclude = bool.Parse(reader.Value);
                        }
                        reader.MoveToElement();
                    }
                    // Only the exclude flag of each mime is stored; this Read steps past the mime
                    // start tag.
                    reader.Read();

                    entityFilter.Mimes.Add(count.ToString(), mime);
                    ++count;
                }
                ReadEndElement(reader, "mimes");
            }

            if (reader.Name.Equals("contentPurposes"))
            {
                if (ReadElement(reader, "contentPurposes"))
                {
                    entityFilter.ContentPurposes = ParseContentPurpose(reader);
                }
                ReadEndElement(reader, "contentPurposes");
            }

            if (reader.Name.Equals("reviewScore"))
            {
                reader.ReadStartElement("reviewScore");
                // reviewScore is kept as the raw text.
                entityFilter.ReviewScore = ReadTextNode(reader);
                ReadEndElement(reader, "reviewScore");
            }

            if (reader.Name.Equals("details"))
            {
                reader.ReadStartElement("details");
                entityFilter.Details = ParseDetails(reader);
                ReadEndElement(reader, "details");
            }
            return entityFilter;
        }

        /// <summary>
        /// At least one comment is parsed; entries are keyed by position, and each end tag is read
        /// before testing for another comment start tag.
        /// </summary>
        private Dictionary<string, Comment> ParseComment(XmlReader reader)
        {
            Dictionary<string, Comment> commentList = new Dictionary<string, Comment>();
            Comment comment;
            int count = 0;
            do
            {
                comment = ParseCommentMessage(reader);
                commentList.Add(count.ToString(), comment);
                ++count;
                ReadEndElement(reader, "comment");
            } while ((reader.Name.Equals("comment")) && reader.IsStartElement());
            return commentList;
        }

        /// <summary>
        /// reviewBy and score attributes, then the comment text; score goes through int.Parse.
        /// </summary>
        private Comment ParseCommentMessage(XmlReader reader)
        {
            Comment comment = new Comment();
            reader.MoveToContent();
            if (reader.HasAttributes)
            {
                if (reader.MoveToAttribute("reviewBy"))
                {
                    comment.ReviewBy = reader.Value;
                }
                if (reader.MoveToAttribute("score"))
                {
                    comment.Score = int.Parse(reader.Value);
                }
                reader.MoveToElement();
            }
            reader.Read();
            comment.Value = ReadTextNode(reader);
            return comment;
        }
    }
}
