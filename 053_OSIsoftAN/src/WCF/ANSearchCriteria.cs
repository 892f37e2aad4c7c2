using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using OSIsoft.AF.Search;

namespace OSIsoft.AN.WCF
{

    /// <summary>
    /// The main PI Analytics.NET Search Criteria. 
    /// (Each item makes a SearchCriteria into a base class for the various search constructions.)
    /// </summary>
    /// <remarks>This is only meant for serialization via WCF to the PI AF Analytics server.</remarks>
    [DataContract]
    internal class ANSearchCriteria
    {
        /// <summary>
        /// Item type, sort field and sort order go over the wire as plain ints. The typed getters
        /// map values outside the enums back to a default, so an unknown value never throws.
        /// </summary>
        [DataMember]
        private int _itemType;
        /// <summary>
        /// Field initializers run only when a constructor is used. DataContractSerializer creates
        /// instances without running them, so a received object missing a list member holds null;
        /// Equals and GetHashCode allow for this.
        /// </summary>
        [DataMember]
        private List<ANSearchCriterion> _searchCriteria = new List<ANSearchCriterion>();
        [DataMember]
        private Guid _databaseContext;
        [DataMember]
        private Guid _piSystemContext;
        [DataMember]
        private int _startIndex;
        /// <summary>
        /// Int32.MaxValue means no practical limit. The constructor that takes
        /// isAllFilterNotSupported relies on this default.
        /// </summary>
        [DataMember]
        private int _maxItems = Int32.MaxValue;
        [DataMember]
        private bool _isAllFilterNotSupported;
        [DataMember]
        private int _sortField;
        [DataMember]
        private int _sortOrder;
        [DataMember]
        private bool _supportsNewSearch;
        [DataMember]
        private List<AFSearchToken> _afSearchCriteria = new List<AFSearchToken>();
        [DataMember]
        private List<AFSearchFilterToken> _afSearchCriteriaFilter = new List<AFSearchFilterToken>();

        /// <summary>
        /// Local constructor to initiate a ANSearchCriteria from another ANSearchCriteria.
        /// Used when a new piece of the search criteria needs to be added.
        /// </summary>
        /// <param name="searchCriteria">The original existing ANSearchCriteria, typically the search criteria from the originating analysis.</param>
        /// <param name="startIndex">The inclusive search start index relative to the startIndex of the original search criteria.</param>
        /// <param name="maxItems">The maximum count of items to search from the startIndex of the original search criteria.</param>
        public ANSearchCriteria(ANSearchCriteria searchCriteria, int startIndex, int maxItems)
        {
            // The lists are copied, but their elements are shared with the source criteria, not
            // cloned.
            if (searchCriteria == null) throw new ArgumentNullException("searchCriteria");

            if (searchCriteria.ANCriteria != null)
                _searchCriteria.AddRange(searchCriteria.ANCriteria);

            if (searchCriteria.AFCriteria != null)
                _afSearchCriteria.AddRange(searchCriteria.AFCriteria);

            if (searchCriteria.AFCriteriaFilter != null)
                _afSearchCriteriaFilter.AddRange(searchCriteria.AFCriteriaFilter);

            _piSystemContext = searchCriteria._piSystemContext;
            _databaseContext = searchCriteria._databaseContext;
            _itemType = searchCriteria._itemType;
            _sortField = searchCriteria._sortField;
            _sortOrder = searchCriteria._sortOrder;
            _isAllFilterNotSupported = searchCriteria._isAllFilterNotSupported;
            _supportsNewSearch = searchCriteria._supportsNewSearch;
            // The given paging values replace the source's paging values as they are; nothing is
            // added to the source's start index.
            _startIndex = startIndex;
            _maxItems = maxItems;
        }

        /// <summary>
        /// Local constructor to initiate a ANSearchCriteria from a single criterion.
        /// </summary>
        /// <param name="type">The ANSearchCriterion kind of item to search for.</param>
        /// <param name="piSystemContext">The origination PI System context of the search.</param>
        /// <param name="databaseContext">The origination PI Database context of the search.</param>
        /// <param name="criterion">The search criterion for this search.</param>
        /// <param name="startIndex">The zero based index to start the search from.</param>
        /// <param name="maxItems">The maximum number of items to search for.</param>
        public ANSearchCriteria(ANSearchItemType type, Guid piSystemContext, Guid databaseContext, ANSearchCriterion criterion, int startIndex = 0, int maxItems = Int32.MaxValue)
        {
            // Only this single-criterion constructor rejects a null criterion.
            if (criterion == null) throw new ArgumentNullException("criterion");

            _searchCriteria.Add(criterion);
            _piSystemContext = piSystemContext;
            _databaseContext = databaseContext;
            _itemType = (int)type;
            _sortField = (int)SortField.Name; // default values
            _sortOrder = (int)SortOrder.Ascending; // default values
            _startIndex = startIndex;
            _maxItems = maxItems;
            _isAllFilterNotSupported = false;
        }

