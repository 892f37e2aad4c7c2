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

        public int Compare(object x, object y)
        {
            if (Order == SortOrder.None || DisallowSorting)
                return 0;
            string xText = ColumnText(x as ListViewItem);
            string yText = ColumnText(y as ListViewItem);
            int result;
            DateTime xDate, yDate;
            double xNumber, yNumber;
            if (CompareType == typeof(DateTime) && DateTime.TryParse(xText, CultureInfo.CurrentCulture, DateTimeStyles.None, out xDate)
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
