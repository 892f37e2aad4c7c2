using OSIsoft.AF.Asset.DataReference.Properties;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Asset.DataReference.Data;

namespace OSIsoft.AF.Asset.DataReference
{
    public partial class PIPointDR
    {
        #region List PI Point Access Methods

        /// <summary>
        /// Gets a summary of Values of a single aggregate for one or more Attributes over a specified time range or set of timestamps
        /// </summary>
        /// <param name="attributeList">List of attributes to get summary</param>
        /// <param name="timeRange">Time range for which values are calculated.</param>
        /// <param name="summaryType">Aggregate type of summaries(Average, Total, Count, etc)</param>
        /// <param name="calculationBasis">The AFSummaryCalculation basis to be applied. This overrides the time to be used for aggregation.</param>
        /// <param name="timeType">Time calculation type, used in case there is ambiguity in the data. If left to unspecified, raw data will be used.</param>
        /// <param name="pagingConfig">A configuration structure used for controlling buffered retrieval. A null value indicates unbuffered retrieval.</param>
        /// <param name="iterativeFallback">Flag to detect if iterative fallback was convenient to use. Iterative fallback may fall back to updates per attribute, if any</param>
        /// <returns>Returns Summaries for each aggregate for each attribute over the queried time range in the form of a list of AFValue objects</returns>
        public static IEnumerable<IDictionary<AFSummaryTypes, AFValue>> ListGetSummary(IList<AFAttribute> attributeList, AFTimeRange timeRange, AFSummaryTypes summaryType, AFCalculationBasis calculationBasis, AFTimestampCalculation timeType, PIPagingConfiguration pagingConfig, out bool iterativeFallback)
        {
            if (attributeList == null)
            {
                throw new ArgumentNullException("attributeList");
            }

            // Stays null only if the batched path neither produced results nor fell back;
            // otherwise it holds either the batched results or the per-attribute array.
            IEnumerable<IDictionary<AFSummaryTypes, AFValue>> results = null;
            // Tells the caller which path produced the results: false for the single batched call,
            // true for per-attribute calls.
            iterativeFallback = false;
            try
            {

                List<int> indexMap;

                Dictionary<int, Exception> ptLookUpErrors;

                List<PIPoint> afPoints = GetAFPoints(attributeList, out indexMap, out ptLookUpErrors, false);

                // GetAFPoints either reports an index map or resolves every attribute; if neither
                // holds, some attributes have no point and no map to place them, so the batch
                // cannot be used and the throw below sends the call to the iterative path.
                if (indexMap != null || afPoints.Count == attributeList.Count)
                {
                    // The single batched call is made only when every attribute mapped straight to
                    // a point in order; with an index map, or with an empty list, results could
                    // not be lined up one per attribute, so the per-attribute path is used
                    // instead.
                    if (indexMap == null && afPoints.Count > 0)
                    {
                        var pointList = new PIPointList(afPoints);
                        results = pointList.Summary(timeRange, summaryType, calculationBasis, timeType, pagingConfig);
                    }
                    else
                    {
                        // Let iterative fallback handle this case. It already has the code.
                        iterativeFallback = true;
                    }
                }
                else
                {
                    // This exception is never seen by the caller; the catch below turns it into
                    // the iterative fallback.
                    throw new InvalidOperationException(Resources.ERR_Unable_To_Resolve_Attributes_To_PI_Points);
                }
            }
            catch (Exception)
            {
                iterativeFallback = true;
            }

            if (iterativeFallback)
            {
                // One slot per input attribute, so the output has the same count and order as
                // attributeList even when some attributes fail.
                IDictionary<AFSummaryTypes, AFValue>[] aggregateAttributeValues = new IDictionary<AFSummaryTypes, AFValue>[attributeList.Count];
                var tasks = new List<Task>(attributeList.Count);
                int i = 0;
                foreach (AFAttribute attribute in attributeList)
                {
                    tasks.Add(s_taskFactory.StartNew(delegate (object taskInfo)
                    {
                        // The state tuple is passed through StartNew rather than captured so each
                        // task keeps its own attribute and slot index; a captured loop counter
                        // would be shared and already advanced by the time the task runs.
                        var taskObject = taskInfo as Tuple<AFAttribute, int>;
                        try
                        {
                            // Each task writes only its own array slot, so results keep the order
                            // of attributeList and no locking is needed.
                            aggregateAttributeValues[taskObject.Item2] = taskObject.Item1.DataReference.Summary(timeRange, summaryType, calculationBasis, timeType);
                        }
                        catch (Exception ex)
                        {
                            // A failed attribute still gets an entry, a bad value stamped at the
                            // range start, so one failure never shortens the result or shifts
                            // later attributes out of position.
                            aggregateAttributeValues[taskObject.Item2] = GenerateBadSummary(summaryType, new AFValue(ex, timeRange.StartTime));
                        }
                        finally
                        {
                            // The finally runs after either branch, so the slot is filled by then;
                            // every returned value is tagged with its attribute whether it came
                            // from the data reference or from the error path.
                            foreach (KeyValuePair<AFSummaryTypes, AFValue> kvp in aggregateAttributeValues[taskObject.Item2])
                            {
                                kvp.Value.Attribute = taskObject.Item1;
                            }
                        }
                    }, new Tuple<AFAttribute, int>(attribute, i++))
                    );
                }
                // Results are read only after every task has finished; returning earlier would
                // expose slots that are still null.
                Task.WaitAll(tasks.ToArray());
                results = aggregateAttributeValues;
            }
            return results;
        }

