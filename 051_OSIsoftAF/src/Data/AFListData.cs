using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OSIsoft.AF;
using OSIsoft.AF.Data.Measurement;
using OSIsoft.AF.Data.Query;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.PI;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Support;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using OSIsoft.AF.Properties;

namespace OSIsoft.AF.Data
{
    /// <summary>
    /// Provides data retrieval services for groups of attributes.
    /// </summary>
    public class AFListData
    {
        private AFAttributeList _attriblist;

        internal AFListData(AFAttributeList list)
        {
            _attriblist = list;
        }

        #region Write

        /// <summary>
        /// Sets values to the specified attributes.
        /// </summary>
        /// <param name="values">The values to write.</param>
        /// <param name="option">The parameter indicating the method for writing the value. Please see <see cref="AFUpdateOption"/> for more information on choices for this argument.</param>
        public static AFErrors<AFValue> UpdateValues(IList<AFValue> values, AFUpdateOption option)
        {
            return UpdateValues(values, option, AFData.BufferOption);
        }

        /// <summary>
        /// Sets values to the specified attributes.
        /// </summary>
        /// <param name="values">The values to write.</param>
        /// <param name="option">The parameter indicating the method for writing the value. Please see <see cref="AFUpdateOption"/> for more information on choices for this argument.</param>
        /// <param name="bufferOption">The parameter indicating if buffering should be used.</param>
        public static AFErrors<AFValue> UpdateValues(IList<AFValue> values, AFUpdateOption option, AFBufferOption bufferOption)
        {
            // An empty or null input returns null, not an empty error collection; callers must
            // handle null as "no errors".
            if (values == null || values.Count <= 0)
            {
                return null;
            }

            AFErrors<AFValue> errors = null;

            // Values are grouped by plug-in key, ignoring case, so one batched call goes to each
            // kind of data reference. The empty key collects attributes with no data reference.
            Dictionary<string, IList<AFValue>> collection = new Dictionary<string, IList<AFValue>>(StringComparer.OrdinalIgnoreCase);
            AFValue value;
            AFAttribute attr;
            IList<AFValue> listForUpdate;
            string key;

            int valuesCount = values.Count;

            for (int i = 0; i < valuesCount; i++)
            {
                value = values[i];
                attr = value.Attribute;

                // A value with no attribute gets an error and is left out; the other values still
                // go on.
                if (attr == null)
                {
                    Exception e = new ArgumentException(Resources.ERR_VALUE_ATTRIBUTE_NOT_DEFINED);
                    LazyCollection.Get(ref errors).AddError(value, e);
                    continue;
                }

                try
                {
                    // Check permission
                    AFData.CheckWriteDataAllowed(attr, value);

                    key = AFAttributeList.GetPlugInKey(attr);
                    if (!collection.TryGetValue(key, out listForUpdate))
                    {
                        listForUpdate = new List<AFValue>();
                        collection.Add(key, listForUpdate);
                    }

                    listForUpdate.Add(attr.ConvertValueForSetValue(value));
                }
                catch (Exception e)
                {
                    // A failed permission check or conversion only drops this value; the rest of
                    // the batch is still written.
                    LazyCollection.Get(ref errors).AddError(value, e);
                }
            }

            foreach (KeyValuePair<string, IList<AFValue>> kvp in collection)
            {
                IList<AFValue> valuesToWrite = kvp.Value;

                // If there is no data reference specified, the values are written directly.
                // Otherwise the data reference is used.
                if (string.IsNullOrEmpty(kvp.Key))
                {
                    UpdateMultipleValuesWithNullDR(valuesToWrite, option, bufferOption, ref errors);
                }
                else
                {
                    UpdateMultipleValuesWithDR(valuesToWrite, option, bufferOption, ref errors);
                }
            }

            // Null means every value was written with no error reported.
            return errors;
        }

        /// <summary>
        /// Replaces archive data of specified attributes over a time range.
        /// </summary>
        /// <param name="timeRange">A time range in which the attribute value will be replaced.</param>
        /// <param name="values">The values to write.</param>
        public static AFErrors<AFValue> ReplaceValues(AFTimeRange timeRange, IList<AFValues> values)
        {
            return ReplaceValues(timeRange, values, AFData.BufferOption);
        }

