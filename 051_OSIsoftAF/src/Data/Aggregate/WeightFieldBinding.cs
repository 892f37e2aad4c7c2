/*
 * Reads a numeric weight from an item for weighted summaries. The typed binding selects the weight
 * field's value and turns it into a double through a converter created once from the field; the
 * same converter also reports the weight's UOM.
 */
using OSIsoft.AF.Support;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data.Aggregate
{
    internal abstract class WeightFieldBinding<TItem>
    {
        public abstract ObjectField Field { get; }

        public abstract UOM GetUom(UOMs uoms);

        public abstract double SelectWeight(TItem item);
    }

    internal sealed class WeightFieldBinding<TItem, TValue> : WeightFieldBinding<TItem>
    {
        private readonly ObjectField<TValue> _field;
        private readonly IFieldSelector<TItem, TValue> _selector;
        private readonly ValueConverter<TValue> _scalarConverter;

        public WeightFieldBinding(ObjectField<TValue> field, IFieldSelector<TItem, TValue> selector)
        {
            _field = field;
            _selector = selector;
            _scalarConverter = field.CreateValueConverter();
        }

        public override ObjectField Field
        {
            get 
            {
                return _field;
            }
        }

        public override UOM GetUom(UOMs uoms)
        {
            return _scalarConverter.GetUom(uoms);
        }

        /// <summary>
        /// Exceptions from selection or conversion propagate to the caller.
        /// </summary>
        public override double SelectWeight(TItem item)
        {
            TValue value = _selector.Select(item);
            return _scalarConverter.ExtractDouble(value);
        }
    }
}
