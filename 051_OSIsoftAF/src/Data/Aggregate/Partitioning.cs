using System;
using OSIsoft.AF;
using OSIsoft.AF.Support;
using OSIsoft.AF.PI;
using OSIsoft.AF.Data;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Data.Aggregate
{
    interface IAggregatePartitioningRequest<TPartition>
    {
        String Field { get; }
        IAggregatePartitioning<TPartition> Partitioning { get; }
        AFSummaryRequest SummaryRequest { get; }
    }

    /// <summary>
    /// Partitionings are equatable so that requests with the same partitioning can be recognized as
    /// alike.
    /// </summary>
    interface IAggregatePartitioning : IEquatable<IAggregatePartitioning>
    {
        /// <summary>
        /// Produces a factory for observers that partition the given field, built on top of the
        /// supplied fields observer factory.
        /// </summary>
        IFactory<PartitionObserver<TItem, TValue>> ToObserverFactory<TItem, TValue>(ObjectField<TValue> field, IFactory<FieldsObserver<TItem>> fieldsObserverFactory);
    }

    /// <summary>
    /// A partitioning whose partitions are identified by values of <typeparamref name="TPartition"/>
    /// (a group value, or the <see cref="AFRange{T}"/> of a bin).
    /// </summary>
    interface IAggregatePartitioning<TPartition> : IAggregatePartitioning
    {
    }

    interface IPartitioningObserver<TPartition>
    {
        PartitionedResult<TPartition> ExtractResult();
    }
}
