using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Expired cache data
    /// </summary>
    [Serializable]
    public class ExpiredCacheData
    {
        /// <summary>
        /// Starts as an empty dictionary. ClearOldEntities below starts null, so check it before
        /// use.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, ExpiredEntity> m_expiredEntity
            = new System.Collections.Generic.Dictionary<string, ExpiredEntity>();

        private ClearOldEntities m_clearOldEntities;

        /// <summary>
        /// Entities which need to be removed - cleared
        /// </summary>
        public System.Collections.Generic.Dictionary<string, ExpiredEntity> ExpiredEntity
        {
            get { return m_expiredEntity; }
            set { m_expiredEntity = value; }
        }

        /// <summary>
        /// Special option to clear all cached entities
        /// </summary>
        public ClearOldEntities ClearOldEntities
        {
            get { return m_clearOldEntities; }
            set { m_clearOldEntities = value; }
        }
    }
}
