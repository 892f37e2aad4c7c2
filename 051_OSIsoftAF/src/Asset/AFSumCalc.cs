using System;

namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// Summary calculator behind AFSummaryIterator: the iterator feeds it the events of one
    /// interval (times in UTC ticks) and reads the statistics when it closes the interval, then
    /// calls Reset for the next one.
    /// </summary>
    internal abstract class AFSumCalc
    {
        /// <summary>   Events seen, good events (numeric or not) and good numeric events. </summary>
        protected int _eventCount;
        protected int _goodCount;
        protected int _numericCount;

        protected double _minValue;
        protected long _minTime;
        protected double _maxValue;
        protected long _maxTime;

        protected AFSumCalc()
        {
            Reset();
        }

        internal abstract scErrCode ProcessEvent(long time, double value, scEventStatus status);

        /// <summary>   Count of good events and the percentage of the interval that is good. </summary>
        internal abstract scErrCode getCount(out double count, out double percentGood);

        /// <summary>   Percentage of the interval that is good, and the good weight it is based on. </summary>
        internal abstract scErrCode getPercentGood(out double percentGood, out double goodWeight);

        internal abstract scErrCode getTotal(out double total, out double average);

        internal abstract scErrCode getStdDev(out double stdDev);

        internal abstract scErrCode getPStdDev(out double populationStdDev);

        internal scErrCode getMinMax(out long minTime, out double min, out long maxTime, out double max, out double range)
        {
            minTime = _minTime;
            min = _minValue;
            maxTime = _maxTime;
            max = _maxValue;
            range = max - min;
            if (_numericCount == 0)
                return scErrCode.ecNoGoodData;
            return scErrCode.ecGood;
        }

        internal virtual void Reset()
        {
            _eventCount = 0;
            _goodCount = 0;
            _numericCount = 0;
            _minValue = 0.0;
            _minTime = 0;
            _maxValue = 0.0;
            _maxTime = 0;
        }

        /// <summary>   Keeps the smallest and largest numeric value with the time each was first seen. </summary>
        protected void TrackMinMax(long time, double value)
        {
            if (_numericCount == 0 || value < _minValue)
            {
                _minValue = value;
                _minTime = time;
            }
            if (_numericCount == 0 || value > _maxValue)
            {
                _maxValue = value;
                _maxTime = time;
            }
        }

        protected static bool IsGood(scEventStatus status)
        {
            return status == scEventStatus.evsGoodNumeric || status == scEventStatus.evsGood;
        }

        protected static double Sqrt(double variance)
        {
            // Rounding can leave a tiny negative variance for constant values.
            return Math.Sqrt(Math.Max(variance, 0.0));
        }
    }

    /// <summary>
    /// Event-weighted statistics: every good numeric event has the same weight, filtered events
    /// are left out of the percentage.
    /// </summary>
    internal sealed class AFSumCalcEventWeighted : AFSumCalc
    {
        private double _sum;
        private double _sumOfSquares;

        private AFSumCalcEventWeighted() { }

        internal static AFSumCalc Create()
        {
            return new AFSumCalcEventWeighted();
        }

        internal override scErrCode ProcessEvent(long time, double value, scEventStatus status)
        {
            if (status == scEventStatus.evsFiltered)
                return scErrCode.ecGood;

            _eventCount++;
            if (IsGood(status))
                _goodCount++;
            if (status == scEventStatus.evsGoodNumeric)
            {
                TrackMinMax(time, value);
                _numericCount++;
                _sum += value;
                _sumOfSquares += value * value;
            }
            return scErrCode.ecGood;
        }

        internal override scErrCode getCount(out double count, out double percentGood)
        {
            count = _goodCount;
            percentGood = (_eventCount == 0) ? 0.0 : 100.0 * _goodCount / _eventCount;
            return scErrCode.ecGood;
        }

        internal override scErrCode getPercentGood(out double percentGood, out double goodWeight)
        {
            goodWeight = _goodCount;
            percentGood = (_eventCount == 0) ? 0.0 : 100.0 * _goodCount / _eventCount;
            if (_eventCount == 0)
                return scErrCode.ecAllFiltered;
            if (_goodCount == 0)
                return scErrCode.ecNoGoodData;
            return scErrCode.ecGood;
        }

        internal override scErrCode getTotal(out double total, out double average)
        {
            total = _sum;
            average = (_numericCount == 0) ? 0.0 : _sum / _numericCount;
            return (_numericCount == 0) ? scErrCode.ecNoGoodData : scErrCode.ecGood;
        }

        internal override scErrCode getStdDev(out double stdDev)
        {
            stdDev = 0.0;
            if (_numericCount < 2)
                return scErrCode.ecNotEnoughValues;
            stdDev = Sqrt((_sumOfSquares - _sum * _sum / _numericCount) / (_numericCount - 1));
            return scErrCode.ecGood;
        }

        internal override scErrCode getPStdDev(out double populationStdDev)
        {
            populationStdDev = 0.0;
            if (_numericCount == 0)
                return scErrCode.ecNoGoodData;
            populationStdDev = Sqrt((_sumOfSquares - _sum * _sum / _numericCount) / _numericCount);
            return scErrCode.ecGood;
        }

        internal override void Reset()
        {
            base.Reset();
            _sum = 0.0;
            _sumOfSquares = 0.0;
        }
    }

    /// <summary>
    /// Time-weighted statistics: each event holds until the next one, stepped or, between two good
    /// numeric events of continuous data, along the straight line between them. The iterator feeds
    /// the values at the interval start and end, so the spans cover the whole interval. Totals are
    /// per day (the integral divided by one day).
    /// </summary>
    internal sealed class AFSumCalcTimeWeighted : AFSumCalc
    {
        private readonly bool _isStep;

        private bool _hasPrevious;
        private long _previousTime;
        private double _previousValue;
        private scEventStatus _previousStatus;

        private long _totalTicks;
        private long _goodTicks;
        private long _numericTicks;
        private double _integral;
        private double _integralOfSquares;

        private AFSumCalcTimeWeighted(bool isStep)
        {
            _isStep = isStep;
        }

        internal static AFSumCalc Create(bool isStep)
        {
            return new AFSumCalcTimeWeighted(isStep);
        }

        internal override scErrCode ProcessEvent(long time, double value, scEventStatus status)
        {
            if (status == scEventStatus.evsFiltered)
                return scErrCode.ecGood;

            if (_hasPrevious)
            {
                if (time < _previousTime)
                    return scErrCode.ecOutOfSequenceEvent;

                // The span since the previous event carries the previous event's value and status.
                long span = time - _previousTime;
                _totalTicks += span;
                if (span > 0)
                {
                    _eventCount++;
                    if (IsGood(_previousStatus))
                    {
                        _goodCount++;
                        _goodTicks += span;
                    }
                }
                if (_previousStatus == scEventStatus.evsGoodNumeric && span > 0)
                {
                    double start = _previousValue;
                    double end = (_isStep || status != scEventStatus.evsGoodNumeric) ? start : value;
                    _numericTicks += span;
                    _integral += span * (start + end) / 2.0;
                    _integralOfSquares += span * (start * start + start * end + end * end) / 3.0;
                }
            }

            if (status == scEventStatus.evsGoodNumeric)
            {
                TrackMinMax(time, value);
                _numericCount++;
            }

            _hasPrevious = true;
            _previousTime = time;
            _previousValue = value;
            _previousStatus = status;
            return scErrCode.ecGood;
        }

        internal override scErrCode getCount(out double count, out double percentGood)
        {
            count = _goodCount;
            percentGood = (_totalTicks == 0) ? 0.0 : 100.0 * _goodTicks / _totalTicks;
            return scErrCode.ecGood;
        }

        internal override scErrCode getPercentGood(out double percentGood, out double goodWeight)
        {
            goodWeight = _goodTicks;
            percentGood = (_totalTicks == 0) ? 0.0 : 100.0 * _goodTicks / _totalTicks;
            if (_totalTicks == 0)
                return scErrCode.ecNotEnoughValues;
            if (_goodTicks == 0)
                return scErrCode.ecNoGoodData;
            return scErrCode.ecGood;
        }

        internal override scErrCode getTotal(out double total, out double average)
        {
            total = _integral / TimeSpan.TicksPerDay;
            average = (_numericTicks == 0) ? 0.0 : _integral / _numericTicks;
            return (_numericTicks == 0) ? scErrCode.ecNoGoodData : scErrCode.ecGood;
        }

        internal override scErrCode getStdDev(out double stdDev)
        {
            stdDev = 0.0;
            if (_numericTicks == 0)
                return scErrCode.ecNoGoodData;
            if (_numericCount < 2)
                return scErrCode.ecNotEnoughValues;
            double mean = _integral / _numericTicks;
            double variance = _integralOfSquares / _numericTicks - mean * mean;
            // Sample correction over the number of numeric events that span the interval.
            stdDev = Sqrt(variance * _numericCount / (_numericCount - 1));
            return scErrCode.ecGood;
        }

        internal override scErrCode getPStdDev(out double populationStdDev)
        {
            populationStdDev = 0.0;
            if (_numericTicks == 0)
                return scErrCode.ecNoGoodData;
            double mean = _integral / _numericTicks;
            populationStdDev = Sqrt(_integralOfSquares / _numericTicks - mean * mean);
            return scErrCode.ecGood;
        }

        internal override void Reset()
        {
            base.Reset();
            _hasPrevious = false;
            _totalTicks = 0;
            _goodTicks = 0;
            _numericTicks = 0;
            _integral = 0.0;
            _integralOfSquares = 0.0;
        }
    }
}
