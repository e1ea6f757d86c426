/*
 * Sorts virtual list items by the text of one column, with the direction chosen at construction.
 * Subclasses supply only the string comparison. Descending order is produced by swapping the two
 * strings rather than negating the result.
 */
using System.Collections.Generic;
using System.Collections;

namespace JalroTor
{
    public abstract class BaseComparer<T> : IComparer<T>
    {
        protected bool m_ascending;
        protected int m_columnIndex;

        public abstract int Compare(T item1, T item2);

        public BaseComparer(bool ascending, int column)
        {
            m_ascending = ascending;
            m_columnIndex = column;
        }
    }

    public abstract class VirtualItemComparer : BaseComparer<VirtualItem>
    {
        public abstract int Compare(string txt1, string txt2);

        public VirtualItemComparer(bool ascending, int column)
            : base(ascending, column)
        {
        }
        /// <summary>
        /// A null item yields a null string, so the string overload must handle nulls. With
        /// descending order, items showing "a" and "b" are compared as Compare("b", "a").
        /// </summary>
        public override int Compare(VirtualItem item1, VirtualItem item2)
        {
            int ret = 0;
            string item1Str = null;
            string item2Str = null;

            if (item1 != null)
            {
                item1Str = item1.Controls[m_columnIndex].Text;
            }

            if (item2 != null)
            {
                item2Str = item2.Controls[m_columnIndex].Text;
            }

            if (m_ascending)
            {
                ret = Compare(item1Str, item2Str);
            }
            else
            {
                ret = Compare(item2Str, item1Str);
            }
            return ret;
        }
    }
}