        /// <summary>
        /// Local constructor to initiate a ANSearchCriteria from a single criterion.
        /// </summary>
        /// <param name="type">The ANSearchCriterion kind of item to search for.</param>
        /// <param name="piSystemContext">The origination PI System context of the search.</param>
        /// <param name="databaseContext">The origination PI Database context of the search.</param>
        /// <param name="criterion">The search criterion for this search.</param>
        /// <param name="isAllFilterNotSupported">True to ask to not show the 'AllFilter' message in GUIs for analyses whose categories do not 
        /// completely enumerate all children (typically because of the way categories are determined during the evaluation of each analysis, 
        /// such as UnitOfMeasure.)</param>
        public ANSearchCriteria(ANSearchItemType type, Guid piSystemContext, Guid databaseContext, ANSearchCriterion criterion, bool isAllFilterNotSupported)
        {
            // The criterion is stored without a null check, so the list may hold a null entry;
            // IsValid skips null entries. Paging keeps its defaults: start index 0 and MaxItems
            // Int32.MaxValue. SupportsNewSearch stays false.
            _searchCriteria.Add(criterion);
            _piSystemContext = piSystemContext;
            _databaseContext = databaseContext;
            _itemType = (int)type;
            _sortField = (int)SortField.Name; // default values
            _sortOrder = (int)SortOrder.Ascending; // default values
            _isAllFilterNotSupported = isAllFilterNotSupported;
        }

        /// <summary>
        /// Local constructor to initiate a ANSearchCriteria from one or more e legacy (post version 2.0) AFSearchFilterTokens.
        /// </summary>
        /// <param name="type">ANSearchItemType for this search.</param>
        /// <param name="piSystemContext">Guid of the PI System context of this search.</param>
        /// <param name="databaseContext">Guid of the PI Database context of this search.</param>
        /// <param name="anCriteria">The PI Analytics.NET criteria to filter on.</param>
        /// <param name="afCriteria">The PI AF legacy criteria to filter on (not nevessarily PI AF related, just derived using some legacy filter criteria methods.)</param>
        public ANSearchCriteria(ANSearchItemType type, Guid piSystemContext, Guid databaseContext, IList<ANSearchCriterion> anCriteria, IList<AFSearchFilterToken> afCriteria)
        {
            // Neither list may be null here, because List.AddRange throws ArgumentNullException.
            // CreateLegacyTokens accepts null, but the AddRange on the next line does not.
            _searchCriteria.AddRange(anCriteria);
            // The legacy and new token lists are filled from the same input, so both hold the same
            // filters in the same order.
            _afSearchCriteria.AddRange(CreateLegacyTokens(afCriteria));
            _afSearchCriteriaFilter.AddRange(afCriteria);
            _piSystemContext = piSystemContext;
            _databaseContext = databaseContext;
            _itemType = (int)type;
            _sortField = (int)SortField.Name; // default values
            _sortOrder = (int)SortOrder.Ascending; // default values
            // Paging is left at start index 0 and MaxItems Int32.MaxValue.
            _supportsNewSearch = true;
        }

