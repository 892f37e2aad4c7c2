using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The simple class that compares string type for the AFSearchBase type.
    /// </summary>
    public class SimpleAFSearchBaseSorter : IComparer<AFSearchBase>
    {
        #region "Attributes"
        /// <summary>
        /// Gets or sets the attribute to determine if we should use the numeric
        /// sort or not.
        /// </summary>
        protected bool mUseNumericSort = true;

        /// <summary>
        /// The attribute for sort order, either ascending or descending;
        /// </summary>
        System.Windows.Forms.SortOrder mSortOrder = System.Windows.Forms.SortOrder.Ascending;
        #endregion

        #region " Constructors "

        /// <summary>
        /// Default Constructor
        /// </summary>
        public SimpleAFSearchBaseSorter()
        {
        }

        /// <summary>
        /// Constructor that allows the caller to turn on or off the numeric comparison
        /// </summary>
        /// <param name="bUseNumericSort">Is the certain column using the numeric sort</param>
        public SimpleAFSearchBaseSorter(bool bUseNumericSort)
        {
            UseNumericSort = bUseNumericSort;
        }

        /// <summary>
        /// Constructor that allows the caller to turn on or off the numeric comparison
        /// </summary>
        /// <param name="bUseNumericSort">Is the certain column using the numeric sort</param>
        /// <param name="sortOrder">Specify that we should sort the searches by ascending or descending order</param>
        public SimpleAFSearchBaseSorter(bool bUseNumericSort,
                                                System.Windows.Forms.SortOrder sortOrder)
        {
            UseNumericSort = bUseNumericSort;
            SortOrder = sortOrder;
        }
        #endregion

        #region " Properties "

        /// <summary>
        /// Gets the logan boolean value that indicated whether or not to use
        /// the numeric sort to sort column comparisons.
        /// </summary>
        public bool UseNumericSort
        {
            get { return mUseNumericSort; }
            set { mUseNumericSort = value; }
        }

        /// <summary>
        /// Sort Order
        /// </summary>
        public System.Windows.Forms.SortOrder SortOrder
        {
            // This uses the Windows Forms SortOrder, defaulting to Ascending, unlike the other
            // sorters, which take AFSortOrder.
            get { return mSortOrder; }
            set { mSortOrder = value; }
        }
        #endregion
        #region "Implementation"
        /// <summary>
        /// Compares search x to search y.
        /// </summary>
        /// <param name="searchBase1">Object for comparison</param>
        /// <param name="searchBase2">Object for comparison</param>
        /// <returns>Return value determines if object x is less than, 
        /// greater than or equal to object y for a sort order or
        /// unknown.</returns>
        public int Compare(AFSearchBase searchBase1, AFSearchBase searchBase2)
        {
            // If the reference is identical, the value must be 0.
            if ((object)searchBase1 == (object)searchBase2)
                return 0;

            // A null search sorts before any other search.
            if (searchBase1==null && searchBase2==null)
                return 0;
            else if (searchBase1 == null)
                return -1;
            else if (searchBase2 == null)
                return 1;



            // The result is returned as is, not negated here. Any effect of SortOrder comes only
            // from SimpleStringSorter, and a null search stays first in either direction.
            return SimpleStringSorter.Compare(searchBase1.Text,
                                              searchBase2.Text,
                                              UseNumericSort,
                                              SortOrder);
        }
        #endregion
    }
}
