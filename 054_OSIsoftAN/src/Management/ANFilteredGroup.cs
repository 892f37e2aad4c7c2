using System;

namespace OSIsoft.AN.Management
{
    /// <summary>
    /// Defines a group with its search criterion filter.
    /// </summary>
    internal class ANFilteredGroup
    {
        /// <summary>
        /// Random per process, so the key of the All group can never equal the key of a real group.
        /// </summary>
        private static readonly string AllFilterGuid = System.Guid.NewGuid().ToString();

        private readonly object _key;
        private readonly string _displayName;
        private readonly WCF.ANSearchCriterion _searchCriterion;

        /// <summary>
        /// Count associated with this filter; a negative value indicates the count is not shown
        /// </summary>
        private int _count;
        /// <summary>
        /// When true, ToString prefixes the count with "~".
        /// </summary>
        private bool _isCountApproximate;
        private bool? _isCountFromBelowAF27;

        /// <summary>
        /// Initialize an <c>ANFilteredGroup</c>.
        /// </summary>
        /// <param name="key">The utility to compare groups.</param>
        /// <param name="searchCriterion">The search criterion.</param>
        /// <param name="count">The count associated with these criterion.</param>
        /// <param name="isCountApproximate">Flag indicating if the count passed is approximate.</param>
        public ANFilteredGroup(object key, WCF.ANSearchCriterion searchCriterion, int count, bool isCountApproximate = false, bool? isCountFromBelowAF27 = null)
            : this(key, key != null ? key.ToString() : string.Empty, searchCriterion, count, isCountApproximate, isCountFromBelowAF27)
        { }

        /// <summary>
        /// Initialize an <c>ANFilteredGroup</c> without specifying a count.
        /// </summary>
        /// <param name="key">The utility to compare groups.</param>
        /// <param name="displayName">The represented display name.</param>
        /// <param name="searchCriterion">The search criterion.</param>
        public ANFilteredGroup(object key, string displayName, WCF.ANSearchCriterion searchCriterion)
            : this(key, displayName, searchCriterion, int.MinValue, false)
        { }

        /// <summary>
        /// Initialize an <c>ANFilteredGroup</c>.
        /// </summary>
        /// <param name="key">The utility to compare groups.</param>
        /// <param name="displayName">The represented display name.</param>
        /// <param name="searchCriterion">The search criterion.</param>
        /// <param name="count">The count for these criterion.</param>
        /// <param name="isCountApproximate">Flag indicating if the count passed is approximate.</param>
        public ANFilteredGroup(object key, string displayName, WCF.ANSearchCriterion searchCriterion, int count, bool isCountApproximate = false, bool? isCountFromBelowAF27 = null)
        {
            // The criterion is required; the key and display name may be null.
            if (searchCriterion == null) throw new ArgumentNullException("searchCriterion");

            this._key = key;
            this._displayName = displayName;
            this._count = count;
            this._searchCriterion = searchCriterion;
            this._isCountApproximate = isCountApproximate;
            this._isCountFromBelowAF27 = isCountFromBelowAF27;
        }

        /// <summary>
        /// Gets the key.
        /// </summary>
        public object Key
        {
            get { return this._key; }
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        public string DisplayName
        {
            get { return this._displayName; }
        }

        /// <summary>
        /// Gets the object count.
        /// </summary>
        public int Count
        {
            get { return _count; }
        }

        /// <summary>
        /// Gets whether or not the count was obtained from a version below AF 2.7.
        /// </summary>
        public bool? IsCountFromBelowAF27
        { 
            get { return _isCountFromBelowAF27; }
        }

        /// <summary>
        /// Gets the search criterion.
        /// </summary>
        public WCF.ANSearchCriterion SearchCriterion
        {
            get { return this._searchCriterion; }
        }

        /// <summary>
        /// Gets an instance initialized with all filter.
        /// </summary>
        /// <param name="count">Cached count corresponding to selection of "ALL"</param>
        /// <param name="isCountApproximate">Flag indicating if the count passed is approximate.</param>
        /// <returns>ANFilteredGroup instance.</returns>
        public static ANFilteredGroup AllFilterWithCount(int count, bool isCountApproximate=false)
        {
            // Every All instance shares AllFilterGuid as its key, so all All groups compare equal
            // whatever their counts.
            return new ANFilteredGroup(AllFilterGuid, LocalizedResources.N_AllFilter, WCF.ANSearchCriterion.All, count, isCountApproximate);
        }

        /// <summary>
        /// An instance of ANFilteredGroup with a negative count (indicating it should not be shown)
        /// </summary>
        /// <returns></returns>
        public static ANFilteredGroup AllFilterWithoutCount()
        {
            return new ANFilteredGroup(AllFilterGuid, LocalizedResources.N_AllFilter, WCF.ANSearchCriterion.All, int.MinValue, false);
        }

        /// <summary>
        /// A negative count shows only the name; otherwise the result looks like "Pumps (12)", or
        /// "Pumps (~12)" when the count is approximate.
        /// </summary>
        public override string ToString()
        {
            if (this._count < 0)
            {
                return string.Format("{0}", DisplayName);
            }
            else
            {
                if (this._isCountApproximate)
                {
                    return string.Format("{0} (~{1})", DisplayName, _count);
                }

                return string.Format("{0} ({1})", DisplayName, _count);
            }
        }

        /// <summary>
        /// Hash and equality use only Key, so groups with the same key but different counts or
        /// names are treated as the same group.
        /// </summary>
        public override int GetHashCode()
        {
            // A null key hashes like an empty string, which agrees with Equals treating two null
            // keys as equal.
            return Key == null ? string.Empty.GetHashCode() : Key.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (this == obj) return true;

            ANFilteredGroup other = obj as ANFilteredGroup;
            if (other == null) return false;

            return Key == null ? other.Key == null : this.Key.Equals(other.Key);
        }
    }
}
