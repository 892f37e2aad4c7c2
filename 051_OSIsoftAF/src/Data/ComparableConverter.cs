/*
 * Two discrete converters that turn ordering on. One orders values through the type's default
 * comparer; the other orders them through a greater-than function given by the caller. Both keep
 * the rest of the base behaviour, so numeric conversion, units and range measurements still throw.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data.Aggregate;
using OSIsoft.AF.Data.Measurement;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data
{
    /// <summary>
    /// This class wraps scalar types which implement IComparable.
    /// It adds "greater than" comparisons.
    /// </summary>
    internal class ComparableConverter<TValue> : DiscreteConverter<TValue>
                                                    where TValue : IComparable<TValue>
    {
        public override bool IsComparisonSupported
        {
            get { return true; }
        }

        public override bool IsGreater(TValue lhs, TValue rhs)
        {
            // The result is strictly greater, so equal values give false.
            return Comparer<TValue>.Default.Compare(lhs, rhs) > 0;
        }
    }

    /// <summary>
    /// For types without IComparable&lt;T&gt;, ordering comes entirely from the delegate supplied
    /// at construction.
    /// </summary>
    internal class CustomComparableConverter<TValue> : DiscreteConverter<TValue>
    {
        private readonly Func<TValue, TValue, bool> _isGreater;

        public CustomComparableConverter(Func<TValue, TValue, bool> isGreater)
        {
            _isGreater = isGreater;
        }

        public override bool IsComparisonSupported
        {
            get { return true; }
        }

        public override bool IsGreater(TValue lhs, TValue rhs)
        {
            // Each comparison calls the stored delegate with the left value first.
            return _isGreater.Invoke(lhs, rhs);
        }
    }
}