        /// <summary>
        /// Replaces archive data of specified attributes over a time range.
        /// </summary>
        /// <param name="timeRange">A time range in which the attribute value will be replaced.</param>
        /// <param name="values">The values to write.</param>
        /// <param name="bufferOption">The parameter indicating if buffering should be used.</param>
        public static AFErrors<AFValue> ReplaceValues(AFTimeRange timeRange, IList<AFValues> values, AFBufferOption bufferOption)
        {
            #region Parameter Template

            if (AFETWTraceProvider.IsEnabled(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data))
            {
                AFETWTrace.Write(AFETWTrace.Append("AFListData.ReplaceValues", timeRange, null)
                    .Append(values, null)
                    .Append(bufferOption, null));
            }
            #endregion

            if (values == null || values.Count <= 0)
            {
                return null;
            }

            AFTime startTime = timeRange.StartTime;
            AFTime endTime = timeRange.EndTime;

            // Reversed bounds are swapped so the timestamp check works either way; for example
            // 10:00 to 08:00 accepts 09:00. The original timeRange is still what gets passed on to
            // the data references.
            if (startTime > endTime)
            {
                endTime = timeRange.StartTime;
                startTime = timeRange.EndTime;
            }

            var attributes = new HashSet<AFAttribute>();
            AFErrors<AFValue> errors = null;
            Dictionary<String, IList<AFValues>> collection = new Dictionary<string, IList<AFValues>>(StringComparer.OrdinalIgnoreCase);

            int valuesCount = values.Count;

            for (int i = 0; i < valuesCount; i++)
            {
                AFValues vs = values[i];
                AFAttribute attr = vs.Attribute;

                if (attr == null)
                {
                    // This kind of exceptions is in user's error.
                    Exception e = new ArgumentException(Resources.ERR_VALUE_ATTRIBUTE_NOT_DEFINED);
                    if (AFETWTrace.IsErrorEnabled) AFETWTrace.WriteError(e);
                    LazyCollection.Get(ref errors).AddErrors(vs, e);
                    continue;
                }

                // Each attribute may appear in only one AFValues; a second list for the same
                // attribute is rejected whole, and the first list stays in the batch.
                if (!attributes.Add(attr))
                {
                    Exception e = new ArgumentException(Resources.ERR_Duplicate_AFAttribute_In_List_AFValues);
                    if (AFETWTrace.IsErrorEnabled) AFETWTrace.WriteError(e);
                    // This kind of exceptions is in user's error.
                    LazyCollection.Get(ref errors).AddErrors(vs, e);
                    continue;
                }

                try
                {
                    // Check permission
                    attr.CheckWritePermission();

                    string key = AFAttributeList.GetPlugInKey(attr);
                    // Replacing needs a data reference; an attribute with no plug-in key cannot go
                    // through the direct write used for updates.
                    if (string.IsNullOrEmpty(key))
                    {
                        throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_DATAREFERENCE_NOT_CONFIGURED, attr.FriendlyName(true, false)))
                            .SetNotRetryable(false);
                    }

                    // We don't want to put value with invalid timestamp in the list.
                    for (int j = 0; j < vs.Count; j++)
                    {
                        AFValue v = vs[j];

                        try
                        {
                            // A timestamp on either bound is accepted; only values strictly
                            // outside the range fail.
                            if (v.Timestamp < startTime || v.Timestamp > endTime)
                            {
                                throw new ArgumentOutOfRangeException(nameof(v.Timestamp), v.Timestamp, Resources.ERR_Timestamp_OutOfRange);
                            }

                            // Test if writing the value is allowed for the attribute.
                            attr.CheckWriteDataAllowed(v, false);

                            v = attr.ConvertValueForSetValue(v);
                            // The converted value is written back into the caller's AFValues, so
                            // the caller's list changes even when the operation is later aborted.
                            vs[j] = v;
                        }
                        catch (Exception e)
                        {
                            LazyCollection.Get(ref errors).AddError(v, e);
                        }
                    }

                    if (!collection.TryGetValue(key, out IList<AFValues> listForReplace))
                    {
                        listForReplace = new List<AFValues>();
                        collection.Add(key, listForReplace);
                    }

                    listForReplace.Add(vs);
                }
                catch (Exception e)
                {
                    if (AFETWTrace.IsErrorEnabled)
                    {
                        AFETWTrace.WriteError(e);
                    }

                    LazyCollection.Get(ref errors).AddErrors(vs, e);
                }
            }

            // Replacement is all or nothing: one bad value, attribute or duplicate stops any
            // write, and every value without an error of its own gets the aborted error.
            if (errors != null)
            {
                // If any value was invalid, the whole operation is aborted and all other values get an error too.
                errors.AddErrorsMissing(values.SelectMany(v => v), new ArgumentException(Resources.ERR_Aborted_Invalid_Values_ReplaceValues));
                return errors;
            }

            foreach (KeyValuePair<string, IList<AFValues>> kvp in collection)
            {
                IList<AFValues> valuesToReplace = kvp.Value;

                ReplaceMultipleValuesWithDR(timeRange, valuesToReplace, bufferOption, ref errors);
            }

