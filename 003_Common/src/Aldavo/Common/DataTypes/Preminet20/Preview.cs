using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Identification of a valid preview.
    /// </summary>
    [Serializable]
    public class Preview : Uri
    {
        /// <summary>
        /// Empty until set, which is distinct from null.
        /// </summary>
        private string m_type = string.Empty;
        /// <summary>
        /// specifies the preview type, used if there are more than one previews, c.f. PurposeType element 
        /// </summary>
        public string Type
        {
            get { return m_type; }
            set { m_type = value; }
        }
    }
}
