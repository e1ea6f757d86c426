/*
 * A catalog that indexes a tree of CatalogNode objects by key in EntityRefs, with one root node.
 * AddRootNode must run before GetRootNode; it records the root key, points the node back at this
 * catalog and registers it. CatalogNode.AddChild and its registration step add every further node
 * to the same EntityRefs dictionary and use it to refuse duplicate keys. Entity data lives in the
 * inherited Entities dictionary, keyed by entity id.
 */
using System;
using System.Collections.Generic;

namespace Aldavo.Common.DataTypes.Preminet20
{
	[Serializable]
	public class Catalog20 : BasePreminetResponse20,ICatalogBrowse, IBasePreminetResponse20
	{
		#region attributes

		string m_contentSource = String.Empty;
		string m_provider      = String.Empty;
        string m_rootNodeId    = String.Empty;
		
        Dictionary<string, CatalogNode> m_entityRefs = new Dictionary<string, CatalogNode>();
        bool m_ignoreSession = false;
        /// <summary>
        /// The disclaimer flag is not serialized, so it reads false again after deserialization.
        /// </summary>
        [NonSerialized]
        bool m_disclaimerShown;
       
        #endregion

        /// <summary>
        /// The given namespace goes into the inherited Namespace member.
        /// </summary>
        public Catalog20(string ns)
		{
            this.Namespace = ns;
		}

        #region properties

        public bool IgnoreSession
        {
            get { return m_ignoreSession; }
            set { m_ignoreSession = value;}
        }


        public bool DisclaimerShown
        {
            get { return m_disclaimerShown; }
            set { m_disclaimerShown = value; }
        }

        public Dictionary<string, CatalogNode> EntityRefs
        {
            get {return m_entityRefs;}
            set {m_entityRefs = value;}
        }

        /// <summary>
        /// Id reads and writes the content-source field.
        /// </summary>
        public string Id
        {

            get{return m_contentSource;}
            set{m_contentSource = value;}
        }
        #endregion
        #region Methods
        /// <summary>
        /// Only one root is allowed: a second call throws. A root key that is already in EntityRefs
        /// makes Dictionary.Add throw after m_rootNodeId has already been changed.
        /// </summary>
        public CatalogNode AddRootNode(CatalogNode node)
		{
            if (!m_rootNodeId.Equals(String.Empty))
			{
				throw new System.ArgumentException("Root node is already set.");
			}
            m_rootNodeId       = node.Key;
            node.Catalog = this;
            m_entityRefs.Add(m_rootNodeId, node);
            return node;
        }

        /// <summary>
        /// Throws when AddRootNode has not run yet; otherwise the root is looked up in EntityRefs
        /// by its stored key.
        /// </summary>
        public CatalogNode GetRootNode()
        {
            if (String.IsNullOrEmpty(m_rootNodeId))
            {
                throw new ArgumentNullException("Root element has not been set.");
            }

            return m_entityRefs[m_rootNodeId]; 
        }


	    /// <summary>
	    /// Entities must have been assigned first, and a second entity with the same Id makes Add
	    /// throw an ArgumentException.
	    /// </summary>
	    public void AddEntity(Entity entity)
	    {
            Entities.Add(entity.Id,entity);
        }
        #endregion

	    #region ICatalogBrowse Members

        public Catalog20 GetCatalog20()
        {
            return this;
        }

        #endregion
    }
}