            return errors;
        }

        #endregion

        #region RecordedValue

        /// <summary>
        /// Retrieves a recorded value from each associated attribute at the specified time.
        /// </summary>
        /// <param name="time">Time of the desired recorded value.</param>
        /// <param name="mode">Retrieval mode; refer to the PI Asset Framework Server documentation for details.</param>
        /// <returns>List of recorded values.</returns>
        public IList<AFValue> RecordedValue(AFTime time, AFRetrievalMode mode = AFRetrievalMode.Auto)
        {
            AFValues values = null;
            // Exact is done as an AtOrBefore read; a value not at the requested time, compared at
            // PI precision, becomes no data. Every result is stamped with the requested time.
            if (mode == AFRetrievalMode.Exact)
            {
                RecordedValueQuery query = new RecordedValueQuery(time, AFRetrievalMode.AtOrBefore);
                values = _attriblist.GetRecordedValue(query);

                // An empty result is returned as it is.
                if (values.Count > 0)
                {
                    foreach (AFValue val in values)
                    {
                        // Values not recorded exactly at the requested time are reported as no data.
                        if (AFTime.CompareWithPIPrecision(time, val.Timestamp) != 0)
                        {
                            val.Timestamp = time;
                            val.Measurement = AFMeasurement.VirtualNoData;
                        }
                        else
                        {
                            val.Timestamp = time;
                        }
                    }
                }
            }
            else if (mode == AFRetrievalMode.Auto)
            {
                // Auto mode uses the attribute value at the requested time
                values = _attriblist.GetValue(time);
            }
            else
            {
                RecordedValueQuery query = new RecordedValueQuery(time, mode);
                values = _attriblist.GetRecordedValue(query);
            }

            return values;
        }

        /// <summary>
        /// Since not all data references supports end-of-stream, this method provides special version
        /// of end-of-stream.
        /// </summary>
        /// <returns>List of end-of-streams.</returns>
        public IList<AFValue> EndOfStream()
        {
            // End of stream is the latest recorded value at or before the maximum time.
            IList<AFValue> results = RecordedValue(AFTime.MaxValue, AFRetrievalMode.AtOrBefore);

            ReplaceUnsupportedValuesForEndOfStream(results);

            return results;
        }

        /// <summary>
        /// Results line up with _attriblist by index, so replacements go back to the same position
        /// they came from.
        /// </summary>
        private void ReplaceUnsupportedValuesForEndOfStream(IList<AFValue> results)
        {
            // Attributes that returned a bad value and do not support recorded values
            // get their current value instead.

            AFAttributeList offlist = null;
            List<int> indices = null;

            for (int i = 0; i < results.Count; i++)
            {
                // Only bad results from attributes that cannot give recorded values are replaced;
                // a bad result from an attribute that can is left as it is.
                if (!results[i].IsGood && !_attriblist[i].IsSupportedDataMethod(AFDataMethods.RecordedValue))
                {
                    LazyCollection.Get(ref offlist).Add(_attriblist[i]);
                    LazyCollection.Get(ref indices).Add(i);
                }
            }

            if (!LazyCollection.IsNullOrEmpty(offlist))
            {
                AFValues valuesOffList = offlist.GetValue();
                for (int i = 0; i < offlist.Count; i++)
                {
                    int index = indices[i];
                    // indices[i] is the result position of offlist[i], so both lists must stay in
                    // step.
                    results[index] = valuesOffList[i];
                }
            }
        }

        /// <summary>
        /// Retrieves an interpolated value from each associated attribute at the specified time.
        /// </summary>
        /// <param name="time">Time of the desired value.</param>
        /// <returns>List of interpolated results.</returns>
        public IList<AFValue> InterpolatedValue(AFTime time)
        {
            return _attriblist.GetRecordedValue(new InterpolatedValueQuery(time));
        }
        #endregion

        #region Summaries

        /// <summary>
        /// Retrieves filtered summary data from each associated attribute.
        /// </summary>
        /// <param name="timeRange">A time range over which to retrieve the summaries.</param>
        /// <param name="summaryDuration">Interval duration that will define the beginning of each calculation summary.</param>
        /// <param name="filterExpression">An expression used to filter out source data when computing the results.</param>
        /// <param name="summaryTypes">Specifies what summaries to calculate. Can include one or more summary types (flags). Please see <see cref="AFSummaryTypes"/> for more information on this argument.</param>
        /// <param name="calculationBasis">Specifies how to interpret the data when computing the summaries. Please see <see cref="AFCalculationBasis"/> for more information on this argument.</param>
        /// <param name="sampleType">The parameter indicating what sampling method to use when computing a Minimum, Maximum, MinimumTimestamp or a MaximumTimestamp summary. (This parameter is ignored if AFCalculationBasis is AFCalculationBasis.TimeWeighted or AFCalculationBasis.DiscreteContinuous and SummaryTypes doesn't have AFSummaryTypes.Minimum or AFSummaryTypes.Maximum flag. Which basically for special summary types AFCalculationBasis.TimeWeighted and AFCalculationBasis.DiscreteContinuous, always AFSampleType.ExpressionRecordedValues is used).</param>
        /// <param name="sampleInterval">An AFTimeSpan specifying the sampling interval for AFSampleType.Interval only. Ignored for another types. May be null.</param>
        /// <param name="timeType">The parameter indicating how to stamp the calculated values.</param>
        /// <param name="pagingConfig">Paging configuration</param>
        public IEnumerable<IDictionary<AFSummaryTypes, AFValues>> FilteredSummaries(AFTimeRange timeRange, AFTimeSpan summaryDuration, string filterExpression, AFSummaryTypes summaryTypes, AFCalculationBasis calculationBasis, AFSampleType sampleType, AFTimeSpan sampleInterval, AFTimestampCalculation timeType, PIPagingConfiguration pagingConfig)
        {
            // Every paged bulk call needs a paging configuration; null is rejected before any
            // query is built.
            if (pagingConfig == null)
            {
                throw new ArgumentNullException(nameof(pagingConfig));
            }
            else
            {
                return _attriblist.MakeBulkCall<IDictionary<AFSummaryTypes, AFValues>>(new FilteredSummariesQuery(timeRange, summaryDuration, filterExpression, summaryTypes, calculationBasis, sampleType, sampleInterval, timeType), pagingConfig, false);
            }
        }

        /// <summary>
        /// Retrieves summary data from each associated attribute.
        /// </summary>
        /// <param name="timeRange">A time range over which to retrieve the summaries.</param>
        /// <param name="summaryDuration">Interval duration that dividing the time range into multiple smaller chunks. One set of summary values are retrieved for each chunk.</param>
        /// <param name="summaryTypes">Specifies what summaries to calculate. Can include one or more summary types (flags). Note that PointType must support the specified summary type. Please see <see cref="AFSummaryTypes"/> for more information on this argument.</param>
        /// <param name="calculationBasis">Specifies how to interpret the data when computing the summaries. Please see <see cref="AFCalculationBasis"/> for more information on this argument.</param>
        /// <param name="timeType">The parameter indicating how to stamp the calculated values.</param>
        /// <param name="pagingConfig">Paging configuration</param>
        public IEnumerable<IDictionary<AFSummaryTypes, AFValues>> Summaries(AFTimeRange timeRange, AFTimeSpan summaryDuration, AFSummaryTypes summaryTypes, AFCalculationBasis calculationBasis, AFTimestampCalculation timeType, PIPagingConfiguration pagingConfig)
        {
            if (pagingConfig == null)
            {
                throw new ArgumentNullException(nameof(pagingConfig));
            }
            else
            {
                return _attriblist.MakeBulkCall<IDictionary<AFSummaryTypes, AFValues>>(new SummariesQuery(timeRange, summaryDuration, summaryTypes, calculationBasis, timeType), pagingConfig, false);
            }
        }

        /// <summary>
        /// Retrieves summary data from each associated attribute.
        /// </summary>
        /// <param name="timeRange">A time range over which to retrieve the summaries.</param>
        /// <param name="summaryTypes">Specifies what summaries to calculate. Can include one or more summary types (flags). Note that PointType must support the specified summary type. Please see <see cref="AFSummaryTypes"/> for more information on this argument.</param>
        /// <param name="calculationBasis">Specifies how to interpret the data when computing the summaries. Please see <see cref="AFCalculationBasis"/> for more information on this argument.</param>
        /// <param name="timeType">The parameter indicating how to stamp the calculated values.</param>
        /// <param name="pagingConfig">Paging configuration</param>
        public IEnumerable<IDictionary<AFSummaryTypes, AFValue>> Summary(AFTimeRange timeRange, AFSummaryTypes summaryTypes, AFCalculationBasis calculationBasis, AFTimestampCalculation timeType, PIPagingConfiguration pagingConfig)
        {
            if (pagingConfig == null)
            {
                throw new ArgumentNullException(nameof(pagingConfig));
            }
            else
            {
                SummaryQuery query = new SummaryQuery(timeRange, summaryTypes, calculationBasis, timeType);
                // Use no-throw version.
                return _attriblist.MakeBulkCall<IDictionary<AFSummaryTypes, AFValue>>(query, pagingConfig, false);
            }
        }
        #endregion

        #region RecordedVales
        /// <summary>
        /// Retrieves recorded values from each associated attribute.
        /// </summary>
        /// <param name="startTime">The start time to retrieve archive values.</param>
        /// <param name="count">The count of values to retrieve. It must be larger than 0.</param>
        /// <param name="forward">forward=<c>true</c> forward retrieval; forward=<c>false</c> backward retrieval.</param>
        /// <param name="boundaryType">An argument indicating how to interpret the time range. Allowed values are Inside, Outside, Interpolated. Please see <see cref="AFBoundaryType"/> for more information on this argument.</param>
        /// <param name="filterExpression">An expression used to filter out source data. If set to <see langword="null"/> or String.EmptyString, this parameter will be ignored, and not applied to the retrieval operation.</param>
        /// <param name="includeFilteredValues">An argument indicating whether the returned collections should include all values or only filtered values. When <see langword="true"/>, this method returns all values matching the filter; when <see langword="false"/>, this method only returns the values matching the filter.</param>
        /// <param name="pagingConfig">Paging configuration</param>
        public IEnumerable<AFValues> RecordedValuesByCount(AFTime startTime, int count, bool forward, AFBoundaryType boundaryType, string filterExpression, bool includeFilteredValues, PIPagingConfiguration pagingConfig)
        {
            if (pagingConfig == null)
            {
                throw new ArgumentNullException(nameof(pagingConfig));
            }
            else
            {
                return _attriblist.MakeBulkCall<AFValues>(new RecordedValuesByCountQuery(startTime, count, forward, boundaryType, filterExpression, includeFilteredValues), pagingConfig, false);
            }
        }

        /// <summary>
        /// Retrieves recorded values from each associated attribute.
        /// </summary>
        /// <param name="timeRange">A time range over which to retrieve the summaries.</param>
        /// <param name="boundaryType">An argument indicating how to interpret the time range. Please see <see cref="AFBoundaryType"/> for more information on this argument.</param>
        /// <param name="filterExpression">An expression used to filter out source data. If set to <see langword="null"/> or String.EmptyString, this parameter will be ignored, and not applied to the retrieval operation.</param>
        /// <param name="includeFilteredValues"> An argument indicating whether the returned collections should include all values or only filtered values. When <see langword="true"/>, this method returns all values matching the filter; when <see langword="false"/>, this method only returns the values matching the filter.</param>
        /// <param name="pagingConfig">Paging configuration</param>
        /// <param name="maxCount">Maximum number of values returned in an AFValues.Count. If maxCount is set to 0, returned AFValues is not trimmed.</param>
        public IEnumerable<AFValues> RecordedValues(AFTimeRange timeRange, AFBoundaryType boundaryType, string filterExpression, bool includeFilteredValues, PIPagingConfiguration pagingConfig, int maxCount = 0)
        {
            if (pagingConfig == null)
            {
                throw new ArgumentNullException(nameof(pagingConfig));
            }
            else
            {
                return _attriblist.MakeBulkCall<AFValues>(new RecordedValuesQuery(timeRange, boundaryType, filterExpression, includeFilteredValues, maxCount), pagingConfig, false);
            }
        }

        /// <summary>
        /// Retrieves recorded values from each associated attribute.
        /// </summary>
        /// <param name="times">Unique times to retrieve archive values.</param>
        /// <param name="mode">A mode to get values.</param>
        /// <param name="pagingConfig">Paging configuration.</param>
        public IEnumerable<AFValues> RecordedValuesAtTimes(IList<AFTime> times, AFRetrievalMode mode, PIPagingConfiguration pagingConfig)
        {
            if (pagingConfig == null)
            {
                throw new ArgumentNullException(nameof(pagingConfig));
            }
            else
            {
                return _attriblist.MakeBulkCall<AFValues>(new RecordedValuesAtTimesQuery(times, mode), pagingConfig, false);
            }
        }
        #endregion

        #region InterpolatedValues

        /// <summary>
        /// Retrieves interpolated values form each associated attribute.
        /// </summary>
        /// <param name="times">Unique times to retrieve archive values.</param>
        /// <param name="filterExpression">An expression used to filter out source data. If set to <see langword="null"/> or String.EmptyString, this parameter will be ignored, and not applied to the retrieval operation.</param>
        /// <param name="includeFilteredValues">An argument indicating whether the returned collections should include all values or only filtered values. When <see langword="true"/>, this method returns all values matching the filter; when <see langword="false"/>, this method only returns the values matching the filter.</param>
        /// <param name="pagingConfig">Paging configuration</param>
        public IEnumerable<AFValues> InterpolatedValuesAtTimes(IList<AFTime> times, string filterExpression, bool includeFilteredValues, PIPagingConfiguration pagingConfig)
        {
            if (pagingConfig == null)
            {
                throw new ArgumentNullException(nameof(pagingConfig));
            }
            else
            {
                return _attriblist.MakeBulkCall<AFValues>(new InterpolatedValuesAtTimesQuery(times, filterExpression, includeFilteredValues), pagingConfig, false);
            }
        }

        /// <summary>
        /// Retrieves interpolated values from each associated attribute.
        /// </summary>
        /// <param name="timeRange">A time range over which to retrieve the summaries.</param>
        /// <param name="interval">The AFTimeSpan value defines the sampling frequency. Ex: to get data every 10 minutes, define sampleInterval as "10m". (Note: In this method, if timeSpan is defined as 0, all values will be return from the requested time range, not just the first and last values.).</param>
        /// <param name="filterExpression">An expression used to filter out source data. If set to <see langword="null"/> or String.EmptyString, this parameter will be ignored, and not applied to the retrieval operation.</param>
        /// <param name="includeFilteredValues">An argument indicating whether the returned collections should include all values or only filtered values. When <see langword="true"/>, this method returns all values matching the filter; when <see langword="false"/>, this method only returns the values matching the filter.</param>
        /// <param name="pagingConfig">Paging configuration</param>
        public IEnumerable<AFValues> InterpolatedValues(AFTimeRange timeRange, AFTimeSpan interval, string filterExpression, bool includeFilteredValues, PIPagingConfiguration pagingConfig)
        {
            if (pagingConfig == null)
        {
            throw new ArgumentNullException(nameof(pagingConfig));
        }

        // A start time after the end time asks for values in reverse time order.
        bool reverse = timeRange.StartTime > timeRange.EndTime;
        IEnumerable<AFValues> ret = null;

        IList<AFTimeIntervalDefinition> ts = interval.GetEvenTimeIntervalDefinitions(timeRange);
            // One even interval definition becomes a by-count query: N intervals give N + 1
            // timestamps, both ends included, for example 10 intervals give 11 values.
            if (ts.Count == 1)
        {
            if (!reverse)
            {
                ret = _attriblist.MakeBulkCall<AFValues>(new InterpolatedValuesByCountQuery(ts[0].Range, ts[0].NumberOfIntervals + 1, filterExpression, includeFilteredValues), pagingConfig, false);
            }
            else
            {
                // Reverse order is asked for by swapping the range bounds of the definition.
                ret = _attriblist.MakeBulkCall<AFValues>(new InterpolatedValuesByCountQuery(new AFTimeRange(ts[0].Range.EndTime, ts[0].Range.StartTime), ts[0].NumberOfIntervals + 1, filterExpression, includeFilteredValues), pagingConfig, false);
            }

        }
        else if (ts.Count > 1)
        {
            // Several definitions are turned into explicit timestamps and read with an at-times
            // query.
            IList<AFTime> times = AFData.IntervalDefinitionsToTimestamps(ts);

            if (reverse)
            {
                    (times as List<AFTime>)?.Reverse();
            }

            ret = _attriblist.MakeBulkCall<AFValues>(new InterpolatedValuesAtTimesQuery(times, filterExpression, includeFilteredValues), pagingConfig, false);
        }

        // With no interval definitions this returns null, not an empty sequence.
        return ret;

        }
        #endregion

        #region PlotValues
        /// <summary>
        /// Retrieves a set of values for archived PI Points, which are well
        /// suited to drawing a trend representation of a tag's value history.
        /// For each attribute, this method returns data for four binary event
        /// times within each specified time interval: Starttime, Minimum
        /// value, Maximum value, and Endtime. Data for calculated and
        /// Asset Framework attributes will return uninterpretable results.
        /// </summary>
        /// <param name="timeRange">A time range over which to retrieve the summaries.</param>
        /// <param name="intervals">
        /// The number of time intervals for which to return plot values.
        /// The time between endTime and StartTime will be divided by the 
        /// number of intervals (including any partial remainder), and 
        /// the plot values will be calculated for each interval.
        /// For example, if timeRange.EndTime = *
        /// and timeRange.StartTime =* -1d and if intervalscount was the
        /// default value of 100, then the 24 hour window would be divided
        ///  into 100 14‐minute‐24‐second intervals, and the first through
        ///  hundredth intervals would be returned. Each data point will contain
        /// 4 values. If the multiple PIpoints are thus retrieved, the number
        /// of values returned will be intervalscount x4.
        /// </param>
        /// <param name="pagingConfig">Paging configuration</param>
        public IEnumerable<AFValues> PlotValues(AFTimeRange timeRange, int intervals, PIPagingConfiguration pagingConfig)
        {
            if (pagingConfig == null)
            {
                throw new ArgumentNullException(nameof(pagingConfig));
            }
            else
            {
                PlotValuesQuery query = new PlotValuesQuery(timeRange, intervals, false);
                return _attriblist.MakeBulkCall<AFValues>(query, pagingConfig, false);
            }
        }
        #endregion

        #region RecordedValueAsync
        ///<summary>
        /// Asynchronously retrieves a recorded value from each associated attribute at the specified time.
        /// </summary>
        /// <param name="time">Time of the desired recorded value.</param>
        /// <param name="mode">Retrieval mode; refer to the PI Asset Framework Server documentation for details.</param>
        /// <param name="cancellationToken"></param>
        public async Task<IList<AFValue>> RecordedValueAsync(AFTime time, AFRetrievalMode mode = AFRetrievalMode.Auto, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Exact is done as an AtOrBefore read and checked after it, as in RecordedValue.
            RecordedValueQuery query = new RecordedValueQuery(time, mode == AFRetrievalMode.Exact ? AFRetrievalMode.AtOrBefore : mode);
            AFValues values = await _attriblist.ListGetValueAsync(query, cancellationToken).ConfigureAwait(false);
            if (mode == AFRetrievalMode.Exact)
            {
                foreach (AFValue val in values)
                {
                    if (AFTime.CompareWithPIPrecision(time, val.Timestamp) != 0)
                    {
                        val.Timestamp = time;
                        val.Measurement = AFMeasurement.VirtualNoData;
                    }
                    else
                    {
                        val.Timestamp = time;
                    }
                }
            }
            return values;
        }

        #endregion

        #region InterpolatedValueAsync
        /// <summary>
        /// Asynchronously retrieves an interpolated value from each associated attribute at the specified time.
        /// </summary>
        /// <param name="time">Time of the desired value.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>List of interpolated results.</returns>
        public async Task<IList<AFValue>> InterpolatedValueAsync(AFTime time, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await _attriblist.ListGetValueAsync(new InterpolatedValueQuery(time), cancellationToken).ConfigureAwait(false);
        }
        #endregion

        #region EndOfStreamAsync
        /// <summary>
        /// Asynchronously retrieve the most current events at the end of stream.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns>List of end-of-streams.</returns>
        public async Task<IList<AFValue>> EndOfStreamAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            AFValues values = await _attriblist.ListGetValueAsync(RecordedValueQuery.EndOfStream, cancellationToken).ConfigureAwait(false);

            ReplaceUnsupportedValuesForEndOfStream(values);

            return values;
        }
        #endregion

        #region Internal
        /// <summary>
        /// Picks the timestamp a recorded-value query would pick from candidate values for the
        /// given mode. Exact and Auto are rejected with a bad value.
        /// </summary>
        internal static AFValue GenerateRecordedValueTimestamp(IEnumerable<AFValue> inputValues, AFRetrievalMode mode, AFTime requestTime)
        {
            // Only retrievalMode is AFRetrievalMode.AtOrBefore/AfterOrAt/Before/After/AtOrAfter are supported
            if (mode == AFRetrievalMode.Exact || mode == AFRetrievalMode.Auto)
            {
                return new AFValue(new ArgumentException(AFSupport.FormatString(Resources.ERR_INVALID_RETRIEVAL_MODE, mode.ToString()), nameof(mode)), requestTime, null, AFValueStatus.Bad);
            }

            // Arguments check
            if (inputValues == null)
            {
                return new AFValue(new ArgumentNullException(nameof(inputValues)), requestTime, null, AFValueStatus.Bad);
            }

            // If inputValues is empty, there is no value to pick from.
            bool noValue = true;

            // If no value qualifies, a no data value is returned.
            bool noData = true;
            // AtOrBefore and AtOrAfter also accept a value exactly at the request time; Before and
            // After do not.
            bool onOrEqual = (mode == AFRetrievalMode.AtOrBefore || mode == AFRetrievalMode.AtOrAfter);

            // Time defines the inputValues that could make it.
            AFTime time = AFTime.MinValue;

            if (mode == AFRetrievalMode.After || mode == AFRetrievalMode.AtOrAfter)
            {
                // We want to find the minimum after the parameter time
                time = AFTime.MaxValue;

                foreach (AFValue val in inputValues)
                {
                    noValue = false;
                    // Exception values from boundary evaluation and virtual no-data values are
                    // skipped, but they still count as input for the empty check.
                    if (val.IsValueException && val.Value is NotSupportedException)
                    {
                        // In the case when the boolean expression leads to exception on boundary, ignore it.
                        continue;
                    }

                    if (val.IsVirtualNoDataValue)
                    {
                        continue;
                    }

                    AFTime valTime = val.Timestamp;

                    // The earliest qualifying timestamp wins; for a 10:00 request with After,
                    // inputs 09:00, 10:30 and 11:00 give 10:30.
                    if (valTime > requestTime || (onOrEqual && valTime == requestTime))
                    {
                        noData = false;
                        if (time > valTime)
                        {
                            time = valTime;
                        }
                    }
                }
            }
            else
            {
                // We want to find the maximum before the parameter time (via Before or AtOrBefore)
                foreach (AFValue val in inputValues)
                {
                    noValue = false;
                    if (val.IsValueException && val.Value is NotSupportedException)
                    {
                        // In the case when the boolean expression leads to exception on boundary, ignore it.
                        continue;
                    }

                    if (val.IsVirtualNoDataValue)
                    {
                        continue;
                    }

                    AFTime valTime = val.Timestamp;

                    // The latest qualifying timestamp wins; for a 10:00 request with Before,
                    // inputs 09:00, 09:30 and 11:00 give 09:30.
                    if (valTime < requestTime || (onOrEqual && valTime == requestTime))
                    {
                        noData = false;
                        if (time < valTime)
                        {
                            time = valTime;
                        }
                    }
                }
            }


            // No input value at all.
            if (noValue)
            {
                // An empty input gives the same bad value as a null input.
                return new AFValue(new ArgumentNullException(nameof(inputValues)), requestTime, null, AFValueStatus.Bad);
            }

            // No value could make it.
            if (noData)
            {
                // Input that had values, none of them qualifying, gives system no-data at the
                // request time.
                return AFValue.CreateSystemNoDataFound(null, requestTime);
            }

            // Have some timestamp. (Value == null) gets passed in.
            return new AFValue(null, time);
        }

        /// <summary>
        /// Writes one value through its attribute's data; a thrown exception becomes an error on
        /// that value only.
        /// </summary>
        private static void UpdateSingleValue(AFValue value, AFUpdateOption option, AFBufferOption bufferOption, ref AFErrors<AFValue> errors)
        {
            if (value == null)
            {
                return;
            }

            AFAttribute attr = value.Attribute;
            try
            {
                attr.Data.UpdateValue(value, option, bufferOption);
            }
            catch (Exception x)
            {
                LazyCollection.Get(ref errors).AddError(value, x);
            }
        }

        /// <summary>
        /// Writes values for attributes with no data reference straight to the server, one request
        /// per PI System, updating each attribute's cached value.
        /// </summary>
        private static void UpdateMultipleValuesWithNullDR(IList<AFValue> values, AFUpdateOption option, AFBufferOption bufferOption, ref AFErrors<AFValue> errors)
        {
            // Direct server writes cannot be buffered, so Buffer fails every value here.
            // BufferIfPossible and BufferIfQueued go on unbuffered.
            if (bufferOption == AFBufferOption.Buffer)
            {
                foreach (AFValue val in values)
                {
                    string friendlyAttrName = val.Attribute == null ? Resources.MSG_UNKNOWN : val.Attribute.FriendlyName(true, false);

                    Exception e = new NotSupportedException(
                        AFSupport.FormatString(Resources.ERR_DATA_METHOD_NOT_SUPPORTED, AFDataMethods.UpdateValues | AFDataMethods.Buffering, friendlyAttrName)
                    );

                    LazyCollection.Get(ref errors).AddError(val, e);
                }

                return;
            }
            else if (values == null || values.Count <= 0)
            {
                return;
            }

            // Group the values by PI System so that one request is sent per PI System.
            Dictionary<PISystem, IList<AFValue>> collection = new Dictionary<PISystem, IList<AFValue>>();
            foreach (AFValue valTemp in values)
            {
                AFAttribute attr = valTemp.Attribute;

                // A copy is written, so setting DBNull for Remove below never changes the caller's
                // value.
                AFValue val = new AFValue(valTemp);

                AFBaseElement element = attr.Element as AFBaseElement; // element could be null
                // An attribute whose element is missing, new, not transactable, or has no PI
                // System is only updated in memory; no server request is made for it.
                if (element?.AFTransactable == null || element.AFTransactable.IsNew || attr.PISystem == null)
                {
                    attr.UpdateInternalAFValue(val, true);
                }
                else
                {
                    if (!collection.TryGetValue(attr.PISystem, out IList<AFValue> valuesForUpdate))
                    {
                        valuesForUpdate = new List<AFValue>();
                        collection.Add(attr.PISystem, valuesForUpdate);
                    }

                    if (option == AFUpdateOption.Remove)
                    {
                        // DBNull marks the datum for removal; after a successful call the cached
                        // value is cleared, not set.
                        val.Value = DBNull.Value; // to remove datum for update
                    }

                    valuesForUpdate.Add(val);
                }
            }

            foreach (KeyValuePair<PISystem, IList<AFValue>> p in collection)
            {
                try
                {
                    AFValue.AFQueuedSetValues multVals = new AFValue.AFQueuedSetValues(p.Value);
                    using (AFSerialProxy proxy = p.Key.GetPrimaryProxyForEditOperation("UpdateMultipleValuesWithNullDR"))
                    {
                        proxy.SetValues(multVals);
                    }

                    // Cached values and value-changed events are updated only after the server
                    // call succeeds, so a failed call leaves the cache as it was.
                    foreach (AFValue val in p.Value)
                    {
                        if (val.IsValueDBNull)
                        {
                            val.Attribute.UpdateInternalAFValue(null, true); // value was removed
                        }
                        else
                        {
                            val.Attribute.UpdateInternalAFValue(val, true);
                        }

                        val.Attribute.AddValueChangedEvent();
                    }
                }
                catch (Exception ex)
                {
                    // This makes sure errors is not null before it is used below.
                    LazyCollection.Get(ref errors);

                    // A communication failure is reported once for the whole PI System with its
                    // values, not once for each value.
                    if (ex is CommunicationException)
                    {
                        // CommunicationException is a PI system level issue
                        errors.AddPISystemError(p.Key, ex, p.Value);
                    }
                    else
                    {
                        // For other type of issues, add error to each value
                        foreach (AFValue val in p.Value)
                        {
                            string friendlyAttrName = val.Attribute == null ? Resources.MSG_UNKNOWN : val.Attribute.FriendlyName(true, false);

                            Exception e = new InvalidOperationException(
                                AFSupport.FormatString(Resources.ERR_CANNOT_UPDATE_VALUE, val, friendlyAttrName), ex
                            );

                            errors.AddError(val, e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes a group of values that all share one data reference, found from the first value.
        /// It prefers a batched static method on the data reference and falls back to writing each
        /// value alone.
        /// </summary>
        private static void UpdateMultipleValuesWithDR(IList<AFValue> values, AFUpdateOption option, AFBufferOption bufferOption, ref AFErrors<AFValue> errors)
        {
            if (values == null || values.Count <= 0)
            {
                return;
            }

            // Every value here has a non-null attribute, because UpdateValues filtered out the
            // rest before grouping.
            AFAttribute attribute = values[0].Attribute;

            AFDataReference dataRef = attribute.DataReference;

            MethodInfo info = null;

            bool directlyCalled = false;

            // assume that attributes in the collection has the same data reference and PI system connection.
            bool updateOneByOne = false;

            // Handle batch call
            if ((dataRef.SupportedMethods & AFDataReferenceMethod.MultipleAttributes) != 0)
            {
                string name;

                if (bufferOption == AFBufferOption.Buffer)
                {
                    name = "ListUpdateValuesWithBuffer";

                    // Try calling buffered version
                    info = dataRef.GetType().GetMethod(name, BindingFlags.Static | BindingFlags.Public);
                    if (info != null)
                    {
                        // The buffered method takes the buffer option as its third argument. If it
                        // is missing under Buffer, each value is written alone.
                        directlyCalled = true; // buffered version, 3 parameters
                    }
                }
                else
                {
                    // The buffered method is tried first for every option, so the caller's buffer
                    // option reaches the data reference when it can.
                    name = "ListUpdateValuesWithBuffer";

                    // BufferIfPossible or BufferIfQueued, must try bufferOption version first
                    info = dataRef.GetType().GetMethod(name, BindingFlags.Static | BindingFlags.Public);
                    if (info == null)
                    {
                        name = "ListUpdateValues";

                        info = dataRef.GetType().GetMethod(name, BindingFlags.Static | BindingFlags.Public);
                        if (attribute.IsSupportedDataMethod(AFDataMethods.Buffering))
                        {
                            // BufferOption won't be passed to the data reference. If it supports buffering, AFData
                            // will initiate it internally. Call one by one to honor bufferOption.
                            updateOneByOne = true;
                        }
                    }
                    else
                    {
                        directlyCalled = true;
                    }
                }
            }

            // With no batched method, or when buffering has to be honoured per value, each value
            // goes through the attribute's own data call.
            if ((info == null) || updateOneByOne)
            {
                // Update values one by one
                foreach (AFValue val in values)
                {
                    UpdateSingleValue(val, option, bufferOption, ref errors);
                }
            }
            else
            {
                // Call batched update
                AFErrors<AFValue> additionalErrors = null;

                if (!directlyCalled)
                {
                    // The unbuffered batched method takes only the values and the option.
                    additionalErrors = info.Invoke(null, new object[] { values, option }) as AFErrors<AFValue>;
                }
                else
                {
                    additionalErrors = info.Invoke(null, new object[] { values, option, bufferOption }) as AFErrors<AFValue>;
                }

                if (additionalErrors != null)
                {
                    LazyCollection.Get(ref errors).Add(additionalErrors);
                }

                // Values whose captured value still needs updating are written directly in one call.
                List<AFValue> valuesToBeUpdatedToArchive = null;

                foreach (AFValue val in values)
                {
                    // A value that already has an error, from validation or from the batched call,
                    // is skipped, so it gets no second write and no value-changed event.
                    if (errors != null && errors.Errors.ContainsKey(val))
                    {
                        continue; // skip all errors to avoid sending unnecessary update 
                    }

                    if (val.Attribute.NeedToUpdateCapturedValue(val))
                    {
                        if (valuesToBeUpdatedToArchive == null)
                        {
                            valuesToBeUpdatedToArchive = new List<AFValue>();
                        }

                        valuesToBeUpdatedToArchive.Add(val);
                    }
                    else
                    {
                        val.Attribute.AddValueChangedEvent();
                    }
                }

                if (valuesToBeUpdatedToArchive != null)
                {
                    // Every value sent here has a captured value still to update, so they go in
                    // one direct write as Replace with BufferIfPossible, whatever option and
                    // buffer option the caller gave.
                    UpdateMultipleValuesWithNullDR(valuesToBeUpdatedToArchive, AFUpdateOption.Replace, AFBufferOption.BufferIfPossible, ref errors);
                }
            }
        }

        /// <summary>
        /// Replaces values for one attribute. A thrown exception marks every value in the list;
        /// errors returned by the call are merged in.
        /// </summary>
        private static void ReplaceSingleAttributeValues(AFTimeRange timeRange, AFValues values, AFBufferOption bufferOption, ref AFErrors<AFValue> errors)
        {
            if (values == null)
            {
                return;
            }

            AFAttribute attr = values.Attribute;
            AFErrors<AFValue> additional = null;
            try
            {
                additional = attr.Data.ReplaceValues(timeRange, values, bufferOption);
            }
            catch (Exception ex)
            {
                LazyCollection.Get(ref errors).AddErrors(values, ex);
            }
            if (additional != null)
            {
                LazyCollection.Get(ref errors).Add(additional);
            }
        }

        /// <summary>
        /// Replaces values for a group of attributes that share one data reference, found from the
        /// first list, using the same batched-or-single choice as UpdateMultipleValuesWithDR.
        /// </summary>
        private static void ReplaceMultipleValuesWithDR(AFTimeRange timeRange, IList<AFValues> values, AFBufferOption bufferOption, ref AFErrors<AFValue> errors)
        {
            if (values == null || values.Count <= 0)
            {
                return;
            }

            AFAttribute attribute = values[0].Attribute;

            AFDataReference dataRef = attribute.DataReference;

            MethodInfo info = null;

            bool directlyCalled = false;

            // Assume that attributes in the collection has the same data reference and PI system connection.
            bool updateOneByOne = false;

            // Handle batch call
            if ((dataRef.SupportedMethods & AFDataReferenceMethod.MultipleAttributes) != 0)
            {
                string name;

                if (bufferOption == AFBufferOption.Buffer)
                {
                    name = "ListReplaceValuesWithBuffer";

                    // Try calling buffered version
                    info = dataRef.GetType().GetMethod(name, BindingFlags.Static | BindingFlags.Public);
                    if (info != null)
                    {
                        // The buffered method takes the buffer option as its third argument. If it
                        // is missing under Buffer, each attribute is replaced alone.
                        directlyCalled = true; // buffered version, 3 parameters
                    }
                }
                else
                {
                    // The buffered method is tried first for every option, so the caller's buffer
                    // option reaches the data reference when it can.
                    name = "ListReplaceValuesWithBuffer";

                    // BufferIfPossible or BufferIfQueued, must try bufferOption version first
                    info = dataRef.GetType().GetMethod(name, BindingFlags.Static | BindingFlags.Public);
                    if (info == null)
                    {
                        name = "ListReplaceValues";

                        info = dataRef.GetType().GetMethod(name, BindingFlags.Static | BindingFlags.Public);
                        if (attribute.IsSupportedDataMethod(AFDataMethods.Buffering))
                        {
                            // BufferOption won't be passed to the data reference. If it supports buffering, AFData
                            // will initiate it internally. Call one by one to honor bufferOption.
                            updateOneByOne = true;
                        }
                    }
                    else
                    {
                        directlyCalled = true;
                    }
                }
            }

            if ((info == null) || updateOneByOne)
            {
                // Update values one by one
                foreach (AFValues vs in values)
                {
                    ReplaceSingleAttributeValues(timeRange, vs, bufferOption, ref errors);
                }
            }
            else
            {
                // Call batched update
                AFErrors<AFValue> additionalErrors = null;

                if (!directlyCalled)
                {
                    // The unbuffered batched method takes only the time range and the value lists.
                    additionalErrors = info.Invoke(null, new object[] { timeRange, values }) as AFErrors<AFValue>;
                }
                else
                {
                    additionalErrors = info.Invoke(null, new object[] { timeRange, values, bufferOption }) as AFErrors<AFValue>;
                }

                if (additionalErrors != null)
                {
                    LazyCollection.Get(ref errors).Add(additionalErrors);
                }

                // Values whose captured value still needs updating are written directly in one call.
                List<AFValue> valuesToBeUpdatedToArchive = null;

                foreach (AFValues vs in values)
                {
                    foreach (AFValue val in vs)
                    {
                        // A value that already has an error, from validation or from the batched
                        // call, is skipped, so it gets no second write and no value-changed event.
                        if (errors != null && errors.Errors.ContainsKey(val))
                        {
                            continue; // skip all errors to avoid sending unnecessary update 
                        }

                        if (vs.Attribute.NeedToUpdateCapturedValue(val))
                        {
                            if (valuesToBeUpdatedToArchive == null)
                            {
                                valuesToBeUpdatedToArchive = new List<AFValue>();
                            }
                            valuesToBeUpdatedToArchive.Add(val);
                        }
                        else
                        {
                            vs.Attribute.AddValueChangedEvent();
                        }
                    }
                }

                if (valuesToBeUpdatedToArchive != null)
                {
                    // Each listed value has a captured value still to update; they go in one
                    // direct write as Replace with BufferIfPossible, whatever buffer option the
                    // caller gave.
                    UpdateMultipleValuesWithNullDR(valuesToBeUpdatedToArchive, AFUpdateOption.Replace, AFBufferOption.BufferIfPossible, ref errors);
                }
            }
        }
        #endregion
    }
}
