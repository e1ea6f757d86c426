using System;
using Aldavo.Common.DataTypes.Configuration10;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// Defines an acitivty
    /// </summary>
    [Serializable]
    public class Activity : QueryRequest
    {
        private bool m_inheritable = false;
        private LocalizedString m_name;

        /// <summary>
        /// Empty activity
        /// </summary>
        public Activity()
        {
        }

        /// <summary>
        /// Convert query to an activity
        /// </summary>
        public Activity(QueryRequest req)
        {
            // Only the members listed here are carried over from the request; the rest keep their
            // defaults. QueryElement is assigned by reference, so the activity and the request
            // share one dictionary. A null request throws NullReferenceException.
            Id              = req.Id;
            Semantics       = req.Semantics;
            Trigger         = req.Trigger;
            Force           = req.Force;
            ResponseUri     = req.ResponseUri;
            Optional        = req.Optional;
            Title           = req.Title;
            BodyText        = req.BodyText;
            QueryElement    = req.QueryElement;
        }

        /// <summary>
        /// Inheritable
        /// </summary>
        public bool Inheritable
        {
            get { return this.m_inheritable; }
            set { this.m_inheritable = value; }
        }

        /// <summary>
        /// Localized name of this query
        /// </summary>
        public Configuration10.LocalizedString Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
    }
}
