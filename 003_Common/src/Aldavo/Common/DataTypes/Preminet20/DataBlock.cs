using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Used to hold data attributes.
    /// </summary>
    [Serializable]
    public class DataBlock
    {
        #region Private members
        /// <summary>
        /// All three values start empty rather than null.
        /// </summary>
        private string m_id = string.Empty;
        private string m_namespace = string.Empty;
        private string m_data = string.Empty;
        #endregion

        #region Public members
        
        /// <summary>
        /// Contains the actual data.
        /// </summary>
        public string Data
        {
            get { return m_data; }
            set { m_data = value; }
        }

        /// <summary>
        /// Id of the data block.
        /// </summary>
        public string Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// Namespace where the data was used.
        /// </summary>
        public string Namespace
        {
            get { return m_namespace; }
            set { m_namespace = value; }
        }
        #endregion
    }
}
