/*
 * A catalog tree node whose Value is an EntityRef, and which points to a Catalog20 whose
 * EntityRefs dictionary acts as a registry of every node by key. AddChild links a child under this
 * node through the base tree logic and then registers the child's whole subtree. Because of the
 * registry, a key can appear only once per catalog. GetEntity resolves the node's key in the
 * catalog's Entities and returns null on any failure. Merge moves the children of another node
 * under this one. It then copies that node's catalog entities and data blocks into this catalog,
 * overwriting entries with the same keys.
 */
using System;
using System.Collections.Generic;

namespace Aldavo.Common.DataTypes.Preminet20
{
	[Serializable]
	public class CatalogNode : ExpandableTreeNode<string, EntityRef>
	{
        /// <summary>
        /// Must be set before AddChild, Register, GetEntity or Merge run, since all of them
        /// dereference it.
        /// </summary>
        Catalog20 m_catalog = null;

        bool m_bSilentLoading = false;
		bool m_bIsFavoritesNode = false;

        public Catalog20 Catalog
		{
            get{return m_catalog; }
            set{m_catalog = value; }
		}


		public bool SilentLoading 
		{
			get
			{
				return m_bSilentLoading;
			}
			set
			{
				m_bSilentLoading = value;
			}
		}

		public bool IsFavoritesNode 
		{
			get
			{
				return m_bIsFavoritesNode;
			}
			set
			{
				m_bIsFavoritesNode = value;
			}
		}


        /// <summary>
        /// Returns false and changes nothing when the key is already registered; otherwise
        /// base.AddChild first detaches the child from any previous parent.
        /// </summary>
        public bool AddChild(CatalogNode child)
		{
            if (Catalog.EntityRefs.ContainsKey(child.Key)) //don't allow adding same node twice
            {
                return false;
            }
            base.AddChild(child);
            // Registration runs after linking, so the child's descendants are already reachable
            // through FirstChild when Register walks them.
            Register(child);
            return true;
		}

        /// <summary>
        /// A node adopts this catalog when it has none, or when its catalog's UriAddress equals
        /// this one's (two null addresses also count as equal). An already registered key stops the
        /// walk, including its descendants. Otherwise the node is added and each child is visited
        /// in sibling order. For example, A with children B and C registers A, then B, then C.
        /// </summary>
        private void Register(CatalogNode node)
        {
            if (node.Catalog == null || String.Equals(node.Catalog.UriAddress, Catalog.UriAddress))
            {
                node.Catalog = Catalog; // process same catalog only once
            }
            if (Catalog.EntityRefs.ContainsKey(node.Key))
            {
                return;
            }
            Catalog.EntityRefs.Add(node.Key, node);
            for (CatalogNode child = (CatalogNode)node.FirstChild; child != null; child = (CatalogNode)child.NextSibling)
            {
                Register(child);
            }
        }


		/// <summary>
		/// Returns null when Catalog or Entities is null, when the key is missing, or when the
		/// entity is not a DataEntity, because every exception is swallowed.
		/// </summary>
		public DataEntity GetEntity()
		{			
            DataEntity entity = null;
            try
            {
                entity = (DataEntity)Catalog.Entities[Key];
            }
            catch (Exception)
            {}


            return entity;
		}


		/// <summary>
		/// Returns without doing anything for a null node; otherwise any exception ends the merge
		/// early, and whatever was moved or copied before that point is kept.
		/// </summary>
		public void Merge(CatalogNode nodeToMerge)
		{
			if(nodeToMerge == null)
			{
				return;
			}

			try
			{
				Catalog20 mergeToCatalog = Catalog;
				Catalog20 mergeFromCatalog = nodeToMerge.Catalog;

				//add child nodes
				if(nodeToMerge.HasChildren)
				{
					CatalogNode childNodeToMerge = (CatalogNode)nodeToMerge.FirstChild;
					while(childNodeToMerge != null)
					{
						// also check for duplicate key and add any missing childnodes
						CatalogNode nextChildNodeToMerge = (CatalogNode)childNodeToMerge.NextSibling;
						AddChild(childNodeToMerge);
						childNodeToMerge = nextChildNodeToMerge;
					}
				}

				//merge Entities
				Dictionary<string, Aldavo.Common.DataTypes.Preminet20.Entity> mergeToEntity     = mergeToCatalog .Entities;
				Dictionary<string, Aldavo.Common.DataTypes.Preminet20.Entity> mergeFromEntities = mergeFromCatalog.Entities;

				// Dictionary.Equals compares references, so the copy is skipped only when both
				// catalogs share the same dictionary object.
				if(!mergeToEntity.Equals(mergeFromEntities))
				{			
					foreach (KeyValuePair<string, Aldavo.Common.DataTypes.Preminet20.Entity> searchEntity in mergeFromEntities)
					{
						// The indexer overwrites existing keys, so entries from the merged catalog
						// replace this catalog's entries with the same key.
						mergeToEntity[searchEntity.Key] = searchEntity.Value;
					}
				}

				//merge DataBlocks
				Dictionary<string, Aldavo.Common.DataTypes.Preminet20.DataBlock> mergeToDataBlocks = mergeToCatalog.DataBlocks;
				Dictionary<string, Aldavo.Common.DataTypes.Preminet20.DataBlock> mergeFromDataBlocks = mergeFromCatalog.DataBlocks;
				// The same reference check and overwrite rule apply to data blocks.
				if(mergeToDataBlocks != mergeFromDataBlocks)
				{
					foreach(KeyValuePair<string, Aldavo.Common.DataTypes.Preminet20.DataBlock> searchDataBlock in mergeFromDataBlocks)
					{
						mergeToDataBlocks[searchDataBlock.Key] = searchDataBlock.Value;
					}
				}
             }
			catch(Exception)
			{		
			}
		}

	}
}
