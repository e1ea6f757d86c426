using System;
using System.Collections.Generic;
using Aldavo.Common.DataTypes.Configuration10;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Data embedded in a response: entities, queries, activities, data blocks and a session.
    /// </summary>
    [Serializable]
    public class EmbeddedData
    {
        private Dictionary<string, Entity> m_entities = new Dictionary<string, Entity>();
        private Dictionary<string, QueryRequest> m_queries = new Dictionary<string, QueryRequest>();
        private Dictionary<string, Activity> m_activities = new Dictionary<string, Activity>();
        private Dictionary<string, DataBlock> m_dataBlocks = new Dictionary<string, DataBlock>();
        private Session m_embeddedSession;

        /// <summary>
        /// Embedded entities.
        /// </summary>
        public Dictionary<string, Entity> Entities
        {
            get { return m_entities; }
            set { m_entities = value; }
        }

        /// <summary>
        /// Embedded queries.
        /// </summary>
        public Dictionary<string, QueryRequest> Queries
        {
            get { return m_queries; }
            set { m_queries = value; }
        }

        /// <summary>
        /// Embedded activities.
        /// </summary>
        public Dictionary<string, Activity> Activities
        {
            get { return m_activities; }
            set { m_activities = value; }
        }

        /// <summary>
        /// Embedded data blocks.
        /// </summary>
        public Dictionary<string, DataBlock> DataBlocks
        {
            get { return m_dataBlocks; }
            set { m_dataBlocks = value; }
        }

        /// <summary>
        /// Embedded session.
        /// </summary>
        public Session EmbeddedSession
        {
            get { return m_embeddedSession; }
            set { m_embeddedSession = value; }
        }
    }
}