        /// <summary>
        /// Gets time-weighted, event-weighted, or other summaries over multiple time ranges in a given time range for one or more Attributes
        /// </summary>
        /// <param name="attributeList">List of attributes to get summaries</param>
        /// <param name="timeRange">Time range for which values are calculated</param>
        /// <param name="summaryDuration">Length of time (time span) in which summary values are calculated</param>
        /// <param name="summaryType">Aggregate type of summaries (Average, Total, Count, etc)</param>
        /// <param name="calculationBasis">The AFSummaryCalculation basis to be applied. This overrides the time to be used for aggregation.</param>
        /// <param name="timeType">Time calculation type, used in case there is ambiguity in the data. If left to unspecified, raw data will be used.</param>
        /// <param name="pagingConfig"> A configuration structure used for controlling buffered retrieval. A null value indicates unbuffered retrieval.</param>
        /// <param name="iterativeFallback">Flag to detect if iterative fallback was convenient to use. Iterative fallback may fall back to updates per attribute, if any</param>
        /// <returns>Returns collection of AFValues for each aggregate type for each Attribute over the PI Point queried in the form of a list of AFValue objects</returns>
        public static IEnumerable<IDictionary<AFSummaryTypes, AFValues>> ListGetSummaries(IList<AFAttribute> attributeList, AFTimeRange timeRange, AFTimeSpan summaryDuration, AFSummaryTypes summaryType, AFCalculationBasis calculationBasis, AFTimestampCalculation timeType, PIPagingConfiguration pagingConfig, out bool iterativeFallback)
        {
            if (attributeList == null)
            {
                throw new ArgumentNullException("attributeList");
            }

            IEnumerable<IDictionary<AFSummaryTypes, AFValues>> results = null;
            iterativeFallback = false;
            try
            {

                List<int> indexMap;

                Dictionary<int, Exception> ptLookUpErrors;

                List<PIPoint> afPoints = GetAFPoints(attributeList, out indexMap, out ptLookUpErrors, false);

                // Same rule as for the single summary: every attribute must resolve to a point, or
                // an index map must exist, before the batch is even considered.
                if (indexMap != null || afPoints.Count == attributeList.Count)
                {
                    // The batch is used only when the points line up one-for-one with the
                    // attributes and at least one exists.
                    if (indexMap == null && afPoints.Count > 0)
                    {
                        var pointList = new PIPointList(afPoints);
                        results = pointList.Summaries(timeRange, summaryDuration, summaryType, calculationBasis, timeType, pagingConfig);
                    }
                    else
                    {
                        //Let fallback handle this case. It already has the code.
                        iterativeFallback = true;
                    }
                }
                else
                {
                    throw new InvalidOperationException(Resources.ERR_Unable_To_Resolve_Attributes_To_PI_Points);
                }
            }
            catch (Exception)
            {
                iterativeFallback = true;
            }

            if (iterativeFallback)
            {
                IDictionary<AFSummaryTypes, AFValues>[] aggregateAttributeValues = new IDictionary<AFSummaryTypes, AFValues>[attributeList.Count];
                var tasks = new List<Task>(attributeList.Count);
                int i = 0;
                foreach (AFAttribute attribute in attributeList)
                {
                    tasks.Add(s_taskFactory.StartNew(delegate (object taskInfo)
                    {
                        var taskObject = taskInfo as Tuple<AFAttribute, int>;
                        try
                        {
                            aggregateAttributeValues[taskObject.Item2] = taskObject.Item1.DataReference.Summaries(timeRange, summaryDuration, summaryType, calculationBasis, timeType);
                        }
                        catch (Exception ex)
                        {
                            // A failed attribute gets bad summaries stamped at the range start, so
                            // it still has an entry for the requested summary type.
                            aggregateAttributeValues[taskObject.Item2] = GenerateBadSummaries(summaryType, new AFValue(ex, timeRange.StartTime));
                        }
                        finally
                        {
                            // Every series in the dictionary is tagged with its attribute, on both
                            // the success and the error path.
                            foreach (KeyValuePair<AFSummaryTypes, AFValues> kvp in aggregateAttributeValues[taskObject.Item2])
                            {
                                kvp.Value.Attribute = taskObject.Item1;
                            }
                        }

                    }, new Tuple<AFAttribute, int>(attribute, i++))
                    );
                }
                // Wait for all tasks so that no slot is still null when the array is returned.
                Task.WaitAll(tasks.ToArray());
                results = aggregateAttributeValues;
            }
            return results;
        }

