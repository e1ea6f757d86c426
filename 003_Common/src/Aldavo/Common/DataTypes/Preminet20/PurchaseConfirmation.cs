using System;
using System.Collections.Generic;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Containing informatino about the entities that were purchased.
    /// </summary>
    [Serializable]
    public class PurchaseConfirmation
    {
        #region Private members
        
        /// <summary>
        /// Entities starts as an empty map keyed by entity id, and the other strings start empty.
        /// </summary>
        private string m_queryResponseId = string.Empty;
        private Dictionary<string, DeliverablePurchaseEntity> m_entities = new Dictionary<string, DeliverablePurchaseEntity>();
        private string m_method = string.Empty;
        #endregion
        
        #region Public members
        /// <summary>
        /// Query Response id of the used QueryResponse element.
        /// </summary>
        public string QueryResponseId
        {
            get { return m_queryResponseId; }
            set { m_queryResponseId = value; }
        }
        
        /// <summary>
        /// Map of DeliverablePurchaseEntities with keys as entityId.
        /// </summary>
        public Dictionary<string, DeliverablePurchaseEntity> Entities
        {
            get { return m_entities; }
            set { m_entities = value; }
        }
        
        /// <summary>
        /// Information about the used payment method.
        /// </summary>
        public string Payment
        {
            // Backed by m_method, so the field name and the property name differ.
            get {return m_method;}
            set {m_method = value;}
        }
        #endregion

        }
}
