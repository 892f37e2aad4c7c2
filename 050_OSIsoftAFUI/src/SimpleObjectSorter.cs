/*
 * Orders arbitrary objects by their ToString text through SimpleSorter.CompareNames, with numeric
 * sorting chosen once in the constructor. Null objects are passed on as null strings rather than
 * being called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>Sorts objects by their text (<see cref="object.ToString"/>), not their AF name.</summary>
    public class SimpleObjectSorter : IComparer, IComparer<object>
    {
        private readonly bool mUseNumericSort;

        public SimpleObjectSorter(bool useNumericSort)
        {
            mUseNumericSort = useNumericSort;
        }

        public int Compare(object x, object y)
        {
            return SimpleSorter.CompareNames(x == null ? null : x.ToString(), y == null ? null : y.ToString(), mUseNumericSort);
        }
    }
}
