using System;
using System.Collections;
using System.Collections.Generic;

using OSIsoft.AF.Asset;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The simple class that compares string type for the attribute
    /// </summary>
    internal class SimpleAFAttributeSorter : IComparer<AFAttribute>
    {
        #region " Attributes "

        /// <summary>
        /// The attribute for sort order, either ascending or descending;
        /// </summary>
        private AFSortOrder mSortOrder;

        /// <summary>
        /// Gets or sets the attribute to determine if we should use the numeric
        /// sort or not.
        /// </summary>
        protected bool mUseNumericSort = true;

        /// <summary>
        /// The attribute to determine which field we should do the sorting on, by
        /// default we will do it on the Name field
        /// </summary>
        private AFSortField mAFSortField = AFSortField.Name;
        #endregion

        #region " Constructors "

        /// <summary>
        /// Default Constructor
        /// </summary>
        public SimpleAFAttributeSorter()
        {
        }

        /// <summary>
        /// Constructor that allows the caller to turn on or off the numeric comparison
        /// </summary>
        /// <param name="bUseNumericSort">Is the certain column using the numeric sort</param>
        public SimpleAFAttributeSorter(bool bUseNumericSort)
        {
            UseNumericSort = bUseNumericSort;
        }

        /// <summary>
        /// Constructor that allows the caller to turn on or off the numeric comparison
        /// </summary>
        /// <param name="bUseNumericSort">Is the certain column using the numeric sort</param>
        /// <param name="afSortOrder">Specify that we should sort the attributes by ascending or descending order</param>
        /// <param name="afSortField">Specify that we should sort the attributes by which field name</param>
        public SimpleAFAttributeSorter(bool bUseNumericSort,
                                       AFSortOrder afSortOrder,
                                       AFSortField afSortField)
        {
            UseNumericSort = bUseNumericSort;
            AFSortOrder = afSortOrder;
            AFSortField = afSortField;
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

        /// <summary>
        /// Public so it can be changed after construction. Only the three-argument constructor sets
        /// it; otherwise it keeps the enum's default value.
        /// </summary>
        public AFSortOrder AFSortOrder
        {
            get { return mSortOrder; }
            set { mSortOrder = value; }
        }

        protected AFSortField AFSortField
        {
            get { return mAFSortField; }
            set { mAFSortField = value; }
        }
        #endregion

        #region " Implmentation "
        /// <summary>
        /// Compares attribute x to attribute y.
        /// </summary>
        /// <param name="xAttribute">Object for comparison</param>
        /// <param name="yAttribute">Object for comparison</param>
        /// <returns>Return value determines if object x is less than, 
        /// greater than or equal to object y for a sort order or
        /// unknown.</returns>
        public int Compare(AFAttribute xAttribute, AFAttribute yAttribute)
        {
            // If the reference is identical, the value must be 0.
            if (Object.Equals(xAttribute, yAttribute))
                return 0;

            // Object.Equals has already returned 0 when both are null, so only one side can be
            // null here. A null attribute sorts first.
            if (xAttribute == null)
                return -1;
            else if (yAttribute == null)
                return 1;
            
            // Attributes are ranked by name through SimpleStringSorter, with the numeric flag and
            // the sort order passed along.
            int result = SimpleStringSorter.Compare(xAttribute.Name,
                                                    yAttribute.Name,
                                                    UseNumericSort,
                                                    this.AFSortOrder);

            // The result is negated for Descending, which also moves a null attribute after the
            // others.
            if (this.AFSortOrder == AFSortOrder.Descending)
            {
                result = -result;
            }

            return result;
        }
        #endregion
    }
}
