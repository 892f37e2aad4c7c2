/*
 * Orders ListView items for column-click sorting. Column 0 compares the log times of the
 * MsgLogViewer.logMessages entries picked by each item's ImageIndex, and any other column compares
 * sub-item text. The sort direction is read from the owning ListView's Sorting property on every
 * call.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace OSIsoft.PISDKControls
{
    class ListViewItemComparer : IComparer
    {
        /// <summary>
        /// Column index to sort on; 0 selects the timestamp comparison.
        /// </summary>
        private int col;

        public ListViewItemComparer()
        {
            col = 0;
        }
        public ListViewItemComparer(int column)
        {
            col = column;
        }

        /// <summary>
        /// Sorts the messages view based on which of its fields was clicked
        /// </summary>
        /// <param name="x">ListViewItem</param>
        /// <param name="y">ListViewItem</param>
        /// <returns>An index used for sort comparison</returns>
        public int Compare(object x, object y)
        {
            int returnval;
            bool bSortDescending = ((ListViewItem)x).ListView.Sorting == SortOrder.Descending;
            if (col == 0) { // Timestamp
                long lltime1, lltime2;

                lltime1 = MsgLogViewer.logMessages[((ListViewItem)x).ImageIndex].LogTime.Ticks;
                lltime2 = MsgLogViewer.logMessages[((ListViewItem)y).ImageIndex].LogTime.Ticks;

                // Example: ticks 100 and 200 give -1 when ascending and 1 when descending; equal
                // ticks give 0.
                if (lltime1 < lltime2){
                    returnval = (bSortDescending) ? 1 : -1;
                } else if (lltime1 > lltime2) {
                    returnval = (bSortDescending) ? -1 : 1;
                } else {
                    returnval = 0;
                }
            } else {// Sort by other columns - Source, Message, etc.
                // Descending order comes from swapping the operands, not from negating the result.
                returnval = (bSortDescending) ?
                    (String.Compare(((ListViewItem)y).SubItems[col].Text, ((ListViewItem)x).SubItems[col].Text)) :
                    (String.Compare(((ListViewItem)x).SubItems[col].Text, ((ListViewItem)y).SubItems[col].Text));
            }
            return returnval;
        }
    }
}
