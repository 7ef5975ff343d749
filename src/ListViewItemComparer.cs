using System;
using System.Collections;
using System.Windows.Forms;

namespace StopnGo
{
    /// <summary>
    /// Orders the process list by the text of one column; the ID column compares as numbers.
    /// </summary>
    class ListViewItemComparer : IComparer
    {
        private int col;
        private bool asc;

        public ListViewItemComparer(int column, bool asc)
        {
            col = column;
            this.asc = asc;
        }

        public int Compare(object x, object y)
        {
            string a = ((ListViewItem)x).SubItems[col].Text;
            string b = ((ListViewItem)y).SubItems[col].Text;
            int result = col == 0 ? int.Parse(a).CompareTo(int.Parse(b)) : String.Compare(a, b);
            return asc ? result : -result;
        }
    }
}
