using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Sorts objects by their names (see <see cref="AFHelper.GetName"/>), ignoring case; with numeric sort,
    /// runs of digits compare by value.
    /// </summary>
    public class SimpleSorter : IComparer, IComparer<object>, IComparer<string>
    {
        private readonly bool mUseNumericSort;

        public SimpleSorter(bool useNumericSort)
        {
            mUseNumericSort = useNumericSort;
        }

        public int Compare(object x, object y)
        {
            return CompareNames(AFHelper.GetName(x), AFHelper.GetName(y), mUseNumericSort);
        }

        public int Compare(string x, string y)
        {
            return CompareNames(x, y, mUseNumericSort);
        }

        internal static int CompareNames(string x, string y, bool numeric)
        {
            return numeric ? ListViewColumnSorter.SpecialSort(x, y) : string.Compare(x, y, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
