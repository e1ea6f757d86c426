using System;
using System.Collections.Generic;
using Aldavo.Common.DataTypes.Configuration10;

namespace Aldavo.Common.DataTypes.Configuration10
{
    /// <summary>
    /// The most datatype object of a QueryRequest mask.
    /// </summary>
    [Serializable]
    public class QueryElement : SemanticInformation
    {
        #region Private members

        /// <summary>
        /// Label, Message, QueryElement1 and Details start null. Description, PinImage and Option
        /// start as empty instances.
        /// </summary>
        private string m_type = string.Empty;
        private string m_variant = string.Empty;
        private string m_target = string.Empty;
        private bool m_optional = false;
        private LocalizedString m_label = null;
        private LocalizedString m_message = null;
        private LocalizedString m_description = new LocalizedString();
        private Resource m_pinImage = new Resource();
        /// <summary>
        /// Children of the same type, so query elements can nest to any depth.
        /// </summary>
        private Dictionary<string, QueryElement> m_queryElement = null;
        private Dictionary<string, Option> m_option = new Dictionary<string, Option>();
        private Dictionary<string, Custom10> m_details = null;
        #endregion

        #region Constructors
        public QueryElement()
        { }

        /// <summary>
        /// Copies only Id and Semantics. Every other member keeps its default. A null info throws
        /// NullReferenceException.
        /// </summary>
        public QueryElement(SemanticInformation info)
        {
            this.Id = info.Id;
            this.Semantics = info.Semantics;
        }
        #endregion

        #region Public members

        /// <summary>
        /// Specifies the type of the QueryElement.
        /// </summary>
        public string Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        /// <summary>
        /// Specifies valid PreminetResponse identifiers where this query element should be handled.
        /// </summary>
        public string Variant
        {
            get { return m_variant; }
            set { m_variant = value; }
        }

        /// <summary>
        /// Hints to the client if this queryelement is optional and could be skipped.
        /// </summary>
        public bool Optional
        {
            // False by default, so an element counts as required unless it is marked otherwise.
            get { return m_optional; }
            set { m_optional = value; }
        }

        /// <summary>
        /// Specifies an parameter where a query element should be written to
        /// </summary>
        public string Target
        {
            get { return m_target; }
            set { m_target = value; }
        }

        /// <summary>
        /// Specifies the label that will be used to show this queryelement to the user
        /// </summary>
        public LocalizedString Label
        {
            get { return m_label; }
            set { m_label = value; }
        }

        /// <summary>
        /// A message that informs about this queryelement.
        /// </summary>
        public LocalizedString Message
        {
            get { return m_message; }
            set { m_message = value; }
        }

        /// <summary>
        /// Allows to specify a description of this queryelement.
        /// </summary>
        public LocalizedString Description
        {
            get { return m_description; }
            set { m_description = value; }
        }

        /// <summary>
        /// A list of images used to represent a simple image data.
        /// </summary>
        public Resource PinImage
        {
            get { return m_pinImage; }
            set { m_pinImage = value; }
        }

        /// <summary>
        /// Last level of a QueryRequest.
        /// </summary>
        public Dictionary<string, QueryElement> QueryElement1
        {
            // Null when the element has no children. Check it before iterating.
            get { return m_queryElement; }
            set { m_queryElement = value; }
        }

        /// <summary>
        /// Specifies a simple choice like a true-false statement.
        /// </summary>
        public Dictionary<string, Option> Option
        {
            // Starts as an empty map, so it can be iterated without a null check.
            get { return m_option; }
            set { m_option = value; }
        }

        /// <summary>
        /// Custom details for the QueryElement.
        /// </summary>
        public Dictionary<string, Custom10> Details
        {
            // Null until set, unlike Option.
            get { return m_details; }
            set { m_details = value; }
        }
        #endregion
    }
}
