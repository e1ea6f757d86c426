using System;
using System.Collections.Generic;
using Aldavo.Common.DataTypes.Configuration10;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Remote filter already defines an (arbitrary) call to remote. A filter can be completed and provided to any one of the
    /// remotecontent nodes in the system
    /// </summary>
    [Serializable]
    public class Filter
    {
        /// <summary>
        /// All three members start null. RemoteFilter inherits them unchanged, so every filter
        /// needs null checks on Entity, ResponseFilter and EntityFilter.
        /// </summary>
        private Dictionary<string, RemoteEntity> m_entity;
        private ResponseFilter m_responseFilter;
        private EntityFilter m_entityFilter;

        #region Public properties

        /// <summary>
        /// A key-value pair
        /// </summary>
        /// 
        public Dictionary<string, RemoteEntity> Entity
        {
            get { return m_entity; }
            set { m_entity = value; }
        }

        /// <summary>
        /// ResponseFilter
        /// </summary>
        public ResponseFilter ResponseFilter
        {
            get { return m_responseFilter; }
            set { m_responseFilter = value; }
        }

        /// <summary>
        /// EntityFilter
        /// </summary>
        public EntityFilter EntityFilter
        {
            get { return m_entityFilter; }
            set { m_entityFilter = value; }
        }

        #endregion
    }
}
