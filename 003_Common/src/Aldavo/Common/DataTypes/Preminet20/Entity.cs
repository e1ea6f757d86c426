using System;
using System.Collections.Generic;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// An entity of a Preminet 2.0 catalog.
    /// </summary>
    [Serializable]
    public class Entity
    {
        private string m_id = String.Empty;
        private string m_timestamp = String.Empty;
        private string m_ticket = String.Empty;
        private Dictionary<string, ExtendedDownload> m_downloadDetails = new Dictionary<string, ExtendedDownload>();

        /// <summary>
        /// Id of the entity.
        /// </summary>
        public string Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// Time stamp of the entity.
        /// </summary>
        public string Timestamp
        {
            get { return m_timestamp; }
            set { m_timestamp = value; }
        }

        /// <summary>
        /// Ticket of the entity.
        /// </summary>
        public string Ticket
        {
            get { return m_ticket; }
            set { m_ticket = value; }
        }

        /// <summary>
        /// Downloads of the entity.
        /// </summary>
        public Dictionary<string, ExtendedDownload> DownloadDetails
        {
            get { return m_downloadDetails; }
            set { m_downloadDetails = value; }
        }
    }
}
