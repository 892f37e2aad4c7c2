using System;
using System.Collections.Generic;
using System.Linq;

using OSIsoft.AF.Support;

namespace OSIsoft.AF.Data.Aggregate
{
    /// <summary>
    /// Passes each value of a field to every partitioning registered on the field, and hands out
    /// the partitions of one of them on request.
    /// </summary>
    internal sealed class PartitioningsObserver<TItem, TValue>
    {
        private readonly PartitionObserver<TItem, TValue>[] _observers;

        public PartitioningsObserver(PartitionObserver<TItem, TValue>[] observers)
        {
            _observers = observers;
        }

        public void OnNext(TItem item, TValue value)
        {
            foreach (PartitionObserver<TItem, TValue> observer in _observers)
                observer.OnNext(item, value);
        }

        public void OnInvalid(TItem item)
        {
            foreach (PartitionObserver<TItem, TValue> observer in _observers)
                observer.OnInvalid(item);
        }

        /// <summary>
        /// The partitions of the observer of an equal partitioning.
        /// </summary>
        /// <exception cref="KeyNotFoundException">No such partitioning was registered on the field.</exception>
        public PartitionedResult<T> ExtractPartitioning<T>(IAggregatePartitioning<T> partitioning)
        {
            foreach (PartitionObserver<TItem, TValue> observer in _observers)
            {
                if (observer.Partitioning.Equals((IAggregatePartitioning)partitioning) && observer is IPartitioningObserver<T> typed)
                    return typed.ExtractResult();
            }
            throw new KeyNotFoundException();
        }
    }

    /// <summary>
    /// Creates the partitioning observers of a field, or null when the field has no partitioning.
    /// </summary>
    internal sealed class PartitioningObserverFactory<TItem, TValue> : IFactory<PartitioningsObserver<TItem, TValue>>
    {
        private readonly IFactory<PartitionObserver<TItem, TValue>>[] _factories;

        public PartitioningObserverFactory(ObjectField<TValue> field, PartitioningsDefinition<TItem> partitioningDefinitions)
        {
            _factories = partitioningDefinitions.Partitionings
                .Select(p => p.Key.ToObserverFactory<TItem, TValue>(field, p.Value))
                .ToArray();
        }

        public PartitioningsObserver<TItem, TValue> Create()
        {
            if (_factories.Length == 0)
                return null;
            return new PartitioningsObserver<TItem, TValue>(_factories.Select(f => f.Create()).ToArray());
        }
    }

    /// <summary>
    /// Routes each item to the field set of its value's group, creating a group's observers on
    /// first use. Values beyond the maximum number of groups count as out of range; items without
    /// a value (null) or with a value that cannot be converted count as invalid.
    /// </summary>
    internal sealed class GroupPartitionObserver<TItem, TGroup, TValue> : PartitionObserver<TItem, TValue>, IPartitioningObserver<TGroup>
    {
        private readonly GroupPartitioning<TGroup> _partitioning;
        private readonly IFieldSelector<TValue, TGroup> _valueConverter;
        private readonly IFactory<FieldsObserver<TItem>> _factory;
        private readonly Dictionary<TGroup, FieldsObserver<TItem>> _groups;
        private readonly List<TGroup> _order = new List<TGroup>();

        private int _outOfRangeCount;
        private int _invalidCount;

        public GroupPartitionObserver(GroupPartitioning<TGroup> partitioning, IFieldSelector<TValue, TGroup> valueConverter, IFactory<FieldsObserver<TItem>> factory)
        {
            _partitioning = partitioning;
            _valueConverter = valueConverter;
            _factory = factory;
            _groups = new Dictionary<TGroup, FieldsObserver<TItem>>(partitioning.EqualityComparer);
        }

        public override IAggregatePartitioning Partitioning => _partitioning;

        public override void OnNext(TItem item, TValue value)
        {
            TGroup group = _valueConverter.Select(value);
            if (group == null)
            {
                _invalidCount++;
                return;
            }

            if (!_groups.TryGetValue(group, out FieldsObserver<TItem> observer))
            {
                if (_groups.Count >= _partitioning.MaximumCount)
                {
                    _outOfRangeCount++;
                    return;
                }
                observer = _factory.Create();
                _groups.Add(group, observer);
                _order.Add(group);
            }
            observer.OnNext(item);
        }

        public override void OnInvalid(TItem item)
        {
            _invalidCount++;
        }

        /// <summary>
        /// The groups in the order their first item arrived.
        /// </summary>
        public PartitionedResult<TGroup> ExtractResult()
        {
            var partitions = new List<KeyValuePair<TGroup, IAggregateResult>>(_order.Count);
            foreach (TGroup group in _order)
                partitions.Add(new KeyValuePair<TGroup, IAggregateResult>(group, _groups[group]));
            return new PartitionedResult<TGroup>(partitions, _outOfRangeCount, _invalidCount);
        }
    }

    internal sealed class GroupPartitionObserverFactory<TItem, TGroup, TValue> : IFactory<PartitionObserver<TItem, TValue>>
    {
        private readonly GroupPartitioning<TGroup> _partitioning;
        private readonly IFieldSelector<TValue, TGroup> _valueConverter;
        private readonly IFactory<FieldsObserver<TItem>> _factory;

        public GroupPartitionObserverFactory(GroupPartitioning<TGroup> partitioning, ObjectField<TValue> field, IFactory<FieldsObserver<TItem>> factory)
        {
            _partitioning = partitioning;
            // Groups are distinct values, so the field's discrete converter gives the group value.
            _valueConverter = field.CreateDiscreteConverter().GetImplicitValueConverter<TGroup>();
            _factory = factory;
        }

        public PartitionObserver<TItem, TValue> Create()
        {
            return new GroupPartitionObserver<TItem, TGroup, TValue>(_partitioning, _valueConverter, _factory);
        }
    }
}
