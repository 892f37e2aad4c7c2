using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>Sorts strings by name in the given direction.</summary>
    public class SimpleStringSorter : IComparer, IComparer<string>
    {
        private readonly bool mUseNumericSort;
        private readonly SortOrder mSortOrder;

        public SimpleStringSorter(bool useNumericSort, SortOrder sortOrder)
        {
            mUseNumericSort = useNumericSort;
            mSortOrder = sortOrder;
        }

        public int Compare(string x, string y)
        {
            int result = SimpleSorter.CompareNames(x, y, mUseNumericSort);
            return mSortOrder == SortOrder.Descending ? -result : result;
        }

        public int Compare(object x, object y)
        {
            return Compare(x as string, y as string);
        }
    }
}
