/*
 * Wraps a single session id string, empty by default; BasePreminetResponse20 holds one as
 * EmbeddedSession.
 */
using System;
using System.Xml.Serialization;

namespace Aldavo.Common.DataTypes.Preminet20
{
    [Serializable]
    public class Session
    {
        #region Members
        string m_id = String.Empty;
        #endregion

        public string Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

    }
}
