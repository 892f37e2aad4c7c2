using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Sorts objects by their names (see <see cref="AFHelper.GetName"/>; list view items by their
    /// text), ignoring case; with numeric sort, runs of digits compare by value.
    /// </summary>
    public class SimpleSorter : IComparer, IComparer<object>, IComparer<string>
    {
        private readonly bool mUseNumericSort;

        public SimpleSorter() : this(false)
        {
        }

        public SimpleSorter(bool useNumericSort)
        {
            mUseNumericSort = useNumericSort;
            SortOrder = SortOrder.Ascending;
        }

        /// <summary>The direction of the order; Descending reverses it.</summary>
        public SortOrder SortOrder { get; set; }

        public int Compare(object x, object y)
        {
            return Order(CompareNames(NameOf(x), NameOf(y), mUseNumericSort));
        }

        public int Compare(string x, string y)
        {
            return Order(CompareNames(x, y, mUseNumericSort));
        }

        private int Order(int result)
        {
            return SortOrder == SortOrder.Descending ? -result : result;
        }

        private static string NameOf(object o)
        {
            ListViewItem item = o as ListViewItem;
            return item != null ? item.Text : AFHelper.GetName(o);
        }

        internal static int CompareNames(string x, string y, bool numeric)
        {
            return numeric ? ListViewColumnSorter.SpecialSort(x, y) : string.Compare(x, y, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
