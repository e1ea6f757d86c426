/*
 * Pairs an entity id with a purchase option id, both starting as empty strings; nothing here
 * checks them against any catalog data.
 */
using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    [Serializable]
    public class ParentSubscription
    {
        #region Members
        private string m_entityId = String.Empty;
        private string m_purchaseOptionId = String.Empty;
        #endregion

        public string EntityId
        {
            get { return m_entityId; }
            set { m_entityId = value; }
        }

        public string PurchaseOptionId
        {
            get { return m_purchaseOptionId; }
            set { m_purchaseOptionId = value; }
        }

    }
}
