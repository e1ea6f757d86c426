/*
 * Orders VirtualItem rows for a list: a row whose key equals the EProgram command name comes
 * before rows with other keys, and all other ties are broken by the text of each row's first child
 * control, sorted descending, with rows lacking text placed last. Any exception while comparing
 * makes the pair compare as equal.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Aldavo.Common.Queueing;
using Aldavo.Common;
using JalroTor;

using System.Windows.Forms;


namespace JalroTor
{
    public class NotificationsListComparer : IComparer<VirtualItem>
    {
        public NotificationsListComparer()
            : base()
        {
        }

        #region IComparer<VirtualItem> Members

        public int Compare(VirtualItem item1, VirtualItem item2)
        {
            try
            {
                // Rows that share a key skip the EProgram test, so two EProgram rows are also
                // ordered by their text.
                if (item1.ItemKey == item2.ItemKey)
                {
                    if (item2.Controls[0].Text != null && item1.Controls[0].Text == null)
                    {
                        return 1;
                    }
                    else if (item2.Controls[0].Text == null && item1.Controls[0].Text != null)
                    {
                        return -1;
                    }
                    else
                    {
                        // The arguments are swapped to sort descending: for texts "a" and "b",
                        // String.Compare("b", "a") is positive, so "a" goes after "b".
                        return String.Compare(item2.Controls[0].Text, item1.Controls[0].Text);
                    }
                }
                else if (item1 != null
                    && item1.ItemKey != null
                    && item1.ItemKey == ECommandNumber.EProgram.ToString())
                {
                    return -1;
                }
                else if (item2 != null
                    && item2.ItemKey != null
                    && item2.ItemKey == ECommandNumber.EProgram.ToString())
                {
                    return 1;
                }
                else if (item2.Controls[0].Text != null && item1.Controls[0].Text == null)
                {
                    return 1;
                }
                else if (item2.Controls[0].Text == null && item1.Controls[0].Text != null)
                {
                    return -1;
                }
                else
                {
                    return String.Compare(item2.Controls[0].Text, item1.Controls[0].Text);
                }
            }
            catch (Exception)
            {
                // Any failure while reading a key or a control counts as equal, so the sort
                // carries on instead of throwing.
                return 0;
            }
        }

        #endregion
    }
}
