/*
 * Turns one stream's results from a shared bulk archive query into a lazy sequence of summary
 * objects. Enumeration walks every SummariesType value and asks the query results for a view of
 * that type for this stream. Each entry in the view is converted through the factory owned by the
 * parent BulkSummaries. Each view is disposed as soon as its entries are read, and the parent is
 * told to close the stream after the last type.
 */
using OSIsoft.PI.Net.Core;
using System;
using System.Collections.Generic;
using System.Security;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Holds only the stream ID and the parent; no data is read until enumeration runs.
    /// </summary>
    internal sealed class BulkSummary<T> : IEnumerable<T>
    {
        private readonly int _streamID;
        private readonly BulkSummaries<T> _summaries;

        public BulkSummary(int streamID, BulkSummaries<T> summaries)
        {
            _streamID = streamID;
            _summaries = summaries;
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Results, query type and factory are read once at the start of each enumeration and
            // reused for every summary type.
            BulkArchiveQueryResults results = _summaries.Results;
            int queryType = (int)_summaries.QueryType;
            var factory = _summaries.Factory;

            foreach (SummariesType type in System.Enum.GetValues(typeof(SummariesType)))
            {
                BulkSummaries bulkSummaries;
                // When no view is created for this type, the type is skipped and yields nothing.
                if (results.TryCreateSummariesView(_streamID, type, queryType, out bulkSummaries))
                {
                    // The finally disposes the view even when the caller stops partway through a
                    // type, because disposing the iterator runs pending finally blocks.
                    try
                    {
                    for (int i = 0; i < bulkSummaries.Count; ++i)
                    {
                        DateTime start, end;
                        double value, metricValue;
                        PIStatus error;
                        DateTime metricTimestamp, metricEnd;

                        // On success the factory method is chosen by type. Minimum and Maximum
                        // also carry the metric timestamp and value. Range carries the metric
                        // timestamp, metric end and metric value. Every other type carries only
                        // the value and the metric value.
                        if (bulkSummaries.TryGetSummary(
                            i, out start, out end, out value,
                            out metricValue, out metricTimestamp,
                            out metricEnd))
                        {
                            switch (type)
                            {
                                case SummariesType.Minimum:
                                case SummariesType.Maximum:
                                    yield return factory.CreateMinOrMax(
                                        _streamID, type, start, end,
                                        value, metricTimestamp, metricValue);
                                    break;
                                case SummariesType.Range:
                                    yield return factory.CreateRange(
                                        _streamID, start, end, value, metricTimestamp, metricEnd, metricValue);
                                    break;
                                default:
                                    yield return factory.CreateResult(
                                        _streamID, type, start, end,
                                        value, metricValue);
                                    break;
                            }
                        }
                        else
                        {
                            // A failed entry is read again as an error with its start, end and
                            // status, and a fixed -1 fills the metric value slot.
                            bulkSummaries.TryGetSummaryError(
                                i, out start, out end, out error);

                            yield return factory.CreateError(
                                _streamID, type, start, end, error, -1d);
                        }
                    }
                    
                    }
                    finally
                    {
                    bulkSummaries.Dispose();
                    bulkSummaries = null;
                    }
                }
            }

            // Reached only after every summary type has been walked.
            _summaries.Close(_streamID);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
