/*
 * Shared base for the response types here: Catalog20, PaymentMethods and SubscriptionStatus derive
 * from it. It carries a session string, an information object, an embedded session and keyed
 * collections of notifications, entities, data blocks, activities, queries and details. The keyed
 * collections start null, and no getter here creates them, so whoever builds a response must
 * assign each one before it is read. Catalog20.AddEntity calls Entities.Add directly.
 * CatalogNode.Merge enumerates the Entities and DataBlocks of two catalogs.
 * PaymentMethods.QueryResponseDict reads Queries.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Aldavo.Common.DataTypes.Configuration10;

namespace Aldavo.Common.DataTypes.Preminet20
{
    [Serializable]
    public class BasePreminetResponse20 : BaseCatalog
    {
        #region members

        /// <summary>
        /// The session string is skipped by binary serialization, so a deserialized response comes
        /// back with Session null.
        /// </summary>
        [NonSerialized]
        string m_session = null;
	    Information m_information = null;
        /// <summary>
        /// These dictionaries stay null until a setter assigns them, so code that adds to or
        /// enumerates them fails with a NullReferenceException on a fresh response.
        /// </summary>
        Dictionary<string, Aldavo.Common.DataTypes.Preminet20.Notification> m_notification = null;
        Dictionary<string, Aldavo.Common.DataTypes.Preminet20.Entity>       m_entities     = null;
        Dictionary<string, Aldavo.Common.DataTypes.Preminet20.DataBlock>    m_dataBlocks   = null;
        Dictionary<string, Aldavo.Common.DataTypes.Preminet20.Activity>     m_activities   = null;
        Session m_embeddedSession = null;
        Dictionary<string, QueryRequest> m_queries = null;
        Dictionary<string, Custom10> m_details = null;

        Dictionary<string, string> m_list = new Dictionary<string, string>();
        string m_purchaseOptionId = String.Empty;
        private string m_queryId = String.Empty;
        private string m_giftValue = String.Empty;
        private string m_id = String.Empty;

        #endregion


        /// <summary>
        /// The response identifier is stored in m_id and starts as an empty string.
        /// </summary>
        public string PreminetResponseId
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public string Session
        {
            get { return m_session; }
            set { m_session = value; }
        }

        public Information Information
        {
            get { return m_information; }
            set { m_information = value; }
        }

        public Dictionary<string, Aldavo.Common.DataTypes.Preminet20.Notification> Notification
        {
            get { return m_notification; }
            set { m_notification = value; }
        }

        public Dictionary<string, Aldavo.Common.DataTypes.Preminet20.Entity> Entities
        {
            get { return m_entities; }
            set { m_entities = value; }
        }

        public Dictionary<string, Aldavo.Common.DataTypes.Preminet20.Activity> Activities
        {
            get { return m_activities; }
            set { m_activities = value; }
        }


        public Dictionary<string, Aldavo.Common.DataTypes.Preminet20.DataBlock> DataBlocks
        {
            get { return m_dataBlocks; }
            set { m_dataBlocks = value; }
        }


        /// <summary>
        /// This object form of the session is serialized normally, unlike the Session string above.
        /// </summary>
        public Session EmbeddedSession
        {
            get { return m_embeddedSession; }
            set { m_embeddedSession = value;}
        }

        /// <summary>
        /// PaymentMethods.QueryResponseDict builds its responses from this dictionary the first
        /// time it is read while the dictionary is non-null.
        /// </summary>
        public Dictionary<string, QueryRequest> Queries
        {
            get { return m_queries; }
            set { m_queries = value; }
        }

        public Dictionary<string, Custom10> Details
        {
            get { return m_details; }
            set { m_details = value; }
        }
    }
}
