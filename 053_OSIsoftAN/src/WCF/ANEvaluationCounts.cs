namespace OSIsoft.AN.WCF
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    ///   A <see cref="DataContractAttribute"/> wrapper for statistics surrounding
    ///   the evaluation of an <see cref="IAnalysis"/> instance.
    /// </summary>
    /// <remarks>
    ///    The idea here is that the fields corresponding to the simple types
    ///    (int, bool, double)  of <see cref="AFAnalysisData"/> can be accessed directly
    ///    or by reference, depending on when they are in the chain of passing the
    ///    data around or creating different structures. The purpose of this class
    ///    is to group all of the statistics for an analysis into one place.
    /// </remarks>
    [DataContract]
    internal class ANEvaluationCounts : IExtensibleDataObject, IEquatable<ANEvaluationCounts>
    {
        #region Constructors

        /// <summary>
        ///   Default constructor which just defaults all of the statistics.
        /// </summary>
        public ANEvaluationCounts()
        {
        }

        /// <summary>
        ///   Constructor which takes specified statistics values. TotalMilliseconds
        ///   and MaximumChunkMilliseconds are left at zero.
        /// </summary>
        /// <param name="evaluationCount">
        ///   The number of analysis evaluations, excluding skips and out-of-order ignored
        /// </param>
        /// <param name="skippedCount">
        ///   The number of skipped analysis evaluations
        /// </param>
        /// <param name="duplicateIgnoredCount">
        ///   The number of analysis evaluations skipped because of duplicate
        /// </param>
        /// <param name="outOfOrderIgnoredCount">
        ///   The number of analysis evaluations skipped because of being out of order
        /// </param>
        /// <param name="errorCount">
        ///   The number of analysis evaluations that resulted in an error
        /// </param>
        public ANEvaluationCounts(long evaluationCount, long skippedCount, long duplicateIgnoredCount, long outOfOrderIgnoredCount, long errorCount)
        {
            // TotalMilliseconds and MaximumChunkMilliseconds keep their zero default here.
            this.EvaluationCount = evaluationCount;
            this.SkippedCount = skippedCount;
            this.DuplicateIgnoredCount = duplicateIgnoredCount;
            this.OutOfOrderIgnoredCount = outOfOrderIgnoredCount;
            this.ErrorCount = errorCount;
        }
        #endregion
        #region Public Members

        /// <summary>
        ///   <see cref="ExtensionDataObject"/> member. Not used.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        ///   The number of analysis evaluations, excluding skips and out-of-order ignored
        /// </summary>
        [DataMember]
        public long EvaluationCount { get; set; }

        /// <summary>
        ///   The number of skipped analysis evaluations
        /// </summary>
        [DataMember]
        public long SkippedCount { get; set; }

        /// <summary>
        ///   The number of analysis evaluations skipped because of duplicate
        /// </summary>
        [DataMember]
        public long DuplicateIgnoredCount { get; set; }

        /// <summary>
        ///   The number of analysis evaluations skipped because of being out of order
        /// </summary>
        [DataMember]
        public long OutOfOrderIgnoredCount { get; set; }

        /// <summary>
        ///   The number of analysis evaluations that resulted in an error
        /// </summary>
        [DataMember]
        public long ErrorCount { get; set; }

        /// <summary>
        ///   The total time in millisecond of evaluation
        /// </summary>
        [DataMember]
        public double TotalMilliseconds { get; set; }

        /// <summary>
        ///   The latency (in in millisecond) of the last analysis chunk (i.e. not every event)
        /// </summary>
        [DataMember]
        public double MaximumChunkMilliseconds { get; set; }

        /// <summary>
        ///   The total number of analysis evaluations
        /// </summary>
        public long TotalEvaluationCount => this.EvaluationCount + this.SkippedCount + this.DuplicateIgnoredCount + this.OutOfOrderIgnoredCount + this.ErrorCount;

        /// <summary>
        ///   A static method to add up the totals from several <see cref="ANEvaluationCounts"/> instances.
        /// </summary>
        /// <param name="items">An aggregate set of <see cref="ANEvaluationCounts"/></param>
        /// <returns>An aggregate <see cref="ANEvaluationCounts"/> object.</returns>
        public static ANEvaluationCounts Aggregate(IEnumerable<ANEvaluationCounts> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            // Sums are long, so totals over many items can overflow silently in an unchecked
            // context.
            long evaluation = 0, skipped = 0, duplicate = 0, outOfOrder = 0, error = 0;
            double time = 0, max = 0;

            // Null entries in the sequence are skipped rather than failing; an empty sequence
            // gives an all-zero result.
            foreach (ANEvaluationCounts estats in items)
            {
                if (estats != null)
                {
                    evaluation += estats.EvaluationCount;
                    skipped += estats.SkippedCount;
                    duplicate += estats.DuplicateIgnoredCount;
                    outOfOrder += estats.OutOfOrderIgnoredCount;
                    error += estats.ErrorCount;
                    // Total time is summed, so with 2 items of 100 ms and 250 ms the result is 350
                    // ms.
                    time += estats.TotalMilliseconds;
                    // The maximum chunk latency is the largest single value, not a sum; starting
                    // from zero means negative values never appear in the result.
                    max = Math.Max(max, estats.MaximumChunkMilliseconds);
                }
            }

            return new ANEvaluationCounts
            {
                EvaluationCount = evaluation,
                SkippedCount = skipped,
                DuplicateIgnoredCount = duplicate,
                OutOfOrderIgnoredCount = outOfOrder,
                ErrorCount = error,
                TotalMilliseconds = time,
                MaximumChunkMilliseconds = max,
            };
        }
        /// <summary>
        ///   Creates a string representation of a <see cref="ANEvaluationCounts"/> instance. Note that
        ///   due to naming conventions in legacy telemetry naming and the specific order of arguments
        ///   in the format statement, logging methods cannot use this method for telemetry.
        /// </summary>
        /// <returns>A formatted report of analysis evaluation statistics</returns>
        public override string ToString() => string.Format(
            "Evaluation:{0} Skipped:{1} Error:{2} OutofOrder:{3} Duplicate:{4}",
            this.EvaluationCount,
            this.SkippedCount,
            this.ErrorCount,
            this.OutOfOrderIgnoredCount,
            this.DuplicateIgnoredCount);

        /// <summary>
        ///   Usefult for comparing one set of statistics against another set, such as
        ///   attempting to log statistics update ticks.
        /// </summary>
        /// <param name="other">The object to compare against</param>
        /// <returns>True if the stats are the same (used for avoiding logging twice)</returns>
        public bool Equals(ANEvaluationCounts other)
        {
            // A null argument is never equal, matching the object override which passes null for
            // any other type.
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(other, this))
            {
                return true;
            }

            // All seven values are compared, including the millisecond doubles, so any change in
            // timing alone makes two snapshots unequal.
            return this.EvaluationCount == other.EvaluationCount
                && this.ErrorCount == other.ErrorCount
                && this.SkippedCount == other.SkippedCount
                && this.DuplicateIgnoredCount == other.DuplicateIgnoredCount
                && this.OutOfOrderIgnoredCount == other.OutOfOrderIgnoredCount
                && this.TotalMilliseconds == other.TotalMilliseconds
                && this.MaximumChunkMilliseconds == other.MaximumChunkMilliseconds;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as ANEvaluationCounts);
        }

        /// <summary>
        /// Hashes only EvaluationCount, which is consistent with Equals because equal objects
        /// always share that count; unequal objects with the same count collide.
        /// </summary>
        public override int GetHashCode() => this.EvaluationCount.GetHashCode();
        #endregion

    }
}
