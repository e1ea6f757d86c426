using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// An entity that is asked from the server.
    /// </summary>
    [Serializable]
    public class RemoteEntity : Entity
    {
        private bool m_includeMetaData;

        /// <summary>
        /// The server should send the metadata too.
        /// </summary>
        public bool IncludeMetaData
        {
            get { return m_includeMetaData; }
            set { m_includeMetaData = value; }
        }
    }
}