        /// <summary>
        /// Helper to compute the exception corresponding to the errors in PointList calls
        /// </summary>
        /// <param name="ptErrCode"></param>
        /// <param name="loopIndex"></param>
        /// <param name="ptLookUpErrors"></param>
        /// <returns></returns>
        internal static Exception GetExceptionForListCalls(int ptErrCode, int loopIndex, Dictionary<int, Exception> ptLookUpErrors)
        {
            Exception singlePIPointException;
            // A lookup error recorded for this position is preferred over the generic error code,
            // because it carries the specific cause.
            if (ptLookUpErrors == null || !ptLookUpErrors.TryGetValue(loopIndex, out singlePIPointException))
            {

                switch (ptErrCode)
                {
                    // For -1 and -2 the message is the same, but -1 also goes through
                    // CommonDRHelper.SetNotRetryable with false; the two codes differ only in that
                    // flag.
                    case PointErrorCodes.TagNotFoundWhenResolvedByName:
                        singlePIPointException = CommonDRHelper.SetNotRetryable(new KeyNotFoundException(Resources.ERR_TagNotFound), false);
                        break;
                    case PointErrorCodes.ServerOrTagConfigurationError:
                        singlePIPointException = new KeyNotFoundException(Resources.ERR_TagNotFound);
                        break;
                    case PointErrorCodes.AttributeNotPIPointDR:
                        singlePIPointException = new InvalidOperationException(Resources.ERR_Not_PI_Point_DR);
                        break;
                    // Any other code gives an internal error, so an unexpected code still produces
                    // an exception rather than null.
                    default:
                        singlePIPointException = new InvalidOperationException(Resources.ERR_Internal_Error_Occurred);
                        break;
                }
            }
            return singlePIPointException;
        }

        /// <summary>
        /// Gets recorded or interpolated values over a specified time range for one or more Attributes in a plottable form
        /// </summary>
        /// <param name="attributeList">List of attributes to get plot values</param>
        /// <param name="timeRange">TimeRange for which plot values are calculated.</param>
        /// <param name="intervals">Total number of intervals of which plot values to return (number of pixels). Two AFValues per interval will be returned.</param>
        /// <param name="pagingConfig">A configuration structure used for controlling buffered retrieval.  A null value indicates unbuffered retrieval.</param>
        /// <param name="iterativeFallback">Flag to detect if iterative fallback was convenient to use. Iterative fallback may fall back to updates per attribute, if any</param>
        /// <returns>Returns Value for each attribute in the form of a list of AFValue object</returns>
        public static IEnumerable<AFValues> ListGetPlotValues(IList<AFAttribute> attributeList, AFTimeRange timeRange, int intervals, PIPagingConfiguration pagingConfig, out bool iterativeFallback)
        {
            if (attributeList == null)
            {
                throw new ArgumentNullException("attributeList");
            }

            IEnumerable<AFValues> results = null;
            iterativeFallback = false;
            try
            {

                List<int> indexMap;

                Dictionary<int, Exception> ptLookUpErrors;

                List<PIPoint> afPoints = GetAFPoints(attributeList, out indexMap, out ptLookUpErrors, false);

                if (indexMap != null || afPoints.Count == attributeList.Count)
                {
                    if (indexMap == null && afPoints.Count > 0)
                    {
                        var pointList = new PIPointList(afPoints);
                        results = pointList.PlotValues(timeRange, intervals, pagingConfig);
                    }
                    else
                    {
                        //Let fallback handle this case. It already has the code.
                        iterativeFallback = true;
                    }
                }
                else
                {
                    throw new InvalidOperationException(Resources.ERR_Unable_To_Resolve_Attributes_To_PI_Points);
                }
            }
            catch (Exception)
            {
                iterativeFallback = true;
            }

            if (iterativeFallback)
            {
                AFValues[] aggregateAttributeValues = new AFValues[attributeList.Count];
                var tasks = new List<Task>(attributeList.Count);
                int i = 0;
                foreach (AFAttribute attribute in attributeList)
                {
                    tasks.Add(s_taskFactory.StartNew(delegate (object taskInfo)
                    {
                        var taskObject = taskInfo as Tuple<AFAttribute, int>;
                        try
                        {
                            // The per-attribute call passes null for its extra arguments, so
                            // pagingConfig only affects the batched path.
                            aggregateAttributeValues[taskObject.Item2] = taskObject.Item1.DataReference.PlotValues(timeRange, intervals, null, null, null);
                        }
                        catch (Exception ex)
                        {
                            // A failed attribute gets a bad value at the range start, so the
                            // result keeps one AFValues per attribute.
                            aggregateAttributeValues[taskObject.Item2] = GenerateBadValues(timeRange.StartTime, ex);
                        }
                        finally
                        {
                            aggregateAttributeValues[taskObject.Item2].Attribute = taskObject.Item1;
                        }

                    }, new Tuple<AFAttribute, int>(attribute, i++))
                    );
                }
                Task.WaitAll(tasks.ToArray());
                results = aggregateAttributeValues;
            }
            return results;
        }

