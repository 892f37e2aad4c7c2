using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Sorts the items of a list view by the text of one column, numbers inside names by their value
    /// ("Tank 2" before "Tank 10"), or as dates or other types when <see cref="CompareType"/> says so.
    /// </summary>
    public class ListViewColumnSorter : IComparer
    {
        /// <summary>The column sorted by.</summary>
        public int SortColumn { get; set; }

        /// <summary>The direction; None leaves the items unsorted.</summary>
        public SortOrder Order { get; set; } = SortOrder.None;

        /// <summary>The type the column's texts are compared as; null or string compares them as names.</summary>
        public Type CompareType { get; set; }

        /// <summary>Set while items are added in bulk, so the list does not sort each time.</summary>
        public bool DisallowSorting { get; set; }

        /// <summary>Whether versions are compared by their effective dates.</summary>
        public bool UseAFVersionEffectiveDate { get; set; }

        /// <summary>The column holds numbers: its texts are compared by value ("9" before "10").</summary>
        public bool UseNumericSort { get; set; }

        /// <summary>
        /// The column's cells keep their real value (an AFTime, a DateTime, a number) in the sub-item
        /// Tag, and the items are ordered by that value instead of the shown text.
        /// </summary>
        public bool UseTagSort { get; set; }

        /// <summary>The column mixes text and numbers ("10 AAA", " 1 BBB"): compared as names with numbers inside.</summary>
        public bool UseAlphaNumericSort { get; set; }

        private SortOrder mSavedOrder = SortOrder.None;
        private bool mOrderCleared;

        /// <summary>
        /// Turns sorting off while items are added one by one (for example a new case), keeping the
        /// order so <see cref="RestoreSortOrder"/> can put it back.
        /// </summary>
        public void ClearSortOrder()
        {
            if (!mOrderCleared)
            {
                mSavedOrder = Order;
                mOrderCleared = true;
            }
            Order = SortOrder.None;
        }

        /// <summary>
        /// Puts back the order saved by <see cref="ClearSortOrder"/>; does nothing when it was not cleared.
        /// </summary>
        public void RestoreSortOrder()
        {
            if (!mOrderCleared)
                return;
            Order = mSavedOrder;
            mOrderCleared = false;
        }

        public int Compare(object x, object y)
        {
            if (Order == SortOrder.None || DisallowSorting)
                return 0;
            if (UseTagSort)
            {
                int? tagResult = CompareTags(x as ListViewItem, y as ListViewItem);
                if (tagResult.HasValue)
                    return Order == SortOrder.Descending ? -tagResult.Value : tagResult.Value;
            }
            string xText = ColumnText(x as ListViewItem);
            string yText = ColumnText(y as ListViewItem);
            int result;
            DateTime xDate, yDate;
            double xNumber, yNumber;
            if (UseNumericSort
                && double.TryParse(xText, NumberStyles.Any, CultureInfo.CurrentCulture, out xNumber)
                && double.TryParse(yText, NumberStyles.Any, CultureInfo.CurrentCulture, out yNumber))
                result = xNumber.CompareTo(yNumber);
            else if (UseNumericSort && !UseAlphaNumericSort && (IsNumber(xText) != IsNumber(yText)))
                // Numbers come before texts such as "No Data" in a numeric column.
                result = IsNumber(xText) ? -1 : 1;
            else if (CompareType == typeof(DateTime) && DateTime.TryParse(xText, CultureInfo.CurrentCulture, DateTimeStyles.None, out xDate)
                && DateTime.TryParse(yText, CultureInfo.CurrentCulture, DateTimeStyles.None, out yDate))
                result = xDate.CompareTo(yDate);
            else if (CompareType != null && CompareType != typeof(string) && AFHelper.IsNumeric(CompareType)
                && double.TryParse(xText, NumberStyles.Any, CultureInfo.CurrentCulture, out xNumber)
                && double.TryParse(yText, NumberStyles.Any, CultureInfo.CurrentCulture, out yNumber))
                result = xNumber.CompareTo(yNumber);
            else
                result = SpecialSort(xText, yText);
            return Order == SortOrder.Descending ? -result : result;
        }

        private static bool IsNumber(string text)
        {
            double number;
            return double.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out number);
        }

        /// <summary>
        /// Compares the Tag values of the sorted column; null when either cell has no comparable
        /// tag, so the caller falls back to the text. Cells without a tag sort first.
        /// </summary>
        private int? CompareTags(ListViewItem x, ListViewItem y)
        {
            object xTag = ColumnTag(x);
            object yTag = ColumnTag(y);
            if (xTag == null && yTag == null)
                return null;
            if (xTag == null)
                return -1;
            if (yTag == null)
                return 1;
            if (xTag.GetType() == yTag.GetType() && xTag is IComparable)
                return ((IComparable)xTag).CompareTo(yTag);
            return null;
        }

        private object ColumnTag(ListViewItem item)
        {
            if (item == null || SortColumn >= item.SubItems.Count || SortColumn < 0)
                return null;
            // Column 0 is the item itself; its sub-item tag is the item's own tag only when a
            // cell value was stored there, so the item tag (the AF object) is not used.
            return item.SubItems[SortColumn].Tag;
        }

        private string ColumnText(ListViewItem item)
        {
            if (item == null)
                return string.Empty;
            return SortColumn < item.SubItems.Count ? item.SubItems[SortColumn].Text : string.Empty;
        }

        /// <summary>
        /// Compares names ignoring case, taking runs of digits as numbers, so "Tank 2" sorts before "Tank 10".
        /// </summary>
        public static int SpecialSort(string x, string y)
        {
            x = x ?? string.Empty;
            y = y ?? string.Empty;
            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int iStart = i, jStart = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    string xDigits = x.Substring(iStart, i - iStart).TrimStart('0');
                    string yDigits = y.Substring(jStart, j - jStart).TrimStart('0');
                    if (xDigits.Length != yDigits.Length)
                        return xDigits.Length.CompareTo(yDigits.Length);
                    int digits = string.CompareOrdinal(xDigits, yDigits);
                    if (digits != 0)
                        return digits;
                }
                else
                {
                    int c = string.Compare(x, i, y, j, 1, StringComparison.CurrentCultureIgnoreCase);
                    if (c != 0)
                        return c;
                    i++;
                    j++;
                }
            }
            return (x.Length - i).CompareTo(y.Length - j);
        }
    }
}
