using System;
using System.Collections.Generic;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// What the server says of a purchased entity: its price, deliveries and downloads.
    /// </summary>
    [Serializable]
    public class PurchaseInformationEntity
    {
        private string m_id = String.Empty;
        private string m_ticket = String.Empty;
        private string m_priceText = String.Empty;
        private Price m_price;
        private Dictionary<string, EDeliveryMethod> m_deliveries = new Dictionary<string, EDeliveryMethod>();
        private Dictionary<string, Download> m_downloadDetails = new Dictionary<string, Download>();

        /// <summary>
        /// Id of the entity.
        /// </summary>
        public string Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// Ticket of the purchase.
        /// </summary>
        public string Ticket
        {
            get { return m_ticket; }
            set { m_ticket = value; }
        }

        /// <summary>
        /// The price as text.
        /// </summary>
        public string PriceText
        {
            get { return m_priceText; }
            set { m_priceText = value; }
        }

        /// <summary>
        /// The price.
        /// </summary>
        public Price Price
        {
            get { return m_price; }
            set { m_price = value; }
        }

        /// <summary>
        /// The delivery methods.
        /// </summary>
        public Dictionary<string, EDeliveryMethod> Deliveries
        {
            get { return m_deliveries; }
            set { m_deliveries = value; }
        }

        /// <summary>
        /// The downloads.
        /// </summary>
        public Dictionary<string, Download> DownloadDetails
        {
            get { return m_downloadDetails; }
            set { m_downloadDetails = value; }
        }
    }
}