        /// <summary>
        /// Gets interpolated values over a time range given a user specified number of values over that time range for one or more attributes
        /// </summary>
        /// <param name="attributeList">List of PI attributes</param>
        /// <param name="timeRange">Time range for which the values are returned</param>
        /// <param name="numberOfValues">Number of interpolated values</param>
        /// <param name="filterExpression">A filter expression used for evaluating the events during buffering</param>
        /// <param name="includeFilteredValues">Flag specifying if filtered values should be included in the returned data. Note that filtered values are cached and will count toward maxCount.</param>
        /// <param name="pagingConfig">A configuration structure used for controlling buffered retrieval.  A null value indicates unbuffered retrieval.</param>
        /// <param name="iterativeFallback">Flag to detect if iterative fallback was convenient to use. Iterative fallback may fall back to updates per attribute, if any</param>
        /// <returns>Returns collection of interpolated values of the PI Point in the form of a list of AFValue objects</returns>
        public static IEnumerable<AFValues> ListGetInterpolatedValuesByCount(IList<AFAttribute> attributeList, AFTimeRange timeRange, int numberOfValues, string filterExpression, bool includeFilteredValues, PIPagingConfiguration pagingConfig, out bool iterativeFallback)
        {
            if (attributeList == null)
            {
                throw new ArgumentNullException("attributeList");
            }

            IEnumerable<AFValues> results = null;

            // A filter is sent in a batch only if it converts to the same text for every
            // attribute; on success filterExpression is replaced with the converted form, and that
            // form is also used by the fallback below.
            bool hasConsistentFilter = IsConsistentFilter(attributeList, ref filterExpression);

            bool simpleConfigOnly = true;
            // Only simple configurations go to the batched call; one attribute outside
            // ConfigurationType.Simple forces the per-attribute path for all of them.
            foreach (AFAttribute attribute in attributeList)
            {
                // The second argument is true when the data reference belongs to an attribute.
                var config = SinglePIPointConfiguration.Create(attribute.DataReference.ConfigString, attribute.DataReference.Attribute != null);
                if ((config.ConfigurationType & ConfigurationType.Simple) == 0)
                {
                    simpleConfigOnly = false;
                    break;
                }
            }
            iterativeFallback = false;
            if (hasConsistentFilter && simpleConfigOnly)
            {
                try
                {

                    List<int> indexMap;

                    Dictionary<int, Exception> ptLookUpErrors;

                    List<PIPoint> afPoints = GetAFPoints(attributeList, out indexMap, out ptLookUpErrors, false);

                    if (indexMap != null || afPoints.Count == attributeList.Count)
                    {
                        if (indexMap == null && afPoints.Count > 0)
                        {
                            var pointList = new PIPointList(afPoints);
                            results = pointList.InterpolatedValuesByCount(timeRange, numberOfValues, filterExpression, includeFilteredValues, pagingConfig);
                        }
                        else
                        {
                            // Let iterative fallback handle this case. It already has the code.
                            iterativeFallback = true;
                        }
                    }
                    else
                    {
                        throw new InvalidOperationException(Resources.ERR_Unable_To_Resolve_Attributes_To_PI_Points);
                    }
                }
                catch (Exception)
                {
                    iterativeFallback = true;
                }
            }
            else
            {
                iterativeFallback = true;
            }

            // This also covers the cases where the batch was skipped because of the filter or the
            // configuration check.
            if (iterativeFallback || !hasConsistentFilter || !simpleConfigOnly)
            {
                AFValues[] aggregateAttributeValues = new AFValues[attributeList.Count];
                var tasks = new List<Task>(attributeList.Count);
                int i = 0;
                foreach (AFAttribute attribute in attributeList)
                {
                    tasks.Add(s_taskFactory.StartNew(delegate (object taskInfo)
                    {
                        var taskObject = taskInfo as Tuple<AFAttribute, int>;
                        try
                        {
                            aggregateAttributeValues[taskObject.Item2] = taskObject.Item1.DataReference.InterpolatedValuesByCount(timeRange, numberOfValues, filterExpression, includeFilteredValues, null, null);
                        }
                        catch (Exception ex)
                        {
                            aggregateAttributeValues[taskObject.Item2] = GenerateBadValues(timeRange.StartTime, ex);
                        }
                        finally
                        {
                            aggregateAttributeValues[taskObject.Item2].Attribute = taskObject.Item1;
                        }

                    }, new Tuple<AFAttribute, int>(attribute, i++))
                    );
                }
                Task.WaitAll(tasks.ToArray());
                results = aggregateAttributeValues;
            }
            return results;
        }

        /// <summary>
        /// Gets interpolated values at user specified array of timestamps for one or more Attributes
        /// </summary>
        /// <param name="attributeList">List of attributes</param>
        /// <param name="times">Array of timestamps(Ex: [10/8:11, 10/12:54, 10/15:62])</param>
        /// <param name="filterExpression">A filter expression used for evaluating the events during buffering</param>
        /// <param name="includeFilteredValues">Flag specifying if filtered values should be included in the returned data. Note that filtered values are cached and will count toward maxCount.</param>
        /// <param name="pagingConfig">A configuration structure used for controlling buffered retrieval.  A null value indicates unbuffered retrieval.</param>
        /// <param name="iterativeFallback">Flag to detect if iterative fallback was convenient to use. Iterative fallback may fall back to updates per attribute, if any</param>
        /// <returns>Returns collection of interpolated values of the PI Point in the form of a list of AFValue objects</returns>
        public static IEnumerable<AFValues> ListGetInterpolatedValuesAtTimes(IList<AFAttribute> attributeList, IList<AFTime> times, string filterExpression, bool includeFilteredValues, PIPagingConfiguration pagingConfig, out bool iterativeFallback)
        {
            if (attributeList == null)
            {
                throw new ArgumentNullException("attributeList");
            }

            IEnumerable<AFValues> results = null;

            // Filter consistency is checked first; an inconsistent filter skips the batched
            // attempt entirely.
            bool hasConsistentFilter = IsConsistentFilter(attributeList, ref filterExpression);

            iterativeFallback = false;
            if (hasConsistentFilter)
            {
                try
                {

                    List<int> indexMap;

                    Dictionary<int, Exception> ptLookUpErrors;

                    List<PIPoint> afPoints = GetAFPoints(attributeList, out indexMap, out ptLookUpErrors, false);

                    if (indexMap != null || afPoints.Count == attributeList.Count)
                    {
                        if (indexMap == null && afPoints.Count > 0)
                        {
                            var pointList = new PIPointList(afPoints);
                            results = pointList.InterpolatedValuesAtTimes(times, filterExpression, includeFilteredValues, pagingConfig);
                        }
                        else
                        {
                            // Let iterative fallback handle this case. It already has the code.
                            iterativeFallback = true;
                        }
                    }
                    else
                    {
                        throw new InvalidOperationException(Resources.ERR_Unable_To_Resolve_Attributes_To_PI_Points);
                    }
                }
                catch (Exception)
                {
                    iterativeFallback = true;
                }
            }
            else
            {
                iterativeFallback = true;
            }

            if (iterativeFallback || !hasConsistentFilter)
            {
                AFValues[] aggregateAttributeValues = new AFValues[attributeList.Count];
                var tasks = new List<Task>(attributeList.Count);
                int i = 0;
                foreach (AFAttribute attribute in attributeList)
                {
                    tasks.Add(s_taskFactory.StartNew(delegate (object taskInfo)
                    {
                        var taskObject = taskInfo as Tuple<AFAttribute, int>;
                        try
                        {
                            aggregateAttributeValues[taskObject.Item2] = taskObject.Item1.DataReference.InterpolatedValuesAtTimes(times, filterExpression, includeFilteredValues, null, null);
                        }
                        catch (Exception ex)
                        {
                            // On failure the bad value is stamped at times[0], so this assumes
                            // times has at least one entry; an empty list would throw inside the
                            // catch block.
                            aggregateAttributeValues[taskObject.Item2] = GenerateBadValues(times[0], ex);
                        }
                        finally
                        {
                            aggregateAttributeValues[taskObject.Item2].Attribute = taskObject.Item1;
                        }
                    }, new Tuple<AFAttribute, int>(attribute, i++))
                    );
                }
                Task.WaitAll(tasks.ToArray());
                results = aggregateAttributeValues;
            }
            return results;
        }

