using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Comment
    /// </summary>
    [Serializable]
    public class Comment
    {
        private string m_action = String.Empty;
        private string m_dateTime;
        private string m_score;
        private string m_id = String.Empty;
        private string m_timestamp;

        /// <summary>
        /// Opaque action
        /// </summary>
        public string Action
        {
            get { return m_action; }
            set { m_action = value; }
        }

        /// <summary>
        /// Date of comment
        /// </summary>
        public string DateTime
        {
            get { return m_dateTime; }
            set { m_dateTime = value; }
        }

        /// <summary>
        /// Score
        /// </summary>
        public string Score
        {
            get { return m_score; }
            set { m_score = value; }
        }

        /// <summary>
        /// Id of the comment
        /// </summary>
        public string Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// TimeStamp
        /// </summary>
        /// 
        public string Timestamp
        {
            get { return m_timestamp; }
            set { m_timestamp = value; }
        }
    }
}
