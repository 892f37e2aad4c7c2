/*
 * Observes one field across all items: the value is selected once per item and passed to an
 * optional summary observer and an optional partitionings observer. The non-generic base exposes
 * results only through the IFieldAggregateResult interface, forwarding to protected abstract
 * methods that the typed subclass implements. The factory keeps the field and selector and creates
 * fresh summary and partitionings observers on every Create, so each observer tree, such as the
 * one for each bin, accumulates independently.
 */
using System;
using System.Collections.Generic;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Support;
using OSIsoft.AF.Properties;

namespace OSIsoft.AF.Data.Aggregate
{
    internal abstract class FieldObserver<TItem> : IFieldAggregateResult
    {
        /// <summary>
        /// FieldsObserver uses this to find the observer by field name.
        /// </summary>
        public abstract ObjectField Field { get; }

        public abstract void OnNext(TItem item);

        protected abstract IReadOnlyDictionary<AFSummaryTypes, AFValue> ExtractSummary(AFSummaryTypes summaryTypes, string weightingFieldName);

        protected abstract PartitionedResult<T> ExtractPartitioning<T>(IAggregatePartitioning<T> partitioning);

        IReadOnlyDictionary<AFSummaryTypes, AFValue> IFieldAggregateResult.ExtractSummary(AFSummaryTypes summaryTypes, string weightingFieldName)
        {
            return ExtractSummary(summaryTypes, weightingFieldName);
        }

        PartitionedResult<T> IFieldAggregateResult.ExtractPartitioning<T>(IAggregatePartitioning<T> partitioning)
        {
            return ExtractPartitioning<T>(partitioning);
        }
    }

    internal class FieldObserver<TItem, TValue> : FieldObserver<TItem>
    {
        private readonly ObjectField<TValue> _field;
        private readonly IFieldSelector<TItem, TValue> _selector;
        private readonly SummaryObserver<TItem, TValue> _summaryObserver;
        private readonly PartitioningsObserver<TItem, TValue> _partitioningObserver;

        public FieldObserver(ObjectField<TValue> field, IFieldSelector<TItem, TValue> selector, SummaryObserver<TItem, TValue> summaryObserver, PartitioningsObserver<TItem, TValue> partitioningObserver)
        {
            _field = field;
            _selector = selector;
            _summaryObserver = summaryObserver;
            _partitioningObserver = partitioningObserver;
        }

        public override ObjectField Field
        {
            get 
            {
                return _field;
            }
        }

        /// <summary>
        /// Any exception from selection or from either observer marks the item invalid for both
        /// observers instead of stopping the aggregation.
        /// </summary>
        public override void OnNext(TItem item)
        {
            try
            {
                TValue value = _selector.Select(item);
                _summaryObserver?.OnNext(item, value);
                _partitioningObserver?.OnNext(item, value);
            }
            catch (Exception)
            {
                OnInvalid(item);
            }
        }

        /// <summary>
        /// Either observer may be null, in which case it is skipped.
        /// </summary>
        public void OnInvalid(TItem item)
        {
            _summaryObserver?.OnInvalid(item);
            _partitioningObserver?.OnInvalid(item);
        }

        /// <summary>
        /// Throws InvalidOperationException when this field has no summary observer, since nothing
        /// was accumulated.
        /// </summary>
        protected override IReadOnlyDictionary<AFSummaryTypes, AFValue> ExtractSummary(AFSummaryTypes summaryTypes, string weightingFieldName)
        {
            if (_summaryObserver == null)
            {
                throw new InvalidOperationException(Resources.ERR_CannotExtractFromUninitializedSummary);
            }

            return _summaryObserver.ExtractSummary(summaryTypes, weightingFieldName);
        }

        /// <summary>
        /// Same rule for partitionings: extraction requires a partitionings observer.
        /// </summary>
        protected override PartitionedResult<T> ExtractPartitioning<T>(IAggregatePartitioning<T> partitioning)
        {
            if (_partitioningObserver == null)
            {
                throw new InvalidOperationException(Resources.ERR_CannotExtractFromUninitializedPartitioning);
            }

            return _partitioningObserver.ExtractPartitioning<T>(partitioning);
        }
    }

    internal sealed class FieldObserverFactory<TItem, TValue> : IFactory<FieldObserver<TItem>>
    {
        private readonly ObjectField<TValue> _field;
        private readonly IFieldSelector<TItem, TValue> _selector;
        private readonly IFactory<SummaryObserver<TItem, TValue>> _summaryObserverFactory;
        private readonly IFactory<PartitioningsObserver<TItem, TValue>> _partitioningsObserverFactory;

        public FieldObserverFactory(ObjectField<TValue> field, IFieldSelector<TItem, TValue> selector, IFactory<SummaryObserver<TItem, TValue>> summaryObserverFactory, IFactory<PartitioningsObserver<TItem, TValue>> partitioningsObserverFactory)
        {
            _field = field;
            _selector = selector;
            _summaryObserverFactory = summaryObserverFactory;
            _partitioningsObserverFactory = partitioningsObserverFactory;
        }

        /// <summary>
        /// Field and selector are shared, while the summary and partitionings observers are new on
        /// each call.
        /// </summary>
        public FieldObserver<TItem> Create()
        {
            return new FieldObserver<TItem, TValue>(_field, _selector, _summaryObserverFactory.Create(), _partitioningsObserverFactory.Create());
        }
    }
}