        /// <summary>
        /// Gets recorded values(uncompressed values) in the archive over a user specified time range for one or more Attributes
        /// </summary>
        /// <param name="attributeList">List of attributes</param>
        /// <param name="startTime">Starting time for the recorded values</param>
        /// <param name="count">Total number of values to return</param>
        /// <param name="forward">If true, get values forward in time, else go backwards in time</param>
        /// <param name="boundaryType">Defines interpretation of time range</param>
        /// <param name="filterExpression">A filter expression used for evaluating the events during buffering</param>
        /// <param name="includeFilteredValues">Flag specifying if filtered values should be included in the returned data. Note that filtered values are cached and will count toward maxCount.</param>
        /// <param name="pagingConfig">A configuration structure used for controlling buffered retrieval.  A null value indicates unbuffered retrieval.</param>
        /// <param name="iterativeFallback">Flag to detect if iterative fallback was convenient to use. Iterative fallback may fall back to updates per attribute, if any</param>
        /// <returns>Returns collection of recorded values, limited by count, of the PI Point in the form of a list of AFValue objects</returns>
        public static IEnumerable<AFValues> ListGetRecordedValuesByCount(IList<AFAttribute> attributeList, AFTime startTime, int count, bool forward, AFBoundaryType boundaryType, string filterExpression, bool includeFilteredValues, PIPagingConfiguration pagingConfig, out bool iterativeFallback)
        {
            if (attributeList == null)
            {
                throw new ArgumentNullException("attributeList");
            }

            IEnumerable<AFValues> results = null;

            bool hasConsistentFilter = IsConsistentFilter(attributeList, ref filterExpression);

            // Unlike the by-count interpolation, recorded values do not require simple
            // configurations before batching.
            iterativeFallback = false;
            if (hasConsistentFilter)
            {
                try
                {

                    List<int> indexMap;

                    Dictionary<int, Exception> ptLookUpErrors;

                    List<PIPoint> afPoints = GetAFPoints(attributeList, out indexMap, out ptLookUpErrors, false);

                    if (indexMap != null || afPoints.Count == attributeList.Count)
                    {
                        if (indexMap == null && afPoints.Count > 0)
                        {
                            var pointList = new PIPointList(afPoints);
                            results = pointList.RecordedValuesByCount(startTime, count, forward, boundaryType, filterExpression, includeFilteredValues, pagingConfig);
                        }
                        else
                        {
                            // Let iterative fallback handle this case. It already has the code.
                            iterativeFallback = true;
                        }
                    }
                    else
                    {
                        throw new InvalidOperationException(Resources.ERR_Unable_To_Resolve_Attributes_To_PI_Points);
                    }
                }
                catch (Exception)
                {
                    iterativeFallback = true;
                }
            }
            else
            {
                iterativeFallback = true;
            }

            if (iterativeFallback || !hasConsistentFilter)
            {
                AFValues[] aggregateAttributeValues = new AFValues[attributeList.Count];
                var tasks = new List<Task>(attributeList.Count);
                int i = 0;
                foreach (AFAttribute attribute in attributeList)
                {
                    tasks.Add(s_taskFactory.StartNew(delegate (object taskInfo)
                    {
                        var taskObject = taskInfo as Tuple<AFAttribute, int>;
                        try
                        {
                            aggregateAttributeValues[taskObject.Item2] = taskObject.Item1.DataReference.RecordedValuesByCount(startTime, count, forward, boundaryType, filterExpression, includeFilteredValues, null, null, null);
                        }
                        catch (Exception ex)
                        {
                            // A failed attribute gets a bad value at the requested start time.
                            aggregateAttributeValues[taskObject.Item2] = GenerateBadValues(startTime, ex);
                        }
                        finally
                        {
                            aggregateAttributeValues[taskObject.Item2].Attribute = taskObject.Item1;
                        }
                    }, new Tuple<AFAttribute, int>(attribute, i++))
                    );
                }
                Task.WaitAll(tasks.ToArray());
                results = aggregateAttributeValues;
            }
            return results;
        }

