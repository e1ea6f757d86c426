using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Indicates the purpose of the content.
    /// </summary>
    [Serializable]
    public class ContentPurpose
    {
        #region Private members
        /// <summary>
        /// Free text, empty until set. Nothing here limits it to preview or full.
        /// </summary>
        private string m_value = string.Empty;
        #endregion

        /// <summary>
        /// Specifies whether the content is a preview or a full version.
        /// </summary>
        public string Value
        {
            get{ return m_value;}
            set{ m_value = value;}
        }
    }
}