        /// <summary>
        /// Local constructor to initiate a ANSearchCriteria from one or more e legacy (post version 2.0) AFSearchFilterTokens.
        /// </summary>
        /// <param name="type">ANSearchItemType for this search.</param>
        /// <param name="piSystemContext">Guid of the PI System context of this search.</param>
        /// <param name="databaseContext">Guid of the PI Database context of this search.</param>
        /// <param name="sortField">The way to order multiple search results.</param>
        /// <param name="sortOrder">The ascending/descending state to order multiple search results.</param>
        /// <param name="afCriteria">The PI AF legacy criteria to filter on (not nevessarily PI AF related, just derived using some legacy filter criteria methods.)</param>
        /// <param name="startIndex">The inclusive start index (zero based index) to start for large queries.</param>
        /// <param name="maxItems">The max number of items to search for.</param>
        public ANSearchCriteria(ANSearchItemType type, Guid piSystemContext, Guid databaseContext, int sortField, int sortOrder,
            IList<AFSearchFilterToken> afCriteria, int startIndex = 0, int maxItems = Int32.MaxValue)
        {
            // No AN criteria are added, so ANCriteria is empty and only the AF token lists
            // describe the search. afCriteria must not be null, for the same AddRange reason as
            // above.
            _afSearchCriteria.AddRange(CreateLegacyTokens(afCriteria));
            _afSearchCriteriaFilter.AddRange(afCriteria);
            _piSystemContext = piSystemContext;
            _databaseContext = databaseContext;
            _itemType = (int)type;
            // The sort values are stored raw. SortByField and OrderBy fall back to Name and
            // Ascending when a value is outside the enum.
            _sortField = sortField;
            _sortOrder = sortOrder;
            _supportsNewSearch = true;
            _startIndex = startIndex;
            _maxItems = maxItems;
        }

        /// <summary>
        /// Gets the ANSearchItemType for this search.
        /// </summary>
        public ANSearchItemType ItemType
        {
            get
            {
                // IsDefined checks the raw int against the enum's defined values. Any undefined
                // number reads as Analysis rather than being cast through.
                if (!Enum.IsDefined(typeof(ANSearchItemType), _itemType))
                    return ANSearchItemType.Analysis; // Really a safeguard just in case.

                return (ANSearchItemType)_itemType;
            }
        }

        /// <summary>
        /// Gets what field to sort any multiple results by.
        /// </summary>
        public SortField SortByField
        {
            get
            {
                if (!Enum.IsDefined(typeof(SortField), _sortField))
                    return SortField.Name; // Really a safeguard just in case.

                return (SortField)_sortField;
            }
        }

        /// <summary>
        /// Gets how to order any multiple results (ascending/descending).
        /// </summary>
        public SortOrder OrderBy
        {
            get
            {
                if (!Enum.IsDefined(typeof(SortOrder), _sortOrder))
                    return SortOrder.Ascending; // Really a safeguard just in case.

                return (SortOrder)_sortOrder;
            }
        }

        /// <summary>
        /// Gets the PI system context Guid of this search.
        /// </summary>
        public Guid PISystemContext { get { return _piSystemContext; } }

        /// <summary>
        /// Gets the PI database context Guid of this search.
        /// </summary>
        public Guid DatabaseContext { get { return _databaseContext; } }

        /// <summary>
        /// Gets the inclusive start index for searching. (zero based starting index)
        /// </summary>
        public int StartIndex { get { return _startIndex; } }

        /// <summary>
        /// Gets the inclusive maximum number of items to search for.
        /// </summary>
        public int MaxItems { get { return _maxItems; } }

        /// <summary>
        /// Gets or sets the setting for whether an item should return the 'AllFilter' or not when searching for a category.
        /// 
        /// Not all analyses have categories for which 'All' makes any sense to the design of the analysis, in which case some UI details change.
        /// </summary>
        public bool IsAllFilterNotSupported { get { return _isAllFilterNotSupported; } set { _isAllFilterNotSupported = value; } }

        /// <summary>
        /// Gets or sets a value indicating whether the PISystem supports new style search using the modern AN search service.
        /// </summary>
        public bool SupportsNewSearch { get { return _supportsNewSearch; } set { _supportsNewSearch = value; } }

        /// <summary>
        /// Gets the ANSearchCriterion for this ANSearchCriteria. There will be essentially one criterion for browsing, but searching
        /// can combine multiple criteria to filter any search.
        /// </summary>
        public IReadOnlyCollection<ANSearchCriterion> ANCriteria
        {
            get { return _searchCriteria; }
        }

        /// <summary>
        /// Gets a collection of AFSearchTokens specific to this search criteria object; this returns legacy (pre v3.0) AFSearchTokens.
        /// 
        /// Deprecated in favor
        /// of <see cref="AFCriteriaFilter"/>, the newer version. 
        /// </summary>
        [Obsolete]
        public IReadOnlyCollection<AFSearchToken> AFCriteria
        {
            get { return _afSearchCriteria; }
        }

        /// <summary>
        /// Gets a collection of AFSearchFilterTokens specific to this search criteria object; this returns new (post v3.0) AFSearchFilterTokens.
        /// </summary>
        public IReadOnlyCollection<AFSearchFilterToken> AFCriteriaFilter
        {
            get { return _afSearchCriteriaFilter; }
        }