        /// <summary>
        /// Helper method to check if filter is consistent among PI Points
        /// </summary>
        /// <param name="attributeList">List of attributes</param>
        /// <param name="filterExpression">filter to be checked</param>
        /// <returns>true, if filter is consistent(simple case)</returns>
        private static bool IsConsistentFilter(IList<AFAttribute> attributeList, ref string filterExpression)
        {
            bool hasConsistentFilter = true;
            try
            {
                // A null or empty filter, or an empty list, is always consistent, and
                // filterExpression is left as it is.
                if (!string.IsNullOrEmpty(filterExpression) && attributeList.Count > 0)
                {
                    //Now we need to check if all points have same converted filter expressions. If its not the case fallback to iterative calls.
                    string targetFilterString = AFCalculation.ConvertFilterTarget(attributeList[0], attributeList[0].PIPoint.Server, filterExpression);
                    // The loop stops at the first attribute whose converted filter differs; the
                    // comparison ignores case.
                    for (int i = 1; i < attributeList.Count && hasConsistentFilter; i++)
                    {
                        if (!AFCalculation.ConvertFilterTarget(attributeList[i], attributeList[i].PIPoint.Server, filterExpression).Equals(targetFilterString, StringComparison.OrdinalIgnoreCase))
                        {
                            hasConsistentFilter = false;
                        }
                    }
                    if (hasConsistentFilter)
                    {
                        // The converted text of the first attribute is used for every point, which
                        // is valid only because all of them matched it.
                        filterExpression = targetFilterString;
                    }
                }
            }
            catch (PIException)
            {
                hasConsistentFilter = false;
            }
            return hasConsistentFilter;
        }

        /// <summary>
        /// Gets recorded values(uncompressed values or compressed values based on inputs) over a specified time range for one or more attributes
        /// </summary>
        /// <param name="attributeList">List of PI attributes</param>
        /// <param name="timeRange">Time range for which the values are returned</param>
        /// <param name="boundaryType">Defines interpretation of time range</param>
        /// <param name="filterExpression">A filter expression used for evaluating the events during buffering</param>
        /// <param name="includeFilteredValues">Flag specifying if filtered values should be included in the returned data. Note that filtered values are cached and will count toward maxCount.</param>
        /// <param name="maxCount">Maximum number of events to return. Events are cached if a filterExpression is specified and will count toward maxCount.</param>
        /// <param name="pagingConfig">A configuration structure used for controlling buffered retrieval.  A null value indicates unbuffered retrieval.</param>
        /// <param name="iterativeFallback">Flag to detect if iterative fallback was convenient to use. Iterative fallback may fall back to updates per attribute, if any</param>
        /// <returns>Returns collection of values, limited by count, of the PI Point in the form of a list of AFValue objects</returns>
        public static IEnumerable<AFValues> ListGetRecordedValues(IList<AFAttribute> attributeList, AFTimeRange timeRange, AFBoundaryType boundaryType, string filterExpression, bool includeFilteredValues, int maxCount, PIPagingConfiguration pagingConfig, out bool iterativeFallback)
        {
            if (attributeList == null)
            {
                throw new ArgumentNullException("attributeList");
            }

            IEnumerable<AFValues> results = null;

            bool hasConsistentFilter = IsConsistentFilter(attributeList, ref filterExpression);
            iterativeFallback = false;
            if (hasConsistentFilter)
            {
                try
                {
                    List<int> indexMap;

                    Dictionary<int, Exception> ptLookUpErrors;

                    List<PIPoint> afPoints = GetAFPoints(attributeList, out indexMap, out ptLookUpErrors, false);

                    if (indexMap != null || afPoints.Count == attributeList.Count)
                    {
                        if (indexMap == null && afPoints.Count > 0)
                        {
                            var pointList = new PIPointList(afPoints);
                            // maxCount is passed last here but comes after the three nulls in the
                            // per-attribute call below; the two signatures order their arguments
                            // differently.
                            results = pointList.RecordedValues(timeRange, boundaryType, filterExpression, includeFilteredValues, pagingConfig, maxCount);
                        }
                        else
                        {
                            // Let iterative fallback handle this case. It already has the code.
                            iterativeFallback = true;
                        }
                    }
                    else
                    {
                        throw new InvalidOperationException(Resources.ERR_Unable_To_Resolve_Attributes_To_PI_Points);
                    }
                }
                catch (Exception)
                {
                    iterativeFallback = true;
                }
            }
            else
            {
                iterativeFallback = true;
            }

            if (iterativeFallback || !hasConsistentFilter)
            {
                AFValues[] aggregateAttributeValues = new AFValues[attributeList.Count];
                var tasks = new List<Task>(attributeList.Count);
                int i = 0;
                foreach (AFAttribute attribute in attributeList)
                {
                    tasks.Add(s_taskFactory.StartNew(delegate (object taskInfo)
                    {
                        var taskObject = taskInfo as Tuple<AFAttribute, int>;
                        try
                        {
                            aggregateAttributeValues[taskObject.Item2] = taskObject.Item1.DataReference.RecordedValues(timeRange, boundaryType, filterExpression, includeFilteredValues, null, null, null, maxCount);
                        }
                        catch (Exception ex)
                        {
                            aggregateAttributeValues[taskObject.Item2] = GenerateBadValues(timeRange.StartTime, ex);
                        }
                        finally
                        {
                            aggregateAttributeValues[taskObject.Item2].Attribute = taskObject.Item1;
                        }
                    }, new Tuple<AFAttribute, int>(attribute, i++))
                    );
                }
                Task.WaitAll(tasks.ToArray());
                results = aggregateAttributeValues;
            }
            return results;
        }

