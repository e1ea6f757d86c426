/*
 * Holds one selectable entry of an option mask: a key, a value and a name, a Break flag, and an
 * optional map of nested query elements keyed by string.
 */
using System;
using System.Collections.Generic;

namespace Aldavo.Common.DataTypes.Configuration10
{
    /// <summary>
    /// The datatype object to define an selectable member of an datatype option mask
    /// </summary>
    [Serializable]
    public class Option
    {
        #region Private members
        /// <summary>
        /// Key, Value and Name start as empty strings, so an option that was never filled in
        /// returns empty rather than null for them.
        /// </summary>
        private string m_key = string.Empty;
        private string m_value = string.Empty;
        private string m_name = string.Empty;
        private bool m_break = false;
        /// <summary>
        /// Unlike the string fields, this map starts null, so readers of QueryElement must check
        /// for null before iterating.
        /// </summary>
        private Dictionary<string, QueryElement> m_queryElement = null;
        #endregion

        #region Public members
        public string Key
        {
            get { return m_key; }
            set { m_key = value; }
        }

        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public bool Break
        {
            get { return m_break; }
            set { m_break = value; }
        }

        public Dictionary<string, QueryElement> QueryElement
        {
            get { return m_queryElement; }
            set { m_queryElement = value; }
        }

        #endregion
    }
}
