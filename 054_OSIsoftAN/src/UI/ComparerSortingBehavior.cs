using System.Collections;
using System.ComponentModel;
using System.Windows.Data;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Sorts views using an instance of <see cref="IComparer"/>.
    /// </summary>
    internal abstract class ComparerSortingBehavior : ColumnSortingBehavior
    {
        private IComparer _comparer;
        private IComparer _invertedComparer;

        /// <summary>
        /// Initializes the <see cref="ComparerSortingBehavior"/> instance.
        /// </summary>
        /// <param name="comparer">The <see cref="IComparer"/> to use for sorting.</param>
        public ComparerSortingBehavior(IComparer comparer)
        {
            _comparer = comparer;
            // The descending comparer is built once here and reused on every sort.
            _invertedComparer = new InvertedComparer(_comparer);
        }

        /// <summary>
        /// Sorts the given items.
        /// </summary>
        /// <param name="items">The view to sort.</param>
        /// <param name="direction">The sorting direction.</param>
        protected override void SortImplementation(ListCollectionView items, ListSortDirection direction)
        {
            if (direction == ListSortDirection.Ascending)
            {
                // Assigning CustomSort re-sorts the view immediately.
                items.CustomSort = _comparer;
            }
            else
            {
                items.CustomSort = _invertedComparer;
            }
        }

        private class InvertedComparer : IComparer
        {
            IComparer _comparer;

            public InvertedComparer(IComparer comparer)
            {
                _comparer = comparer;
            }

            public int Compare(object x, object y)
            {
                // This assumes the wrapped comparer never returns int.MinValue, since negating it
                // in an unchecked context leaves it unchanged.
                return -_comparer.Compare(x, y);
            }
        }
    }
}