        /// <summary>
        /// Retrieves data for one or more Attributes at the specified times
        /// </summary>
        /// <param name="attributeList">List of attributes</param>
        /// <param name="times">Array of times.</param>
        /// <param name="mode">Retrieval mode, which determines how recorded data is retrieved</param>
        /// <param name="pagingConfig">A configuration structure used for controlling buffered retrieval.  A null value indicates unbuffered retrieval.</param>
        /// <param name="iterativeFallback">Flag to detect if iterative fallback was convenient to use. Iterative fallback may fall back to updates per attribute, if any</param>
        /// <returns> Returns collection of recorded values of the PI Point in the form of a list of AFValue objects</returns>
        public static IEnumerable<AFValues> ListGetRecordedValuesAtTimes(IList<AFAttribute> attributeList, IList<AFTime> times, AFRetrievalMode mode, PIPagingConfiguration pagingConfig, out bool iterativeFallback)
        {
            if (attributeList == null)
            {
                throw new ArgumentNullException("attributeList");
            }

            IEnumerable<AFValues> results = null;
            iterativeFallback = false;
            try
            {

                List<int> indexMap;

                Dictionary<int, Exception> ptLookUpErrors;

                List<PIPoint> afPoints = GetAFPoints(attributeList, out indexMap, out ptLookUpErrors, false);

                if (indexMap != null || afPoints.Count == attributeList.Count)
                {
                    if (indexMap == null && afPoints.Count > 0)
                    {
                        var pointList = new PIPointList(afPoints);
                        results = pointList.RecordedValuesAtTimes(times, mode, pagingConfig);
                    }
                    else
                    {
                        // Let iterative fallback handle this case. It already has the code.
                        iterativeFallback = true;
                    }
                }
                else
                {
                    throw new InvalidOperationException(Resources.ERR_Unable_To_Resolve_Attributes_To_PI_Points);
                }
            }
            catch (Exception)
            {
                iterativeFallback = true;
            }

            if (iterativeFallback)
            {
                AFValues[] aggregateAttributeValues = new AFValues[attributeList.Count];
                var tasks = new List<Task>(attributeList.Count);
                int i = 0;
                foreach (AFAttribute attribute in attributeList)
                {
                    tasks.Add(s_taskFactory.StartNew(delegate (object taskInfo)
                    {
                        var taskObject = taskInfo as Tuple<AFAttribute, int>;
                        try
                        {
                            aggregateAttributeValues[taskObject.Item2] = taskObject.Item1.DataReference.RecordedValuesAtTimes(times, mode, null, null);
                        }
                        catch (Exception ex)
                        {
                            // As with interpolation at times, the error value is stamped at
                            // times[0], so times must not be empty.
                            aggregateAttributeValues[taskObject.Item2] = GenerateBadValues(times[0], ex);
                        }
                        finally
                        {
                            aggregateAttributeValues[taskObject.Item2].Attribute = taskObject.Item1;
                        }
                    }, new Tuple<AFAttribute, int>(attribute, i++))
                    );
                }
                Task.WaitAll(tasks.ToArray());
                results = aggregateAttributeValues;
            }
            return results;
        }

        #endregion List PI Point Access Methods

        #region List Data Access Methods

        /// <summary>
        /// Retrieves the Value at a given time or clock time for one or more Attributes
        /// </summary>
        /// <param name="attributeList">List of attributes on which the PI Point DR is applied</param>
        /// <param name="timeContext">Optional - Specific time to retrieve the value. If timestamp not specified DateTime.Now used</param>
        /// <param name="mode">GetValue mode</param>
        /// <returns>Returns Value for each attribute in the form of a list of AFValue object</returns>
        public static AFValues ListGetValue(IList<AFAttribute> attributeList, AFTime timeContext, int mode)
        {
            return ListData.ListGetValue(attributeList, timeContext, mode);
        }

        /// <summary>
        /// Updates recorded values for one or more Attributes using the replace or insert option. This option dictates the behavior of event replacement where a collection of values are provided. For single value replacement, use UpdateValues
        /// </summary>
        /// <param name="values">List of values to be updated</param>
        /// <param name="option">AFUpdateOption that controls how the values are written.</param>
        /// <returns>Returns AFErrors<AFValue> which contains any errors that occur while writing to the PI Server.</returns>
        public static AFErrors<AFValue> ListUpdateValues(IList<AFValue> values, AFUpdateOption option)
        {
            // A buffer option of 0 with callerSupportsBufferOption false means the overloads
            // without a buffer option are called, so bufferOption is ignored.
            return ListUpdateValuesInternal(values, option, 0, false);
        }

