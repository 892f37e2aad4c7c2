/*
 * Holds what a partitioning produces and the base class for the observers that perform it.
 * PartitionedResult pairs each populated partition with the nested result for its items, along
 * with counts of out-of-range and invalid items.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Support;

using System.Collections.Generic;

namespace OSIsoft.AF.Data.Aggregate
{
    internal sealed class PartitionedResult<TPartition>
    {
        public PartitionedResult(List<KeyValuePair<TPartition, IAggregateResult>> partitions, int outOfRangeCount, int invalidCount)
        {
            Partitions = partitions;
            OutOfRangeCount = outOfRangeCount;
            InvalidCount = invalidCount;
        }

        public IEnumerable<KeyValuePair<TPartition, IAggregateResult>> Partitions { get; }

        public int OutOfRangeCount { get; }

        public int InvalidCount { get; }
    }

    /// <summary>
    /// Receives each item with the field value already selected, or through OnInvalid when the
    /// value could not be read.
    /// </summary>
    internal abstract class PartitionObserver<TItem, TValue>
    {
        public abstract IAggregatePartitioning Partitioning
        {
            get;
        }

        public abstract void OnNext(TItem item, TValue value);

        public abstract void OnInvalid(TItem item);
    }
}
