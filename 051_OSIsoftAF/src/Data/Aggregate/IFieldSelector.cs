/*
 * Two building blocks for reading a value from an item. SelfSelector returns the item itself, as
 * one shared instance per type pair. ConvertingSelector runs an inner selector and then applies a
 * conversion function to its result.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Support;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data.Aggregate
{
    internal sealed class SelfSelector<TItem, TValue> : IFieldSelector<TItem, TValue>
        where TItem : TValue
    {
        private SelfSelector()
        {
        }

        public TValue Select(TItem item)
        {
            return item;
        }

        public static SelfSelector<TItem, TValue> Instance { get; } = new SelfSelector<TItem, TValue>();
    }

    internal sealed class ConvertingSelector<TItem, TIntermediate, TValue> : IFieldSelector<TItem, TValue>
    {
        private readonly IFieldSelector<TItem, TIntermediate> _selector;
        private readonly Func<TIntermediate, TValue> _converter;

        public ConvertingSelector(IFieldSelector<TItem, TIntermediate> selector, Func<TIntermediate, TValue> converter)
        {
            _selector = selector;
            _converter = converter;
        }

        /// <summary>
        /// Exceptions from either step propagate to the caller; FieldObserver treats them as an
        /// invalid item.
        /// </summary>
        public TValue Select(TItem item)
        {
            return _converter(_selector.Select(item));
        }
    }
}
