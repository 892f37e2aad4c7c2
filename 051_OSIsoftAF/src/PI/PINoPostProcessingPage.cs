using System.Collections.Generic;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.PI.Net;

namespace OSIsoft.AF.PI
{
    // This class will process the raw values for recorded Values
    // using the PagingConfiguration information any boundary handling
    // for interpolate start time will take place as well as truncation of the 
    // values to page size. AFValues per point are set as PI 2 or PI 3 point or
    // AFAttribute depending on the initiating PIPointList
    internal sealed class PINoPostProcessingPage : PIPageProcessor<IReadOnlyCollection<AFValue>, AFValues>
    {
        #region Constructor
        internal PINoPostProcessingPage(BulkArchiveQuery<IReadOnlyCollection<AFValue>> archiveQuery,
             List<PIPoint> pointList, PIPagingConfiguration config)
            : base(archiveQuery, pointList, config)
        {
            this.InitializeProcessPagesTask();
        }
        #endregion

        #region Internal methods
        // Code executed on a background thread.  The PI SDK data method gets a page
        // of data based from the PI Server. For each PI 2 point, it will convert
        // the values into an AFValues object and add it to the ResultQueue
        internal override void ProcessPages()
        {
            // ptIndex carries across batches: each collection from the query belongs to the next
            // point in PointList. The query must return exactly one collection per point, in that
            // order; an extra collection throws ArgumentOutOfRangeException and faults the task.
            int ptIndex = 0;                    // Index to the PI Pts and ResultSets

            while (!this.ArchiveQuery.QueryFinished &&
                !this.CancellationTokenSource.IsCancellationRequested)
            {
                foreach (var values in PIMDAHelper.ArchiveQueryGetChunk(this.ArchiveQuery, this.PagingConfig.MaximumRetries))
                {
                    PIMDAHelper.ArchiveQueryPageItemsCountTrace(values);
                    var resultValues = new AFValues(values.Count);

                    foreach (AFValue resultValue in values)
                    {
                        resultValues.Add(resultValue);
                    }

                    // results back are from points in order (interleaved)
                    resultValues.SetPIPoint(this.PointList[ptIndex], true);

                    this.ResultQueue.Add(resultValues);
                    ptIndex++;
                }
            }

            using (var trace = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data))
            {
                if (trace.IsTraced)
                {
                    trace.Write("PINoPostProcessingPage.ProcessPages ResultQueue.CompleteAdding");
                }

                // Reached after normal completion and after cancellation. It lets the consumer's
                // enumeration end when no error occurred.
                this.ResultQueue.CompleteAdding();
            }
        }
        #endregion
    }
}
