using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Entity identified by its id and timestamp
    /// </summary>
    [Serializable]
    public class DiffEntity
    {
        private string m_id = String.Empty;
        /// <summary>
        /// Timestamp is kept as a string and never parsed here, so any ordering by it is textual.
        /// </summary>
        private string m_timestamp = String.Empty;

        /// <summary>
        /// Id of the entity
        /// </summary>
        public string Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// TimeStamp
        /// </summary>
        public string Timestamp
        {
            get { return m_timestamp; }
            set { m_timestamp = value; }
        }
    }
}
