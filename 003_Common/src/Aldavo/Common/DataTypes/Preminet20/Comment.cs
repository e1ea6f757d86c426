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
        private int m_score;
        private string m_reviewBy = String.Empty;
        private string m_value = String.Empty;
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
        public int Score
        {
            get { return m_score; }
            set { m_score = value; }
        }

        /// <summary>
        /// Id of the comment
        /// </summary>
        /// <summary>
        /// Who wrote the review.
        /// </summary>
        public string ReviewBy
        {
            get { return m_reviewBy; }
            set { m_reviewBy = value; }
        }

        /// <summary>
        /// The text of the review.
        /// </summary>
        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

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
