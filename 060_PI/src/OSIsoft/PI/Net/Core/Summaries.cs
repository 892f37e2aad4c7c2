using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.PI.Net.Core
{
    /// <summary>
    /// A summaries request and, after the call, its results. The request is a native table
    /// ("pointid", "times", "intervals", "reverse", "type", "basis" and, when filtered,
    /// "expression", "mode", "sampletimes", "sampleintervals", "minsampletime"); the server adds
    /// "results": one table per summary type (keyed by the type's number) holding the arrays
    /// "starttime", "endtime", "value", "percentgood", "time1" and "time2".
    /// </summary>
    internal sealed class Summaries : IEnumerable<OSIsoft.PI.Net.Summary>, IDisposable
    {
        private readonly VariantTable _query;
        private readonly int _streamId;
        private List<Summary> _results;

        /// <summary>
        /// Summaries of a stream's recorded values.
        /// </summary>
        public Summaries(int streamId, IReadOnlyList<DateTime> times, IReadOnlyList<int> intervals, bool reverse, SummariesType type, CalculationBasis basis)
        {
            _streamId = streamId;
            _query = new VariantTable();
            _query.Add("pointid", streamId);
            using (var timeArray = VariantArray.FromDateTimeArrayForSummaryQuery(times))
            using (var intervalArray = ToArray(intervals))
            {
                _query.Add("times", timeArray);
                _query.Add("intervals", intervalArray);
            }
            _query.Add("reverse", reverse);
            _query.Add("type", (int)type);
            _query.Add("basis", (int)basis);
        }

        /// <summary>
        /// Summaries of a stream filtered by an expression, or (stream -1) of an expression.
        /// </summary>
        public Summaries(int streamId, IReadOnlyList<DateTime> times, IReadOnlyList<int> intervals, bool reverse, SummariesType type, CalculationBasis basis,
            string expression, SampleType sampleType, IReadOnlyList<DateTime> sampleTimes, IReadOnlyList<int> sampleIntervals)
            : this(streamId, times, intervals, reverse, type, basis)
        {
            _query.Add("expression", expression ?? string.Empty);
            _query.Add("mode", (int)sampleType);
            if (sampleTimes != null)
            {
                using (var sampleTimeArray = VariantArray.FromDateTimeArrayForSummaryQuery(sampleTimes))
                {
                    _query.Add("sampletimes", sampleTimeArray);
                }
            }
            if (sampleIntervals != null)
            {
                using (var sampleIntervalArray = ToArray(sampleIntervals))
                {
                    _query.Add("sampleintervals", sampleIntervalArray);
                }
            }
        }

        /// <summary>
        /// Summaries of an expression.
        /// </summary>
        public Summaries(IReadOnlyList<DateTime> times, IReadOnlyList<int> intervals, bool reverse, SummariesType type, CalculationBasis basis,
            string expression, SampleType sampleType, IReadOnlyList<DateTime> sampleTimes, IReadOnlyList<int> sampleIntervals)
            : this(-1, times, intervals, reverse, type, basis, expression, sampleType, sampleTimes, sampleIntervals)
        {
        }

        /// <summary>
        /// Summaries of a stream filtered by an expression that is sampled no more often than
        /// <paramref name="minSampleInterval"/>.
        /// </summary>
        public Summaries(int streamId, IReadOnlyList<DateTime> times, IReadOnlyList<int> intervals, bool reverse, SummariesType type, CalculationBasis basis,
            string expression, TimeSpan minSampleInterval)
            : this(streamId, times, intervals, reverse, type, basis, expression, SampleType.MinSampleTime, null, null)
        {
            _query.Add("minsampletime", minSampleInterval.Ticks);
        }

        /// <summary>
        /// The native request the operation package carries.
        /// </summary>
        public IntPtr Query => _query.Pointer;

        /// <summary>
        /// The number of summary types with results.
        /// </summary>
        public int Count => Results.Count;

        public Summary this[int index] => Results[index];

        private List<Summary> Results
        {
            get
            {
                if (_results == null)
                {
                    var results = new List<Summary>();
                    if (_query.TryGetValue("results", out IVariantTableTable tables))
                    {
                        foreach (var pair in tables)
                        {
                            results.Add(new Summary(_streamId, (SummariesType)int.Parse(pair.Key), pair.Value));
                        }
                    }
                    _results = results;
                }
                return _results;
            }
        }

        /// <summary>
        /// The results as summaries; reading them to the end releases the native request.
        /// </summary>
        public IEnumerator<OSIsoft.PI.Net.Summary> GetEnumerator() => this.ToSummaries().GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        private static VariantArray ToArray(IReadOnlyList<int> values)
        {
            var array = new VariantArray();
            foreach (var value in values)
            {
                array.Add(value);
            }
            return array;
        }

        public void Dispose()
        {
            _query.Dispose();
        }
    }

    /// <summary>
    /// The results of one summary type: one per interval, with the interval's start and end,
    /// the value (or the status of a failed interval), the percentage of good data and, for a
    /// minimum, maximum or range, the times of the minimum and maximum.
    /// </summary>
    internal sealed class Summary
    {
        private readonly object[] _start, _end, _value, _percentGood, _time1, _time2;

        public Summary(int streamId, SummariesType type, IVariantTable results)
        {
            StreamId = streamId;
            Type = type;
            _start = Read(results, "starttime");
            _end = Read(results, "endtime");
            _value = Read(results, "value");
            _percentGood = Read(results, "percentgood");
            _time1 = Read(results, "time1");
            _time2 = Read(results, "time2");
        }

        public int StreamId { get; }

        public SummariesType Type { get; }

        public int Count => _start.Length;

        /// <summary>
        /// False for a failed interval; <paramref name="error"/> then holds its status.
        /// </summary>
        public bool TryGetResultAt(int index, out DateTime timestamp, out DateTime metricTimestamp, out double value, out PIStatus error,
            out double metricValue, out DateTime timestampEnd, out DateTime metricEnd)
        {
            timestamp = At<DateTime>(_start, index);
            metricTimestamp = At<DateTime>(_end, index);
            metricValue = Convert.ToDouble(At<object>(_percentGood, index) ?? 0.0);
            timestampEnd = At<DateTime>(_time1, index);
            metricEnd = At<DateTime>(_time2, index);
            var result = At<object>(_value, index);
            error = result as PIStatus;
            value = error == null && result != null ? Convert.ToDouble(result) : 0.0;
            return error == null;
        }

        private static object[] Read(IVariantTable results, string key)
        {
            return results.TryGetValue(key, out IEnumerable<object> values) ? values.ToArray() : new object[0];
        }

        private static T At<T>(object[] values, int index)
        {
            return index < values.Length && values[index] is T ? (T)values[index] : default(T);
        }
    }
}
