using System;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Allows you to specify a search criteria for analyses
    /// </summary>
    [Serializable]
    [DataContract]
    internal class ANSearchCriterion
    {
        /// <summary>
        /// The Search field
        /// </summary>
        public enum Field
        {
            /// <summary>
            /// An unknown field to search on. Invalid for specifying a search field.
            /// </summary>
            Unknown = 0,
            /// <summary>
            /// Search ALL fields.
            /// </summary>
            All,
            /// <summary>
            /// Search runtime status
            /// </summary>
            RuntimeStatus,
            /// <summary>Search status</summary>
            Status,
            /// <summary>Search template name</summary>
            Template,
            /// <summary>Search category name</summary>
            Category,
            /// <summary>Search item name</summary>
            ItemName,
        }

        /// <summary>
        /// Returns an Search criterion initialized to find all items
        /// </summary>
        public static readonly ANSearchCriterion All = new ANSearchCriterion(ANSearchCriterion.Field.All, "*");

        /// <summary>
        /// Constructor that takes parameters
        /// </summary>
        /// <param name="field">The field to search on</param>
        /// <param name="criterion">The search criterion</param>
        public ANSearchCriterion(ANSearchCriterion.Field field, string criterion)
        {
            // The field is kept as an int rather than the enum so that an unknown value can still
            // deserialize, and SearchField maps it to Unknown.
            _searchField = (int)field;
            _searchCriterion = criterion;
        }

        #region DataMembers

        [DataMember]
        private int _searchField;
        [DataMember]
        private string _searchCriterion;

        #endregion

        #region Properties

        /// <summary>
        /// Search Field
        /// </summary>
        public Field SearchField
        {
            get
            {
                // The stored int comes over the wire unchecked, so a value from a newer enum or a
                // bad payload reads as Unknown instead of an undefined enum value.
                if (!Enum.IsDefined(typeof(Field), _searchField))
                {
                    return Field.Unknown;
                }

                return (Field)_searchField;
            }
        }

        /// <summary>
        /// Search Criterion
        /// </summary>
        public string SearchCriterion
        {
            get { return _searchCriterion; }
        }

        #endregion
        #region Utilities
        /// <summary>
        /// Standard Hash implementation
        /// </summary>
        /// <returns>Hashcode for the instance</returns>
        public override int GetHashCode()
        {
            // Multiply by 23 and add, seeded with 17; wraparound is allowed, for example 17 * 23 +
            // 5 = 396 before the criterion hash is added.
            unchecked // Overflow is fine, just wrap
            {
                int hash = 17;
                hash = hash * 23 + _searchField.GetHashCode();
                // A null criterion throws here, while Equals treats two nulls as equal, so only
                // non-null criteria are usable as hash keys.
                hash = hash * 23 + _searchCriterion.GetHashCode();
                return hash;
            }
        }

        /// <summary>
        /// Standard Equals() implementation
        /// </summary>
        /// <param name="obj">Object to compare against</param>
        /// <returns>True if obj == this, false otherwise</returns>
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is ANSearchCriterion))
                return false;

            ANSearchCriterion other = (ANSearchCriterion)obj;
            // The comparison is ordinal and case-sensitive, so "Pump" and "pump" are different
            // criteria. It compares the raw int, so two different undefined values are unequal
            // even though both read as Unknown.
            return string.Equals(other._searchCriterion, _searchCriterion) && other._searchField == _searchField;
        }

        #endregion
    }

}
