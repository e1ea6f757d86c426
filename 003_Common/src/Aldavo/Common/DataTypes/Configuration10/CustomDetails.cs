/*
 * Extends a Custom10 element with one extra string, MethodIdentifier, and can be built from an
 * existing Custom10 by copying its members over one by one.
 */
using System;
using Aldavo.Common.DataTypes.Configuration10;

namespace Aldavo.Common.DataTypes.Configuration10
{
    [Serializable]
    public class CustomDetails : Custom10
    {
        #region Private members
        private String m_methodIdentifier = String.Empty;
        #endregion


        #region Public members
        public CustomDetails() 
        {
        }

        /// <summary>
        /// Copies seven members of the given element, while MethodIdentifier keeps its empty
        /// default. A null argument throws on the first read.
        /// </summary>
        public CustomDetails(Custom10 custom)
        {
            Id = custom.Id;
            Value = custom.Value;
            GroupId=custom.GroupId;
            Label = custom.Label;
            ContentDict = custom.ContentDict;
            Detail = custom.Detail;                      
            XmlFragment=custom.XmlFragment;
        }

        /// <summary>
        /// This member holds identification of methods that have been implemented to easy find the Custom element.
        /// </summary>
        public String MethodIdentifier
        {
            get { return m_methodIdentifier; }
            set { m_methodIdentifier = value; }
        }
        #endregion
    }
}
