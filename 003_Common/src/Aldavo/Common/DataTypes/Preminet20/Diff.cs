using System;
using System.Collections.Generic;

using Aldavo.Common.DataTypes;
using Aldavo.Common.DataTypes.Configuration10;


namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// A difference object containing all changed entities.
    /// </summary>
    [Serializable]
    public class Diff
    {
        /// <summary>
        /// Both maps start empty and are keyed by string. The setters accept null, which would
        /// replace the empty default.
        /// </summary>
        private Dictionary<string, DiffEntity> m_entities = new Dictionary<string, DiffEntity>();
        /// <summary>
        /// Map of <c>DiffEntity</c> with EntityId as key
        /// </summary>
        public Dictionary<string, DiffEntity> Entities
        {
            get { return m_entities;}
            set { m_entities = value;}
        }

        /// <summary>
        /// Custom details keyed by string, empty until filled.
        /// </summary>
        private Dictionary<string, Custom10> m_details = new Dictionary<string, Custom10>();
        public Dictionary<string, Custom10> Details
        {
            get { return m_details; }
            set { m_details = value; }
        }

    }
}
