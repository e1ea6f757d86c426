using System;
using System.Collections.Generic;

namespace Aldavo.Common.DataTypes.Configuration10
{
    /// <summary>
    /// The response to one element of a query.
    /// </summary>
    [Serializable]
    public class Response : SemanticInformation
    {
        private List<string> m_value = new List<string>();

        /// <summary>
        /// The values given.
        /// </summary>
        public List<string> Value
        {
            get { return m_value; }
            set { m_value = value; }
        }
    }
}
