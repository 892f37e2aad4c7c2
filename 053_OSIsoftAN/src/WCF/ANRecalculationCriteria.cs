using OSIsoft.AF.Time;
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// The criteria for estimating the cost of a recalculation.
    /// </summary>
    /// <remarks>This is only meant for serialization via WCF to the PI AF Analytics server.</remarks>
    [DataContract]
    internal class ANRecalculationCriteria
    {
        /// <summary>
        /// Private fields carry the DataMember attributes, so the field names are the wire member
        /// names; renaming one changes the serialized contract.
        /// </summary>
        [DataMember]
        private AFTimeRange _timeRange;
        [DataMember]
        private ANRecalculationBoundaryType _boundaryType;
        [DataMember]
        private ANRecalculationTimeSearchMode _timeSearchMode;
        [DataMember]
        private ANRecalculationMode _mode;
        [DataMember]
        private ANRecalculationMode _eventframeOutputMode;
        [DataMember]
        private bool _createJobTracker;
        [DataMember]
        private string _requestingUser;
        [DataMember]
        private ANSearchCriteria _searchCriteria = null;
        [DataMember]
        private bool _recalculateDependentAnalyses;

        /// <summary>
        /// Local constructor to initiate a ANRecalculationCriteria from a ANSearchCriteria.
        /// </summary>
        /// <param name="searchCriteria">The search criteria used in this recalculation.</param>
        public ANRecalculationCriteria(ANSearchCriteria searchCriteria)
        {
            // The reference is stored as given, not copied, and null is accepted; later edits to
            // the passed criteria show through here.
            _searchCriteria = searchCriteria;
        }

        /// <summary>
        /// Gets or sets the time range of the recalculation.
        /// </summary>
        public AFTimeRange TimeRange { get { return _timeRange; } set { _timeRange = value; } }

        /// <summary>
        /// Gets or sets the recalculation boundary type.
        /// </summary>
        public ANRecalculationBoundaryType BoundaryType { get { return _boundaryType; } set { _boundaryType = value; } }

        /// <summary>
        /// Gets or sets the recalculation time search mode.
        /// </summary>
        public ANRecalculationTimeSearchMode TimeSearchMode { get { return _timeSearchMode; } set { _timeSearchMode = value; } }

        /// <summary>
        /// Gets or sets the recalculation mode. If set this overrides whatever the analysis normally does.
        /// </summary>
        public ANRecalculationMode Mode { get { return _mode; } set { _mode = value; } }

        /// <summary>
        /// Gets or sets the event frame output mode. If set to None, this overrides what the analysis does
        /// for event frame output. If set to AlwaysRecalculate, the the normal behavior applies for event frame output.
        /// Overrides associated analysis behaviors.
        /// </summary>
        public ANRecalculationMode EFOutputMode { get { return _eventframeOutputMode; } set { _eventframeOutputMode = value; } }

        /// <summary>
        /// Gets or sets a value indicating whether to create a new recalculation job tracker.
        /// </summary>
        public bool CreateJobTracker { get { return _createJobTracker; } set { _createJobTracker = value; } }

        /// <summary>
        /// Gets or sets the requesting user.
        /// </summary>
        public string RequestingUser { get { return _requestingUser; } set { _requestingUser = value; } }

        /// <summary>
        /// Gets or sets the search criteria.
        /// </summary>
        public ANSearchCriteria SearchCriteria { get { return _searchCriteria; } set { _searchCriteria = value; } }

        /// <summary>
        /// Gets or sets a value indicating whether or not dependent analyses should also be recalculated.
        /// </summary>
        public bool RecalculateDependentAnalyses { get { return _recalculateDependentAnalyses; } set { _recalculateDependentAnalyses = value; } }

        /// <summary>
        /// Determines if the specified ANRecalculationCriterias are equal.
        /// </summary>
        /// <param name="lhs">The left hand side value.</param>
        /// <param name="rhs">The right hand side value.</param>
        /// <returns>True if lhs equals rhs.</returns>
        public static bool operator ==(ANRecalculationCriteria lhs, ANRecalculationCriteria rhs)
        {
            // The cast to object keeps this check from calling this operator again and recursing.
            // Two nulls are equal, and a null left side never equals a non-null right side.
            if ((object)lhs == null)
                return (object)rhs == null;

            return lhs.Equals(rhs); // I only care if the values are equal, not the reference.
        }

        /// <summary>
        /// Determines if the specified ANRecalculationCriterias are not equal.
        /// </summary>
        /// <param name="lhs">The left hand side value.</param>
        /// <param name="rhs">The right hand side value.</param>
        /// <returns>True if lhs does not equal rhs.</returns>
        public static bool operator !=(ANRecalculationCriteria lhs, ANRecalculationCriteria rhs)
        {
            // This is defined through == so the two operators can never disagree.
            return !(lhs == rhs);
        }

        /// <summary>
        /// Gets the hash of this object.
        /// </summary>
        /// <returns>The hash of this object.</returns>
        public override int GetHashCode()
        {
            // A null SearchCriteria or RequestingUser contributes 0 to the hash.
            // RecalculateDependentAnalyses is left out of the hash,
            // matching Equals, which also ignores it.
            return GetHash((object)SearchCriteria == null ? 0 : SearchCriteria.GetHashCode(), new int[] { _timeRange.GetHashCode(), _boundaryType.GetHashCode(), _timeSearchMode.GetHashCode(), _mode.GetHashCode(), _eventframeOutputMode.GetHashCode(), _createJobTracker.GetHashCode(), _requestingUser == null ? 0 : _requestingUser.GetHashCode() });
        }

        /// <summary>
        /// Determines if the specified object is equal to this object.
        /// </summary>
        /// <param name="obj">The object to compare to.</param>
        /// <returns>True if obj equals this object.</returns>
        public override bool Equals(object obj)
        {
            // The type test also passes for subclasses of ANRecalculationCriteria.
            if (obj == null || !(obj is ANRecalculationCriteria))
                return false;

            var criteria = (ANRecalculationCriteria)obj;

            // SearchCriteria is compared through ANSearchCriteria's value operator, and
            // RequestingUser by string ==, which is ordinal and case-sensitive. Two criteria that
            // differ only in RecalculateDependentAnalyses compare equal.
            if (criteria.SearchCriteria != SearchCriteria ||
                criteria._timeRange != _timeRange ||
                criteria._boundaryType != _boundaryType ||
                criteria._timeSearchMode != _timeSearchMode ||
                criteria._mode != _mode ||
                criteria.EFOutputMode != _eventframeOutputMode ||
                criteria._createJobTracker != _createJobTracker ||
                criteria._requestingUser != _requestingUser
                )
                return false;

            return true;
        }

        /// <summary>
        /// Get the text summary description of this search items.
        /// </summary>
        /// <returns>The text summary of this search item.</returns>
        public override string ToString()
        {
            var tempString = new StringBuilder();
            // TimeRange is formatted by AFTimeRange's own ToString. The line always ends in a
            // newline, so an empty result never occurs.
            tempString.AppendLine((string.Format("Time range: {0}, Mode: {1}, Eventframe Mode: {2}. ", TimeRange, Mode.ToString(), EFOutputMode.ToString())));
            // With no search criteria only the summary line is written.
            if (SearchCriteria != null && SearchCriteria.ANCriteria != null)
            {
                foreach (var criterion in SearchCriteria.ANCriteria)
                    tempString.AppendLine((string.Format("Field: {0}, Value: {1}", criterion.SearchField.ToString(), criterion.SearchCriterion.ToString())));
            }
            return tempString.ToString();
        }

        /// <summary>
        /// Multiply-and-add folds each value into the seed, so order matters. For example
        /// GetHash(1, 2, 3) = (1*23+2)*23+3 = 578. In an unchecked context overflow wraps instead
        /// of throwing.
        /// </summary>
        private static int GetHash(int hash, params int[] hashes)
        {
            foreach (var localHash in hashes)
                hash = (hash * 23) + localHash;

            return hash;
        }
    }
}
