using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace OSIsoft.PISDKControls
{
  /// <summary>
  /// Represents a typed collection of <see cref="TagSnapshotSummary" /> objects.
  /// By using a specialized <see cref="List&lt;&gt;" /> instance, the
  /// built-in sorting capabilities are not exposed for this collection, only
  /// the special <see cref="Sort" /> method's support<para />
  /// This class is meant for use by the tag snapshot list only, so it is not exposed publically.
  /// </summary>
  internal class TagSnapshotSummaryList : List<TagSnapshotSummary>
  {
    #region Public Methods
    /// <summary>
    /// Returns a ListViewItem to support the CacheVirtualItems notion for our
    /// collection of TagSnapshotSummary objects.
    /// </summary>
    /// <param name="index">the index of the <see cref="TagSnapshotSummary" /> object being displayed</param>
    /// <param name="visibleColumns">Which columns are currently visible in the System.Windows.Forms.ListView control, for determining that the proper set of column data is placed into this ListViewItem</param>
    internal ListViewItem GetListViewItem(
      int index,
      ColumnHeaderCollectionEx visibleColumns
      )
    {
      // Out-of-range indexes give null rather than throwing.
      if ((index >= 0) && (index < Count))
      {
        return this[index].GetListViewItem(visibleColumns);
      }
      return null;
    } // GetListViewItem(index)

    /// <summary>
    /// Sorts the tag snapshot summary items in ascending or descending order based on the specified sortColumn.
    /// </summary>
    /// <param name="sortColumnName">The <see cref="ColumnHeader" /> being sorted</param>
    /// <param name="columnSortOrder">Ascending/Descending sort order</param>
    internal void Sort(
      string sortColumnName,
      SortOrder columnSortOrder
      )
    {
      // Parsing ignores case but throws for a name that is not a TagSnapshotColumnHeader member.
      TagSnapshotColumnHeader sortColumn = (TagSnapshotColumnHeader)Enum.Parse(typeof(TagSnapshotColumnHeader), sortColumnName, true);
      TagSnapshotSummarySorter sorter = new TagSnapshotSummarySorter(sortColumn, columnSortOrder);

      // Track the original index position of each element, this way when/if several
      // TagSnapshotSummary objects have equivalent values, they are secondarily
      // sorted by their original index within this list, providing stable 
      // sorting for tag snapshot summaries within this list
      for (int i = 0; i < Count; i++)
      {
        // List.Sort is not stable, so the current positions are renumbered before every sort. The
        // sorter falls back to Order on ties, which keeps equal items in their present relative
        // order.
        this[i].Order = i;
      }

      base.Sort(sorter);
    }
    #endregion
  } // class TagSnapshotSummaryList
}
