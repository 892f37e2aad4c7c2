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

        public SimpleStringSorter() : this(false, SortOrder.Ascending)
        {
        }

        public SimpleStringSorter(bool useNumericSort, SortOrder sortOrder)
        {
            mUseNumericSort = useNumericSort;
            mSortOrder = sortOrder;
        }

        public int Compare(string x, string y)
        {
            return Compare(x, y, mUseNumericSort, mSortOrder);
        }

        public int Compare(object x, object y)
        {
            return Compare(x as string, y as string);
        }

        /// <summary>Compares two names; Descending reverses the order.</summary>
        public static int Compare(string x, string y, bool useNumericSort, SortOrder sortOrder)
        {
            int result = SimpleSorter.CompareNames(x, y, useNumericSort);
            return sortOrder == SortOrder.Descending ? -result : result;
        }

        /// <summary>
        /// Compares two names for a sorter that works with an AF sort order: the names compare in
        /// ascending order here and the caller reverses the result for Descending.
        /// </summary>
        public static int Compare(string x, string y, bool useNumericSort, AFSortOrder sortOrder)
        {
            return SimpleSorter.CompareNames(x, y, useNumericSort);
        }
    }
}
