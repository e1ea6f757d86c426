/*
 * A generic tree node whose children form a doubly linked list. Each node links to its parent, its
 * first and last child, and its previous and next sibling, and it carries a key and a value.
 * AddChild is the only operation that changes the child and sibling links. It unlinks the child
 * from any previous parent's list and appends it to the end of this node's list, keeping first,
 * last and sibling pointers consistent. ParentNode has a public setter that changes the parent
 * link alone, without touching any list.
 */
using System;

namespace Aldavo.Common.DataTypes.Preminet20
{
	[Serializable]	
	public class TreeNode<TKey,TValue>
	{
        #region class attributes

        private TreeNode<TKey, TValue> m_parentNode;
        private TreeNode<TKey, TValue> m_firstChild;
        private TreeNode<TKey, TValue> m_nextSibling;
        private TreeNode<TKey, TValue> m_lastChild;
        private TreeNode<TKey, TValue> m_prevSibling;
        private TKey m_id = default(TKey);
        private TValue m_nodeObjectData = default(TValue);

        #endregion

        public TValue Value
        {
            get { return m_nodeObjectData; }
            set { m_nodeObjectData = value; }
        }

        public TKey Key
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// True for any node without a parent, including a node that was never attached to a tree.
        /// </summary>
        public bool IsRoot
        {
            get
            {
                return null == m_parentNode;
            }
        }

        /// <summary>
        /// The list is empty exactly when firstChild is null, because AddChild sets firstChild and
        /// lastChild together.
        /// </summary>
        public bool HasChildren
        {
            get
            {
                return (m_firstChild != null) && !m_firstChild.Equals(null);
            }
        }

        public TreeNode<TKey, TValue> ParentNode
		{
            get { return m_parentNode; }
            set { m_parentNode = value; }
		}

        public TreeNode<TKey, TValue> FirstChild
		{
            get { return m_firstChild; }
		}

        public TreeNode<TKey, TValue> NextSibling
		{
            get { return m_nextSibling; }
		}

        public TreeNode<TKey, TValue> LastChild
		{
            get { return m_lastChild; }
		}

        public TreeNode<TKey, TValue> PrevSibling
		{
            get { return m_prevSibling; }
		}

        /// <summary>
        /// Moves the child rather than copying it. For example, with parent P holding A, B and C,
        /// moving B relinks A.next to C and C.prev to A, and P keeps A as first and C as last.
        /// Adding a node to its current parent moves it to the end.
        /// </summary>
        public virtual void AddChild(TreeNode<TKey, TValue> child)
		{
            TreeNode<TKey, TValue> oldParent = child.m_parentNode;
            // If the child was its old parent's first child, that parent's first pointer moves on
            // to the next sibling.
            if (child.m_prevSibling != null)
                child.m_prevSibling.m_nextSibling = child.m_nextSibling;
            else if (oldParent != null && oldParent.m_firstChild == child)
                oldParent.m_firstChild = child.m_nextSibling;
            // If the child was its old parent's last child, that parent's last pointer moves back
            // to the previous sibling.
            if (child.m_nextSibling != null)
                child.m_nextSibling.m_prevSibling = child.m_prevSibling;
            else if (oldParent != null && oldParent.m_lastChild == child)
                oldParent.m_lastChild = child.m_prevSibling;
            // Stale sibling links are cleared before appending so the child cannot still point
            // into its old list.
            child.m_prevSibling = null;
            child.m_nextSibling = null;
            child.ParentNode = this;
            // After the detach above, an only child re-added to its own parent leaves the list
            // empty here and becomes first and last again.
            if (HasChildren == false)
            {
                this.m_firstChild = child;
                this.m_lastChild = child;
            }
            else
            {
                TreeNode<TKey, TValue> last = LastChild;
                last.m_nextSibling = child;
                child.m_prevSibling = last;
                this.m_lastChild = child;
            }
        }
    }
}
