using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// A container class for summarizing the statistics of a thread pool used to process evaluation requests
    /// </summary>
    [DataContract]
    internal class ANEvaluationPoolStatistics : IExtensibleDataObject, IEquatable<ANEvaluationPoolStatistics>
    {
        /// <summary>
        /// Creates a new ANEvaluationPoolStatistics instance with an empty Guid and indeterminate name
        /// </summary>
        public ANEvaluationPoolStatistics() : this(Guid.Empty, DefaultName, Enumerable.Empty<ANEvaluationPoolStatistics>())
        {

        }

        /// <summary>
        /// Creates a new ANEvaluationPoolStatistics instance with the specified Guid and name
        /// </summary>
        /// <param name="id">The unique ID associated with the evaluation pool</param>
        /// <param name="name">The name of the evaluation pool</param>
        public ANEvaluationPoolStatistics(Guid id, string name) : this(id, name, Enumerable.Empty<ANEvaluationPoolStatistics>())
        {

        }

        /// <summary>
        /// Creates a new ANEvaluationPoolStatistics instance with the specified Guid and name
        /// </summary>
        /// <param name="id">The unique ID associated with the evaluation pool</param>
        /// <param name="name">The name of the evaluation pool</param>
        public ANEvaluationPoolStatistics(Guid id, string name, IEnumerable<ANEvaluationPoolStatistics> evaluationPoolsStats)
        {
            EvaluationPoolID = id;
            Name = name;
            // Children are sorted by Name so that Equals can compare the two lists position by
            // position. OrderBy throws on a null sequence, so callers must pass an empty sequence
            // instead of null.
            EvaluationPools = new List<ANEvaluationPoolStatistics>(evaluationPoolsStats.OrderBy(stats => stats.Name));
        }

        /// <summary>
        /// Determines the display name to use for the evaluation pool
        /// </summary>
        public string DisplayName => Name ?? DefaultName;

        #region data members
        /// <summary>
        /// Determines the evaluation pool this instance is associated with
        /// </summary>
        [DataMember]
        public Guid EvaluationPoolID { get; private set; }

        /// <summary>
        /// The name of the pool being indicated
        /// </summary>
        [DataMember]
        public string Name { get; private set; }

        /// <summary>
        /// Indicates the count of active threads in the evaluation pool
        /// </summary>
        [DataMember]
        public int ThreadCount { get; set; }

        /// <summary>
        /// Indicates the number of items waiting to be evaluated for the evaluation pool
        /// </summary>
        [DataMember]
        public int QueueCount { get; set; }

        /// <summary>
        /// Indicates the amount of time a most recently queued request for the evaluation pool waited in the queue
        /// to start being processed by a thread
        /// </summary>
        [DataMember]
        public double QueueLag { get; set; }

        /// <summary>
        /// Information to assist in serialization/deserialization of instances of this class
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Any child evaluation pools for this evaluation pool
        /// </summary>
        [DataMember]
        public IList<ANEvaluationPoolStatistics> EvaluationPools { get; private set; }

        #endregion

        #region comparisons

        /// <summary>
        /// Convenience function to aggregate the evaluation pool stats
        /// </summary>
        public static ANEvaluationPoolStatistics Aggregate(IEnumerable<ANEvaluationPoolStatistics> items)
        {
            if (items == null)
                throw new ArgumentNullException(nameof(items));

            // Each maximum starts at 0, so negative inputs never show up in the result. Empty
            // input gives a pool with zero counts and no children.
            int maxThreadCount = 0;
            int maxQueueCount = 0;
            double maxQueueLag = 0;
            var children = new List<ANEvaluationPoolStatistics>();
            foreach (var s in items)
            {
                children.Add(s);

                // Each maximum is taken on its own, so the three results can come from different
                // pools. For example, threads 4 and 7 with lags 1.5 and 0.2 give 7 threads and a
                // lag of 1.5.
                if (maxThreadCount < s.ThreadCount)
                    maxThreadCount = s.ThreadCount;
                if (maxQueueCount < s.QueueCount)
                    maxQueueCount = s.QueueCount;
                if (maxQueueLag < s.QueueLag)
                    maxQueueLag = s.QueueLag;
            }

            // The result has no real identity; it uses Guid.Empty and DefaultName. The constructor
            // re-sorts the collected children by name.
            return new ANEvaluationPoolStatistics(Guid.Empty, DefaultName, children)
            {
                QueueCount = maxQueueCount,
                QueueLag = maxQueueLag,
                ThreadCount = maxThreadCount
            };
        }

        public bool Equals(ANEvaluationPoolStatistics other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(other, this))
                return true;

            // Counts are checked first so that the indexed loop below can never run past the end
            // of the other list.
            if (EvaluationPools.Count != other.EvaluationPools.Count)
                return false;

            bool equal = true;

            // DisplayName and ExtensionData are not part of equality.
            if (!(EvaluationPoolID == other.EvaluationPoolID && Name == other.Name && ThreadCount == other.ThreadCount && QueueCount == other.QueueCount && QueueLag == other.QueueLag))
                return false;
            
            // EvaluationPools lists are required to be ordered/equally ordered to proceed
            for (int i = 0; i < EvaluationPools.Count; i++)
            {
                // Child pools are compared recursively through this same method.
                if(EvaluationPools[i].Equals(other.EvaluationPools[i]))
                    continue;

                equal = false;
                break;
            }
            return equal;
        }

        public override bool Equals(Object obj)
        {
            return Equals(obj as ANEvaluationPoolStatistics);
        }

        public override int GetHashCode()
        {
            // Only the ID is hashed, which stays consistent with Equals because equal instances
            // always share EvaluationPoolID.
            return EvaluationPoolID.GetHashCode();
        }
        #endregion

        #region constants
        /// <summary>
        /// The parameterless constructor and Aggregate both use this name, and DisplayName falls
        /// back to it when Name is null.
        /// </summary>
        private static readonly string DefaultName = "EvaluationPoolStatistics";
        #endregion
    }
}
