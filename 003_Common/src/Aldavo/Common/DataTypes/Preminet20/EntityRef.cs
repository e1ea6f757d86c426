/*
 * A lightweight reference to an entity, used as the Value of each CatalogNode in a catalog tree.
 * It adds a URI string, namespace, description, queries, a validity object, a count, an authorized
 * count and a type to the base Entity. The strings start empty, the counts start at zero, and
 * Queries starts as an empty dictionary rather than null.
 */
using System;
using System.Collections.Generic;

namespace Aldavo.Common.DataTypes.Preminet20
{
	[Serializable]
	public class EntityRef : Entity
    {
        #region attributes

        private string m_uri = String.Empty;
		private string m_namespace = String.Empty;
		private string m_description = String.Empty;
        /// <summary>
        /// Created at construction, so Queries is non-null unless a caller assigns null.
        /// </summary>
        private Dictionary<string, Query> m_queries = new Dictionary<string, Query>();
        ValidUntil m_validUntil;
        int m_count = 0;
        int m_authorizedCount = 0;
        string m_type = String.Empty;
        Dictionary<string, EntityRef> m_entities = new Dictionary<string, EntityRef>(); 
		#endregion

		public string Uri
		{
            get { return m_uri; }
            set { m_uri = value; }
		}

		public string Namespace
		{
            get { return m_namespace; }
            set { m_namespace = value; }
		}

		public string Description
		{
            get { return m_description; }
            set { m_description = value; }
		}


        public Dictionary<string, Query> Queries
        {
            get {return m_queries;}
            set {m_queries = value;}
        }



        public ValidUntil ValidUntil
        {
            get { return m_validUntil; }
            set { m_validUntil = value; }
        }


        /// <summary>
        /// AuthorizedCount and Count are independent plain integers; nothing here keeps one within
        /// the other.
        /// </summary>
        public int AuthorizedCount
        {
            get { return m_authorizedCount; }
            set { m_authorizedCount = value; }
        }

        public int Count
        {
            get { return m_count; }
            set { m_count = value; }
        }


        public string Type
        {
            get { return m_type; }
            set { m_type = value; }
        }
    }	
}
