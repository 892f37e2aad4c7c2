using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Represents a class that can be used to sort a ListView, retaining the sort direction of a column.
    /// </summary>
    internal abstract class ColumnSortingBehavior
    {
        /// <summary>
        /// Sorts the items.
        /// </summary>
        /// <param name="items">The which should be sorted.</param>
        /// <param name="direction">The direction in which to sort the items.</param>
        protected abstract void SortImplementation(ListCollectionView items, ListSortDirection direction);

        /// <summary>
        /// Sorts the given items.
        /// </summary>
        /// <param name="items">The view to sort.</param>
        /// <param name="header">The header that has been clicked to perform sorting.</param>
        public void Sort(ListCollectionView items, GridViewColumnHeader header)
        {
            // Every other header in the same ListView is reset, so only one column shows a
            // direction. The headers are listed into a copy before any values are set.
            foreach (GridViewColumnHeader allHeader in ANUIHelper.GetVisualChildren<GridViewColumnHeader>(ANUIHelper.GetVisualParent<ListView>(header)).ToList())
            {
                if (allHeader != header)
                {
                    allHeader.SetValue(ANColumnSorting.SortDirectionProperty, ANColumnSortDirection.NotSorted);
                }
            }

            ANColumnSortDirection sortDirection = GetNextSortDirection(header);

            ListSortDirection listSortDirection = (sortDirection == ANColumnSortDirection.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending);
            // The header is updated only after sorting succeeds, so if SortImplementation throws,
            // the header keeps its previous direction.
            SortImplementation(items, listSortDirection);

            header.SetValue(ANColumnSorting.SortDirectionProperty, sortDirection);
        }

        private static ANColumnSortDirection GetNextSortDirection(GridViewColumnHeader header)
        {
            ANColumnSortDirection currentSortDirection = (ANColumnSortDirection)header.GetValue(ANColumnSorting.SortDirectionProperty);
            // Clicking cycles NotSorted, then Ascending, then Descending, then Ascending again. A
            // column never returns to NotSorted through clicks.
            if (currentSortDirection == ANColumnSortDirection.NotSorted || currentSortDirection == ANColumnSortDirection.Descending)
            {
                return ANColumnSortDirection.Ascending;
            }
            else
            {
                return ANColumnSortDirection.Descending;
            }
        }
    }
}
