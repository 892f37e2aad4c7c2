/*
 * Converts native summary results into objects through a result factory. ToSummary yields one
 * object per result of a single summary, choosing the factory method by summary type, or an error
 * object when a result cannot be read. ToSummaries runs that conversion over a whole Summaries set
 * with the default factory and returns its Result.
 */
using OSIsoft.PI.Net.Core;
using System;
using System.Collections.Generic;

namespace OSIsoft.PI.Net
{
    internal static class SummaryExtensions   {
        public static IEnumerable<T> ToSummary<T>(this Core.Summary summary,
            ISummaryResultFactory<T> factory)
        {
            DateTime timestamp, metricTimestamp;
            PIStatus error;
            int count = summary.Count;
            for (int i = 0; i < count; ++i)
            {
                // The summary type comes from the summary itself rather than from a caller. A
                // failed read still yields an error built from the same out values, metricValue
                // included.
                if (summary.TryGetResultAt(
                    i,
                    out timestamp, out metricTimestamp,
                    out double value,
                    out error,
                    out double metricValue,
                    out DateTime timestampEnd,
                    out DateTime metricEnd))
                {
                    switch (summary.Type)
                    {
                        case SummariesType.Minimum:
                        case SummariesType.Maximum:
                            yield return factory.CreateMinOrMax(
                                    summary.StreamId, summary.Type, timestamp, metricTimestamp, value, timestampEnd, metricValue);
                            break;
                        case SummariesType.Range:
                            yield return factory.CreateRange(
                                summary.StreamId, timestamp, metricTimestamp, value, timestampEnd, metricEnd, metricValue);
                            break;
                        default:
                            yield return factory.CreateResult(
                                summary.StreamId, summary.Type, timestamp, metricTimestamp, value, metricValue);
                            break;
                    }
                }
                else
                    yield return factory.CreateError(
                        summary.StreamId, summary.Type, timestamp, metricTimestamp, error, metricValue);
                
                // The status reference is cleared after each result, so none is held over to the
                // next index.
                error = null;
            }
        }

        public static IEnumerable<Summary> ToSummaries(this Core.Summaries summaries)
        {
            try
            {
                var factory = new DefaultSummaryResultFactory();
                var results = new Summaries<bool>(summaries, factory);
                // The loop body is empty: enumerating is what makes every factory call, and the
                // answer is read from factory.Result afterwards.
                foreach (var i in results)
                {
                }

                return factory.Result;
            }
            finally
            {
                // Disposes the source even if building the results throws.
                summaries.Dispose();
            }
        }
    }
}
