/*
 * Sorts list-box entries by their ToString text for ArrayList.Sort. Null entries go after all
 * others, and when the flag is set, empty strings also go after every non-empty one. The remaining
 * entries compare case-insensitively in the current culture. Example with the flag set: "b", "",
 * "A" sorts to "A", "b", "".
 */
using System.Collections;

namespace ListBoxEx
{
    internal class ListBoxCompareClass : IComparer
    {
        public bool mbDoNotSortEmptyItems;

        public ListBoxCompareClass(bool bDonNotSortEmptyItems)
        {
            mbDoNotSortEmptyItems = bDonNotSortEmptyItems;
        }
        #region IComparer Members

        int IComparer.Compare(object x, object y)
        {
            if (x == null)
            {
               if (y != null)
               {
                  return 1;
               }
               return 0;
            }
            if (y == null)
               return -1;
            string strName1 = x.ToString();
            string strName2 = y.ToString();
            // With the flag clear, empty text takes part in the ordinary comparison.
            if (mbDoNotSortEmptyItems)
            {
                if (ListBoxEx.Empty(strName1))
                {
                    return ListBoxEx.Empty(strName2) ? 0 : 1;
                }
                if (ListBoxEx.Empty(strName2))
                {
                    return -1;
                }

            }
            CaseInsensitiveComparer caseInsCompare = new CaseInsensitiveComparer(System.Globalization.CultureInfo.CurrentCulture);
            return caseInsCompare.Compare(strName1, strName2);
        }

        #endregion
    }
}
