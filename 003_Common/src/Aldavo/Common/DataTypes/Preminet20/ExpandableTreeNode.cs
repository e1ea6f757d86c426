/*
 * Adds an Expanded flag, false by default, to the generic tree node, whose linking logic stays in
 * TreeNode.
 */
using System;


namespace Aldavo.Common.DataTypes.Preminet20
{
	[Serializable]	
	public class ExpandableTreeNode<TKey,TValue> : TreeNode<TKey,TValue>
	{
        private bool m_expanded = false;
		
        public bool Expanded
		{
            get { return m_expanded; }
            set { m_expanded = value; }
		}
    }
}
