using System;
using System.Collections.Generic;
using Aldavo.Common.DataTypes.Configuration10;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Containing information about the executed purchase.
    /// </summary>
    [Serializable]
    public class PurchaseProcessed
    {
        #region Private members
        
        private Dictionary<string, Entity> m_entities = new Dictionary<string, Entity>();
        /// <summary>
        /// The default 0 means success, so a fresh instance reads as successful until ResultCode is
        /// set.
        /// </summary>
        private int m_resultCode = 0;
        /// <summary>
        /// Null until set.
        /// </summary>
        private ServerMessage m_information;
        #endregion
        
        #region Public members
        /// <summary>
        /// Holds information and content(Entities) that were purchased.
        /// </summary>
        public Dictionary<string, Entity> Entities
        {
            get { return m_entities; }
            set { m_entities = value; }
        }
        /// <summary>
        /// The ResultCode of the purchase. A value of 0 indicates that the operation was executed successfully.
        /// </summary>
        public int ResultCode
        {
            get { return m_resultCode; }
            set { m_resultCode = value; }
        }

        /// <summary>
        /// Holds information about the PurchaseProcessed element.
        /// </summary>
        public ServerMessage Information
        {
          get{return m_information;}
          set{m_information = value;}
        }
        #endregion
        }
}
