using System;
using System.Collections;
using System.Windows.Forms;

namespace IconChanger
{
    /// <summary>
    /// Wraps a list item so that an ArrayList can sort it by one column's number, such as its rank.
    /// </summary>
    public class SortWrapper
    {
        public ListViewItem sortItem;
        private int sortColumn;

        public SortWrapper(ListViewItem item, int column)
        {
            sortItem = item;
            sortColumn = column;
        }

        public class SortComparer : IComparer
        {
            private bool ascending;

            /// <summary>
            /// false sorts descending, so the highest rank comes first.
            /// </summary>
            public SortComparer(bool ascending)
            {
                this.ascending = ascending;
            }

            public int Compare(object x, object y)
            {
                SortWrapper xItem = (SortWrapper)x;
                SortWrapper yItem = (SortWrapper)y;
                int result = Int64.Parse(xItem.sortItem.SubItems[xItem.sortColumn].Text).CompareTo(Int64.Parse(yItem.sortItem.SubItems[yItem.sortColumn].Text));
                return ascending ? result : -result;
            }
        }
    }
}
