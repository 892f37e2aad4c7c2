/*
 * Turns each page of a bulk recorded-values query into an AFValues for the matching point and, for
 * interpolated boundaries, adds boundary values through the point's handlers before queuing it.
 * Pages map to PointList by arrival order, with indexPoints counting across chunks. Reverse
 * ranges, where StartTime is later than EndTime, are handled in two ways: by flags passed to the
 * handlers, or by flipping the range and the values around the handler call.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.PI.Net;
using System;
using System.Collections.Generic;

namespace OSIsoft.AF.PI
{
    internal sealed class PIRecordedValuesPage : PIPageProcessor<IReadOnlyCollection<AFValue>, AFValues>
    {
        private AFBoundaryType _boundaryType;
        private AFTimeRange _timeRange;
        private string _filterExpression;
        private int _maxCount;
        private bool _includeFilteredValues;

        internal PIRecordedValuesPage(BulkArchiveQuery<IReadOnlyCollection<AFValue>> archiveQuery, List<PIPoint> pointList, AFTimeRange timeRange, AFBoundaryType boundaryType, string filterExpression, bool includeFilteredValues, int maxCount, PIPagingConfiguration config) : base(archiveQuery, pointList, config)
        {
            _timeRange = timeRange;
            _boundaryType = boundaryType;
            _filterExpression = filterExpression;
            _includeFilteredValues = includeFilteredValues;
            _maxCount = maxCount;
            InitializeProcessPagesTask();
        }

        internal override void ProcessPages()
        {
            // Only the Interpolated boundary type adds synthetic values; any other boundary type
            // queues the page as received.
            bool hasInterpolation = false;
            bool hasFilter = !string.IsNullOrEmpty(_filterExpression);

            if (_boundaryType == AFBoundaryType.Interpolated)
            {
                hasInterpolation = true;
            }

            int indexPoints = 0;
            while (!ArchiveQuery.QueryFinished && !CancellationTokenSource.IsCancellationRequested)
            {
                foreach (IReadOnlyCollection<AFValue> page in PIMDAHelper.ArchiveQueryGetChunk(ArchiveQuery, PagingConfig.MaximumRetries))
                {
                    PIMDAHelper.ArchiveQueryPageItemsCountTrace(page);

                    AFValues res = new AFValues(page.Count);
                    foreach (AFValue afv in page)
                    {
                        res.Add(afv);
                    }

                    PIPoint currentPoint = this.PointList[indexPoints];

                    // When interpolation is enabled, we skip adding a synthetic value if interpolation failed at the boundary.
                    bool skipSyntheticValue = hasInterpolation && res.Count == 1 && res[0].IsGood == false && (res[0].Value is PIException);

                    // A page that is a single bad value whose Value is a PIException is treated as
                    // a failed interpolation and is queued without boundary values.
                    if (hasInterpolation && !skipSyntheticValue)
                    {
                        // add a value on each series that implements the boundary type
                        bool isReverseRange = _timeRange.StartTime > _timeRange.EndTime;
                        bool afterFirstValue = false;
                        // afterFirstValue means the page was cut off by maxCount: it holds exactly
                        // _maxCount values and the last timestamp falls short of EndTime. For
                        // example, with maxCount 100, a forward range ending at 12:00 and a 100th
                        // value at 11:30, only the start boundary is handled. When _maxCount is 0
                        // this never happens.
                        if (_maxCount > 0 && _maxCount == res.Count)
                        {
                            if (isReverseRange)
                            {
                                // In a reverse range EndTime is the earliest time, so falling
                                // short means the last value is still later than EndTime.
                                if (_timeRange.EndTime < res[res.Count - 1].Timestamp)
                                {
                                    afterFirstValue = true;
                                }
                            }
                            else
                            {
                                if (_timeRange.EndTime > res[res.Count - 1].Timestamp)
                                {
                                    afterFirstValue = true;
                                }
                            }
                        }
                        if (afterFirstValue)
                        {
                            // The filter handler takes the forward direction as its flag
                            // (!isReverseRange), while the plain handler takes isReverseRange
                            // itself.
                            if (hasFilter)
                                currentPoint.HandleFilterInterpolatedBoundary((IList<AFValue>)res, _timeRange.StartTime, _filterExpression, _includeFilteredValues, !isReverseRange);
                            else
                                currentPoint.HandleInterpolatedAtStart(res, _timeRange.StartTime, isReverseRange);
                        }
                        else
                        {
                            // Both boundaries are handled here using a forward range: for a
                            // reverse range the range is swapped and the values are reversed, so
                            // the handlers see ascending times.
                            AFTimeRange range = _timeRange;
                            if (isReverseRange)
                            {
                                range = new AFTimeRange(_timeRange.EndTime, _timeRange.StartTime);
                                res.Reverse();
                            }
                            if (hasFilter)
                                currentPoint.HandleFilterInterpolatedBoundary((IList<AFValue>)res, range, _filterExpression, _includeFilteredValues);
                            else
                                currentPoint.HandleInterpolatedBoundary(res, range);

                            if (isReverseRange)
                            {
                                // Restores the descending order the caller asked for after the
                                // handler has added its boundary values.
                                res.Reverse();
                            }
                        }
                    }

                    // Tagging happens after boundary handling, so it applies to the collection in
                    // its final shape.
                    res.SetPIPoint(currentPoint);
                    ResultQueue.Add(res);

                    indexPoints++;
                }
            }

            using (AFETWTraceRegion region = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data))
            {
                if (region.IsTraced)
                    region.Write($"{nameof(PIRecordedValuesPage)}.{nameof(ProcessPages)} ResultQueue.CompleteAdding");
                // Completes the queue after the loop ends, including on cancellation, so consumers
                // stop waiting for more pages.
                ResultQueue.CompleteAdding();
            }
        }
    }
}
