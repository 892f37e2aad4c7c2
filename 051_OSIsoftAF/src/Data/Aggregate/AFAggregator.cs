/*
 * Declares aggregation in two phases. First, an IAggregateBuilder hands out per-field builders
 * that register summary types or a partitioning. Later, an IAggregateResult hands out per-field
 * results from which those same summaries and partitionings are extracted.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF;
using OSIsoft.AF.Support;
using OSIsoft.AF.PI;
using OSIsoft.AF.Data;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Data.Aggregate
{
    interface IAggregateBuilder
    {
        IFieldAggregateBuilder GetField(String fieldName);
    }

    interface IFieldAggregateBuilder
    {
        void RegisterSummary(AFSummaryTypes summaryTypes, String weightingFieldName);
        /// <summary>
        /// Returns an IAggregateBuilder, so a caller can chain another GetField after registering a
        /// partitioning.
        /// </summary>
        IAggregateBuilder RegisterPartitioning(IAggregatePartitioning partitioning);
    }

    interface IAggregateResult
    {
        Int64 Count { get; }
        IFieldAggregateResult GetField(String fieldName);
    }

    interface IFieldAggregateResult
    {
        IReadOnlyDictionary<AFSummaryTypes, AFValue> ExtractSummary(AFSummaryTypes summaryTypes, String weightingFieldName);
        /// <summary>
        /// The result's partition type T is fixed by the IAggregatePartitioning&lt;T&gt; passed in.
        /// </summary>
        PartitionedResult<T> ExtractPartitioning<T>(IAggregatePartitioning<T> partitioning);
    }

    interface IFieldSelector<in TItem, out TValue>
    {
        TValue Select(TItem item);
    }
}
