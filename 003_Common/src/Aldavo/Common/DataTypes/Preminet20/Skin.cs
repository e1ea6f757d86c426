using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Information about a downloadable skin.
    /// </summary>
    [Serializable]
    public class Skin
    {
        #region Private members

        /// <summary>
        /// All values are strings, including TimeStamp and Size. Nothing here parses them.
        /// </summary>
        private string m_id = string.Empty;
        private string m_uri = string.Empty;
        private string m_timeStamp = string.Empty;
        private string m_size = string.Empty;
        private string m_client = string.Empty;

        #endregion

        #region Public members

        /// <summary>
        /// The id of the skin.
        /// </summary>
        public string Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// URI to reach the skin.
        /// </summary>
        public string Uri
        {
            get { return m_uri; }
            set { m_uri = value; }
        }

        /// <summary>
        /// When was the skin generated
        /// </summary>
        public string TimeStamp
        {
            get { return m_timeStamp; }
            set { m_timeStamp = value; }
        }

        /// <summary>
        /// The size in bytes of the skin.
        /// </summary>
        public string Size
        {
            // Size is text holding a byte count, for example "20480". It is not a number.
            get { return m_size; }
            set { m_size = value; }
        }

        /// <summary>
        /// The clienttype that this skin is indented for.
        /// </summary>
        public string Client
        {
            get { return m_client; }
            set { m_client = value; }
        }
        #endregion
    }
}
