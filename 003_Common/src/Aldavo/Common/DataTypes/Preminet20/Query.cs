using System;
using Aldavo.Common.DataTypes.Configuration10;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Base query
    /// </summary>
    [Serializable]
    public class Query
    {
        /// <summary>
        /// Id of the element. Every element of the catalog should have an unique id.
        /// </summary>
        private string m_id = String.Empty;

        /// <summary>
        /// Semantics - server opaque semantical link
        /// </summary>
        private string m_semantics = String.Empty;

        /// <summary>
        /// Inidicates the timing of the query, default is now.
        /// Options: now, download, install, next start, operator triggered
        /// </summary>
        private string m_trigger = "now";

        /// <summary>
        /// Optional action, default is that the action is mandatory (False).
        /// </summary>
        private bool m_optional;

        /// <summary>
        /// Title of the query
        /// </summary>
        private LocalizedString m_title;

        /// <summary>
        /// Suffix text
        /// </summary>
        private string m_suffixText;

        /// <summary>
        /// Prefix text
        /// </summary>
        private string m_prefixText;

        /// <summary>
        /// Exited code of a query - Usually only a response contains this data
        /// </summary>
        private int m_exitCode;

        /// <summary>
        /// Error code of a query - Usually only a response contains an error code
        /// </summary>
        private int m_errorCode;

        #region Public properties

        /// <summary>
        /// Some semantical jewels
        /// </summary>
        public string Semantics
        {
            get { return m_semantics; }
            set { m_semantics = value; }
        }

        /// <summary>
        /// Indicates the timing hints in which this query should be executed
        /// </summary>
        public string Trigger
        {
            // Defaults to "now". Activity(QueryRequest) overwrites it with the request's value, so
            // an activity built from a request does not keep its own default.
            get { return m_trigger; }
            set { m_trigger = value; }
        }


        /// <summary>
        /// Suffix text of the query
        /// </summary>
        public string SuffixText
        {
            // SuffixText, PrefixText and Title start null, unlike Id and Semantics.
            get { return m_suffixText; }
            set { m_suffixText = value; }
        }

        /// <summary>
        /// Prefix text of the query
        /// </summary>
        public string PrefixText
        {
            get { return m_prefixText; }
            set { m_prefixText = value; }
        }

        /// <summary>
        /// ExitCode. Process exit code. A response element contains the exit code of an execution of a query
        /// </summary>
        public int ExitCode
        {
            // ExitCode and ErrorCode both default to 0, and nothing here tells an unset code apart
            // from a real 0.
            get { return m_exitCode; }
            set { m_exitCode = value; }
        }

        /// <summary>
        /// ErrorCode. Occured error code (does not have to represent the exit code!)
        /// </summary>
        public int ErrorCode
        {
            get { return m_errorCode; }
            set { m_errorCode = value; }
        }

        /// <summary>
        /// Id of a query
        /// </summary>
        public string Id
        {
            // Id and Semantics default to empty strings. QueryWrapper copies both into each
            // QueryResponse and uses Id as the dictionary key, so Id must be non-null and unique
            // within one batch.
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// Optional (default false)
        /// </summary>
        public bool Optional
        {
            get { return this.m_optional; }
            set { this.m_optional = value; }
        }

        /// <summary>
        /// Localized title of the element
        /// </summary>
        public LocalizedString Title
        {
            get { return this.m_title; }
            set { this.m_title = value; }
        }

        #endregion
    }
}
