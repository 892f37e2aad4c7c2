namespace OSIsoft.AN.WCF
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Analytic data writer statistics
    /// </summary>
    [DataContract]
    internal class ANDataWriterStatistics : IExtensibleDataObject, IEquatable<ANDataWriterStatistics>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ANDataWriterStatistics"/> class.
        /// </summary>
        public ANDataWriterStatistics()
        {
        }

        /// <summary>
        /// Gets or sets extra data externally added to the class.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Gets or sets the number of value publications
        /// </summary>
        [DataMember]
        public long ValuePublicationCount { get; set; }

        /// <summary>
        /// Gets or sets the number of value publication errors
        /// </summary>
        [DataMember]
        public long ValuePublicationErrorCount { get; set; }

        /// <summary>
        /// Gets or sets the number of skipped value publications
        /// </summary>
        [DataMember]
        public long ValuePublicationSkippedCount { get; set; }

        /// <summary>
        /// Gets or sets the value publication duration
        /// </summary>
        [DataMember]
        public TimeSpan ValuePublicationDuration { get; set; }

        /// <summary>
        /// Gets or sets the number of event frame publications
        /// </summary>
        [DataMember]
        public long EventFramePublicationCount { get; set; }

        /// <summary>
        /// Gets or sets the number of event frame publication errors
        /// </summary>
        [DataMember]
        public long EventFramePublicationErrorCount { get; set; }

        /// <summary>
        /// Gets or sets the event frame publication duration
        /// </summary>
        [DataMember]
        public TimeSpan EventFramePublicationDuration { get; set; }

        /// <summary>
        /// Gets a value indicating whether any event frames are published.
        /// </summary>
        public bool HasPublishedEventFrames
        {
            // Errors count as publication attempts here. For example, zero successes with two
            // errors still returns true.
            get => this.EventFramePublicationCount > 0 || this.EventFramePublicationErrorCount > 0;
        }

        /// <summary>
        /// Aggregates the provided ANDataWriterStatistics into one
        /// </summary>
        /// <param name="items">Items to aggregate</param>
        /// <returns>Aggregated statistics</returns>
        public static ANDataWriterStatistics AggregateOrUpdate(IEnumerable<ANDataWriterStatistics> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            long eventFramePublicationCount = 0;
            long eventFramePublicationError = 0;
            TimeSpan eventFrameDuration = TimeSpan.Zero;
            long valuePublicationCount = 0;
            long valuePublicationError = 0;
            long valuePublicationSkipped = 0;
            TimeSpan valueDuration = TimeSpan.Zero;

            // Null elements are skipped, so a sequence of only nulls or an empty sequence gives an
            // all-zero result.
            foreach (ANDataWriterStatistics stats in items)
            {
                if (stats != null)
                {
                    eventFramePublicationCount += stats.EventFramePublicationCount;
                    eventFramePublicationError += stats.EventFramePublicationErrorCount;
                    // Durations are summed, unlike the cache aggregate, which takes the maximum.
                    // Adding TimeSpans past TimeSpan.MaxValue throws OverflowException, while the
                    // long counters wrap in an unchecked context.
                    eventFrameDuration += stats.EventFramePublicationDuration;

                    valuePublicationCount += stats.ValuePublicationCount;
                    valuePublicationError += stats.ValuePublicationErrorCount;
                    valuePublicationSkipped += stats.ValuePublicationSkippedCount;
                    valueDuration += stats.ValuePublicationDuration;
                }
            }

            // This always returns a new instance and never modifies the inputs. ExtensionData is
            // not carried over.
            return new ANDataWriterStatistics
            {
                EventFramePublicationCount = eventFramePublicationCount,
                EventFramePublicationErrorCount = eventFramePublicationError,
                EventFramePublicationDuration = eventFrameDuration,
                ValuePublicationCount = valuePublicationCount,
                ValuePublicationErrorCount = valuePublicationError,
                ValuePublicationSkippedCount = valuePublicationSkipped,
                ValuePublicationDuration = valueDuration,
            };
        }

        /// <summary>
        /// Equality operator
        /// </summary>
        /// <param name="other">Another ANDataWriterStatistics for equality comparison</param>
        /// <returns>defines equality</returns>
        public bool Equals(ANDataWriterStatistics other)
        {
            if (other == null)
            {
                return false;
            }

            if (object.ReferenceEquals(other, this))
            {
                return true;
            }

            // ExtensionData is not part of equality. Only the seven published counters and
            // durations are compared.
            return this.EventFramePublicationCount == other.EventFramePublicationCount &&
                this.EventFramePublicationErrorCount == other.EventFramePublicationErrorCount &&
                this.EventFramePublicationDuration == other.EventFramePublicationDuration &&
                this.ValuePublicationCount == other.ValuePublicationCount &&
                this.ValuePublicationErrorCount == other.ValuePublicationErrorCount &&
                this.ValuePublicationSkippedCount == other.ValuePublicationSkippedCount &&
                this.ValuePublicationDuration == other.ValuePublicationDuration;
        }

        /// <summary>
        /// Equality operator for base class
        /// </summary>
        /// <param name="obj">Another ANDataWriterStatistics for equality comparison</param>
        /// <returns>defines equality</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as ANDataWriterStatistics);
        }

        /// <summary>
        /// Returns the hash code for this object
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The hash uses only two of the fields compared by Equals, so equal instances always
            // hash alike. The setters are public, so changing either count after the object is
            // stored in a hash-based collection changes its hash.
            return this.ValuePublicationCount.GetHashCode() ^ this.EventFramePublicationCount.GetHashCode();
        }
    }
}
