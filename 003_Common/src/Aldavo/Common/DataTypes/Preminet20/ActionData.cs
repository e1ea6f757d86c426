using System;
using Aldavo.Common.DataTypes.Configuration10;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Action data
    /// </summary>
    [Serializable]
    public class ActionData : LocalEntity
    {
        /// <summary>
        /// All five members start null. Search and RemoteContent share the RemoteFilter type and
        /// differ only in which member holds them.
        /// </summary>
        private UpLevel m_upLevel;
        private RemoteFilter m_remoteContent;
        private RemoteFilter m_search;
        private PurchaseEntity m_purchase;
        private ClientAction m_clientAction;

        /// <summary>
        /// Client action (for dimgr)
        /// </summary>
        public ClientAction ClientAction
        {
            get { return m_clientAction; }
            set { m_clientAction = value; }
        }

        /// <summary>
        /// Indicates a price
        /// </summary>
        public PurchaseEntity Purchase
        {
            get { return m_purchase; }
            set { m_purchase = value; }
        }

        /// <summary>
        /// Indicates a search query
        /// </summary>
        public RemoteFilter Search
        {
            get { return m_search; }
            set { m_search = value; }
        }

        /// <summary>
        /// Indicates UpLevel
        /// </summary>
        public UpLevel UpLevel
        {
            get { return m_upLevel; }
            set { m_upLevel = value; }
        }

        /// <summary>
        /// Indicates a remote browse
        /// </summary>
        public RemoteFilter RemoteContent
        {
            get { return m_remoteContent; }
            set { m_remoteContent = value; }
        }
    }
}
