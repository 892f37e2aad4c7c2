using System.Collections.Generic;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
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
    internal sealed class PIRecordedValuesByCountPage : PIPageProcessor<IReadOnlyCollection<AFValue>, AFValues>
    {
        #region Constructor
        internal PIRecordedValuesByCountPage(BulkArchiveQuery<IReadOnlyCollection<AFValue>> archiveQuery,
             List<PIPoint> pointList,
             AFTime startTime,
             AFBoundaryType boundaryType,
             string filterExpression,
             bool includeFilteredValues,
             int count,
             bool reverseTime,
             PIPagingConfiguration config) : base(archiveQuery, pointList, config)
        {
            this._startTime = startTime;
            this._boundaryType = boundaryType;
            this._filterExpression = filterExpression;
            this._includeFilteredValues = includeFilteredValues;
            this._count = count;
            this._reverseTime = reverseTime;
            this.InitializeProcessPagesTask();
        }
        #endregion

        #region Internal methods
        // Code executed on a background thread.  The PI SDK data method gets a page
        // of data based from the PI Server. For each PI 2 point, it will convert
        // the values into an AFValues object and add it to the ResultQueue
        internal override void ProcessPages()
        {
            // Boundary handling applies only to Interpolated. A non-empty filter expression
            // selects the filtered variant.
            bool interpolateBoundary = false;
            bool filtered = !string.IsNullOrEmpty(this._filterExpression);
            if (this._boundaryType == AFBoundaryType.Interpolated)
            {
                // See if interpolated needs handling for this part
                interpolateBoundary = true;
            }

            // Each collection belongs to the next point in PointList across all batches, so the
            // query must return exactly one collection per point, in that order.
            int ptIndex = 0;                    // Index to the PI Pts and ResultSets

            while (!this.ArchiveQuery.QueryFinished &&
                !this.CancellationTokenSource.IsCancellationRequested)
            {
                foreach (var values in PIMDAHelper.ArchiveQueryGetChunk(this.ArchiveQuery, this.PagingConfig.MaximumRetries))
                {
                    PIMDAHelper.ArchiveQueryPageItemsCountTrace(values);
                    var resultValues = new AFValues(values.Count);
                    PIPoint pt;

                    foreach (AFValue resultValue in values)
                    {
                        resultValues.Add(resultValue);
                    }

                    // results back are from points in order (interleaved)
                    pt = this.PointList[ptIndex];

                    if (interpolateBoundary)
                    {
                        // do not worry about omitted because times ignored for it
                        if (filtered)
                        {
                            // Only this call passes the negated _reverseTime; the unfiltered call
                            // below passes it unchanged.
                            pt.HandleFilterInterpolatedBoundary(resultValues, 
                                this._startTime, this._filterExpression, this._includeFilteredValues, !this._reverseTime);
                        }
                        else
                        {
                            pt.HandleInterpolatedAtStart(resultValues, this._startTime, this._reverseTime);
                        }
                    }

                    // Trimming runs after boundary handling, so any value that step adds counts
                    // toward _count, and the surplus is dropped from the end. Example: _count 3
                    // with 5 values removes 2 starting at index 3, keeping the first three. A
                    // _count of 0 empties the collection.
                    if (this._count < resultValues.Count)
                    {
                        int numberToRemove = resultValues.Count - this._count;
                        resultValues.RemoveRange(this._count, numberToRemove);
                    }

                    // Applied to the final collection, after boundary handling and trimming.
                    resultValues.SetPIPoint(pt, true);
                    this.ResultQueue.Add(resultValues);
                    ptIndex++;
                }
            }

            using (var trace = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data))
            {
                if (trace.IsTraced)
                {
                    trace.Write("PIRecordedValuesByCountPage.ProcessPages ResultQueue.CompleteAdding");
                }

                // Reached after normal completion and after cancellation. It lets the consumer's
                // enumeration end when no error occurred.
                this.ResultQueue.CompleteAdding();
            }
        }
        #endregion

        #region Private fields
        private AFBoundaryType _boundaryType;
        private AFTime _startTime;
        private string _filterExpression;
        private int _count;
        private bool _includeFilteredValues;
        private bool _reverseTime;
        #endregion
    }
}
