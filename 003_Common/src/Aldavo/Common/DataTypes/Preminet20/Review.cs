using System;
using System.Collections.Generic;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Contains all comments (including review score), sorted by date-time.
    /// </summary>
    [Serializable]
    public class Review
    {
        /// <summary>
        /// AverageScore is a decimal, so base-10 values such as 4.1 are held exactly. It and
        /// ReviewCount default to 0, and Comments defaults to null. Nothing here computes the
        /// average from the comments.
        /// </summary>
        private decimal m_averageScore;
        private int m_reviewCount;
        private Dictionary<string, Comment> m_comments;

        /// <summary>
        /// List of comments
        /// </summary>
        /// 
        public Dictionary<string, Comment> Comments
        {
            get { return m_comments; }
            set { m_comments = value; }
        }

        /// <summary>
        /// Average score of reviews
        /// </summary>
        public decimal AverageScore
        {
            get { return m_averageScore; }
            set { m_averageScore = value; }
        }

        /// <summary>
        /// Number of reviews - reviews with score should not be included
        /// </summary>
        public int ReviewCount
        {
            get { return m_reviewCount; }
            set { m_reviewCount = value; }
        }
    }
}
