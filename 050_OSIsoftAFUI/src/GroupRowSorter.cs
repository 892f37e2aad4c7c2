using System;
using System.Collections;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Non-generic comparer for grid rows. Anything that is not an AFGridViewRow sorts before a
    /// row, and two such values count as equal.
    /// </summary>
    class GroupRowSorter : IComparer
    {
        #region " Attributes "

        /// <summary>
        /// Numeric comparison is the default; only the constructors change it.
        /// </summary>
        protected bool mUseNumericSort = true;

        #endregion

        #region " Constructors "

        /// <summary>
        /// Default Constructor
        /// </summary>
        public GroupRowSorter()
        {
        }

        /// <summary>
        /// Constructor that allows the caller to turn on or off the numeric comparison
        /// </summary>
        /// <param name="bUseNumericSort">Is the certain column using the numeric sort</param>
        public GroupRowSorter(bool bUseNumericSort)
        {
            UseNumericSort = bUseNumericSort;
        }

        /// <summary>
        /// Constructor that allows the caller to turn on or off the numeric comparison
        /// </summary>
        /// <param name="bUseNumericSort">Is the certain column using the numeric sort</param>
        /// <param name="useTagName">Compare the names of the rows' tags</param>
        public GroupRowSorter(bool bUseNumericSort, bool useTagName)
        {
            UseNumericSort = bUseNumericSort;
            UseTagName = useTagName;
        }

        #endregion

        #region " Properties "

        /// <summary>
        /// Gets the logan boolean value that indicated whether or not to use
        /// the numeric sort to sort column comparisons.
        /// </summary>
        protected bool UseNumericSort
        {
            get { return mUseNumericSort; }
            set { mUseNumericSort = value; }
        }

        #endregion

        #region " Implmentation "

        bool mUseTagName;
        protected bool UseTagName
        {
            get { return mUseTagName; }
            set { mUseTagName = value; }
        }

        /// <summary>
        /// Compares object x to object y.
        /// </summary>
        /// <param name="x">Object for comparison</param>
        /// <param name="y">Object for comparison</param>
        /// <returns>Return value determines if object x is less than, 
        /// greater than or equal to object y for a sort order or
        /// unknown.</returns>
        public int Compare(object x, object y)
        {
            // If the reference is identical, the value must be 0.
            if (x == y)
                return 0;

            int result = 0;

            // "as" yields null for objects of other types, so they fall into the null checks below
            // instead of throwing.
            AFGridViewRow xListViewItem = x as AFGridViewRow;
            AFGridViewRow yListViewItem = y as AFGridViewRow;

            if (xListViewItem == null && yListViewItem == null)
                return 0;
            else if (xListViewItem == null)
                return -1;
            else if (yListViewItem == null)
                return 1;
           
            // In tag mode rows are ordered by the name AFHelper gives for each row's Tag, and rows
            // with no Tag come first.
            if (UseTagName)
            {
                object xTag = xListViewItem.Tag;
                object yTag = yListViewItem.Tag;

                if (xTag == null && yTag == null)
                    return 0;
                else if (xTag == null)
                    return -1;
                else if (yTag == null)
                    return 1;

                string xName = AFHelper.GetName(xTag);
                string yName = AFHelper.GetName(yTag);

                if (UseNumericSort)
                    result = ListViewColumnSorter.SpecialSort(xName, yName);
                else
                    result = String.Compare(xName, yName, StringComparison.CurrentCulture);

                return result;
            }
            else
            {
                // Outside tag mode only two group rows are ranked against each other. Any pair
                // that includes an ordinary row reports equal.
                if (!xListViewItem.IsGroupRow || !yListViewItem.IsGroupRow)
                    return 0;

                // Group rows are compared by their ToString text.
                if (UseNumericSort)
                    result = ListViewColumnSorter.SpecialSort(xListViewItem.ToString(), yListViewItem.ToString());
                else
                    result = String.Compare(xListViewItem.ToString(), yListViewItem.ToString(), StringComparison.CurrentCulture);
            }

            return result;
        }
        #endregion
    }
}
