/*
 * Supplies two case-insensitive, current-culture orderings: one ranks analysis viewables by their
 * names, the other ranks category strings while forcing the localized no-category label ahead of
 * everything else.
 */
using OSIsoft.AF.Analysis;
using System.Collections.Generic;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Compares 2 IANAnalysisViewables by name
    /// </summary>
    class AnalysisNameComparer : IComparer<IANAnalysisViewable>
    {
        IComparer<string> _comparer;

        public AnalysisNameComparer()
        {
            _comparer = System.StringComparer.CurrentCultureIgnoreCase;
        }

        public int Compare(IANAnalysisViewable x, IANAnalysisViewable y)
        {
            // A null item is compared as an empty name rather than throwing, so two nulls compare
            // as equal.
            string one = x == null ? string.Empty : x.Name;
            string two = y == null ? string.Empty : y.Name;

            return _comparer.Compare(one, two);
        }
    }

    /// <summary>
    /// Compares 2 strings by name
    /// </summary>
    class CategoriesNameComparer : IComparer<string>
    {
        IComparer<string> _comparer;

        public CategoriesNameComparer()
        {
            _comparer = System.StringComparer.CurrentCultureIgnoreCase;
        }

        public int Compare(string x, string y)
        {
            // The check is an exact ordinal string match, so only the label itself is special;
            // against any other value, such as "Alpha", it returns -1 (or 1 when on the right),
            // putting uncategorized entries first.
            if (x == LocalizedResources.N_NoCategory)
            {
                if (y == LocalizedResources.N_NoCategory)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (y == LocalizedResources.N_NoCategory)
                {
                    return 1;
                }
                else
                {
                    return _comparer.Compare(x, y);
                }
            }
        }
    }
}
