/*
 * Holds one capability as a single string type that can be serialized.
 */
using System;

namespace Aldavo.Common.DataTypes.Configuration10
{
    /// <summary>
    /// Capability
    /// </summary>
    [Serializable]
    public class Capability
    {
            /// <summary>
            /// Starts empty rather than null, so Type can be read safely before it is set.
            /// </summary>
            private string m_type = String.Empty;

            /// <summary>Type of the capability</summary>
            public string Type
            {
                    get { return m_type; }
                    set { m_type = value; }
            }
    }
}
