/*
 * Builds a manageSubscriptions request with one subscription element for each purchase entity
 * passed in. Each entity's purchase option is looked up by id among the options of m_node's
 * entity. An option with a parent subscription becomes a status query on that parent. Otherwise
 * the entity's own operation is sent against the option's dependency id, falling back to the
 * option's own id. No confirmation info is passed to the base, so the request has no
 * queryResponse.
 */
using System;
using System.Collections.Generic;

using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Preminet20;
using System.Xml;
using System.Xml.Serialization;

using Common;

namespace Aldavo.ServerComm.Preminet20.Request
{
    public class ManageSubscriptionsRequest20 : CGWBaseRequest
    {
        /// <summary>
        /// Both lookups search the PurchaseOptions of this node's entity, so it must not be null
        /// when CreateRequest runs.
        /// </summary>
        private CatalogNode m_node;
        private Dictionary<string, PurchaseEntity> m_purchaseEntity;

        public ManageSubscriptionsRequest20(Aldavo.Common.DataTypes.IDevice device, ISettings settings, CatalogNode node, Dictionary<string, PurchaseEntity> purchaseEntity, ICatalogBrowse catalog)
            : base(catalog, device, settings, null)
        {
            m_node = node;
            m_purchaseEntity = purchaseEntity;
        }

        protected override void CreateRequest(XmlWriter writer)
        {
            CreateRequestHeader(writer);

            writer.WriteStartElement("manageSubscriptions");
            if (m_purchaseEntity != null)
            {
                ParentSubscription parentSubscription;

                foreach (KeyValuePair<string, PurchaseEntity> entry in m_purchaseEntity)
                {
                    writer.WriteStartElement("subscription");

                    // A parent subscription replaces the entity's own ids and its Operation, and
                    // the operation sent is always status.
                    parentSubscription = CheckParentSubscription(entry.Value.PurchaseOptionId);
                    if (parentSubscription != null)
                    {
                        writer.WriteAttributeString("entityId", parentSubscription.EntityId);
                        writer.WriteAttributeString("purchaseOptionId", parentSubscription.PurchaseOptionId);
                        writer.WriteAttributeString("operation", "status");
                        writer.WriteEndElement();
                    }
                    else
                    {
                        // CheckDependency returns null only when PurchaseOptionId is null.
                        // Otherwise it returns a dependency id or the id itself, so this branch
                        // runs for every entity that has an option id.
                        if (CheckDependency(entry.Value.PurchaseOptionId) != null)
                        {
                            string depende = CheckDependency(entry.Value.PurchaseOptionId);

                            writer.WriteAttributeString("entityId", entry.Value.Id);
                            if (depende != null)
                            {
                                writer.WriteAttributeString("purchaseOptionId", depende);
                            }
                            writer.WriteAttributeString("operation", entry.Value.Operation.ToString());
                            writer.WriteEndElement();
                        }
                    }
                }
            }
            writer.WriteEndElement();

            CreateRequestTail(writer);
        }

        /// <summary>
        /// For example, option A with DependencyId B yields B. A null or empty DependencyId, or no
        /// option with id A, yields A. The first matching option with a non-empty dependency wins.
        /// </summary>
        private string CheckDependency(string purchaseOptionId)
        {

            foreach (KeyValuePair<string, PurchaseOption> p in m_node.GetEntity().PurchaseOptions)
            {
                if (p.Value.Id.Equals(purchaseOptionId))
                {
                    if (p.Value.DependencyId != null)
                    {
                        if (!p.Value.DependencyId.Equals(String.Empty))
                        {
                            return p.Value.DependencyId;
                        }
                    }
                }
            }

            return purchaseOptionId;
        }

        /// <summary>
        /// Returns the ParentSubscription of the first option whose id matches, which may itself be
        /// null; it also returns null when nothing matches.
        /// </summary>
        private ParentSubscription CheckParentSubscription(string purchaseOptionId)
        {
            foreach (KeyValuePair<string, PurchaseOption> p in m_node.GetEntity().PurchaseOptions)
            {
                if (p.Value.Id.Equals(purchaseOptionId))
                {
                    return p.Value.ParentSubscription;
                }
            }
            return null;

        }
    }


}
