/*
 * Converts each page of a bulk summaries query into a dictionary of AFValues keyed by summary
 * type, using PIServer.ConvertSummaryResults with the expected result times. Each page belongs to
 * the point at the same position in PointList, counted across chunks by indexPoints. Every series
 * is tagged with that point and the page is queued; the queue is completed once the query ends or
 * is cancelled.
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
    internal sealed class PISummariesPage : PIPageProcessor<IEnumerable<PISummaryResultWrapper>, IDictionary<AFSummaryTypes, AFValues>>
    {
        private AFSummaryTypesHelper _summaryHelper;
        private bool _reverseTime;
        private bool _bAutoTime;
        private List<AFTime> _resultTimes;

        internal PISummariesPage(BulkArchiveQuery<IEnumerable<PISummaryResultWrapper>> archiveQuery, List<PIPoint> pointList, AFSummaryTypesHelper summaryHelper, List<AFTime> resultTimes, bool bAutoTime, bool reverseTime, PIPagingConfiguration config) : base(archiveQuery, pointList, config)
        {
            _summaryHelper = summaryHelper;
            _reverseTime = reverseTime;
            _bAutoTime = bAutoTime;
            _resultTimes = resultTimes;
            InitializeProcessPagesTask();
        }

        internal override void ProcessPages()
        {
            int indexPoints = 0;
            while (!CancellationTokenSource.IsCancellationRequested && !ArchiveQuery.QueryFinished)
            {
                foreach (IEnumerable<PISummaryResultWrapper> page in PIMDAHelper.ArchiveQueryGetChunk(ArchiveQuery, PagingConfig.MaximumRetries))
                {
                    IDictionary<AFSummaryTypes, AFValues> resPage = PIServer.ConvertSummaryResults(page, this._summaryHelper, this._resultTimes, this._bAutoTime);
                    // With _reverseTime, each series is reversed in place, so its values come out
                    // opposite to the order ConvertSummaryResults produced.
                    if (this._reverseTime)
                    {
                        foreach (KeyValuePair<AFSummaryTypes, AFValues> kvp in resPage)
                        {
                            kvp.Value.Reverse();
                        }
                    }
                    // Every summary type in a page gets the same point, and indexPoints moves on
                    // once per page, not once per summary type.
                    foreach (AFValues afv in resPage.Values)
                    {
                        afv.SetPIPoint(this.PointList[indexPoints]);
                    }

                    ResultQueue.Add(resPage);

                    indexPoints++;
                }
            }

            using (AFETWTraceRegion region = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data))
            {
                if (region.IsTraced)
                    region.Write($"{nameof(PISummariesPage)}.{nameof(ProcessPages)} ResultQueue.CompleteAdding");
                // Completing the queue after the loop lets consumers finish even when the loop
                // stopped because of cancellation.
                ResultQueue.CompleteAdding();
            }
        }
    }
}
