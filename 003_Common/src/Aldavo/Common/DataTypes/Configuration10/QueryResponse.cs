using System;
using Aldavo.Common.DataTypes.Preminet20;

namespace Aldavo.Common.DataTypes.Configuration10
{
    /// <summary>
    /// This is a response of a query. It contains the response to a corresponding request (id).
    /// </summary>
    [Serializable]
    public class QueryResponse : Query
    {
        // The id is a link to the id of the original query - this must always 
        // be set to the same value as the query it responds to!
        // Id is a unique identifier for this collection of response elements.
        private System.Collections.Generic.Dictionary<string, Response> m_response = new System.Collections.Generic.Dictionary<string, Response>();
        /// <summary>
        /// Defaults to false. QueryWrapper also sets it to false explicitly.
        /// </summary>
        private bool m_cancel;

        #region Public properties

        /// <summary>
        /// A list of responses to specific elements of the query.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, Response> Response
        {
            // Starts as an empty dictionary. QueryWrapper replaces it with one keyed by each
            // QueryElement's Id.
            get { return m_response; }
            set { m_response = value; }
        }

        /// <summary>
        /// Cancel indicates that the user and/or client should cancel this operation. 
        /// Default is false.
        /// </summary>
        public bool Cancel
        {
            get { return m_cancel; }
            set { m_cancel = value; }
        }
        #endregion
    }
}
