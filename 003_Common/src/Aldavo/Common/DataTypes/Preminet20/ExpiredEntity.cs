using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Holds information about entities that should be removed from the PreminetClient
    /// </summary>
    [Serializable]
    public class ExpiredEntity
    {
        #region Private members
        private string m_entityId = string.Empty;
        private bool m_recursive = false;
        private bool m_forceUpdate = false;
        #endregion

        #region Public members

        /// <summary>
        /// Id of the entity.
        /// </summary>
        public string EntityId
        {
            get { return m_entityId; }
            set { m_entityId = value; }
        }

        /// <summary>
        /// Specifies if this action should affect all child entities.
        /// </summary>
        public bool Recursive
        {
            get { return m_recursive; }
            set { m_recursive = value; }
        }

        /// <summary>
        /// Specifies if this action should remove an entity if there are no active purchases.
        /// </summary>
        public bool ForceUpdate
        {
            get { return m_forceUpdate; }
            set { m_forceUpdate = value; }
        }
        #endregion
    }
}
