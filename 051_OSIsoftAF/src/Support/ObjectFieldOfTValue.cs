/*
 * Specializes an object field to a fixed value type: subclasses supply value and discrete
 * converters and a typed field selector, and the weight binding is built from that selector.
 */
using OSIsoft.AF.Search;
using OSIsoft.AF.Data;
using OSIsoft.AF.Data.Aggregate;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Time;
using OSIsoft.AF.Asset;
using System;

namespace OSIsoft.AF.Support
{
    internal abstract class ObjectField<TValue> : ObjectField
    {
        public abstract ValueConverter<TValue> CreateValueConverter();

        public abstract ValueConverter<TValue> CreateValueConverter(UOM uom);

        public abstract DiscreteConverter<TValue> CreateDiscreteConverter();
        
        /// <summary>
        /// Derived from the generic argument, so subclasses never override it and it cannot
        /// disagree with their converters.
        /// </summary>
        public override System.Type FieldType { get { return typeof(TValue); } }
        
        public abstract IFieldSelector<TItem, TValue> CreateBinding<TItem>(FieldBindingFactory<TItem> bindingFactory);
        
        public override WeightFieldBinding<TItem> CreateWeightBinding<TItem>(FieldBindingFactory<TItem> bindingFactory)
        {
            // Delegates to the abstract CreateBinding, so subclasses need supply only the
            // selector.
            return new WeightFieldBinding<TItem, TValue>(this, this.CreateBinding(bindingFactory));
        }

        protected ObjectField(AFObjectField fieldEnum, string name) : base(fieldEnum, name)
        { }
    }
}
