/*
 * Exposes native bulk summary query results as a lazy sequence, with one inner sequence per
 * stream. BulkSummaries walks the streams in _results. For a stream whose first event array
 * reports an error, it yields a single tag-level error. Otherwise it yields a BulkSummariesView,
 * which fetches and marshals that stream's summaries through the shared factory only when
 * enumerated. Each yielded item is paired with one DecreaseReferenceCount call on the shared
 * results: error items release it when the consumer moves on, and views release it in their
 * finally block.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace OSIsoft.PI.Net
{
    internal sealed class BulkSummaries<T> : IEnumerable<IEnumerable<T>>
    {
        private readonly BulkArchiveQueryResults _results;
        private readonly List<SummaryType> _summaryTypes = new List<SummaryType>();

        public BulkSummaries(BulkArchiveQueryResults results, SummariesType summariesType, BulkSummaryQueryType queryType, ISummaryResultFactory<T> factory)
        {
            _results = results;
            Factory = factory;
            QueryType = queryType;

            // Splits the summariesType flags into single SummaryType values, in enum declaration
            // order. A value is kept when its bits overlap the mask, so a zero mask leaves the
            // list empty and every view yields nothing.
            foreach (SummaryType v in Enum.GetValues(typeof(SummaryType)))
            {
                if ((summariesType & (SummariesType)v) > 0)
                    _summaryTypes.Add(v);
            }
        }

        public BulkSummaryQueryType QueryType { get; }

        public ISummaryResultFactory<T> Factory { get; }

        public IEnumerable<SummaryType> SummaryTypes { get { return _summaryTypes; } }

        public bool TryCreateSummariesView(int streamID, SummaryType summaryType, BulkSummaryQueryType queryType, out IntPtr results, out UInt32 count)
        {
            return UnsafeNativeMethods.BulkDataAccess.TryGetSummaryResults(_results.Pointer, streamID, (int)summaryType, (int)queryType, out results, out count);
        }

        public void DecreaseReferenceCount()
        {
            _results.DecreaseReferenceCount();
        }

        public IEnumerator<IEnumerable<T>> GetEnumerator()
        {
            var factory = Factory;

            if (factory != null)
            {
                var streamCount = _results.StreamCount;

                // Assumes each stream owns an equal block of event arrays; for example, 12 arrays
                // over 3 streams gives 4 per stream.
                var resultSizeForOneStream = _results.EventArraysCount/streamCount;

                for (var i = 0; i < streamCount; i++)
                {
                    var streamId = _results.GetStreamIDAt(i);
                    PIStatus status;
                    // Only the first array of each stream's block is checked; with 4 arrays per
                    // stream, stream 2 is checked at index 8.
                    if (_results.IsErrorAt(i * resultSizeForOneStream, out status))
                    {
                        yield return new[] { factory.CreateTagLevelError(streamId, status) };
                        // Runs only after the consumer asks for the next item, releasing the
                        // reference that a view would otherwise release.
                        _results.DecreaseReferenceCount();
                    }
                    else
                    {
                        // The view holds no native data of its own; it reads _results again each
                        // time it is enumerated.
                        yield return new BulkSummariesView<T>(this, streamId);
                    }
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A lazy view over one stream's summaries. Each enumeration reads the native results again
    /// and releases one reference when it ends or is disposed.
    /// </summary>
    internal sealed class BulkSummariesView<T> : IEnumerable<T>
    {
        private readonly BulkSummaries<T> _parent;

        public BulkSummariesView(BulkSummaries<T> parent, int streamID)
        {
            StreamID = streamID;
            _parent = parent;
        }

        public int StreamID { get; }

        public IEnumerator<T> GetEnumerator()
        {
            var queryType = _parent.QueryType;
            var factory = _parent.Factory;

            try
            {
            if (factory != null)
            {
                foreach (var type in _parent.SummaryTypes)
                {
                    IntPtr results;
                    uint count;
                    // A summary type that the native results do not return for this stream is
                    // skipped without output.
                    if (_parent.TryCreateSummariesView(StreamID, type, queryType, out results, out count))
                    {
                        SummariesType summariesType = (SummariesType)type;

                        using (var view = new BulkSummariesView(results))
                        {
                            // Convert.ToInt32 throws OverflowException if the native count exceeds
                            // int.MaxValue. The using block keeps the native view open until every
                            // summary taken from it has been yielded.
                            var summaries = SummaryMarshaler.ToSummaries(view, StreamID, summariesType, Convert.ToInt32(count), factory);

                            foreach (var summary in summaries)
                            {
                                yield return summary;
                            }
                        }
                    }
                }
            }

            }
            finally
            {
                // This runs after a full enumeration or when the enumerator is disposed early.
                _parent.DecreaseReferenceCount();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
