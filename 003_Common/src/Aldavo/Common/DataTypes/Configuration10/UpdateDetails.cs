using System;

namespace Aldavo.Common.DataTypes.Configuration10
{
    /// <summary>
    /// Details of an update: its id, where to get it and its version.
    /// </summary>
    [Serializable]
    public class UpdateDetails
    {
        private string m_id = String.Empty;
        private string m_uri = String.Empty;
        private string m_version = String.Empty;

        /// <summary>
        /// Id of the update.
        /// </summary>
        public string Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// Where the update is fetched from.
        /// </summary>
        public string Uri
        {
            get { return m_uri; }
            set { m_uri = value; }
        }

        /// <summary>
        /// Version of the update.
        /// </summary>
        public string Version
        {
            get { return m_version; }
            set { m_version = value; }
        }
    }
}
