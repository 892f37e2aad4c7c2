using System;
using System.Collections.Generic;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Represents timestamped value.
    /// </summary>
    public class TimestampedValue : IEquatable<TimestampedValue>
    {
        internal TimestampedValue(DateTime timestamp, object value)
        {
            Timestamp = timestamp;
            Value = value;
        }

        /// <summary>
        /// Gets the timestamp for the value.
        /// </summary>
        public DateTime Timestamp { get; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public object Value { get; }
        #region IEquatable

        /// <summary>
        /// Checks whether this object equals to the specified object.
        /// </summary>
        /// <param name="other">The other TimestampedValue object.</param>
        /// <returns>True if this object equals to the other object. Otherwise, false.</returns>
        public bool Equals(TimestampedValue other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // A null Value in this object throws a NullReferenceException.
            return Timestamp.Equals(other.Timestamp) && Value.Equals(other.Value);
        }

        /// <summary>
        /// Checks whether this object equals to the specified object.
        /// </summary>
        /// <param name="obj">The other object.</param>
        /// <returns>True if this object equals to the other object. Otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            var timedValue = obj as TimestampedValue;
            return Equals(timedValue);
        }

        /// <summary>
        /// Gets the hash code of this object.
        /// </summary>
        /// <returns>The hash code of this object.</returns>
        public override int GetHashCode()
        {
            // The hash uses only the timestamp, which stays consistent with Equals because equal
            // objects always have equal timestamps.
            return Timestamp.GetHashCode();
        }

        #endregion
        /// <summary>
        /// Gets the formatted string.
        /// </summary>
        /// <returns>The formatted string.</returns>
        public override string ToString()
        {
            return $"{Value} @ {Timestamp}";
        }
    }

    /// <summary>
    /// The range value class.
    /// </summary>
    public class Range : IEquatable<Range>
    {
        internal Range(DateTime minValueTime, DateTime maxValueTime, object value)
        {
            MinValueTime = minValueTime;
            MaxValueTime = maxValueTime;
            Value = value;
        }

        /// <summary>
        /// Gets range values.
        /// </summary>
        public object Value { get; } // this is a range value in the class range

        /// <summary>
        /// Gets the minimum value timestamp.
        /// </summary>
        public DateTime MinValueTime { get; }

        /// <summary>
        /// Gets the maximum value timestamp.
        /// </summary>
        public DateTime MaxValueTime { get; }

        #region IEquatable

        /// <summary>
        /// Checks whether this object equals to the specified object.
        /// </summary>
        /// <param name="other">The other Range object.</param>
        /// <returns>True if this object equals to the other object. Otherwise, false.</returns>
        public bool Equals(Range other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // A null Value in this object throws a NullReferenceException.
            return MinValueTime.Equals(other.MinValueTime) && MaxValueTime.Equals(other.MaxValueTime) && Value.Equals(other.Value);
        }

        /// <summary>
        /// Checks whether this object equals to the specified object.
        /// </summary>
        /// <param name="obj">The other object.</param>
        /// <returns>True if this object equals to the other object. Otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            var timedValue = obj as Range;
            return Equals(timedValue);
        }

        /// <summary>
        /// Gets the hash code of this object.
        /// </summary>
        /// <returns>The hash code of this object.</returns>
        public override int GetHashCode()
        {
            // The hash uses only MinValueTime. That is still consistent with Equals, but ranges
            // that share a start time will collide.
            return MinValueTime.GetHashCode();
        }

        #endregion

        /// <summary>
        /// Gets the formatted string.
        /// </summary>
        /// <returns>The formatted string.</returns>
        public override string ToString()
        {
            return $"{Value} (MinValueTime: {MinValueTime}, MaxValueTime: {MaxValueTime})";
        }
    }

    /// <summary>
    /// The summary class.
    /// </summary>
    public class Summary : IEquatable<Summary>
    {
        private readonly Dictionary<SummariesType, ValueWithQuality<object>> _summaries = new Dictionary<SummariesType, ValueWithQuality<object>>();

        internal Summary(int streamId, DateTime startTime, DateTime endTime)
        {
            StreamId = streamId;
            StartTime = startTime;
            EndTime = endTime;
        }

        /// <summary>
        /// Gets the stream id.
        /// </summary>
        public int StreamId { get; }

        /// <summary>
        /// Gets the start time.
        /// </summary>
        public DateTime StartTime { get; }

        /// <summary>
        /// Gets the end time.
        /// </summary>
        public DateTime EndTime { get; }

        /// <summary>
        /// Gets the summaries.
        /// </summary>
        public IReadOnlyDictionary<SummariesType, ValueWithQuality<object>> Values { get { return _summaries; } }

        #region IEquatable

        /// <summary>
        /// Checks whether this object equals to the specified object.
        /// </summary>
        /// <param name="other">The other Summary object.</param>
        /// <returns>True if this object equals to the other object. Otherwise, false.</returns>
        public bool Equals(Summary other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // Summaries are equal when they have the same key and the same set of typed values,
            // regardless of the order in which the values were added.
            if (StreamId == other.StreamId && StartTime == other.StartTime && EndTime == other.EndTime)
            {
                if (Values.Count != other.Values.Count)
                    return false;

                foreach (var pair in Values)
                {
                    ValueWithQuality<object> value;
                    if (!other.Values.TryGetValue(pair.Key, out value))
                        return false;

                    // The value from the other summary is compared against this one, so
                    // ValueWithQuality's Equals decides the result.
                    if (!value.Equals(pair.Value))
                        return false;
                }
                return true;
            }

            return false;
        }

        #endregion


        internal void Add(SummariesType summaryType, object value, double percentGood)
        {
            // Each summary type may be added only once per summary, because Dictionary.Add throws
            // on a duplicate.
            _summaries.Add(summaryType, new ValueWithQuality<object>(value, percentGood));
        }

        /// <summary>
        /// Checks whether this object equals to the specified object.
        /// </summary>
        /// <param name="obj">The other object.</param>
        /// <returns>True if this object equals to the other object. Otherwise, false.</returns>
        public override bool Equals(object obj)
        {

            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            return Equals(obj as Summary);
        }

        /// <summary>
        /// Gets the hash code of this object.
        /// </summary>
        /// <returns>The hash code of this object.</returns>
        public override int GetHashCode()
        {
            // The hash uses only the key fields and ignores Values, so it stays consistent with
            // Equals.
            return StreamId ^ StartTime.GetHashCode() ^ EndTime.GetHashCode();
        }
    }
}