        /// <summary>
        /// Updates recorded values for one or more attributes using the replace or insert option. This option dictates the behavior of event replacement where a collection of values are provided. For single value replacement, use UpdateValuesWithBuffer
        /// </summary>
        /// <param name="values">List of values to be updated</param>
        /// <param name="option">AFUpdateOption that controls how the values are written.It is a enumeration which can be any one of the following values
        /// <list type="bullet">
        /// <item><description>Insert,</description></item>
        /// <item><description>NoReplaceMod,</description></item>
        /// <item><description>InsertNoCompression,</description></item>
        /// <item><description>InsertNoCompressionMod,</description></item>
        /// <item><description>ReplaceOnly,</description></item>
        /// <item><description>Replace,</description></item>
        /// <item><description>Remove</description></item>
        /// </list>
        /// </param>
        /// <param name="bufferOption">Specifies if and how values should be buffered. It can be any one of the following enumeration values
        /// <list type="bullet">
        /// <item><description>AFDefault</description></item>
        /// <item><description>AFGroupByPIDataArchiveOrAttribute</description></item>
        /// <item><description>AFByAttribute</description></item>
        /// </list>
        /// </param>
        /// <returns>Returns AFErrors<AFValue> which contains any errors that occur while writing to the PI Server.</returns>
        public static AFErrors<AFValue> ListUpdateValuesWithBuffer(IList<AFValue> values, AFUpdateOption option, AFBufferOption bufferOption)
        {
            // The enum is passed as an int and cast back before use; passing true makes that value
            // reach UpdateValues.
            return ListUpdateValuesInternal(values, option, (int)bufferOption, true);
        }

        // Function to handle special ptids logic.
        public static AFErrors<AFValue> ListUpdateValuesInternal(IList<AFValue> values, AFUpdateOption option, int bufferOption, bool callerSupportsBufferOption)
        {
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            AFErrors<AFValue> errors = null;

            // Servers are grouped by reference, so two distinct PIServer objects for the same
            // server get separate write batches.
            var serverToValueListDict = new Dictionary<PIServer, IList<AFValue>>(ReferenceEqualityComparer<PIServer>.Instance);
            // Values are split into one list per server; values that cannot be placed are written
            // straight into errors by the error action.
            PIPointHelper.PartitionItems<AFValue, Dictionary<PIServer, IList<AFValue>>, AFErrors<AFValue>>(
                values,
                UpdateValuesAttributeSelector,
                UpdateValuesResultAction,
                ref serverToValueListDict,
                UpdateValuesErrorAction,
                ref errors);

            // update all values by server.
            foreach (KeyValuePair<PIServer, IList<AFValue>> kvp in serverToValueListDict)
            {
                AFErrors<AFValue> retError = null;
                try
                {
                    if (callerSupportsBufferOption)
                    {
                        // One bulk write per server, so a failure on one server does not stop the
                        // writes to the others.
                        retError = kvp.Key.UpdateValues(kvp.Value, option, (AFBufferOption)bufferOption);
                    }
                    else
                    {
                        retError = kvp.Key.UpdateValues(kvp.Value, option);
                    }
                }
                catch (Exception err)
                {
                    // If the whole write throws, the error is spread across that server's values,
                    // so each value in the batch is reported as failed.
                    retError = new AFErrors<AFValue>();
                    TryAddPIServerErrorsWithAFValues(kvp.Key, err, kvp.Value, ref retError);
                }

                if (retError != null)
                {
                    if (errors == null)
                    {
                        // The error collection is created as soon as any server returns a result,
                        // so the method may return an empty AFErrors instead of null once a write
                        // has happened.
                        errors = new AFErrors<AFValue>();
                    }
                    if (retError.HasErrors)
                    {
                        // Add the regular errors.
                        TryMergePIServerErrorsWithAFValues(retError, ref errors);

                        // Handle ptid mapping and attempt to write again to the new ptid.
                        if (retError.Errors != null)
                        {
                            foreach (var errorKvp in retError.Errors)
                            {
                                // An invalid point ID can mean the tag was recreated; the data
                                // reference is asked to re-resolve it, and the value is written
                                // once more to the point it finds.
                                if (errorKvp.Value is PIPointInvalidException)
                                {
                                    AFValue value = errorKvp.Key;
                                    try
                                    {
                                        SinglePIPointResolvedConfiguration configuration;
                                        PIPoint valuePIPoint;
                                        UOM valueUOM;
                                        // The cast assumes every value reaching here belongs to an
                                        // attribute with this data reference type. If it cannot
                                        // re-resolve, the value is skipped and keeps only the
                                        // error merged above.
                                        if (!((PIPointDR)errorKvp.Key.Attribute.DataReference).HandleInvalidPtID(out configuration, out valuePIPoint, out valueUOM))
                                        {
                                            continue;
                                        }

                                        if (callerSupportsBufferOption)
                                        {
                                            valuePIPoint.UpdateValue(value, option, (AFBufferOption)bufferOption);
                                        }
                                        else
                                        {
                                            valuePIPoint.UpdateValue(value, option);
                                        }
                                    }
                                    catch (Exception innerErr)
                                    {
                                        // A failed retry adds its own error for the same value.
                                        errors.AddError(errorKvp.Key, innerErr);
                                    }
                                }
                                else
                                {
                                    // Errors of any other type are added again after the merge
                                    // above; how a repeated key is treated depends on
                                    // AFErrors.AddError.
                                    errors.AddError(errorKvp.Key, errorKvp.Value);
                                }
                            }
                        }
                    }
                }
            }

            return errors;
        }

        #endregion List Data Methods
    }
}
