/*
 * Splits a sorted list of boundary values into consecutive half-open ranges and routes each item
 * to the range that contains its field value. BinPartitioning validates the boundaries and maps a
 * value to a range index, and its value equality lets equal requests share one partitioning. The
 * factory builds a value converter once from the field and the bin UOM. Each
 * BinnedPartitionObserver it creates uses that converter to turn a field value into a bin value,
 * then feeds the item into a lazily created FieldsObserver for that bin. Values outside the
 * boundaries and invalid items are only counted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Support;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Properties;

namespace OSIsoft.AF.Data.Aggregate
{
    internal class BinPartitioning<T> : IAggregatePartitioning<AFRange<T>> where T : IComparable<T>
    {
        /// <summary>
        /// Sentinel index that GetIndex returns for values below the first boundary or at or above
        /// the last one.
        /// </summary>
        public const int OutOfRange = -1;

        /// <summary>
        /// Highest valid range index: n boundaries give n - 1 ranges, numbered 0 to n - 2.
        /// </summary>
        private readonly int _maxBinIndex;

        public T[] Bins { get; }

        public UOM BinUOM { get; }

        /// <summary>
        /// Default ordering of T, used both by the ascending check and by BinarySearch, so the two
        /// agree.
        /// </summary>
        public IComparer<T> Comparer
        {
            get 
            {
                return Comparer<T>.Default;
            }
        }

        public BinPartitioning(IEnumerable<T> bins, UOM binUOM)
        {
            if (bins == null)
            {
                throw new ArgumentNullException(nameof(bins));
            }

            // Copied into an array, so later changes to the caller's sequence cannot break the
            // sorted order.
            Bins = bins.ToArray();

            if (Bins.Length < 2)
            {
                throw new ArgumentException(Resources.ERR_Aggregate_AtLeastTwoValuesRequiredForBins, nameof(bins));
            }

            // DateTime boundaries must be UTC; DateTime comparison ignores Kind and orders by
            // ticks alone.
            if (Bins is DateTime[] dateTimeBins)
            {
                foreach (DateTime d in dateTimeBins)
                {
                    if (d.Kind != DateTimeKind.Utc)
                    {
                        throw new ArgumentException(Resources.ERR_Aggregate_DateTimeBinsMustBeUtcTimes, nameof(bins));
                    }
                }
            }

            // Boundaries must be strictly ascending: equal neighbours fail as well as decreasing
            // ones, and the error message names the offending pair.
            for (int i = 1; i < Bins.Length; i++)
            {
                if (Comparer.Compare(Bins[i], Bins[i-1]) <= 0)
                {
                    throw new ArgumentException(AFSupport.FormatString(Resources.ERR_Aggregate_BinsMustBeSpecifiedInAscendingOrder, Bins[i-1], Bins[i]), nameof(bins));
                }
            }

            BinUOM = binUOM;
            _maxBinIndex = Bins.Length - 2;
        }

        /// <summary>
        /// Example with boundaries {0, 10, 20}. A value of 10 matches at index 1 and returns 1. A
        /// value of 20 matches at index 2, above the maximum of 1, so it is out of range. A value
        /// of 5 gives ~1, complemented to 1, and returns 0. A value of 25 gives ~3, which equals
        /// the length, so it is out of range.
        /// </summary>
        public int GetIndex(T value)
        {
            int index = Array.BinarySearch(Bins, value, Comparer);
            if (index >= 0)
            {
                // An exact hit on an inner boundary starts the range above it, while a hit on the
                // last boundary is excluded, which makes every range half-open.
                return index > _maxBinIndex ? OutOfRange : index;
            }

            // When match was not found (result is negative) the result of BinarySearch is the bitwise complement of the index of the next element that is larger than value.
            index = ~index;
            if (index == 0)
            {
                return OutOfRange; // If complement is zero, the value was smaller than the first element and we are out of range.
            }

            // If complement is equal to Bins.Length, the value is larger than the last element and we are out of range.
            return index == Bins.Length ? OutOfRange : index - 1;
        }

        /// <summary>
        /// Index must lie between 0 and the maximum range index; the range runs from its lower
        /// boundary to the next one.
        /// </summary>
        public AFRange<T> GetPartition(int index)
        {
            return new AFRange<T>(Bins[index], Bins[index + 1]);
        }

        public override bool Equals(object obj)
        {
            var other = obj as BinPartitioning<T>;
            if (other == null)
            {
                return false;
            }

            // Equality is by value on the bin boundaries and UOM, so two partitionings built from
            // separate but equal lists are treated as the same partitioning.
            return object.Equals(BinUOM, other.BinUOM) && Bins.SequenceEqual(other.Bins);
        }

        /// <summary>
        /// Combines the UOM hash with each boundary in order, using the same default element
        /// comparer as SequenceEqual, so equal partitionings hash alike; unchecked lets the
        /// multiplication wrap.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = BinUOM?.GetHashCode() ?? 0;
            foreach (T bin in Bins)
            {
                hash = unchecked(hash * 31 + EqualityComparer<T>.Default.GetHashCode(bin));
            }
            return hash;
        }

        /// <summary>
        /// Gives comparisons made through the interface the same value equality.
        /// </summary>
        bool IEquatable<IAggregatePartitioning>.Equals(IAggregatePartitioning other)
        {
            return Equals(other);
        }

        /// <summary>
        /// TValue is the field's type, and T is the bin type that field values are converted to.
        /// </summary>
        public IFactory<PartitionObserver<TItem, TValue>> ToObserverFactory<TItem, TValue>(
            ObjectField<TValue> field,
            IFactory<FieldsObserver<TItem>> fieldsObserverFactory)
        {
            return new BinnedPartitionObserverFactory<TItem, T, TValue>(this, field, fieldsObserverFactory);
        }
    }

    /// <summary>
    /// Per-observation state for one bin partitioning; the factory creates a new instance on each
    /// Create.
    /// </summary>
    internal sealed class BinnedPartitionObserver<TItem, TBin, TValue> : PartitionObserver<TItem, TValue>, IPartitioningObserver<AFRange<TBin>> where TBin : IComparable<TBin>
    {
        private readonly BinPartitioning<TBin> _partitioning;
        private readonly IFieldSelector<TValue, TBin> _valueConverter;
        private readonly FieldsObserver<TItem>[] _values;
        private readonly IFactory<FieldsObserver<TItem>> _factory;

        /// <summary>
        /// Count items whose value fell outside all ranges and items whose field value could not be
        /// read; neither kind reaches a bin.
        /// </summary>
        private int _outOfRangeCount;
        private int _invalidCount;

        public BinnedPartitionObserver(BinPartitioning<TBin> partitioning, IFieldSelector<TValue, TBin> valueConverter, IFactory<FieldsObserver<TItem>> factory)
        {
            _partitioning = partitioning;
            _valueConverter = valueConverter;
            _factory = factory;
            // One slot per range, left null until an item lands in it.
            _values = new FieldsObserver<TItem>[_partitioning.Bins.Length - 1];
        }

        public override IAggregatePartitioning Partitioning
        {
            get 
            {
                return _partitioning;
            }
        }

        /// <summary>
        /// Converts the field value to the bin type and UOM, then routes the item; an exception
        /// from the conversion propagates to the caller.
        /// </summary>
        public override void OnNext(TItem item, TValue value)
        {
            TBin binValue = _valueConverter.Select(value);

            int index = _partitioning.GetIndex(binValue);
            if (index == BinPartitioning<TBin>.OutOfRange)
            {
                _outOfRangeCount++;
            }
            else
            {
                GetOrCreate(index).OnNext(item);
            }
        }

        public override void OnInvalid(TItem item)
        {
            _invalidCount++;
        }

        /// <summary>
        /// Only bins that received at least one item are reported, in ascending range order; empty
        /// ranges are left out rather than returned with zero counts.
        /// </summary>
        public PartitionedResult<AFRange<TBin>> ExtractResult()
        {
            var partitions = new List<KeyValuePair<AFRange<TBin>, IAggregateResult>>();

            for (int i = 0; i < _values.Length; i++)
            {
                if (!(_values[i] is null))
                {
                    var partition = new KeyValuePair<AFRange<TBin>, IAggregateResult>(_partitioning.GetPartition(i), _values[i]);
                    partitions.Add(partition);
                }
            }

            return new PartitionedResult<AFRange<TBin>>(partitions, _outOfRangeCount, _invalidCount);
        }

        private FieldsObserver<TItem> GetOrCreate(int index)
        {
            FieldsObserver<TItem> observer = _values[index];

            if (observer == null)
            {
                observer = _factory.Create();
                _values[index] = observer;
            }

            return observer;
        }
    }

    internal sealed class BinnedPartitionObserverFactory<TItem, TBin, TValue> : IFactory<PartitionObserver<TItem, TValue>>
        where TBin : IComparable<TBin>
    {
        private readonly BinPartitioning<TBin> _partitioning;
        private readonly IFieldSelector<TValue, TBin> _valueConverter;
        private readonly IFactory<FieldsObserver<TItem>> _factory;

        /// <summary>
        /// The converter is built once here and shared by every observer this factory creates.
        /// </summary>
        public BinnedPartitionObserverFactory(BinPartitioning<TBin> partitioning, ObjectField<TValue> field, IFactory<FieldsObserver<TItem>> factory)
        {
            _partitioning = partitioning;
            _valueConverter = field.CreateValueConverter(_partitioning.BinUOM).GetImplicitValueConverter<TBin>();
            _factory = factory;
        }

        public PartitionObserver<TItem, TValue> Create()
        {
            return new BinnedPartitionObserver<TItem, TBin, TValue>(_partitioning, _valueConverter, _factory);
        }
    }
}
