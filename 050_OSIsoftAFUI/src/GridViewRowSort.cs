/*
 * Orders grid rows for a sort through the IComparer Compare method, which runs InternalCompare on
 * the sort column and then flips the sign for Descending or returns 0 for any other SortOrder.
 * InternalCompare settles nulls, non-row objects, row-index mode, page rows, differing parents and
 * group rows first. It then compares either the sort values the rows supply or the cells in that
 * column, by annotation, sort value, base tag, Gantt times, duration, typed value or string. Ties
 * and null pairs pass to NeedToDoSecondarySort, which reruns InternalCompare on
 * SecondarySortColumn and otherwise compares the IDs of AFAttribute row tags. NullResult returns
 * int.MaxValue as a marker meaning both operands are present, so each step can tell whether the
 * null check already decided the order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Class used for sorting rows in a GridView
    /// </summary>
    internal class GridViewRowSort : IComparer
    {
        /// <summary>
        /// Column compared first. A negative value makes InternalCompare order rows by RowIndex
        /// instead. The constructor always overwrites this default.
        /// </summary>
        private int mSortColumn = -1;
        private SortOrder mSortOrder;
        /// <summary>
        /// Marker returned by NullResult when neither operand is null. int.MaxValue cannot clash
        /// with its other results of -1, 0 and 1.
        /// </summary>
        private const int kBothNonNull = int.MaxValue;
        /// <summary>
        /// Backs UseNumericSort. When set, CompareTheStrings calls ListViewColumnSorter.SpecialSort
        /// instead of a current-culture string comparison.
        /// </summary>
        private bool mUseNumericSort;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sortColumn">the index of the column to sort on</param>
        /// <param name="sortOrder">the SortOrder value</param>
        /// <param name="secondarySortColumn">the index of the column to sort on</param>
        public GridViewRowSort(int sortColumn, 
                               SortOrder sortOrder,int secondarySortColumn)
        {
            this.SortOrder = sortOrder;
            this.SortColumn = sortColumn;
            this.SecondarySortColumn = secondarySortColumn;
        }

        /// <summary>
        /// Exposes the kBothNonNull marker so other code can recognise a NullResult that means both
        /// operands are present.
        /// </summary>
        internal static int InvalidNullResult
        {
            get { return kBothNonNull; }
        }

        /// <summary>
        /// Compares two objects and returns a value indicating complete lexical relationship between them.
        /// </summary>
        /// <param name="inX">First argument of the comparison</param>
        /// <param name="inY">Second argument of the comparison</param>
        /// <returns>Integer indicating the lexical ordering between the objects being compared (x and y)</returns>
        public int Compare(Object inX, Object inY)
        {
            // The same reference, including two nulls, is equal in every SortOrder, so
            // InternalCompare is skipped.
            if (inX == inY)
                return 0;

            // The sign is flipped only here, once, so the secondary-column and attribute-ID
            // results reached inside InternalCompare follow the same direction as the main column.
            return ConvertOrder(
                                   InternalCompare(inX, inY, this.SortColumn)
                               );
        }
        /// <summary>
        /// When true, InternalCompare orders by RowIndex before looking at any column or page row.
        /// </summary>
        private bool rowIndexSort = false;
        /// <summary>
        /// Gets or sets a value indicating if sorting is via row index
        /// Note: This is best used when forcing the unsorted view 
        /// </summary>
        public bool SortByRowIndex
        {
            get { return rowIndexSort; }
            set { rowIndexSort = value;}
        }
        /// <summary>
        /// Gets or sets a value indicating whether or not the GridView should Numerically Sort
        /// </summary>
        public bool UseNumericSort
        {
            get { return ( mUseNumericSort ); }
            set { mUseNumericSort = value; }
        }
        /// <summary>
        /// Orders by start time and uses end time only to break a tie. For example, X from 8:00 to
        /// 9:00 against Y from 8:00 to 10:00 gives -1, because the starts match and X ends first.
        /// </summary>
        internal static int CompareGantt(DateTime startTimeX ,DateTime endTimeX ,DateTime startTimeY,DateTime endTimeY)
        {
            if (startTimeX < startTimeY)
                return -1;
            else
                if (startTimeX > startTimeY)
                    return 1;
            if (endTimeX < endTimeY)
                return -1;
            else
                if (endTimeX > endTimeY)
                    return 1;
            return 0;
        }
        internal static int CompareTimeSpan(TimeSpan spanX, TimeSpan spanY)
        {
            return TimeSpan.Compare(spanX, spanY);
        }

        /// <summary>
        /// A negative value, the default, means no secondary column, so NeedToDoSecondarySort goes
        /// straight to the attribute-ID comparison.
        /// </summary>
        protected int mSecondarySortColumn = -1;

        /// <summary>
        /// True when either row treats the value pair as base tags, checked through AFGridViewBase
        /// for X's row and then for Y's.
        /// </summary>
        private static bool IsBaseTagType(AFGridViewRow gridViewRowX, AFGridViewRow gridViewRowY, object valueX, object valueY)
        {
            return (AFGridViewBase.IsBaseTagType(gridViewRowX, valueX, valueY)
                    || AFGridViewBase.IsBaseTagType(gridViewRowY, valueX, valueY));
        }

        /// <summary>
        /// Returns an ascending-order result. sortColumn is the main column on the first call and
        /// SecondarySortColumn when NeedToDoSecondarySort recurses.
        /// </summary>
        private int InternalCompare(Object inX, Object inY, int sortColumn)
        {
            if (inX == inY)
                return 0;

            int nullResult;
            // A null sorts before a non-null, so with ascending order null entries come first.
            nullResult = NullResult(inX, inY);
            if (nullResult != kBothNonNull)
                return nullResult;

            // Objects that are not AFGridViewRow become null here. The second null check then
            // orders them before rows and treats two of them as equal.
            AFGridViewRow gridViewRowX = inX as AFGridViewRow;
            AFGridViewRow gridViewRowY = inY as AFGridViewRow;

            nullResult = NullResult(gridViewRowX, gridViewRowY);
            if (nullResult != kBothNonNull)
                return nullResult;

            #region Sorting by row index
            //---Sorting by row index
            if (SortByRowIndex)
            {
                int indexx = gridViewRowX.RowIndex;
                int indexy = gridViewRowY.RowIndex;

                // Example: indexes 4 and 7 give -3. The result is negated here for Descending and
                // again by ConvertOrder in Compare, so in this mode a Descending sort still yields
                // rising row index.
                int result = indexx - indexy;

                if (this.SortOrder == SortOrder.Descending)
                    result = -result;

                return result;
            }
            // Without a valid column the rows keep their RowIndex order. The three branches cover
            // every case, so this block always returns.
            if (sortColumn < 0)
            {
                if (gridViewRowX.RowIndex < gridViewRowY.RowIndex)
                    return -1;
                else if (gridViewRowX.RowIndex == gridViewRowY.RowIndex)
                    return 0;
                else if (gridViewRowX.RowIndex > gridViewRowY.RowIndex)
                    return 1;
            }
            #endregion
            // X is examined first. If it is a page row, the result is decided without checking
            // whether Y is one too.
            AFGridViewPageRow afGridViewRowPage = inX as AFGridViewPageRow;

            //Initial Page will be sorted at the beginning
            if (afGridViewRowPage != null)
            {
                int result = 0;
                // The initial page row gets the lowest possible value so it sorts first. Any other
                // page row gets the highest value so it sorts last.
                if(afGridViewRowPage.InitialPageRow)
                    result = int.MinValue;
                else
                    result = kBothNonNull;
                if (this.SortOrder == SortOrder.Descending)
                    result = -result;
                return result;
            }
            //Initial Page will be sorted at the beginning
            afGridViewRowPage = inY as AFGridViewPageRow;
            if (afGridViewRowPage != null)
            {
                int result = 0;
                // Mirror of the X case: when Y is a non-initial page row X goes first, and when Y
                // is the initial page row X goes after it.
                if (!afGridViewRowPage.InitialPageRow)
                    result = int.MinValue;
                else
                    result = kBothNonNull;

                if (this.SortOrder == SortOrder.Descending)
                    result = -result;
                return result;
            }

            #region ParentsEqual
            // Rows under different parents compare equal, so only siblings are ordered against
            // each other.
            if (!gridViewRowX.ParentsEqual(gridViewRowY))
                return 0;
            #endregion
            // A group row is reported equal to any row, so no column value decides its position.
            if (gridViewRowX.IsGroupRow || gridViewRowY.IsGroupRow)
                return 0;

            #region GetSortValueFromRow
           
            //Derived classes can provide a sort value and then we can do sorting on the objects easier.
            if (gridViewRowX.GetSortValueFromRow || gridViewRowY.GetSortValueFromRow)
            {
                // Rows that supply their own sort value are compared on it. This branch always
                // returns, so the cell comparison below runs only when neither row supplies one.
                object valueX, valueY;

                valueX = gridViewRowX.GetSortValue(sortColumn);
                valueY = gridViewRowY.GetSortValue(sortColumn);

                nullResult = NullResult(valueX, valueY);

                if (nullResult != kBothNonNull)
                {

                    // Two null sort values tie, so the secondary column or attribute ID decides. A
                    // single null decides at once.
                    if (nullResult == 0)
                        return NeedToDoSecondarySort(inX, inY, sortColumn, nullResult, true);
                    else
                        return nullResult;
                }

                // nullResult is always kBothNonNull here, so only the base-tag test matters. Base
                // tags are then left entirely to the tie-breakers.
                if (nullResult != 0
                    && IsBaseTagType(gridViewRowX, gridViewRowY, valueX, valueY))
                {
                    return CompareBaseTags(inX, inY, sortColumn, valueX, valueY);
                }

                bool doCompareStrings = true;
                // CompareTypes clears doCompareStrings only when both values share a non-string
                // IComparable type. Its result then stands unless it is a tie.
                int result = CompareTypes(valueX, valueY,
                                           ref doCompareStrings);


                if (!doCompareStrings)
                    return NeedToDoSecondarySort(inX, inY, sortColumn, result, false);

                string valxStr = null;
                string valyStr = null;

                if (valueX is string)
                    valxStr = valueX as string;

                if (valueY is string)
                    valyStr = valueY as string;

                if (doCompareStrings)
                {
                    // Values that are not strings, or values of differing types, fall back to the
                    // row's sort string for that column.
                    if (valxStr == null)
                        valxStr = gridViewRowX.GetSortCellString(sortColumn);

                    if (valyStr == null)
                        valyStr = gridViewRowY.GetSortCellString(sortColumn);

                    return CompareTheStrings(inX, inY, sortColumn, ref nullResult, valxStr, valyStr);
                }
            }
            #endregion
            // A row lacking the column sorts first. If both lack it, X's check comes first and the
            // result is -1.
            if (sortColumn >= gridViewRowX.Cells.Count)
                return -1;
            if (sortColumn >= gridViewRowY.Cells.Count)
                return 1;

            // Any exception while reading or converting cells is swallowed, and the pair is
            // treated as equal by the return 0 below.
            try
            {
                // Cells that are not AFGridViewCellBase become null and are ordered by the
                // following null check.
                AFGridViewCellBase gridViewCellX = gridViewRowX.Cells[sortColumn] as AFGridViewCellBase;
                AFGridViewCellBase gridViewCellY = gridViewRowY.Cells[sortColumn] as AFGridViewCellBase;

                nullResult = NullResult(gridViewCellX, gridViewCellY);
                if (nullResult != kBothNonNull)
                {
                    if (nullResult == 0)
                        return NeedToDoSecondarySort(inX, inY, sortColumn, nullResult, true);
                    else
                        return nullResult;
                }

                #region GetGridViewCellBase
                object valueX = null;
                object valueY = null;
                // Two annotation cells are ordered by their values converted to integers. For
                // example, 3 and 5 give -2, so X comes first.
                bool isCompareableX = (gridViewCellX.IsAnnotationCell && gridViewCellY.IsAnnotationCell);
                if (isCompareableX)
                {
                    int annotationResult = System.Convert.ToInt32(gridViewCellX.Value) - System.Convert.ToInt32(gridViewCellY.Value);
                    if (annotationResult == 0)
                        return NeedToDoSecondarySort(inX, inY, sortColumn, 0, false);
                    else
                        return annotationResult;
                }

                // The integer SortValue is used only when both cells have one. If just one has it,
                // the later checks decide.
                if (gridViewCellX.SortValue != null)
                {
                    if (gridViewCellY.SortValue != null)
                    {
                        int cResult = gridViewCellX.SortValue.Value - gridViewCellY.SortValue.Value;
                        if (cResult == 0)
                            return NeedToDoSecondarySort(inX, inY, sortColumn,0,false);
                        else
                            return cResult;
                    }
                }
                
                //Compare Base Tags only if the cells uses the basetag(and not the value)
                if (gridViewCellX.UsesBaseTag && gridViewCellY.UsesBaseTag)
                {
                    // Base-tag cells are never ordered by the tags' contents. CompareBaseTags
                    // sorts a null tag first and otherwise hands the tie to the secondary column
                    // or attribute ID.
                    object baseTgX = gridViewCellX.BaseTag;
                    object baseTgY = gridViewCellY.BaseTag;

                    return CompareBaseTags(inX, inY, sortColumn, baseTgX, baseTgY);
                }

                // Applies only when both cells are Gantt cells. A mixed pair falls through to the
                // value comparison.
                if (gridViewCellX.IsGanttCell && gridViewCellY.IsGanttCell)
                {
                    int ganttResult = CompareGantt(gridViewCellX.StartTime,
                                                    gridViewCellX.EndTime,
                                                   gridViewCellY.StartTime,
                                                   gridViewCellY.EndTime);
                    if (ganttResult == 0)
                        return NeedToDoSecondarySort(inX, inY, sortColumn, 0, false);
                    else
                        return ganttResult;

                }

                // Duration cells are compared as TimeSpan only when both values really are
                // TimeSpan. Otherwise they fall through to the generic value path.
                if (gridViewCellX.IsDurationCell && gridViewCellY.IsDurationCell 
                    && gridViewCellX.Value is TimeSpan && gridViewCellY.Value is TimeSpan)
                {
                    int durationResult = CompareTimeSpan((TimeSpan)gridViewCellX.Value,
                                                    (TimeSpan)gridViewCellY.Value);

                    if (durationResult == 0)
                        return NeedToDoSecondarySort(inX, inY, sortColumn, 0, false);
                    else
                        return durationResult;

                }
                // In a name column that shows full paths with the tag name in use, the full path
                // name is compared instead of the cell value.
                valueX = (gridViewCellX.ShowFullPathInNameColumn && gridViewCellX.UseTagName) ? gridViewCellX.GetFullPathName() : gridViewCellX.Value;
                valueY = (gridViewCellY.ShowFullPathInNameColumn && gridViewCellY.UseTagName) ? gridViewCellY.GetFullPathName() : gridViewCellY.Value;
                nullResult = NullResult(valueX, valueY);


                if (nullResult != kBothNonNull)
                {
                    if (nullResult == 0)
                        return NeedToDoSecondarySort(inX, inY, sortColumn, nullResult, true);
                    else
                        return nullResult;
                }
                bool compareStrings = true;
                // Same typed comparison as in the row sort-value branch. Strings and mismatched
                // types go on to string comparison.
                int compareResult = CompareTypes(valueX, valueY,
                                        ref compareStrings);

                if (!compareStrings)
                    return NeedToDoSecondarySort(inX, inY, sortColumn, compareResult, false);
                #endregion
                #region CompareString

                string valxStr = null;
                string valyStr = null;

                if (valueX is string)
                    valxStr = valueX as string;

                if (valueY is string)
                    valyStr = valueY as string;

                if (compareStrings)
                {
                    // Values that are not strings use the cell's ToString text.
                    if (valxStr == null)
                        valxStr = gridViewCellX.ToString();

                    if (valyStr == null)
                        valyStr = gridViewCellY.ToString();

                    return CompareTheStrings(inX, inY, sortColumn, ref nullResult, valxStr, valyStr);
                }
                #endregion
            }
            catch { }
            // Reached only after a swallowed exception, since every path inside the try block
            // returns.
            return 0;
        }
        /// <summary>
        /// Orders two strings and writes the new null check into the caller's nullResult through
        /// ref.
        /// </summary>
        private int CompareTheStrings(Object inX, Object inY, int sortColumn, ref int nullResult, string strX, string strY)
        {
            // A null string ties with the ignore flag set. With a secondary column, that column
            // decides even when only one string is null. Without one, the -1 or 1 stands.
            nullResult = NullResult(strX, strY);
            if (nullResult != kBothNonNull)
                return NeedToDoSecondarySort(inX, inY, sortColumn, nullResult, true);

            // Both strings are empty here, since nulls were handled above. They tie and go to the
            // tie-breakers. An empty string against text is compared normally below.
            if (string.IsNullOrEmpty(strX) && string.IsNullOrEmpty(strY))
                return NeedToDoSecondarySort(inX, inY, sortColumn, 0, false);


            int cresult = 0;
            // Numeric mode hands both strings to ListViewColumnSorter.SpecialSort. Otherwise the
            // comparison uses the current culture.
            if (UseNumericSort)
                cresult = ListViewColumnSorter.SpecialSort(strX, strY);
            else
                cresult = string.Compare(strX, strY, System.StringComparison.CurrentCulture);
            return NeedToDoSecondarySort(inX, inY, sortColumn, cresult, false);
        }
        /// <summary>
        /// Orders base-tag objects only by presence: a null tag sorts first. Otherwise
        /// compareResult stays 0, so NeedToDoSecondarySort always decides.
        /// </summary>
        private int CompareBaseTags(Object inX, Object inY, int sortColumn
            , object objectX, object objectY)
        {
            int nullResult = NullResult(objectX, objectY);


            bool ignoreResult = (nullResult == 0);
            switch (nullResult)
            {
                case 0:
                case kBothNonNull:
                    break;
                default:
                    return nullResult;
            }

            int compareResult = 0;

            return NeedToDoSecondarySort(inX, inY, sortColumn, compareResult, ignoreResult);
        }
        /// <summary>
        /// Both values must be non-null. When they have the same runtime type, other than string,
        /// and it implements IComparable, it returns CompareTo and clears bCompareStrings.
        /// Otherwise it returns 0 and leaves the flag unchanged.
        /// </summary>
        private static int CompareTypes(object valueX, object valueY,
                                        ref bool bCompareStrings)
        {
            if (valueX.GetType() == valueY.GetType())
            {
                if (valueX.GetType() != typeof(string))
                {
                    if (valueX is IComparable)
                    {
                        bCompareStrings = false;
                        return (valueX as IComparable).CompareTo(valueY);
                    }
                }
            }
            return 0;
        }
        /// <summary>
        /// Set true for the span of NeedToDoSecondarySort and cleared in its finally block.
        /// </summary>
        private bool InSecondarySort
        {
            get;
            set;
        }
        /// <summary>
        /// Returns sortResult unchanged unless it is 0 or bIgnoreSortResult is set, in which case
        /// the secondary column and then attribute IDs are tried.
        /// </summary>
        private int NeedToDoSecondarySort(object inX, object inY,
                                                int sortColumn,
                                                int sortResult,
                                                bool bIgnoreSortResult)
        {
            try
            {
                this.InSecondarySort = true;
                if (bIgnoreSortResult || sortResult == 0)
                {
                    // Requiring SecondarySortColumn to differ from sortColumn ends the recursion.
                    // The nested InternalCompare runs with the secondary column as sortColumn, so
                    // a tie there fails this test.
                    if (SecondarySortColumn >= 0
                        && SecondarySortColumn != sortColumn)
                    {
                        // A tie in the nested call still reaches the attribute-ID fallback inside
                        // that call, because the guard above fails for it.
                        sortResult = InternalCompare(inX, inY, SecondarySortColumn);
                        return sortResult;
                    }
                }
                if (sortResult == 0)
                {
                    AFGridViewRow row1 = inX as AFGridViewRow;
                    AFGridViewRow row2 = inY as AFGridViewRow;

                    if (row1 != null
                        && row2 != null)
                    {
                        //Last Resort sort on Objects based on ID instead of name.
                        OSIsoft.AF.Asset.AFAttribute attrib1 = row1.Tag as OSIsoft.AF.Asset.AFAttribute;
                        OSIsoft.AF.Asset.AFAttribute attrib2 = row2.Tag as OSIsoft.AF.Asset.AFAttribute;
                        // Rows tagged with AFAttribute objects are finally ordered by their ID
                        // values through CompareTypes. If the IDs are not of a shared comparable
                        // type, the result stays 0.
                        if (attrib1 != null
                            && attrib2 != null)
                        {
                            bool doCompareStrings = false;
                            sortResult = CompareTypes(attrib1.ID,
                                        attrib2.ID,
                                        ref doCompareStrings);
                            return sortResult;
                        }
                    }
                }
            }
            finally
            {
                // Runs even when the nested comparison throws.
                this.InSecondarySort = false;
            }

            // Reached with a result that was not replaced, or with 0 when the rows do not both
            // carry AFAttribute tags.
            return sortResult;
        }
        /// <summary>
        /// Orders nulls first: both null gives 0, only X null gives -1, only Y null gives 1. When
        /// neither is null it returns kBothNonNull so the caller goes on to compare values.
        /// </summary>
        internal static int NullResult(object objX, object objY)
        {
            if(objX == null && objY == null)
                return 0;
            if (objX == null)
                return -1;
            if (objY == null)
                return 1;
            return kBothNonNull;
        }
        /// <summary>
        /// Descending negates the result. Any other SortOrder, such as None, returns 0 and so makes
        /// every pair equal.
        /// </summary>
        internal static int ConvertOrder(int compareResult,System.Windows.Forms.SortOrder sortOrder)
        {
            if (sortOrder == SortOrder.Ascending)
                return compareResult;
            else
                if (sortOrder == SortOrder.Descending)
                return -compareResult;
            return 0;
        }
        private int ConvertOrder(int compareResult)
        {
            return ConvertOrder(compareResult, SortOrder);
        }

        /// <summary>
        /// Gets/sets the index of the column to sort on
        /// </summary>
        public int SortColumn
        {
            set
            {
                // Stored without a range check. A negative index sorts by RowIndex, and an index
                // beyond a row's cells sorts that row first.
                mSortColumn = value;
            }
            get
            {
                return mSortColumn;
            }
        }

        /// <summary>
        /// Gets/sets the SortOrder value
        /// </summary>
        public System.Windows.Forms.SortOrder SortOrder
        {
            set
            {
                mSortOrder = value;
            }

            get
            {
                return mSortOrder;
            }
        }
        /// <summary>
        /// Gets/sets the secondary column on which first sort occurs when sortcolumn is the same
        /// When the row is tied on the sortcolumn then it is sorted by the secondary sort cell lexicographically
        /// </summary>
        public int SecondarySortColumn
        {
            // Used only when it is non-negative and differs from the column of the current
            // comparison.
            get { return mSecondarySortColumn; }
            set { mSecondarySortColumn = value; }
        }
    }
}
