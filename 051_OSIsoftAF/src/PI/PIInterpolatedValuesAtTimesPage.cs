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
    internal sealed class PIInterpolatedValuesAtTimesPage : PIPageProcessor<IReadOnlyCollection<AFValue>, AFValues>
    {
        #region Constructor
        internal PIInterpolatedValuesAtTimesPage(BulkArchiveQuery<IReadOnlyCollection<AFValue>> archiveQuery,
             List<PIPoint> pointList, 
             IList<AFTime> times, 
             bool isFiltered, 
             PIPagingConfiguration config)
            : base(archiveQuery, pointList, config)
        {
            this._isFiltered = isFiltered;
            this._times = times;
            this.InitializeProcessPagesTask();
        }
        #endregion

        #region Internal methods
        // Code executed on a background thread.  The PI SDK data method gets a page
        // of data based from the PI Server. For each PI 2 point, it will convert
        // the values into an AFValues object and add it to the ResultQueue
        internal override void ProcessPages()
        {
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

                    // Unfiltered results, and filtered results with at least one value per
                    // requested time, go through the shared check in PIRecordedValuesAtTimesPage.
                    if (!this._isFiltered)
                    {
                        AFValueCollectionToAFValuesCheck(ref resultValues, this._times, this.PointList[ptIndex]);
                        this.ResultQueue.Add(resultValues);
                    }
                    else if (resultValues.Count < this._times.Count)
                    {
                        // Some times were filtered out. Walk _times forward once, match each value
                        // to the next time it equals by PI time, and replace its timestamp with
                        // that requested AFTime. Values and times must be in the same order.
                        // Example: times t0..t3 with values at t1 and t3 give matches at attrIndex
                        // 1 and then 3. Once a value finds no later match, it and all values after
                        // it keep their own timestamps.
                        int attrIndex = 0;
                        AFValues tempAFValues = new AFValues(resultValues.Count);
                        foreach (AFValue afvalue in resultValues)
                        {
                            while ((attrIndex < this._times.Count) && (!this._times[attrIndex].EqualsPITime(afvalue.Timestamp)))
                            {
                                attrIndex++;
                            }

                            if (attrIndex < this._times.Count)
                            {
                                afvalue.Timestamp = this._times[attrIndex];
                            }

                            tempAFValues.Add(afvalue);
                            // Step past the matched time so the next value cannot reuse it.
                            attrIndex++;
                        }
                        tempAFValues.SetPIPoint(this.PointList[ptIndex], true);
                        this.ResultQueue.Add(tempAFValues);
                    }
                    else
                    {
                        AFValueCollectionToAFValuesCheck(ref resultValues, this._times, this.PointList[ptIndex]);
                        this.ResultQueue.Add(resultValues);
                    }

                    ptIndex++;
                }
            }

            using (var trace = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data))
            {
                if (trace.IsTraced)
                {
                    trace.Write("PIInterpolatedValuesAtTimesPage.ProcessPages ResultQueue.CompleteAdding");
                }

                this.ResultQueue.CompleteAdding();
            }
        }

        #region Internal functions
        internal static void AFValueCollectionToAFValuesCheck(ref AFValues afValues, IList<AFTime> times, PIPoint point)
        {
            PIRecordedValuesAtTimesPage.AFValueCollectionToAFValuesCheck(ref afValues, times, point);
        }
        #endregion
        #endregion

        #region Private fields
        private bool _isFiltered;
        private IList<AFTime> _times;
        #endregion        
    }
}
