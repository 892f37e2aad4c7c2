using System;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.EventFrame
{
    /// <summary>
    /// Structure for the duration search query.
    /// </summary>
    public struct AFDurationQuery : IEquatable<AFDurationQuery>
    {
        /// <summary>
        /// Gets or sets the timespan of this AFDurationQuery.
        /// </summary>
        public TimeSpan Duration { get; set; }

        /// <summary>
        /// Gets or sets the operator of this AFDurationQuery.
        /// </summary>
        public AFSearchOperator Operator { get; set; }

        /// <summary>
        /// Constructs an AFDurationQuery instance from the given  <see cref="AFSearchOperator"/> and <see cref="TimeSpan"/>
        /// </summary>
        /// <param name="searchOperator">The <see cref="AFSearchOperator"/> to apply to the comparison.</param>
        /// <param name="duration"> The <see cref="TimeSpan"/> to compare against.</param>
        public AFDurationQuery(AFSearchOperator searchOperator, TimeSpan duration) : this()
        {
            // The this() call lets the struct constructor assign its auto-properties.
            Operator = searchOperator;
            Duration = duration;
        }

        /// <summary>
        /// Returns a string representation of the duration query.
        /// </summary>
        /// <returns> A string represenation of the AFDurationQuery object.</returns>
        public override string ToString() => $"{Operator} {Duration}";

        /// <summary>Determines if an instance of an object is equal to this instance of an AFDurationQuery.</summary>
        /// <param name="obj">An object to compare to this AFDurationQuery.</param>
        /// <returns>True if the objects are equal; otherwise false.</returns>
        public override bool Equals(object obj)
        {
            // Null, or any boxed value that is not an AFDurationQuery, compares unequal.
            return (obj is AFDurationQuery query) && Equals(query);
        }

        /// <summary>Determines if an AFDurationQuery is equal to this instance of an AFDurationQuery.</summary>
        /// <param name="obj">The AFDurationQuery to compare to.</param>
        /// <returns>True if the AFDurationQueries are equal; otherwise false.</returns>
        public bool Equals(AFDurationQuery obj) =>
            Operator == obj.Operator && Duration.Equals(obj.Duration);

        /// <summary>Gets the hash code for this instance of an AFDurationQuery.</summary>
        /// <returns>A number to be used by the hashtable for indexing.</returns>
        public override int GetHashCode()
        {
            // Hashes the same two fields that Equals compares, so equal queries always hash
            // equally.
            return AFSupport.CombineHashCodes(Operator.GetHashCode(), Duration.GetHashCode());
        }

        /// <summary>
        /// Returns a value indicating whether two instances of AFDurationQuery are equal.
        /// </summary>
        /// <param name="lhs">
        /// A structure that represents a duration query.
        /// </param>
        /// <param name="rhs">
        /// A structure that represents a duration query.
        /// </param>
        /// <returns>
        /// A Boolean value indicating whether instances of AFDurationQuery are equal.
        /// </returns>
        public static bool operator ==(AFDurationQuery lhs, AFDurationQuery rhs)
        {
            if ((object)lhs == null)
            {
                return (object)rhs == null;
            }
            else
            {
                return lhs.Equals(rhs);
            }
        }

        /// <summary>
        /// Returns a value indicating whether two instances of AFDurationQuery are not equal.
        /// </summary>
        /// <param name="lhs">
        /// A structure that represents a duration query.
        /// </param>
        /// <param name="rhs">
        /// A structure that represents a duration query.
        /// </param>
        /// <returns>
        /// A Boolean value indicating whether instances of AFDurationQuery are not equal.
        /// </returns>
        public static bool operator !=(AFDurationQuery lhs, AFDurationQuery rhs)
        {
            if ((object)lhs == null)
            {
                return (object)rhs != null;
            }
            else
            {
                return !lhs.Equals(rhs);
            }
        }

        /// <summary>
        /// Compares span against Duration, with span on the left. Example: LessThan with a Duration
        /// of one hour is true for a 30-minute span and false for 90 minutes. In, and any operator
        /// not listed, return false, so such a query matches no duration.
        /// </summary>
        internal bool Evaluate(TimeSpan span)
        {
            switch (Operator)
            {
                case AFSearchOperator.Equal:
                    // TimeSpan equality is tick-exact, so 59.9999999 seconds is not equal to one
                    // minute.
                    return span.Equals(Duration);
                case AFSearchOperator.NotEqual:
                    return !span.Equals(Duration);
                case AFSearchOperator.LessThan:
                    return span < Duration;
                case AFSearchOperator.GreaterThan:
                    return span > Duration;
                case AFSearchOperator.LessThanOrEqual:
                    return span <= Duration;
                case AFSearchOperator.GreaterThanOrEqual:
                    return span >= Duration;

                case AFSearchOperator.In:
                default:
                    return false;
            }
        }
    }
}
