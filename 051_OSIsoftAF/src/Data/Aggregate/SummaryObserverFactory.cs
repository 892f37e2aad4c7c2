/*
 * Checks once, for a field and summary definition, that the field's value type supports the
 * comparisons and numeric conversion the requested summaries need, throwing NotSupportedException
 * before any data is read. It then creates SummaryObserver instances that share this
 * configuration, including the converter and the weight bindings built here. An empty definition
 * produces no observer.
 */
using System;
using System.Linq;
using OSIsoft.AF.Support;

namespace OSIsoft.AF.Data.Aggregate
{
    internal class SummaryObserverFactory<TItem, TValue> : IFactory<SummaryObserver<TItem, TValue>>
    {
        private readonly PISystem _piSystem;
        private readonly ValueConverter<TValue> _fieldConverter;
        private readonly IFieldSelector<TItem, object> _identifierSelector;
        private readonly WeightFieldBinding<TItem>[] _summaryWeightings;
        private readonly bool _isEmpty;
        private readonly bool _needsMinMax;
        private readonly bool _needsCountAndPercentGood;
        private readonly bool _needsEventSummaries;

        public SummaryObserverFactory(FieldBindingFactory<TItem> bindingFactory, ObjectField<TValue> field, SummaryDefinition summaryDefinition)
        {
            _piSystem = bindingFactory.PISystem;
            _fieldConverter = field.CreateValueConverter();
            _isEmpty = summaryDefinition.IsEmpty;

            // Minimum and maximum need a comparable type and an identifier binding to report which
            // item held each bound.
            if (summaryDefinition.NeedsMinMax)
            {
                if (!_fieldConverter.IsComparisonSupported)
                    throw new NotSupportedException(AFSupport.FormatString(
                        Properties.Resources.ERR_Aggregate_MinMaxNotSupportedForField, field.Name));
                _needsMinMax = true;
                _identifierSelector = bindingFactory.CreateIdentifierBinding();
            }
            else if (summaryDefinition.NeedsRange)
            {
                _needsMinMax = true;
                _identifierSelector = null;
            }
            else
            {
                _needsMinMax = false;
                _identifierSelector = null;
            }

            _needsCountAndPercentGood = summaryDefinition.NeedsCountAndPercentGood;
            _needsEventSummaries = summaryDefinition.NeedsEventSummaries;
            _summaryWeightings = summaryDefinition.WeightedSummaryFields.Select(f => f.CreateWeightBinding<TItem>(bindingFactory)).ToArray();

            // Any event or weighted summary converts values to double, so the field must support
            // numeric conversion.
            if (_needsEventSummaries || _summaryWeightings.Length > 0)
            {
                if (!_fieldConverter.IsNumericSupported)
                    throw new NotSupportedException(AFSupport.FormatString(
                        Properties.Resources.ERR_Aggregate_NumericNotSupportedForField, field.Name));
            }
        }

        public SummaryObserver<TItem, TValue> Create()
        {
            // Callers receive null when the definition asks for nothing.
            if (_isEmpty)
                return null;

            return new SummaryObserver<TItem, TValue>(
                _piSystem, _fieldConverter, _needsMinMax, _needsCountAndPercentGood, _identifierSelector, _needsEventSummaries, _summaryWeightings);
        }
    }
}
