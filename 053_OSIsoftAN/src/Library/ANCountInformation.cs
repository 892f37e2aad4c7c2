/*
 * Immutable record of search-result counts that also builds the display text for the total once,
 * at construction.
 */
namespace OSIsoft.AN.Library
{
    internal class ANCountInformation
    {
        /// <summary>
        /// Delegates with a filtered-out count of 0.
        /// </summary>
        public ANCountInformation(int count,
            int totalCount,
            bool isTotalCountApproximate)
            : this(count, 0, totalCount, isTotalCountApproximate)
        {
        }

        public ANCountInformation(int count,
            int filteredOutItemsCount,
            int totalCount,
            bool isTotalCountApproximate)
        {
            Count = count;
            TotalCount = totalCount;
            IsTotalCountApproximate = isTotalCountApproximate;
            FilteredOutItemsCount = filteredOutItemsCount;

            // An approximate total is passed through the localized approximate-count format; an
            // exact one is printed as the plain number, e.g. 120 gives "120".
            if (IsTotalCountApproximate)
            {
                TotalCountString = string.Format(LocalizedResources.ApproximateCount, totalCount);
            }
            else
            {
                TotalCountString = $"{totalCount}";
            }
        }

        public int Count { get; private set; }

        public int TotalCount { get; private set; }

        public bool IsTotalCountApproximate { get; private set; }

        public string TotalCountString { get; private set; }

        public int FilteredOutItemsCount { get; private set; }
    }
}
