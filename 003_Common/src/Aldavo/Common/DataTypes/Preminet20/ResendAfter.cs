using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// When to send a request again.
    /// </summary>
    [Serializable]
    public class ResendAfter
    {
        private int m_seconds;

        /// <summary>
        /// Seconds to wait.
        /// </summary>
        public int Seconds
        {
            get { return m_seconds; }
            set { m_seconds = value; }
        }
    }
}
