/*
 * Carries the data for a purchase request: the Uri to send it to, whether a session should follow,
 * maps of entities, payments and redirected entities, a total price and a disclaimer message.
 */
using System;
using System.Collections.Generic;
using Aldavo.Common.DataTypes.Configuration10;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Contain information about the pending downloads.
    /// </summary>
    [Serializable]
    public class PurchaseInformation
    {
        /// <summary>
        /// Unlike the other strings, Namespace has no initializer and stays null until it is set.
        /// </summary>
        private string m_namespace;

        #region Private members
        
        
        /// <summary>
        /// Uri starts as an empty string, so an unset target reads as empty rather than null.
        /// </summary>
        private string m_uri = string.Empty;
        private bool m_initiateSession = false;
        /// <summary>
        /// The three maps start empty, not null, so callers can add to or iterate them without a
        /// null check. The setters accept any reference, including null.
        /// </summary>
        private Dictionary<string, RedirectedEntity> m_redirectedEntities = new Dictionary<string, RedirectedEntity>();
        private Dictionary<string, PurchaseInformationEntity> m_entities = new Dictionary<string, PurchaseInformationEntity>();
        private Dictionary<string, PaymentDetails> m_payments = new Dictionary<string, PaymentDetails>();
        /// <summary>
        /// TotalPrice and Disclamer start null and stay so unless they are assigned.
        /// </summary>
        private ServerMessage m_disclamer;
        private Price m_totalPrice;
        #endregion 
        #region Public members
        public Price TotalPrice
        {
          get{return m_totalPrice;}
          set{m_totalPrice = value;}
        }

        public ServerMessage Disclamer
        {
          get{return m_disclamer;}
          set{m_disclamer = value;}
        }

        public Dictionary<string, PurchaseInformationEntity> Entities
        {
            get { return m_entities; }
            set { m_entities = value; }
        }

        public Dictionary<string, PaymentDetails> Payments
        {
            get { return m_payments; }
            set { m_payments = value; }
        }

        /// <summary>
        /// Uri to send the request.
        /// </summary>
        public string Uri
        {
            get { return m_uri; }
            set { m_uri = value; }
        }
        /// <summary>
        /// Specifies if the engine should initiate a session after the request.
        /// </summary>
        public bool InitiateSession
        {
            get { return m_initiateSession; }
            set { m_initiateSession = value; }
        }

        public string Namespace
        {
            get { return m_namespace; }
            set { m_namespace = value; }
        }
        public Dictionary<string, RedirectedEntity> RedirectedEntities
        {
            get { return m_redirectedEntities; }
            set { m_redirectedEntities = value; }
        }
        #endregion
        }
}