        /// <summary>
        /// Gets a value indicating whether the given search is valid for request in the PI System.
        /// </summary>
        /// <returns>True if the given search is valid for request in the PI System, false otherwise.</returns>
        public bool IsValid
        {
            get
            {
                // && binds tighter than ||, so the second line is one clause. It fails only when
                // there is no non-null AN criterion and both AF lists are null. Constructed
                // instances always have non-null AF lists, so a search with no AN criteria and
                // empty AF lists still passes, as long as both context Guids are set.
                if (ANCriteria == null ||
                    !ANCriteria.Where(c => c != null).Any() && AFCriteria == null && AFCriteriaFilter == null ||
                    DatabaseContext.Equals(Guid.Empty) ||
                    PISystemContext.Equals(Guid.Empty))
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Determines if the specified ANSearchCriteria are equal.
        /// </summary>
        /// <param name="lhs">The left hand side value.</param>
        /// <param name="rhs">The right hand side value.</param>
        /// <returns>True if lhs equals rhs.</returns>
        public static bool operator ==(ANSearchCriteria lhs, ANSearchCriteria rhs)
        {
            // The cast to object avoids calling this operator again and recursing. Two nulls are
            // equal.
            if ((object)lhs == null)
                return (object)rhs == null;

            return lhs.Equals(rhs); // I only care if the values are equal, not the reference.
        }

        /// <summary>
        /// Determines if the specified ANSearchCriteria are not equal.
        /// </summary>
        /// <param name="lhs">The left hand side value.</param>
        /// <param name="rhs">The right hand side value.</param>
        /// <returns>True if lhs does not equal rhs.</returns>
        public static bool operator !=(ANSearchCriteria lhs, ANSearchCriteria rhs)
        {
            // This is defined through == so the two operators can never disagree.
            return !(lhs == rhs);
        }

        /// <summary>
        /// Converts all tokens into new style AFSearchFilterTokens.
        /// </summary>
        /// <param name="filterTokens">AFSearchTokens to convert from.</param>
        /// <returns>Converted AFSearchFilterTokens, if there were any.</returns>
        public static IList<AFSearchFilterToken> CreateNewTokens(IReadOnlyCollection<AFSearchToken> filterTokens)
        {
            // The result is never null; null input gives an empty list. The AFSearchFilterToken
            // constructor takes (filter, value, operator), unlike the legacy token, which takes
            // operator before value.
            IList<AFSearchFilterToken> newTokens = new List<AFSearchFilterToken>();

            if (filterTokens != null)
            {
                foreach (var filterToken in filterTokens)
                    newTokens.Add(new AFSearchFilterToken(filterToken.Filter, filterToken.Value, filterToken.Operator));
            }

            return newTokens;
        }

        /// <summary>
        /// Gets the hash of this object.
        /// </summary>
        /// <returns>The hash of this object.</returns>
        public override int GetHashCode()
        {
            // The hash is seeded with 17, then the scalar fields are folded in, then each list
            // element in list order. Element order therefore changes the hash, matching Equals,
            // which compares by position.
            var hash = GetHash(17, new[]
            {
                _itemType.GetHashCode(), _piSystemContext.GetHashCode(), _databaseContext.GetHashCode(),
                _sortField.GetHashCode(), _sortOrder.GetHashCode(), _startIndex.GetHashCode(), _maxItems.GetHashCode(),
                _isAllFilterNotSupported.GetHashCode(), _supportsNewSearch.GetHashCode()
            });
            // Lists can be null only on a deserialized instance; a null list adds nothing to the
            // hash.
            if (_searchCriteria != null)
            {
                foreach (var criterion in _searchCriteria)
                    hash = GetHash(hash, new[] { criterion == null ? 0 : criterion.GetHashCode() });
            }

            if (_afSearchCriteria != null)
            {
                foreach (var criterion in _afSearchCriteria)
                    hash = GetHash(hash, new[] { criterion.GetHashCode() });
            }

            if (_afSearchCriteriaFilter != null)
            {
                foreach (var criterion in _afSearchCriteriaFilter)
                    hash = GetHash(hash, new[] { criterion.GetHashCode() });
            }

            return hash;
        }

        /// <summary>
        /// Determines if the specified object is equal to this object.
        /// </summary>
        /// <param name="obj">The object to compare to.</param>
        /// <returns>True if obj equals this object.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is ANSearchCriteria))
                return false;

            ANSearchCriteria search = (ANSearchCriteria)obj;

            // Scalar fields are compared first, so the list checks run only when all of them
            // match.
            if (search._databaseContext != _databaseContext ||
               search._itemType != _itemType ||
               search._piSystemContext != _piSystemContext ||
               search._sortField != _sortField ||
               search._sortOrder != _sortOrder ||
               search._startIndex != _startIndex ||
               search._maxItems != _maxItems ||
               search._isAllFilterNotSupported != _isAllFilterNotSupported ||
               search._supportsNewSearch != _supportsNewSearch)
                return false;

            // Check if BOTH are null (equals), or if one of them is OR the counts aren't 0.
            if (_searchCriteria == null && _afSearchCriteria == null)
                return search._searchCriteria == null && search._afSearchCriteria == null;
            // Once a null list is found on this side, the result depends only on whether the
            // matching lists on the other side are null; no elements are compared.
            if (_searchCriteria == null && _afSearchCriteriaFilter == null)
                return search._searchCriteria == null && search._afSearchCriteriaFilter == null;
            if (_searchCriteria == null)
                return search._searchCriteria == null;
            if (_afSearchCriteria == null)
                return search._afSearchCriteria == null;
            if (_afSearchCriteriaFilter == null)
                return search._afSearchCriteriaFilter == null;
            // Counts are checked before the loops below, so indexing the other side's lists stays
            // in range.
            if (search._searchCriteria == null || search._searchCriteria.Count != _searchCriteria.Count)
                return false;
            if (search._afSearchCriteria == null || search._afSearchCriteria.Count != _afSearchCriteria.Count)
                return false;
            if (search._afSearchCriteriaFilter == null || search._afSearchCriteriaFilter.Count != _afSearchCriteriaFilter.Count)
                return false;

            // The comparison is position by position, so the same criteria in a different order
            // are unequal. Each element's own Equals decides; a null AN criterion equals only a
            // null one.
            for (var pos = 0; pos < _searchCriteria.Count; pos++)
            {
                if (!Equals(_searchCriteria[pos], search._searchCriteria[pos])) return false;
            }

            for (var pos = 0; pos < _afSearchCriteria.Count; pos++)
            {
                if (!_afSearchCriteria[pos].Equals(search._afSearchCriteria[pos])) return false;
            }

            for (var pos = 0; pos < _afSearchCriteriaFilter.Count; pos++)
            {
                if (!_afSearchCriteriaFilter[pos].Equals(search._afSearchCriteriaFilter[pos])) return false;
            }

            return true;
        }

        /// <summary>
        /// This is the same fold as in the recalculation criteria. For example GetHash(17, 1, 2) =
        /// (17*23+1)*23+2 = 9018. Overflow wraps in an unchecked context.
        /// </summary>
        private static int GetHash(int hash, params int[] hashes)
        {
            foreach (var localHash in hashes)
                hash = (hash * 23) + localHash;

            return hash;
        }

        /// <summary>
        /// The result is never null; null input gives an empty list. The AFSearchToken constructor
        /// takes (filter, operator, value, ...), the reverse of the new token's value/operator
        /// order, and its last argument is always null here.
        /// </summary>
        private static IList<AFSearchToken> CreateLegacyTokens(IList<AFSearchFilterToken> filterTokens)
        {
            IList<AFSearchToken> legacyTokens = new List<AFSearchToken>();

            if (filterTokens != null)
            {
                foreach (var filterToken in filterTokens)
                    legacyTokens.Add(new AFSearchToken(filterToken.Filter, filterToken.Operator, filterToken.Value, (string)null));
            }

            return legacyTokens;
        }

        /// <summary>
        /// The values by which to sort the results in the PI System (currently only name.)
        /// </summary>
        public enum SortField
        {
            /// <summary>
            /// The name of items in an asset database (such as the name of an analysis.)
            /// </summary>
            Name = 0
        }

        /// <summary>
        /// The direction by which to sort the results in the PI System.
        /// </summary>
        public enum SortOrder
        {
            /// <summary>
            /// Sorted in ascending order [0..1...].
            /// </summary>
            Ascending = 0,

            /// <summary>
            /// Sorted in descending order [...1...0].
            /// </summary>
            Descending = 1
        }
    }
}
