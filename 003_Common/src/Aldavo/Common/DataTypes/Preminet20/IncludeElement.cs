/*
 * Holds a single name string, empty by default, with no further behaviour.
 */
using System;


namespace Aldavo.Common.DataTypes.Preminet20
{
    [Serializable]
    public class IncludeElement
    {
        #region Members
        string m_name = String.Empty;
        #endregion

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
    }

}
