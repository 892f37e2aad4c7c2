/*
 * Keeps a running count, mean and sum of squared deviations over unweighted samples, updated one
 * value at a time, plus a count of invalid samples, so average, total, both standard deviations
 * and percent good can be read without storing the samples.
 */
using System;

namespace OSIsoft.AF.Data.Aggregate
{
    internal sealed class NumericSummarizer : ISummarizer
    {
        private double _validCount;
        private double _eventAverage; // Mean over events
        /// <summary>
        /// Sum of squared differences from the current mean; for samples 2 and 4 it ends at 2, and
        /// Total is 3 × 2 = 6.
        /// </summary>
        private double _M2;
        private double _invalidCount;

        /// <inheritdoc />
        public double Count => _validCount;

        /// <inheritdoc />
        public double Total => _eventAverage * _validCount;

        /// <inheritdoc />
        public bool TryGetError(out Exception error)
        {
            error = null;
            return false;
        }

        /// <inheritdoc />
        public bool TryGetAverage(out double value)
        {
            if (_validCount == 0.0)
            {
                value = 0.0;
                return false;
            }

            value = _eventAverage;
            return true;
        }

        /// <inheritdoc />
        public bool TryGetStandardDeviation(out double value)
        {
            if (_validCount < 2.0)
            {
                value = 0.0;
                return false;
            }

            // The sample form divides by n − 1 and so needs two samples: with 2 and 4 it gives
            // sqrt(2 / 1) ≈ 1.414, while the population form gives sqrt(2 / 2) = 1.
            value = Math.Sqrt(_M2 / (_validCount - 1f));
            return true;
        }

        /// <inheritdoc />
        public bool TryGetPopulationStandardDeviation(out double value)
        {
            if (_validCount == 0.0)
            {
                value = 0.0;
                return false;
            }

            value = Math.Sqrt(_M2 / _validCount);
            return true;
        }

        /// <inheritdoc />
        public bool TryGetPercentGood(out double value)
        {
            double count = _validCount + _invalidCount;
            if (count == 0.0)
            {
                value = 0.0;
                return false;
            }

            // Three valid and one invalid sample give 3 / 4 × 100 = 75.
            value = _validCount / count * 100.0;
            return true;
        }

        /// <inheritdoc />
        public void OnNext(double value)
        {
            _validCount++;

            // The delta is taken against the old mean and multiplied by the distance to the new
            // one; after 2 then 4 the mean goes 2, 3 and M2 adds 0 then 2 × 1.
            double delta = value - _eventAverage;
            _eventAverage += delta / _validCount;
            _M2 += delta * (value - _eventAverage);
        }

        /// <inheritdoc />
        public void OnInvalid()
        {
            _invalidCount++;
        }
    }
}
