using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Sorts controls by where they stand: top to bottom, then left to right (by tab index when asked,
    /// for controls on the same row).
    /// </summary>
    public class ControlSorter : IComparer<Control>, IComparer
    {
        private readonly SortOrder mSortOrder;
        private readonly bool mUseTabIndex;

        public ControlSorter(bool useTabIndex)
            : this(SortOrder.Ascending, useTabIndex)
        {
        }

        public ControlSorter(SortOrder sortOrder, bool useTabIndex)
        {
            mSortOrder = sortOrder;
            mUseTabIndex = useTabIndex;
        }

        public int Compare(Control x, Control y)
        {
            if (x == null || y == null)
                return x == null ? (y == null ? 0 : -1) : 1;
            int result = x.Top.CompareTo(y.Top);
            if (result == 0 && mUseTabIndex)
                result = x.TabIndex.CompareTo(y.TabIndex);
            if (result == 0)
                result = x.Left.CompareTo(y.Left);
            return mSortOrder == SortOrder.Descending ? -result : result;
        }

        public int Compare(object x, object y)
        {
            return Compare(x as Control, y as Control);
        }

        /// <summary>Whether the two controls share part of their horizontal extent (stand in one column).</summary>
        public static bool OverlapAlongHorizontal(Control a, Control b)
        {
            if (a == null || b == null)
                return false;
            return a.Left < b.Right && b.Left < a.Right;
        }

        /// <summary>Whether the two controls share part of their vertical extent (stand in one row).</summary>
        public static bool OverlapAlongVertical(Control a, Control b)
        {
            if (a == null || b == null)
                return false;
            return a.Top < b.Bottom && b.Top < a.Bottom;
        }
    }
}
