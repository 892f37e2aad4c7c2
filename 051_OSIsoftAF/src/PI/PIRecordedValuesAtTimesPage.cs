/*
 * Drains a bulk archive query of recorded values at given times, turning each page into an
 * AFValues tagged with its point and checked against the requested times, then queues it for
 * consumers. ProcessPages keeps asking for chunks until the query finishes or cancellation is
 * requested. Pages are matched to points only by arrival order, so the query must return one page
 * per point, in PointList order.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Time;
using OSIsoft.PI.Net;
using System;
using System.Collections.Generic;

namespace OSIsoft.AF.PI
{
    internal sealed class PIRecordedValuesAtTimesPage : PIPageProcessor<IReadOnlyCollection<AFValue>, AFValues>
    {
        private AFRetrievalMode _mode;
        private IList<AFTime> _times;

        /// <summary>
        /// _mode and _times are assigned before InitializeProcessPagesTask is called, so they are
        /// already set when ProcessPages reads them.
        /// </summary>
        internal PIRecordedValuesAtTimesPage(BulkArchiveQuery<IReadOnlyCollection<AFValue>> archiveQuery, List<PIPoint> pointList, IList<AFTime> times, AFRetrievalMode mode, PIPagingConfiguration config) : base(archiveQuery, pointList, config)
        {
            _mode = mode;
            _times = times;
            InitializeProcessPagesTask();
        }

        internal override void ProcessPages()
        {
            // indexPoints lives outside both loops, so the nth page across all chunks always maps
            // to PointList[n].
            int indexPoints = 0;
            while (!this.ArchiveQuery.QueryFinished && !this.CancellationTokenSource.IsCancellationRequested)
            {
                foreach (IReadOnlyCollection<AFValue> page in PIMDAHelper.ArchiveQueryGetChunk(this.ArchiveQuery, PagingConfig.MaximumRetries))
                {
                    PIMDAHelper.ArchiveQueryPageItemsCountTrace(page);

                    AFValues res = new AFValues(page.Count);
                    foreach (AFValue afv in page)
                    {
                        res.Add(afv);
                    }

                    res.SetPIPoint(this.PointList[indexPoints]);
                    // Passed by ref because the check may replace res with a new one-element
                    // collection holding an error value.
                    AFValueCollectionToAFValuesCheck(ref res, this._times, this.PointList[indexPoints], this._mode);

                    ResultQueue.Add(res);

                    indexPoints++;
                }
            }

            using (AFETWTraceRegion region = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data))
            {
                if (region.IsTraced)
                    region.Write($"{nameof(PIRecordedValuesAtTimesPage)}.{nameof(ProcessPages)} ResultQueue.CompleteAdding");
                // Marks the queue complete once the loop ends, whether the query finished or was
                // cancelled, so readers stop waiting.
                ResultQueue.CompleteAdding();
            }
        }

        internal static void AFValueCollectionToAFValuesCheck(ref AFValues afvalues, IList<AFTime> times, PIPoint point, AFRetrievalMode? mode = null)
        {
            // A count of one is accepted even when several times were asked for; for example, 3
            // times with 2 values becomes one bad error value, but 3 times with 1 value passes.
            if (afvalues.Count != times.Count && afvalues.Count != 1)
            {
                // create single error value
                AFValue afv = new AFValue(new ArgumentException(AFSupport.FormatString(Resources.ERR_EventCountMismatch, afvalues.Count, times.Count)));
                // Reads times[0], so times must hold at least one entry.
                afv.Timestamp = times[0];
                afv.UOM = null;
                afv.Status = AFValueStatus.Bad;
                afv.PIPoint = point;
                afvalues = new AFValues(1);
                afvalues.Add(afv);
                afvalues.SetPIPoint(point);
            }
            else
            {
                // With no mode, timestamps are overwritten by position; modes other than Exact and
                // AtOrBefore leave the values as they are.
                if (mode == null)
                {
                    for (int i = 0; i < afvalues.Count; i++)
                        afvalues[i].Timestamp = times[i];
                }
                else if (mode == AFRetrievalMode.Exact)
                {
                    PIPointList.ProcessAFValuesForExactTime(afvalues, times, true);
                }
                else if (mode == AFRetrievalMode.AtOrBefore)
                {
                    PIPointList.ProcessAFValuesForExactTime(afvalues, times, false);
                }
            }
        }
    }
}
