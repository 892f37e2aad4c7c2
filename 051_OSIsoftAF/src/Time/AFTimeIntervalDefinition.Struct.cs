using System;
using System.Diagnostics;

namespace OSIsoft.AF.Time
{
    /// <summary>
    /// Represents a time interval definition. Used with certain method such as AFChangeInfo.FindChanges and AFChangeInfo.FindIntervalSummary
    /// </summary>
    [Serializable]
    public struct AFTimeIntervalDefinition : IEquatable<AFTimeIntervalDefinition>
    {
        #region Properties

        /// <summary>
        /// Gets the overall time range associated with then interval.
        /// </summary>
        public AFTimeRange Range { get; private set; }

        /// <summary>
        /// The number of time intervals contained in the definition.
        /// </summary>
        public int NumberOfIntervals { get; private set; }

        #endregion

        /// <summary>
        /// Returns a string representation of the time interval
        /// </summary>
        public override string ToString()
        {
            // The range is passed first and the count second, to match the placeholder order the
            // resource format expects.
            return AFSupport.FormatString(Properties.Resources.FMT_TimeIntervalDefinition, Range, NumberOfIntervals);
        }

        #region Construction

        /// <summary>
        /// Initializes a new instance of the AFTimeIntervalDefinition struct.  A time interval definition is specified
        /// with the time range to consider as a whole and a number of subparts to separate
        /// the range into.
        /// For example given the time range between the times of 1p and 4p, splitting
        /// the range into three sub intervals would create the logical intervals from 1p to 2p,
        /// 2p to 3p and 3p to 4p.
        /// </summary>
        /// <param name="range">Overall range to consider.</param>
        /// <param name="numberOfIntervals">Number of sub-intervals to create within the range.</param>
        public AFTimeIntervalDefinition(AFTimeRange range, int numberOfIntervals)
            : this()
        {
            // The this() call zeroes the struct first, which lets the property setters run before
            // every backing field is assigned.
            Range = range;
            // The count is stored as given. Zero or negative values are not rejected here.
            NumberOfIntervals = numberOfIntervals;
        }

        #endregion

        #region IEquatable

        /// <summary>
        /// Indicates whether this instance and a specified object are equal.
        /// </summary>
        [DebuggerStepThrough]
        public override bool Equals(object obj)
        {
            // The type test comes before the unboxing cast, so null or any other type returns
            // false instead of throwing.
            return obj is AFTimeIntervalDefinition && Equals((AFTimeIntervalDefinition)obj);
        }

        /// <summary>
        /// Indicates whether this instance and another instance are equal.
        /// </summary>
        public bool Equals(AFTimeIntervalDefinition obj)
        {
            // Both the count and the range must match. The integer count is compared first, so a
            // mismatch there skips the range comparison.
            return NumberOfIntervals == obj.NumberOfIntervals
                && Range.Equals(obj.Range);
        }

        /// <summary>
        /// Returns the hash code.
        /// </summary>
        [DebuggerStepThrough]
        public override int GetHashCode()
        {
            // This hashes the same two fields that Equals compares, so equal definitions always
            // give equal hash codes.
            return AFSupport.CombineHashCodes(NumberOfIntervals.GetHashCode(), Range.GetHashCode());
        }

        #endregion

        #region Operators

        /// <summary>
        /// Returns true if the arguments are equal otherwise false.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator ==(AFTimeIntervalDefinition lhs, AFTimeIntervalDefinition rhs)
        {
            if (ReferenceEquals(lhs, null))
                return ReferenceEquals(rhs, null);

            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Returns true if the arguments are not equal otherwise false.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator !=(AFTimeIntervalDefinition lhs, AFTimeIntervalDefinition rhs)
        {
            if (ReferenceEquals(lhs, null))
                return !ReferenceEquals(rhs, null);

            return !lhs.Equals(rhs);
        }

        #endregion
    }
}
