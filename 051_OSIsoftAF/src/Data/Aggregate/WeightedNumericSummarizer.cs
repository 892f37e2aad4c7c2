/*
 * Keeps a weighted running mean and sum of squared deviations plus valid and invalid weight
 * totals, so weighted average, total, standard deviation, count and percent good can be read at
 * the end. An error in any weight puts the whole summarizer in error, after which it reports only
 * that error.
 */
using System;

namespace OSIsoft.AF.Data.Aggregate
{
    internal sealed class WeightedNumericSummarizer : ISummarizer
    {
        private double _validWeight;
        private double _weightedAverage;
        private double _weightedM2;
        private double _invalidWeight;
        private Exception _error;

        public bool IsValid => _error == null;

        /// <inheritdoc />
        public double Count => _validWeight;

        /// <inheritdoc />
        public double Total => _weightedAverage * _validWeight;

        /// <inheritdoc />
        public bool TryGetError(out Exception error)
        {
            error = _error;
            return error != null;
        }

        /// <inheritdoc />
        public bool TryGetAverage(out double value)
        {
            if (_validWeight == 0.0)
            {
                value = 0.0;
                return false;
            }

            value = _weightedAverage;
            return true;
        }

        /// <inheritdoc />
        public bool TryGetStandardDeviation(out double value)
        {
            if (_validWeight == 0.0)
            {
                value = 0.0;
                return false;
            }

            // Weights 1 and 3 on values 10 and 20 leave mean 17.5 and M2 75, so sqrt(75 / 4) ≈
            // 4.33; since this divides by total weight, the population form returns the same
            // figure.
            value = Math.Sqrt(_weightedM2 / _validWeight);
            return true;
        }

        /// <inheritdoc />
        public bool TryGetPopulationStandardDeviation(out double value)
        {
            return TryGetStandardDeviation(out value);
        }

        /// <inheritdoc />
        public bool TryGetPercentGood(out double value)
        {
            double count = _validWeight + _invalidWeight;
            if (count == 0.0)
            {
                value = 0.0;
                return false;
            }

            value = _validWeight / count * 100.0;
            return true;
        }

        public void OnNext(double value, double weight)
        {
            // A negative weight puts the summarizer in error instead of skipping the sample.
            if (weight < 0.0)
            {
                OnInvalidWeight(new InvalidOperationException(Properties.Resources.Err_Aggregate_SummaryWeightCannotBeNegative));
                return;
            }

            // A zero weight adds nothing to the weighted summary, and as the very first sample it
            // would make the average divide 0 by 0.
            if (weight == 0.0)
            {
                return;
            }

            _validWeight += weight;

            // The weighted summary is calculated using West's weighted incremental running average and
            // variance method, which is derived from Welford's method.
            double previousAverage = _weightedAverage;
            // With 10 at weight 1 then 20 at weight 3, the mean goes 10, then 10 + 3/4 × 10 =
            // 17.5, and M2 adds 3 × 10 × 2.5 = 75; Total is 17.5 × 4 = 70, matching 10 + 60.
            _weightedAverage += (weight / _validWeight) * (value - previousAverage);
            _weightedM2 += weight * (value - previousAverage) * (value - _weightedAverage);
        }

        public void OnInvalidValue(double weight)
        {
            // Percent good is weight-based: valid weight 3 and invalid weight 1 give 75.
            _invalidWeight += weight;
        }

        public void OnInvalidWeight(Exception error)
        {
            // Every accumulator becomes NaN, and the stored error makes IsValid false, so
            // SummaryObserver stops feeding this summarizer and TryGetError reports the error.
            _weightedAverage = Double.NaN;
            _weightedM2 = Double.NaN;
            _validWeight = Double.NaN;
            _invalidWeight = Double.NaN;
            _error = error;
        }
    }
}
