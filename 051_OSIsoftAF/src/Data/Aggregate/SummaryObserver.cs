/*
 * Accumulates, for one field, the statistics a summary request can ask for: minimum and maximum
 * together with the item that produced them, unweighted event statistics, and any number of
 * weighted statistics. Samples arrive through OnNext or OnInvalid; afterwards ExtractSummary picks
 * the unweighted or a named weighted summarizer and builds one AFValue per requested summary type.
 * The constructor flags fix which parts run, so a value is converted to double only when some
 * statistic needs it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data.Measurement;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data.Aggregate
{
    // http://en.wikipedia.org/wiki/Algorithms_for_calculating_variance#Online_algorithm
    internal sealed class SummaryObserver<TItem, TValue>
    {
        /// <summary>
        /// May be null when the PISystem is null. Percent-good and the weighted lookup in
        /// ExtractSummary tolerate that.
        /// </summary>
        private readonly UOMDatabase _uomDB;
        /// <summary>
        /// Decides validity, ordering, conversion to double and the measurements returned for this
        /// field's value type.
        /// </summary>
        private readonly ValueConverter<TValue> _fieldConverter;
        /// <summary>
        /// Set only when the items holding the bounds must be reported; while null, _minItem and
        /// _maxItem stay null.
        /// </summary>
        private readonly IFieldSelector<TItem, object> _identifierSelector;
        private readonly NumericSummarizer _eventSummarizer;
        /// <summary>
        /// Created lazily on the first weighting, so it stays null when no weighted summaries
        /// exist; each entry pairs a weight binding with its own summarizer.
        /// </summary>
        private readonly List<KeyValuePair<WeightFieldBinding<TItem>, WeightedNumericSummarizer>> _weightedSummarizers;

        private readonly bool _needsMinMax;
        /// <summary>
        /// True when event or weighted summaries exist, meaning every valid value must be converted
        /// to double.
        /// </summary>
        private readonly bool _needsScalar;
        /// <summary>
        /// False until the first valid sample; min, max and range report not enough data while it
        /// is false.
        /// </summary>
        private bool _hasMinAndMax;

        private TValue _min;
        private TValue _max;

        private object _minItem;
        private object _maxItem;

        public SummaryObserver(PISystem piSystem, ValueConverter<TValue> fieldConverter, bool needsMinMax,
                               bool needsCountAndPercentGood, IFieldSelector<TItem, object> identifierSelector, bool needsEventSummaries, IEnumerable<WeightFieldBinding<TItem>> summaryWeightings)
        {
            _uomDB = piSystem?.UOMDatabase;
            _fieldConverter = fieldConverter;
            _needsMinMax = needsMinMax;
            _identifierSelector = identifierSelector;

            if (needsEventSummaries)
            {
                _eventSummarizer = new NumericSummarizer();
                _needsScalar = true;
            }

            foreach (WeightFieldBinding<TItem> weightAndField in summaryWeightings)
            {
                OSIsoft.AF.Support.LazyCollection.Get(ref _weightedSummarizers).Add(new KeyValuePair<WeightFieldBinding<TItem>, WeightedNumericSummarizer>(
                    weightAndField, new WeightedNumericSummarizer()));
                _needsScalar = true;
            }

            // When only count or percent good is wanted, a summarizer is still needed to count
            // valid and invalid samples, but OnNext then feeds it 0.0 instead of converting the
            // value.
            if (needsCountAndPercentGood && !_needsScalar)
                _eventSummarizer = new NumericSummarizer();
        }

        public void OnNext(TItem item, TValue fieldValue)
        {
            // Invalid values skip min/max and numeric work and only raise the invalid counts.
            if (!_fieldConverter.IsValid(fieldValue))
            {
                OnInvalid(item);
                return;
            }

            if (_needsMinMax)
            {
                // The first valid sample sets both bounds and both items at once.
                if (!_hasMinAndMax)
                {
                    _min = fieldValue;
                    _max = fieldValue;
                    if (_identifierSelector != null)
                        _minItem = _maxItem = _identifierSelector.Select(item);
                    _hasMinAndMax = true;
                }
                else
                {
                    // The minimum is replaced only when the current minimum is greater than the
                    // new value, and the maximum only when the new value is greater; each bound
                    // updates its own item.
                    if (_fieldConverter.IsGreater(_min, fieldValue))
                    {
                        _min = fieldValue;
                        if (_identifierSelector != null)
                            _minItem = _identifierSelector.Select(item);
                    }
                    if (_fieldConverter.IsGreater(fieldValue, _max))
                    {
                        _max = fieldValue;
                        if (_identifierSelector != null)
                            _maxItem = _identifierSelector.Select(item);
                    }
                }
            }

            if (_needsScalar)
            {
                double value = _fieldConverter.ExtractDouble(fieldValue);
                if (_eventSummarizer != null)
                    _eventSummarizer.OnNext(value);

                if (_weightedSummarizers != null)
                {
                    foreach (KeyValuePair<WeightFieldBinding<TItem>, WeightedNumericSummarizer> summarizer in
                        _weightedSummarizers)
                    {
                        // A summarizer that already holds an error is skipped for the rest of the
                        // data.
                        if (!summarizer.Value.IsValid)
                            continue;
                        // An exception while reading the weight or updating puts only this
                        // weighted summarizer in error; the others and the event summarizer carry
                        // on.
                        try
                        {
                            summarizer.Value.OnNext(value, summarizer.Key.SelectWeight(item));
                        }
                        catch (Exception ex)
                        {
                            summarizer.Value.OnInvalidWeight(ex);
                        }
                    }
                }
            }
            else if (_eventSummarizer != null)
                _eventSummarizer.OnNext(0.0);
        }

        public void OnInvalid(TItem item)
        {
            if (_eventSummarizer != null)
                _eventSummarizer.OnInvalid();

            if (_weightedSummarizers != null)
            {
                foreach (KeyValuePair<WeightFieldBinding<TItem>, WeightedNumericSummarizer> summarizer in
                    _weightedSummarizers)
                {
                    if (!summarizer.Value.IsValid)
                        continue;
                    try
                    {
                        // The invalid item's weight is still read so percent good stays
                        // weight-based; failing to read it sets this summarizer's error as in
                        // OnNext.
                        summarizer.Value.OnInvalidValue(summarizer.Key.SelectWeight(item));
                    }
                    catch (Exception ex)
                    {
                        summarizer.Value.OnInvalidWeight(ex);
                    }
                }
            }
        }

        public IReadOnlyDictionary<AFSummaryTypes, AFValue> ExtractSummary(AFSummaryTypes summaryTypes,
                                                                           string weightingFieldName)
        {
            ISummarizer summarizer = null;
            UOM weightUom = null;
            // A null or empty weighting name selects the unweighted summarizer; otherwise the
            // weighted one whose field name matches ignoring case is taken, the last match
            // winning, together with its weight unit for Count and Total.
            if (String.IsNullOrEmpty(weightingFieldName))
                summarizer = _eventSummarizer;
            else
            {
                summarizer= null;
                foreach (KeyValuePair<WeightFieldBinding<TItem>, WeightedNumericSummarizer> pair in _weightedSummarizers)
                {
                    if (StringComparer.OrdinalIgnoreCase.Equals(pair.Key.Field.Name, weightingFieldName))
                    {
                        weightUom = pair.Key.GetUom(_uomDB?.UOMs);
                        summarizer = pair.Value;
                    }
                }
            }

            var result = new Dictionary<AFSummaryTypes, AFValue>();
            // A combined flags value is split into individual types so each gets its own entry;
            // every value carries AFTime.MinValue as its timestamp.
            AFSummaryTypes[] individualSummaries = System.Linq.Enumerable.ToArray(AFSummaryTypesHelper.GetIndividualSummaries(summaryTypes));
            foreach (AFSummaryTypes summary in individualSummaries)
                result[summary] = ExtractSingleSummary(summary, summarizer, weightUom, AFTime.MinValue);

            return result;
        }

        private AFValue ExtractSingleSummary(AFSummaryTypes summaryType, ISummarizer summarizer, UOM weightFieldUom, AFTime time)
        {
            switch (summaryType)
            {
                // Minimum, maximum and range come from the tracked bounds rather than a
                // summarizer, so they are answered before any summarizer is consulted.
                case AFSummaryTypes.Maximum:
                    return CreateMaxValue(time);
                case AFSummaryTypes.Minimum:
                    return CreateMinValue(time);
            }

            if (summaryType == AFSummaryTypes.Range)
                return CreateRangeValue(time);

            Exception exception;
            // A weighted summarizer in error yields a Bad value carrying its exception for every
            // numeric summary type.
            if (summarizer.TryGetError(out exception))
                return new AFValue(exception, time, null, AFValueStatus.Bad);

            double value;
            switch (summaryType)
            {
                case AFSummaryTypes.Range:
                    return CreateRangeValue(time);
                case AFSummaryTypes.Maximum:
                    return CreateMaxValue(time);
                case AFSummaryTypes.Minimum:
                    return CreateMinValue(time);
                case AFSummaryTypes.Count:
                    // For a weighted summarizer Count is the sum of weights and so carries the
                    // weight field's unit; weights 1 and 3 give 4.
                    return new AFValue(time, AFMeasurementFactory.Create(summarizer.Count, weightFieldUom, AFValueStatus.Good));
                case AFSummaryTypes.Average:
                    return summarizer.TryGetAverage(out value)
                               ? new AFValue(time, _fieldConverter.CreateFromDouble(value))
                               : CreateNotEnoughSamplesEvent(time);
                case AFSummaryTypes.PercentGood:
                    // Percent good uses the "%" unit when a UOM database is present and null
                    // otherwise.
                    return summarizer.TryGetPercentGood(out value)
                               ? new AFValue(time, AFMeasurementFactory.Create(value, _uomDB?.UOMs["%"], AFValueStatus.Good))
                               : CreateNotEnoughSamplesEvent(time);
                case AFSummaryTypes.PopulationStdDev:
                    return summarizer.TryGetPopulationStandardDeviation(out value)
                               ? new AFValue(time, _fieldConverter.CreateFromDouble(value))
                               : CreateNotEnoughSamplesEvent(time);
                case AFSummaryTypes.StdDev:
                    return summarizer.TryGetStandardDeviation(out value)
                               ? new AFValue(time, _fieldConverter.CreateFromDouble(value))
                               : CreateNotEnoughSamplesEvent(time);
                case AFSummaryTypes.Total:
                    // If the value cannot be built with the weight unit, Total falls back to a
                    // plain number with no unit, whereas TotalWithUOM below returns the exception
                    // as the value.
                    try
                    {
                        return new AFValue(time, _fieldConverter.CreateFromDouble(summarizer.Total, weightFieldUom));
                    }
                    catch (InvalidOperationException)
                    {
                        return new AFValue(time,
                            AFMeasurementFactory.Create(summarizer.Total, null,
                                AFValueStatus.Good));
                    }
                case AFSummaryTypes.TotalWithUOM:
                    try
                    {
                        return new AFValue(time, _fieldConverter.CreateFromDouble(summarizer.Total, weightFieldUom));
                    }
                    catch (InvalidOperationException ex)
                    {
                        return new AFValue(time, AFMeasurementFactory.Create(ex));
                    }
                default:
                    // Any type not handled above is rejected.
                    throw new ArgumentException(Properties.Resources.ERR_InvalidSummaryType);
            }
        }

        private AFValue CreateMinValue(AFTime time)
        {
            // No valid sample has been seen.
            if (!_hasMinAndMax)
                return CreateNotEnoughSamplesEvent(time);

            return new AFValue(time, _fieldConverter.CreateMeasurement(_min, _minItem));
        }

        private AFValue CreateMaxValue(AFTime time)
        {
            if (!_hasMinAndMax)
                return CreateNotEnoughSamplesEvent(time);

            return new AFValue(time, _fieldConverter.CreateMeasurement(_max, _maxItem));
        }

        private AFValue CreateRangeValue(AFTime time)
        {
            if (!_hasMinAndMax)
                return CreateNotEnoughSamplesEvent(time);

            // The converter builds one range measurement from both bounds.
            return new AFValue(time, _fieldConverter.CreateRangeMeasurement(_min, _max));
        }

        private static AFValue CreateNotEnoughSamplesEvent(AFTime time)
        {
            return new AFValue(time, AFMeasurement.NotEnoughDataForSummary);
        }

        private static AFValue CreateNotSupportedEvent(AFTime time)
        {
            return new AFValue(time, AFMeasurementFactory.Create(new NotSupportedException()), AFTime.MinValue);
        }
    }
}
