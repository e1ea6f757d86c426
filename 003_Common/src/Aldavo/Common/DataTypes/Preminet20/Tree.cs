using System;
using System.Collections.Generic;

namespace Aldavo.Common.DataTypes.Preminet20
{
    /// <summary>
    /// A simple tree to build tree structures to build truncated lists.
    /// </summary>
    /// <typeparam name="TKey">The type of the key which is used to identify a node.</typeparam>
    /// <typeparam name="TValue">The value of the key.</typeparam>
    /// <typeparam name="TNode">The type of the nodes used for this tree, should be an instance which is derived from TreeNode</typeparam>
    [Serializable]
    public class Tree<TKey, TValue, TNode>
        where TNode : TreeNode<TKey, TValue>
    {
        #region Private members
        
        private TNode m_rootNode = null;
        #endregion 
        #region Public members

        /// <summary>
        /// The node from where the tree is built.
        /// </summary>
        public TNode Root
        {
            get
            { return m_rootNode; }
            set
            { m_rootNode = value; }
        }
        #endregion
        #region Implementation

        private void BuildHierarchy(TNode parentNode, TNode currentNode, Dictionary<TKey, TNode> dic)
        {
            parentNode.AddChild(currentNode);
            
            TNode firstChild = currentNode.FirstChild != null && dic.ContainsKey(currentNode.FirstChild.Key) ? dic[currentNode.FirstChild.Key] : null;
            if (firstChild != null)
                BuildHierarchy(currentNode, firstChild, dic);
            
            TNode nextSibling = currentNode.NextSibling != null && dic.ContainsKey(currentNode.NextSibling.Key) ? dic[currentNode.NextSibling.Key] : null;
            if (nextSibling != null)
                BuildHierarchy(parentNode, nextSibling, dic);
        }

        /// <summary>
        /// Builds a tree specified by the rootKey with nodes from a Dictionary.
        /// </summary>
        /// <param name="dic">The Dictionary which contains the nodes of the tree.</param>
        /// <param name="rootKey">The Key where the tree should be built from.</param>
        public void LoadFromDictionary(Dictionary<TKey, TNode> dic, TKey rootKey)
        {
            m_rootNode = dic[rootKey];
            TNode firstChild = dic[m_rootNode.FirstChild.Key];
            if (firstChild != null)
            {
                BuildHierarchy(m_rootNode, firstChild, dic);
            }

        }
        #endregion 
    }
    
}
