using System;
using Aldavo.Common.DataTypes.Preminet20;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Remote filter already defines an (arbitrary) call to remote. A filter
    /// can be completed and provided to any one of actions like search etc.
    /// </summary>
    [Serializable]
    public class RemoteFilter : Filter
    {
        private string m_uri = String.Empty;
        private string m_nameSpace = String.Empty;

        #region Public properties

        /// <summary>
        /// Base uri for call. Query booleans etc get appended to this uri.
        /// </summary>
        public string Uri
        {
            // This Uri is a plain string, not the Preminet20.Uri class, and it defaults to empty.
            // NameSpace also starts empty.
            get { return m_uri; }
            set {m_uri = value; }
        }

        /// <summary>
        /// Namespace of the filter
        /// </summary>
        /// 
        public string NameSpace
        {
            get { return m_nameSpace; }
            set { m_nameSpace = value; }
        }

        #endregion
    }
}
