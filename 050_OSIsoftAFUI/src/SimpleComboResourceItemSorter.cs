/*
 * Orders combo resource items by their localized strings through SimpleSorter.CompareNames, with
 * numeric sorting fixed when the sorter is built. A null item is passed on as a null string, so
 * nulls are ordered by CompareNames itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>Sorts combo box resource items by their localized text.</summary>
    public class SimpleComboResourceItemSorter : IComparer, IComparer<ComboResourceItem>
    {
        private readonly bool mUseNumericSort;

        public SimpleComboResourceItemSorter(bool useNumericSort)
        {
            mUseNumericSort = useNumericSort;
        }

        public int Compare(ComboResourceItem x, ComboResourceItem y)
        {
            return SimpleSorter.CompareNames(x == null ? null : x.LocalizedString, y == null ? null : y.LocalizedString, mUseNumericSort);
        }

        public int Compare(object x, object y)
        {
            // Objects that are not ComboResourceItem become null through the as casts, so they
            // compare exactly like null items.
            return Compare(x as ComboResourceItem, y as ComboResourceItem);
        }
    }
}
