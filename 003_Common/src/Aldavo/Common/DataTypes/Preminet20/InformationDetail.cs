using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// A detail of a response's information, with its content.
    /// </summary>
    [Serializable]
    public class InformationDetail : Detail
    {
        private string m_content = String.Empty;

        public InformationDetail(Detail detail)
        {
            Identifier = detail.Identifier;
            Value = detail.Value;
        }

        /// <summary>
        /// Content of the detail.
        /// </summary>
        public string Content
        {
            get { return m_content; }
            set { m_content = value; }
        }
    }
}
