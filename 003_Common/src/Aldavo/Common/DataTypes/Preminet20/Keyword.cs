using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// This datatype is used to define a search element, used as sub element for the Query datatype.
    /// </summary>
    [Serializable]
	public class Keyword
    {
        #region Private members
        /// <summary>
        /// Value starts empty. Exclude is false by default, so a keyword matches unless it is
        /// marked excluded.
        /// </summary>
        private string m_value = string.Empty;
        private bool m_exclude = false;
        #endregion
        
        #region Public members
        
        /// <summary>
        /// The string that will be searched for.
        /// </summary>
        public string Value
        {
            get{ return m_value;}
            set{ m_value = value;}
        }
        
        /// <summary>
        /// If the value is set to true the content should not match this keyword.
        /// </summary>
        public bool Exclude
        {
            get{ return m_exclude;}
            set{ m_exclude = value;}
        }
        #endregion
        }
}
