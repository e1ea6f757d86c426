/*
 * Orders ListView items by the text of one subitem column, ascending or reversed depending on a
 * flag.
 */
using System;
using System.Collections;
using System.Windows.Forms;


namespace JalroTor
{
    // Implements the manual sorting of items by columns.
    class ListViewItemComparer : IComparer
    {
        private int col;
        private bool sameColumn;

        public ListViewItemComparer()
        {
            // The default constructor sorts column 0 in ascending order, since sameColumn stays
            // false.
            this.col = 0;
        }
        public ListViewItemComparer(int column, bool flag)
        {
            this.col = column;
            sameColumn = flag;
        }

        public int Compare(object x, object y)
        {
            if (sameColumn)
            {
                // With the flag set, x and y swap places, giving descending order: "b" sorts
                // before "a".
                return String.Compare(((ListViewItem)y).SubItems[col].Text, ((ListViewItem)x).SubItems[col].Text);
            }
            else
            {
                return String.Compare(((ListViewItem)x).SubItems[col].Text, ((ListViewItem)y).SubItems[col].Text);
            }
        }
    }
}
