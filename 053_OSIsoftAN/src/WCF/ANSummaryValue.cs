using System;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    // useful when someone wants to know the last value of a property. Like duration, analysis count, evaluation count
    // this struct just serves the purpose of keeping track of basic stats like min,avg,max,count, and lastvalue
    /// <summary>
    /// Struct to hold information about a summary value for evaluation metrics. 
    /// Handles last, min, max, average and total count.
    /// </summary>
    /// <typeparam name="T">value</typeparam>
    [DataContract]
    [KnownType(typeof(ANSummaryValue<double>))]
    [KnownType(typeof(ANSummaryValue<Int32>))]
    struct ANSummaryValue<T> : IEquatable<ANSummaryValue<T>>
    {
        /// <summary>
        /// Constructor for ANSummaryValue.
        /// </summary>
        /// <param name="newValue">Value to initialize the struct with.</param>
        public ANSummaryValue(T newValue) : this()
        {
            // Calling this() zeroes the struct's fields first, so the auto-property setters may be
            // used in a struct constructor. One sample makes last, average, minimum and maximum
            // the same value, with Count 1.
            LastValue = newValue;
            Average = newValue;
            Maximum = newValue;
            Minimum = newValue;
            Count = 1;
        }

        /// <summary>
        /// Constructor for ANSummaryValue.
        /// </summary>
        /// <param name="lastValue">Last value summary is initialized with.</param>
        /// <param name="avg">Average value summary is initialized with.</param>
        /// <param name="max">Maximum value summary is initialized with.</param>
        /// <param name="min">Minimum value summary is initialized with.</param>
        /// <param name="count">Count value summary is initialized with.</param>
        public ANSummaryValue(T lastValue, T avg, T max, T min, Int64 count) : this()
        {
            // The values are stored as given. Nothing here checks that minimum, average and
            // maximum are ordered or that count matches them.
            LastValue = lastValue;
            Average = avg;
            Maximum = max;
            Minimum = min;
            Count = count;
        }

        #region public properties

        /// <summary>
        /// Gets the last value used.
        /// </summary>
        [DataMember]
        public T LastValue { get; private set; }

        /// <summary>
        /// Gets the average value.
        /// </summary>
        [DataMember]
        public T Average { get; private set; }

        /// <summary>
        /// Gets the max value.
        /// </summary>
        [DataMember]
        public T Maximum { get; private set; }

        /// <summary>
        /// Gets the min value.
        /// </summary>
        [DataMember]
        public T Minimum { get; private set; }

        /// <summary>
        /// Gets the count value.
        /// </summary>
        [DataMember]
        public Int64 Count { get; private set; }

        #endregion

        #region Public functions

        /// <summary>
        /// Tests if the value of 2 ANSummaryValues are equal.
        /// </summary>
        /// <param name="other">Other value to check against.</param>
        /// <returns>true if all values are equal.</returns>
        public Boolean Equals(ANSummaryValue<T> other)
        {
            // Each field is compared with T.Equals, so for double two NaN values count as equal,
            // unlike the == operator.
            return LastValue.Equals(other.LastValue) && Count == other.Count && Maximum.Equals(other.Maximum) &&
                   Minimum.Equals(other.Minimum) && Average.Equals(other.Average);
        }

        /// <summary>
        /// Checks if ANSummaryValue is equal to another ANSummaryValue.
        /// </summary>
        /// <param name="obj">the other ANSummaryValue to check against.</param>
        /// <returns>returns if it is equal.</returns>
        public override Boolean Equals(Object obj)
        {
            return obj is ANSummaryValue<T> && this.Equals((ANSummaryValue<T>)obj);
        }

        /// <summary>
        /// Returns the hashcode of ANSummaryValue. Uses the average and max to calculate the hashcode by hashing each value.
        /// </summary>
        /// <returns>Returns the hashcode of the struct.</returns>
        public override Int32 GetHashCode()
        {
            // Average and Maximum are both part of Equals, so equal values hash alike. When they
            // are equal, as after the single-value constructor, the XOR gives 0.
            return Average.GetHashCode() ^ Maximum.GetHashCode();
        }

        /// <summary>
        /// Override. ToString. Prints all the values in a ANSummaryValue along with the value labels.
        /// </summary>
        /// <returns>the value as a string</returns>
        public override String ToString()
        {
            return $@"LastValue:{LastValue} Avg:{Average} Max:{Maximum} Min:{Minimum} Count:{Count}";
        }
        #endregion
    }
}
