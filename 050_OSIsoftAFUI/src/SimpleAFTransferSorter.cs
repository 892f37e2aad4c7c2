using System;
using System.Collections;
using System.Collections.Generic;

using OSIsoft.AF.EventFrame;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The simple class that compares string type for the AFTransfer
    /// </summary>
    internal class SimpleAFTransferSorter : IComparer<AFTransfer>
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
        public SimpleAFTransferSorter()
        {
        }

        /// <summary>
        /// Constructor that allows the caller to turn on or off the numeric comparison
        /// </summary>
        /// <param name="bUseNumericSort">Is the certain column using the numeric sort</param>
        public SimpleAFTransferSorter(bool bUseNumericSort)
        {
            UseNumericSort = bUseNumericSort;
        }

        /// <summary>
        /// Constructor that allows the caller to turn on or off the numeric comparison
        /// </summary>
        /// <param name="bUseNumericSort">Is the certain column using the numeric sort</param>
        /// <param name="afSortOrder">Specify that we should sort the transfers by ascending or descending order</param>
        /// <param name="afSortField">Specify that we should sort the transfers by which field name</param>
        public SimpleAFTransferSorter(bool bUseNumericSort,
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

        public AFSortOrder AFSortOrder
        {
            get { return mSortOrder; }
            set { mSortOrder = value; }
        }

        /// <summary>
        /// Only the three-argument constructor sets this; otherwise transfers are compared by Name.
        /// </summary>
        protected AFSortField AFSortField
        {
            get { return mAFSortField; }
            set { mAFSortField = value; }
        }
        #endregion

        #region " Implmentation "
        /// <summary>
        /// Compares transfer x to transfer y.
        /// </summary>
        /// <param name="xTransfer">Object for comparison</param>
        /// <param name="yTransfer">Object for comparison</param>
        /// <returns>Return value determines if object x is less than, 
        /// greater than or equal to object y for a sort order or
        /// unknown.</returns>
        public int Compare(AFTransfer xTransfer, AFTransfer yTransfer)
        {
            // If the reference is identical, the value must be 0.
            if (Object.Equals(xTransfer, yTransfer))
                return 0;

            // Transfers reuse the event-frame comparison. StartTime and EndTime order by time, any
            // other field orders by name, and a null transfer comes first.
            int result = SimpleAFEventFrameSorter.InternalCompare(xTransfer,
                                                                  yTransfer,
                                                                  this.AFSortField,
                                                                  UseNumericSort);

            // This is the same tie-break as the event-frame sorter: transfers with equal times
            // fall back to their names.
            if ((result == 0) && (this.AFSortField != AFSortField.Name))
            {
                result = SimpleAFEventFrameSorter.InternalCompare(xTransfer,
                                                                  yTransfer,
                                                                  AFSortField.Name,
                                                                  UseNumericSort);
            }

            // Negating last reverses the time order, the name tie-break and the null placement
            // together, so descending mirrors ascending exactly.
            if (this.AFSortOrder == AFSortOrder.Descending)
            {
                result = -result;
            }

            return result;
        }
        #endregion
    }
}
