using System;
using System.Collections;
using System.Collections.Generic;

using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The simple class that compares string type for the AFEventFrame
    /// </summary>
    internal class SimpleAFEventFrameSorter : IComparer<AFEventFrame>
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
        public SimpleAFEventFrameSorter()
        {
        }

        /// <summary>
        /// Constructor that allows the caller to turn on or off the numeric comparison
        /// </summary>
        /// <param name="bUseNumericSort">Is the certain column using the numeric sort</param>
        public SimpleAFEventFrameSorter(bool bUseNumericSort)
        {
            UseNumericSort = bUseNumericSort;
        }

        /// <summary>
        /// Constructor that allows the caller to turn on or off the numeric comparison
        /// </summary>
        /// <param name="bUseNumericSort">Is the certain column using the numeric sort</param>
        /// <param name="afSortOrder">Specify that we should sort the event frames by ascending or descending order</param>
        /// <param name="afSortField">Specify that we should sort the event frames by which field name</param>
        public SimpleAFEventFrameSorter(bool bUseNumericSort,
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

        protected AFSortField AFSortField
        {
            get { return mAFSortField; }
            set { mAFSortField = value; }
        }
        #endregion

        #region " Implmentation "
        /// <summary>
        /// Compares event frame x to event frame y.
        /// </summary>
        /// <param name="xEventFrame">Object for comparison</param>
        /// <param name="yEventFrame">Object for comparison</param>
        /// <returns>Return value determines if object x is less than, 
        /// greater than or equal to object y for a sort order or
        /// unknown.</returns>
        public int Compare(AFEventFrame xEventFrame, AFEventFrame yEventFrame)
        {
            // If the reference is identical, the value must be 0.
            if (Object.Equals(xEventFrame, yEventFrame))
                return 0;

            // The chosen field decides first. When it ties and is not Name, the names break the
            // tie, so frames with the same start time still come out in name order.
            int result = InternalCompare(xEventFrame,
                                         yEventFrame,
                                         this.AFSortField,
                                         UseNumericSort);

            if ((result == 0) && (this.AFSortField != AFSortField.Name))
            {
                result = InternalCompare(xEventFrame,
                                         yEventFrame,
                                         AFSortField.Name,
                                         UseNumericSort);
            }

            // Negating after the tie-break reverses the field order, the name order and the null
            // placement together. Null frames therefore sort last when descending.
            if (this.AFSortOrder == AFSortOrder.Descending)
            {
                result = -result;
            }

            return result;
        }

        /// <summary>
        /// SimpleAFTransferSorter also calls this with its transfers. The result is always in
        /// ascending order with null frames first, and callers apply the sort direction themselves.
        /// </summary>
        internal static int InternalCompare(AFEventFrame xEventFrame,
                                            AFEventFrame yEventFrame,
                                            AFSortField sortField,
                                            bool useNumericSort)
        {
            int result = 0;

            if ((xEventFrame == null) && (yEventFrame == null))
                return 0;
            else if (xEventFrame == null)
                return -1;
            else if (yEventFrame == null)
                return 1;

            String xName = xEventFrame.Name;
            String yName = yEventFrame.Name;
            bool numericDateTimeSort = false;
            // These values are only placeholders. They are read only when numericDateTimeSort is
            // set, and by then both have been overwritten.
            DateTime xDateTime = DateTime.Now, yDateTime = DateTime.Now;

            // Only StartTime and EndTime compare by time; every other field falls back to
            // comparing names.
            if ((AFSortField.StartTime == sortField ||
                 AFSortField.EndTime == sortField) &&
                xEventFrame != null && yEventFrame != null)
            {
                // The explicit conversion to DateTime lets DateTime.Compare order the frames
                // chronologically.
                xDateTime = (DateTime)(AFSortField.StartTime == sortField ?
                                       xEventFrame.StartTime :
                                       xEventFrame.EndTime);
                yDateTime = (DateTime)(AFSortField.StartTime == sortField ?
                                       yEventFrame.StartTime :
                                       yEventFrame.EndTime);
                numericDateTimeSort = true;
            }

            if (numericDateTimeSort)
            {
                result = DateTime.Compare(xDateTime, yDateTime);
            }
            else
            {
                // With numeric sort on, names go through ListViewColumnSorter.SpecialSort.
                // Otherwise a current-culture comparison is used, so the order can differ between
                // user locales.
                if (useNumericSort)
                    result = ListViewColumnSorter.SpecialSort(xName, yName);
                else
                    result = String.Compare(xName, yName, StringComparison.CurrentCulture);
            }

            return result;
        }
        #endregion
    }
}
