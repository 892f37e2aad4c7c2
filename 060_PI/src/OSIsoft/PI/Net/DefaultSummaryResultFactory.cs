/*
 * Collects native summary callbacks into Summary objects, one for each stream and time interval.
 * Each Create method looks up or creates the Summary for its SummaryKey, stores one typed value
 * with its percent-good quality, and returns true. Result exposes the gathered summaries, and
 * tag-level errors are rejected.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.PI.Net
{
    internal sealed class DefaultSummaryResultFactory : ISummaryResultFactory<bool>
    {
        /// <summary>
        /// Keyed by stream ID, start time and end time, so callbacks for different summary types of
        /// one interval land in the same Summary.
        /// </summary>
        private readonly Dictionary<SummaryKey, Summary> _summaries = new Dictionary<SummaryKey, Summary>();

        private Summary GetSummary(int streamID, DateTime startTime, DateTime endTime)
        {
            Summary result;
            var key = new SummaryKey(streamID, startTime, endTime);
            if (!_summaries.TryGetValue(key, out result))
            {
                result = new Summary(streamID, startTime, endTime);
                // The first call for an interval creates its Summary; later calls with an equal
                // key reuse it.
                _summaries.Add(key, result);
            }

            return result;
        }

        /// <summary>
        /// Returns the dictionary's live value collection, not a snapshot.
        /// </summary>
        public IEnumerable<Summary> Result { get { return _summaries.Values; } }

        public bool CreateRange(int streamID, DateTime startTime, DateTime endTime, double value, DateTime minTime, DateTime maxTime, double percentGood)
        {
            var summary = GetSummary(streamID, startTime, endTime);
            // Summary.Add uses Dictionary.Add, so a second result of the same type for the same
            // interval throws ArgumentException.
            summary.Add(SummariesType.Range, new Range(minTime, maxTime, value), percentGood);

            return true;
        }

        public bool CreateMinOrMax(int streamID, SummariesType type, DateTime startTime, DateTime endTime, double value, DateTime timestamp, double percentGood)
        {
            var summary = GetSummary(streamID, startTime, endTime);
            summary.Add(type, new TimestampedValue(timestamp, value), percentGood);

            return true;
        }

        public bool CreateResult(int streamID, SummariesType type, DateTime startTime, DateTime endTime, double value, double percentGood)
        {
            var summary = GetSummary(streamID, startTime, endTime);
            summary.Add(type, value, percentGood);

            return true;
        }

        public bool CreateError(int streamID, SummariesType type, DateTime startTime, DateTime endTime, PIStatus status, double percentGood)
        {
            var summary = GetSummary(streamID, startTime, endTime);
            summary.Add(type, status, percentGood);

            return true;
        }

        public bool CreateTagLevelError(int streamID, PIStatus status)
        {
            // A tag-level error sent to this factory raises NotSupportedException instead of
            // producing a result.
            throw new NotSupportedException();
        }
    }
}
