using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Contains information about old or expired entities that can be removed from the PreminetEngines database.
    /// </summary>
    [Serializable]
    public class ClearOldEntities
    {
        /// <summary>
        /// Held as text and never parsed here. Empty until set.
        /// </summary>
        private string m_startTimestamp = string.Empty;
        /// <summary>
        /// This member should hold the timestamp of the first started PreminetResponse. It is usually
        /// an estimated time like the install date of the PreminetEngine.
        /// </summary>
        public string StartTimestamp
        {
            get { return m_startTimestamp; }
            set { m_startTimestamp = value; }
        }

        /// <summary>
        /// Also kept as unparsed text. Empty until set.
        /// </summary>
        private string m_endTimeStamp = string.Empty;
        /// <summary>
        /// This member should hold the timestamp of the latest executed PreminetResponse.
        /// </summary>
        public string EndTimeStamp
        {
            get { return m_endTimeStamp; }
            set { m_endTimeStamp = value; }
        }
    }
}
