using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Search;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.AF.Asset.DataReference.Properties;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Represents a reference to one or more PI points. 
    /// </summary>
    [Serializable]
    [GuidAttribute("221A1E7D-45C9-4724-BD85-EA5935A74705")]
    // Do not modify the next line.
    [Description("PI Point;Read and write values to PI Points.")]
    public partial class PIPointDR : PIBaseDR
    {
        /// <summary>
        /// Limit on concurrent tasks, declared for this class.
        /// </summary>
        private const int MAX_CONCURRENT_TASKS = 4;
        private const AFDataMethods SupportedDataMethodsForSimpleOrRelativePIPoint = (AFDataMethods)0x047033F7;

        private const AFDataMethods SupportedDataMethodsForSimplePIPoint = (AFDataMethods)0x057333F7;

        /// <summary>
        /// A resolved configuration kept on the instance.
        /// </summary>
        private SinglePIPointResolvedConfiguration _cachedResolvedConfig;

        /// <summary>
        /// Generates AFValues based on retrieval of compressed data across the time range passed in.
        /// </summary>
        /// <param name="timeRange">The time range.</param>
        /// <param name="intervals">The number of intervals.</param>
        /// <param name="inputAttributes">The optional input attributes by this call.</param>
        /// <param name="inputValues">The optional input value by this call.</param>
        /// <param name="inputTimes">The optional input timestamps by this call.</param>
        /// <param name="cancellationToken">The optional cancellationToken.</param>
        /// <returns>
        /// The AFValues object containing the compressed data.
        /// </returns>
        public override async Task<AFValues> PlotValuesAsync(
                                             AFTimeRange timeRange,
                                             int intervals,
                                             AFAttributeList inputAttributes,
                                             AFValues[] inputValues,
                                             List<AFTime> inputTimes,
                                             CancellationToken cancellationToken)
        {
            AFValues valList = null;

            // Retrieve the resolved configuration and retrieve the PI Point and UOM
            SinglePIPointResolvedConfiguration resolvedConfig = this.GetSinglePIPointResolvedConfiguration(null);
            PIPoint pt;
            UOM uom;
            // A configuration that does not resolve to a usable point gives null rather than
            // throwing.
            if (!resolvedConfig.GetPIPointValidated(out pt, out uom))
            {
                return null;
            }

            // Check to see if the current configuration's type is relative
            // All points will be treated as time relative if one of the values has been designated as a relative attribute
            bool applyRelativeTime = false;
            AFTimeSpan negatedOffset;
            // The requested range is moved into the point's time frame before the query.
            // negatedOffset is the reverse shift that is applied to the results afterwards.
            timeRange = (AFTimeRange)CheckRelativeConfig(resolvedConfig.Configuration, out applyRelativeTime, out negatedOffset, timeRange);


            try
            {
                valList = await pt.PlotValuesAsync(timeRange, intervals, cancellationToken).ConfigureAwait(false);
            }
            catch (PIPointInvalidException)
            {
                // One retry only. The point identity is resolved again, and the call is repeated
                // with the same shifted range. A second invalid-point failure goes to the caller.
                if (!HandleInvalidPtID(out resolvedConfig, out pt, out uom))
                {
                    return null;
                }

                // The retry uses the newly resolved pt. The earlier pt holds the invalid identity.
                valList = await pt.PlotValuesAsync(timeRange, intervals, cancellationToken).ConfigureAwait(false);
            }

            // apply relative time
            if (applyRelativeTime)
            {
                ApplyRelativeTimeToValues(valList, negatedOffset);
            }

            return valList;
        }

        /// <summary>
        /// Generates an AFValue with its value calculated by interpolation at the specified time.  If the
        /// timestamp matches exactly with a recorded value, then that value is returned.
        /// </summary>
        /// <param name="time">The timestamp at which to calculate the value.</param>
        /// <param name="inputAttributes">The optional input attributes by this call.</param>
        /// <param name="inputValues">The optional input value by this call.</param>
        /// <param name="cancellationToken">The optional cancellationToken.</param>
        /// <returns>
        /// The AFValue object containing the value at the requested time.
        /// </returns>
        public override async Task<AFValue> InterpolatedValueAsync(AFTime time, AFAttributeList inputAttributes, AFValues inputValues, CancellationToken cancellationToken)
        {
            AFValue interpolatedValue = null;

            // Retrieve the resolved configuration and retrieve the PI Point and UOM
            SinglePIPointResolvedConfiguration resolvedConfig = this.GetSinglePIPointResolvedConfiguration(null);

            PIPoint pt;
            UOM uom;
            if (!resolvedConfig.GetPIPointValidated(out pt, out uom))
            {
                return null;
            }

            // Check to see if the current configuration's type is relative
            // All points will be treated as time relative if one of the values has been designated as a relative attribute
            bool applyRelativeTime = (resolvedConfig.Configuration.ConfigurationType & ConfigurationType.Relative) != 0;
            AFTimeSpan negatedOffset;
            // This overwrites the applyRelativeTime value computed above. What CheckRelativeConfig
            // returns is what decides the final shift.
            time = (AFTime)CheckRelativeConfig(resolvedConfig.Configuration, out applyRelativeTime, out negatedOffset, time);

            try
            {
                interpolatedValue = await pt.InterpolatedValueAsync(time, cancellationToken).ConfigureAwait(false);
            }
            catch (PIPointInvalidException)
            {
                if (!HandleInvalidPtID(out resolvedConfig, out pt, out uom))
                {
                    return null;
                }

                interpolatedValue = await pt.InterpolatedValueAsync(time, cancellationToken).ConfigureAwait(false);
            }

            // apply relative time
            if (applyRelativeTime)
            {
                // The query ran at the shifted time. Adding negatedOffset moves the result back
                // onto the caller's timeline.
                interpolatedValue.Timestamp += negatedOffset;
            }
            return interpolatedValue;
        }


        /// <summary>
        /// Generates an AFValue with its value determined by retrieveMode.
        /// </summary>
        /// <param name="time">The timestamp at which to retrieve the value.</param>
        /// <param name="mode">The AFRetrievalMode to use to select the recorded value.</param>
        /// <param name="inputAttributes">The optional input attributes by this call.</param>
        /// <param name="inputValues">The optional input value by this call.</param>
        /// <param name="cancellationToken">The optional cancellationToken.</param>
        /// <returns>
        /// The AFValue object containing the value at the requested time.
        /// </returns>
        public override async Task<AFValue> RecordedValueAsync(AFTime time, AFRetrievalMode mode, AFAttributeList inputAttributes, AFValues inputValues, CancellationToken cancellationToken)
        {
            AFValue recordedValue = null;

            // Retrieve the resolved configuration and retrieve the PI Point and UOM
            SinglePIPointResolvedConfiguration resolvedConfig = this.GetSinglePIPointResolvedConfiguration(null);

            PIPoint pt;
            UOM uom;
            if (!resolvedConfig.GetPIPointValidated(out pt, out uom))
            {
                return null;
            }

            // Check to see if the current configuration's type is relative
            // All points will be treated as time relative if one of the values has been designated as a relative attribute
            bool applyRelativeTime = (resolvedConfig.Configuration.ConfigurationType & ConfigurationType.Relative) != 0;
            AFTimeSpan negatedOffset;
            // applyRelativeTime is replaced by CheckRelativeConfig's output, so the initializer
            // above does not decide the outcome.
            time = (AFTime)CheckRelativeConfig(resolvedConfig.Configuration, out applyRelativeTime, out negatedOffset, time);
            // Determine if AFTime.MaxValue is being passed in with Retrieval Mode = last known value
            bool endOfStream = (time == AFTime.MaxValue) && (mode == AFRetrievalMode.AtOrBefore);

            try
            {
                if (endOfStream)
                {
                    recordedValue = await pt.EndOfStreamAsync(cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    recordedValue = await pt.RecordedValueAsync(time, mode, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (PIPointInvalidException)
            {
                if (!HandleInvalidPtID(out resolvedConfig, out pt, out uom))
                {
                    return null;
                }

                if (endOfStream)
                {
                    recordedValue = await pt.EndOfStreamAsync(cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    recordedValue = await pt.RecordedValueAsync(time, mode, cancellationToken).ConfigureAwait(false);
                }
            }
            // apply relative time
            if (applyRelativeTime)
            {
                // Shifts the result back into the caller's time frame. A null value here would
                // throw.
                recordedValue.Timestamp += negatedOffset;
            }
            return recordedValue;
        }


        /// <summary>
        /// Generates a collection of data compression recorded values at the specified time range.
        /// </summary>
        /// <param name="timeRange">The time range over which values should be returned.</param>
        /// <param name="boundaryType">The method for evaluating the interval's boundaries.</param>
        /// <param name="filterExpression">The filter expression.</param>
        /// <param name="includeFilteredValues">if set to <c>true</c>, include in the result set of filtered values.</param>
        /// <param name="inputAttributes">The optional input attributes by this call.</param>
        /// <param name="inputValues">The optional input value by this call.</param>
        /// <param name="inputTimes">The optional input timestamps by this call.</param>
        /// <param name="maxCount">The maximum number of values to return.</param>
        /// <param name="cancellationToken">The optional cancellationToken.</param>
        /// <returns>
        /// The AFValues object containing the recorded data based on the parameters specified.
        /// </returns>
        public override async Task<AFValues> RecordedValuesAsync(AFTimeRange timeRange,
                                                    AFBoundaryType boundaryType,
                                                    string filterExpression,
                                                    bool includeFilteredValues,
                                                    AFAttributeList inputAttributes,
                                                    AFValues[] inputValues,
                                                    List<AFTime> inputTimes,
                                                    int maxCount,
                                                    CancellationToken cancellationToken)
        {
            AFValues recordedValues = null;
            
            // Retrieve the resolved configuration and retrieve the PI Point and UOM
            SinglePIPointResolvedConfiguration resolvedConfig = this.GetSinglePIPointResolvedConfiguration(null);

            PIPoint pt;
            UOM uom;
            if (!resolvedConfig.GetPIPointValidated(out pt, out uom))
            {
                return null;
            }

            // convert the filterExpression per the PIServer of the PI Point
            string convertedFilter = ConvertFilter(pt.Server, filterExpression);

            // Check to see if the current configuration's type is relative
            // For RecordedValue, all points will have a timestamp relative to the first value of the stream
            bool applyRelativeTime = false;
            AFTimeSpan negatedOffset;
            timeRange = (AFTimeRange)CheckRelativeConfig(resolvedConfig.Configuration, out applyRelativeTime, out negatedOffset, timeRange);

            try
            {
                recordedValues = await pt.RecordedValuesAsync(timeRange, boundaryType, convertedFilter, includeFilteredValues, maxCount, cancellationToken).ConfigureAwait(false);
            }
            catch (PIPointInvalidException)
            {
                if (!HandleInvalidPtID(out resolvedConfig, out pt, out uom))
                {
                    return null;
                }

                recordedValues = await pt.RecordedValuesAsync(timeRange, boundaryType, convertedFilter, includeFilteredValues, maxCount, cancellationToken).ConfigureAwait(false);
            }

            // apply relative time
            if (applyRelativeTime)
            {
                ApplyRelativeTimeToValues(recordedValues, negatedOffset);
            }

            return recordedValues;
        }

        /// <summary>
        /// Generates a collection of data compression recorded values based on the count specified from a start time.
        /// </summary>
        /// <param name="startTime">The start time from which to start the counting.</param>
        /// <param name="count">The maximum number of values to return.</param>
        /// <param name="forward">Set to true to retrieve values after the start time, and false to retrieve prior to startTime.</param>
        /// <param name="boundaryType">The method for evaluating the interval's boundaries.</param>
        /// <param name="filterExpression">The filter expression.</param>
        /// <param name="includeFilteredValues">if set to <c>true</c>, include in the result set of filtered values.</param>
        /// <param name="inputAttributes">The optional input attributes by this call.</param>
        /// <param name="inputValues">The optional input value by this call.</param>
        /// <param name="inputTimes">The optional input timestamps by this call.</param>
        /// <param name="cancellationToken">The optional cancellationToken.</param>
        /// <returns>
        /// The AFValues object containing the recorded data based on the parameters specified.
        /// </returns>
        public override async Task<AFValues> RecordedValuesByCountAsync(AFTime startTime,
                                                           int count,
                                                           bool forward,
                                                           AFBoundaryType boundaryType,
                                                           string filterExpression,
                                                           bool includeFilteredValues,
                                                           AFAttributeList inputAttributes,
                                                           AFValues[] inputValues,
                                                           List<AFTime> inputTimes,
                                                           CancellationToken cancellationToken)
        {
            AFValues recordedValues = null;

            // Retrieve the resolved configuration and retrieve the PI Point and UOM
            SinglePIPointResolvedConfiguration resolvedConfig = this.GetSinglePIPointResolvedConfiguration(null);

            PIPoint pt;
            UOM uom;
            if (!resolvedConfig.GetPIPointValidated(out pt, out uom))
            {
                return null;
            }

            // convert the filterExpression per the PIServer of the PI Point
            string convertedFilter = ConvertFilter(pt.Server, filterExpression);

            // Check to see if the current configuration's type is relative
            // For RecordedValue, all points will have a timestamp relative to the first value of the stream
            bool applyRelativeTime = false;
            AFTimeSpan negatedOffset;
            startTime = (AFTime)CheckRelativeConfig(resolvedConfig.Configuration, out applyRelativeTime, out negatedOffset, startTime);

            try
            {
                recordedValues = await pt.RecordedValuesByCountAsync(startTime, count, forward, boundaryType, convertedFilter, includeFilteredValues, cancellationToken).ConfigureAwait(false);
            }
            catch (PIPointInvalidException)
            {
                if (!HandleInvalidPtID(out resolvedConfig, out pt, out uom))
                {
                    return null;
                }

                recordedValues = await pt.RecordedValuesByCountAsync(startTime, count, forward, boundaryType, convertedFilter, includeFilteredValues, cancellationToken).ConfigureAwait(false);
            }

            // apply relative time
            if (applyRelativeTime)
            {
                ApplyRelativeTimeToValues(recordedValues, negatedOffset);
            }

            return recordedValues;
        }

        /// <summary>
        /// Generate a collection of data compression recorded values based on the times specified, employing the retrieval mode provided.
        /// </summary>
        /// <param name="times">The times at which to retrieve values.</param>
        /// <param name="mode">The AFRetrievalMode to use to select the recorded value.</param>
        /// <param name="inputAttributes">The optional input attributes by this call.</param>
        /// <param name="inputValues">The optional input value by this call.</param>
        /// <param name="cancellationToken">The optional cancellationToken.</param>
        /// <returns>
        /// The AFValues object containing the recorded data based on the parameters specified.
        /// </returns>
        public override async Task<AFValues> RecordedValuesAtTimesAsync(IList<AFTime> times, AFRetrievalMode mode,
                                                           AFAttributeList inputAttributes,
                                                           AFValues[] inputValues,
                                                           CancellationToken cancellationToken)
        {
            AFValues recordedValues = null;

            // Retrieve the resolved configuration
            SinglePIPointResolvedConfiguration resolvedConfig = this.GetSinglePIPointResolvedConfiguration(null);
     
            try
            {
                // The whole lookup, including point validation and time adjustment, runs inside
                // the try. That way the retry repeats everything with the refreshed configuration.
                recordedValues = await RecordedValuesAtTimesInternalAsync(resolvedConfig, times, mode, inputAttributes, inputValues, cancellationToken).ConfigureAwait(false);
            }
            catch (PIPointInvalidException)
            {
                PIPoint pt;
                UOM uom;
                if (!HandleInvalidPtID(out resolvedConfig, out pt, out uom))
                {
                    return null;
                }

                // The retry passes the configuration returned by HandleInvalidPtID, so the
                // internal method validates the point again and gets the new one.
                recordedValues = await RecordedValuesAtTimesInternalAsync(resolvedConfig, times, mode, inputAttributes, inputValues, cancellationToken).ConfigureAwait(false);
            }

            return recordedValues;
        }

        private async Task<AFValues> RecordedValuesAtTimesInternalAsync(
                                     SinglePIPointResolvedConfiguration resolvedConfig,
                                     IList<AFTime> inTimes, 
                                     AFRetrievalMode mode, 
                                     AFAttributeList inputAttributes, 
                                     AFValues[] inputValues, 
                                     CancellationToken cancellationToken)
        {

            PIPoint pt;
            UOM uom;
            if (!resolvedConfig.GetPIPointValidated(out pt, out uom))
            {
                return null;
            }

            // Check to see if the current configuration's type is relative
            // All points will be treated as time relative if one of the values has been designated as a relative attribute
            bool applyRelativeTime = (resolvedConfig.Configuration.ConfigurationType & ConfigurationType.Relative) != 0;
            AFValues recordedValues = new AFValues();

            AFTimeSpan negatedOffset;
            // applyRelativeTime is passed by ref, so GenerateAdjustedTimes can turn it off even
            // when the configuration flag is set. The adjusted list, not inTimes, is what gets
            // sent to the server.
            IList<AFTime> adjustedTimes = GenerateAdjustedTimes(resolvedConfig, inTimes, ref applyRelativeTime, out negatedOffset);

            // This call has no catch of its own. PIPointInvalidException goes up to
            // RecordedValuesAtTimesAsync, which performs the retry.
            recordedValues = await pt.RecordedValuesAtTimesAsync(adjustedTimes, mode, cancellationToken).ConfigureAwait(false);

            // apply relative time
            if (applyRelativeTime)
            {
                for (int j = 0; j < recordedValues.Count; j++)
                {
                    // Positions in the result are matched to inTimes by index, so the caller's
                    // original timestamps replace the shifted ones. This relies on the result
                    // having the same count and order as the times sent.
                    recordedValues[j].Timestamp = inTimes[j];
                }
            }
            return recordedValues;
        }

        /// <summary>
        /// Generates a filtered collection of interpolated recorded values at the specified time range.
        /// </summary>
        /// <param name="timeRange">The time range over which values should be returned.</param>
        /// <param name="numberOfValues">The number of values to retrieve.</param>
        /// <param name="filterExpression">The filter expression.</param>
        /// <param name="includeFilteredValues">if set to <c>true</c>, include in the result set of filtered values.</param>
        /// <param name="inputAttributes">The optional input attributes by this call.</param>
        /// <param name="inputValues">The optional input value by this call.</param>
        /// <param name="cancellationToken">The optional cancellationToken.</param>
        /// <returns>
        /// The AFValues object containing the recorded data based on the parameters specified.
        /// </returns>
        public override async Task<AFValues> InterpolatedValuesByCountAsync(AFTimeRange timeRange,
                                                        int numberOfValues,
                                                        string filterExpression,
                                                        bool includeFilteredValues,
                                                        AFAttributeList inputAttributes,
                                                        AFValues[] inputValues,
                                                        CancellationToken cancellationToken)
        {
            AFValues interpolatedValues = null;

            // Retrieve the resolved configuration and retrieve the PI Point and UOM
            SinglePIPointResolvedConfiguration resolvedConfig = this.GetSinglePIPointResolvedConfiguration(null);

            PIPoint pt;
            UOM uom;
            if (!resolvedConfig.GetPIPointValidated(out pt, out uom))
            {
                return null;
            }

            // convert the filterExpression per the PIServer of the PI Point
            string convertedFilter = ConvertFilter(pt.Server, filterExpression);

            // Check to see if the current configuration's type is relative
            // All points will be treated as time relative if one of the values has been designated as a relative attribute
            bool applyRelativeTime = false;
            AFTimeSpan negatedOffset;
            timeRange = (AFTimeRange)CheckRelativeConfig(resolvedConfig.Configuration, out applyRelativeTime, out negatedOffset, timeRange);

            try
            {
                interpolatedValues = await pt.InterpolatedValuesByCountAsync(timeRange, numberOfValues, convertedFilter, includeFilteredValues, cancellationToken).ConfigureAwait(false);
            }
            catch (PIPointInvalidException)
            {
                if (!HandleInvalidPtID(out resolvedConfig, out pt, out uom))
                {
                    return null;
                }

                interpolatedValues = await pt.InterpolatedValuesByCountAsync(timeRange, numberOfValues, convertedFilter, includeFilteredValues, cancellationToken).ConfigureAwait(false);
            }

            // apply relative time
            if (applyRelativeTime)
            {
                ApplyRelativeTimeToValues(interpolatedValues, negatedOffset);
            }

            return interpolatedValues;
        }

        /// <summary>
        /// Generate a collection of interpolated values based on the times specified.
        /// </summary>
        /// <param name="times">The times at which to retrieve interpolated values.</param>
        /// <param name="filterExpression">The filter expression.</param>
        /// <param name="includeFilteredValues">if set to <c>true</c>, include in the result set of filtered values.</param>
        /// <param name="inputAttributes">The optional input attributes by this call.</param>
        /// <param name="inputValues">The optional input value by this call.</param>
        /// <param name="cancellationToken">The optional cancellationToken.</param>
        /// <returns>
        /// The AFValues object containing the interpolated data based on the parameters specified.
        /// </returns>
        public override async Task<AFValues> InterpolatedValuesAtTimesAsync(IList<AFTime> times, 
                                                            string filterExpression,
                                                            bool includeFilteredValues,
                                                            AFAttributeList inputAttributes,
                                                            AFValues[] inputValues,
                                                            CancellationToken cancellationToken)
        {
            AFValues interpolatedList = null;

            // Retrieve the resolved configuration and retrieve the PI Point and UOM
            SinglePIPointResolvedConfiguration resolvedConfig = this.GetSinglePIPointResolvedConfiguration(null);

            PIPoint pt;
            UOM uom;
            if (!resolvedConfig.GetPIPointValidated(out pt, out uom))
            {
                return null;
            }

            // convert the filterExpression per the PIServer of the PI Point
            string convertedFilter = ConvertFilter(pt.Server, filterExpression);

            // Check to see if the current configuration's type is relative
            // All points will be treated as time relative if one of the values has been designated as a relative attribute
            bool applyRelativeTime = (resolvedConfig.Configuration.ConfigurationType & ConfigurationType.Relative) != 0;
             
            AFTimeSpan negatedOffset;
            // applyRelativeTime is passed by ref and may be changed here. The server is queried
            // with adjustedTimes, while the original times are kept for restoring timestamps
            // afterwards.
            IList<AFTime> adjustedTimes = GenerateAdjustedTimes(resolvedConfig, times, ref applyRelativeTime, out negatedOffset);
            
            try
            {
                interpolatedList = await pt.InterpolatedValuesAtTimesAsync(adjustedTimes, convertedFilter, includeFilteredValues, cancellationToken).ConfigureAwait(false);
            }
            catch (PIPointInvalidException)
            {
                if (!HandleInvalidPtID(out resolvedConfig, out pt, out uom))
                {
                    return null;
                }

                interpolatedList = await pt.InterpolatedValuesAtTimesAsync(adjustedTimes, convertedFilter, includeFilteredValues, cancellationToken).ConfigureAwait(false);
            }

            // apply relative time
            if (applyRelativeTime)
            {
                for (int j = 0; j < interpolatedList.Count; j++)
                {
                    // Each returned value gets the caller's original time at the same index, which
                    // undoes the shift made by GenerateAdjustedTimes. If the filter drops values
                    // and the counts differ, this index pairing can misalign.
                    interpolatedList[j].Timestamp = times[j];
                }
            }

            return interpolatedList;
        }

        /// <summary>
        /// Calculates a data compression required event summary over the requested time range.
        /// </summary>
        /// <param name="timeRange">The time range over which the summary should be calculated.</param>
        /// <param name="summaryType">The type of summary to calculate.</param>
        /// <param name="calculationBasis">The calculation basis.</param>
        /// <param name="timeType">When the timestamp of the value should be returned (for those values where it applies.</param>
        /// <param name="cancellationToken">The optional cancellationToken.</param>
        /// <returns>
        /// A dictionary containing the requested data compression summaries.
        /// </returns>
        public override async Task<IDictionary<AFSummaryTypes, AFValue>> SummaryAsync(AFTimeRange timeRange,
                                                                    AFSummaryTypes summaryType,
                                                                    AFCalculationBasis calculationBasis,
                                                                    AFTimestampCalculation timeType,
                                                                    CancellationToken cancellationToken)
        {
            SinglePIPointResolvedConfiguration resolvedConfig = this.GetSinglePIPointResolvedConfiguration(null);
            PIPoint pt;
            UOM uom;
            if (!resolvedConfig.GetPIPointValidated(out pt, out uom))
            {
                return null;
            }

            IDictionary<AFSummaryTypes, AFValue> values = null;
            bool applyRelativeTime = false;

            // Check to see that the summary type is supported
            try
            {
                // The supported-type check may need point attributes from the server, so it can
                // hit an invalid identity too. That is why it gets its own retry.
                await CheckSummaryTypeAgainstPointTypesAsync(summaryType, pt).ConfigureAwait(false);
            }
            catch (PIPointInvalidException)
            {
                if (!HandleInvalidPtID(out resolvedConfig, out pt, out uom))
                {
                    return null;
                }

                // Check to see that the summary type is supported
                await CheckSummaryTypeAgainstPointTypesAsync(summaryType, pt).ConfigureAwait(false);
            }

            // Check to see if the current configuration's type is relative
            // All points will be treated as time relative if one of the values has been designated as a relative attribute
            AFTimeSpan negatedOffset;
            // The relative shift is worked out only after the type check has passed, so a rejected
            // summary type never reaches this step.
            timeRange = (AFTimeRange)CheckRelativeConfig(resolvedConfig.Configuration, out applyRelativeTime, out negatedOffset, timeRange);

            try
            {
                values = await pt.SummaryAsync(timeRange, summaryType, calculationBasis, timeType, cancellationToken).ConfigureAwait(false);
            }
            catch (PIPointInvalidException)
            {
                if (!HandleInvalidPtID(out resolvedConfig, out pt, out uom))
                {
                    return null;
                }

                values = await pt.SummaryAsync(timeRange, summaryType, calculationBasis, timeType, cancellationToken).ConfigureAwait(false);
            }

            // apply relative time
            if (applyRelativeTime)
            {
                // A single summary value per type, each moved back onto the caller's timeline.
                foreach (KeyValuePair<AFSummaryTypes, AFValue> item in values)
                {
                    item.Value.Timestamp += negatedOffset;
                }
            }

            return values;
        }


        /// <summary>
        /// Calculates summaries of the data compression recorded values in accordance with the specified parameters.
        /// </summary>
        /// <remarks>
        /// Not all summary types are supported for all data reference types. 
        /// </remarks>
        /// <param name="timeRange">The time range over which the summaries should be calculated.</param>
        /// <param name="summaryDuration">The length of time of each individual summary result. If zero, summaries are calculated over the entire time range.</param>
        /// <param name="summaryType">The type of summaries to calculate.</param>
        /// <param name="calculationBasis">The calculation basis.</param>
        /// <param name="timeType">When the timestamp of the value should be returned (for those values where it applies.</param>
        /// <param name="cancellationToken">The optional cancellationToken.</param>
        /// <returns>
        /// A dictionary containing the requested data compression summaries over each time interval.
        /// </returns>
        public override async Task<IDictionary<AFSummaryTypes, AFValues>> SummariesAsync(AFTimeRange timeRange,
                                                                AFTimeSpan summaryDuration,
                                                                AFSummaryTypes summaryType,
                                                                AFCalculationBasis calculationBasis,
                                                                AFTimestampCalculation timeType,
                                                                CancellationToken cancellationToken)
        {
            
            SinglePIPointResolvedConfiguration resolvedConfig = this.GetSinglePIPointResolvedConfiguration(null);

            PIPoint pt;
            UOM uom;
            if (!resolvedConfig.GetPIPointValidated(out pt, out uom))
            {
                return null;
            }

            IDictionary<AFSummaryTypes, AFValues> values = null;
            bool applyRelativeTime = false;

            // Check to see that the summary type is supported
            try
            {
                await CheckSummaryTypeAgainstPointTypesAsync(summaryType, pt).ConfigureAwait(false);
            }
            catch (PIPointInvalidException)
            {
                if (!HandleInvalidPtID(out resolvedConfig, out pt, out uom))
                {
                    return null;
                }

                // Check to see that the summary type is supported
                await CheckSummaryTypeAgainstPointTypesAsync(summaryType, pt).ConfigureAwait(false);
            }

            // Check to see if the current configuration's type is relative
            // All points will be treated as time relative if one of the values has been designated as a relative attribute
            AFTimeSpan negatedOffset;
            timeRange = (AFTimeRange)CheckRelativeConfig(resolvedConfig.Configuration, out applyRelativeTime, out negatedOffset, timeRange);

            // A start later than the end marks a reversed range. If no intervals are produced, the
            // fallback interval is built in forward order.
            bool adjustEndTime = timeRange.StartTime > timeRange.EndTime;
            // With a zero duration, no even intervals come back. In that case the whole range
            // becomes a single interval with a count of 1.
            IList<AFTimeIntervalDefinition> timeIntervals = summaryDuration.GetEvenTimeIntervalDefinitions(timeRange);
            // timeIntervals is not passed to the server call below. The server does its own
            // interval split from timeRange and summaryDuration.
            if (timeIntervals.Count == 0)
            {
                AFTimeRange adjustedRange = adjustEndTime ? new AFTimeRange(timeRange.EndTime, timeRange.StartTime) : timeRange;
                timeIntervals.Add(new AFTimeIntervalDefinition(adjustedRange, 1));
            }

            try
            {
                values = await pt.SummariesAsync(timeRange, summaryDuration, summaryType, calculationBasis, timeType, cancellationToken).ConfigureAwait(false);
            }
            catch (PIPointInvalidException)
            {
                if (!HandleInvalidPtID(out resolvedConfig, out pt, out uom))
                {
                    return null;
                }

                values = await pt.SummariesAsync(timeRange, summaryDuration, summaryType, calculationBasis, timeType, cancellationToken).ConfigureAwait(false);
            }

            // apply relative time
            if (applyRelativeTime)
            {
                // Each summary type has its own value series, and every one of them is shifted
                // back by the same offset.
                foreach (KeyValuePair <AFSummaryTypes, AFValues>item in values)
                {
                    ApplyRelativeTimeToValues(item.Value, negatedOffset);
                }
            }

            return values;
        }

        /// <summary>
        /// Calculates summaries of the data compression recorded values over the time range in accordance with the specified parameters.
        /// </summary>
        /// <remarks>
        /// Not all summary types are supported for all data reference types. 
        /// </remarks>
        /// <param name="timeRange">The time range over which the summaries should be calculated.</param>
        /// <param name="summaryDuration">The length of time of each individual summary result. If zero, summaries are calculated over the entire time range.</param>
        /// <param name="filterExpression">The filter expression.</param>
        /// <param name="summaryType">The type of summaries to calculate.</param>
        /// <param name="calculationBasis">The calculation basis.</param>
        /// <param name="sampleType">Method to use for calculating sampled value summaries.</param>
        /// <param name="sampleInterval">Calculation frequency for A sample summary calculation type.</param>
        /// <param name="timeType">When the timestamp of the value should be returned (for those values where it applies.</param>
        /// <param name="cancellationToken">The optional cancellationToken.</param>
        /// <returns>
        /// A dictionary containing the requested data compression summaries over each time interval.
        /// </returns>
        public override async Task<IDictionary<AFSummaryTypes, AFValues>> FilteredSummariesAsync(AFTimeRange timeRange,
                                                                AFTimeSpan summaryDuration,
                                                                string filterExpression,
                                                                AFSummaryTypes summaryType,
                                                                AFCalculationBasis calculationBasis,
                                                                AFSampleType sampleType,
                                                                AFTimeSpan sampleInterval,
                                                                AFTimestampCalculation timeType,
                                                                CancellationToken cancellationToken)
        {
            SinglePIPointResolvedConfiguration resolvedConfig = this.GetSinglePIPointResolvedConfiguration(null);
            PIPoint pt;
            UOM uom;
            if (!resolvedConfig.GetPIPointValidated(out pt, out uom))
            {
                return null;
            }

            // Check to see that the summary type is supported
            try
            {
                await CheckSummaryTypeAgainstPointTypesAsync(summaryType, pt).ConfigureAwait(false);
            }
            catch (PIPointInvalidException)
            {
                if (!HandleInvalidPtID(out resolvedConfig, out pt, out uom))
                {
                    return null;
                }

                // Check to see that the summary type is supported
                await CheckSummaryTypeAgainstPointTypesAsync(summaryType, pt).ConfigureAwait(false);
            }
            
            // convert the filterExpression per the PIServer of the PI Point
            string convertedFilter = ConvertFilter(pt.Server, filterExpression);

            // Check to see if the current configuration's type is relative
            // All points will be treated as time relative if one of the values has been designated as a relative attribute
            bool applyRelativeTime = false;
            AFTimeSpan negatedOffset;
            timeRange = (AFTimeRange)CheckRelativeConfig(resolvedConfig.Configuration, out applyRelativeTime, out negatedOffset, timeRange);
            IDictionary<AFSummaryTypes, AFValues> values = null;

            // The same interval fallback as in SummariesAsync.
            bool adjustEndTime = timeRange.StartTime > timeRange.EndTime;
            IList<AFTimeIntervalDefinition> timeIntervals = summaryDuration.GetEvenTimeIntervalDefinitions(timeRange);
            if (timeIntervals.Count == 0)
            {
                AFTimeRange adjustedRange = adjustEndTime ? new AFTimeRange(timeRange.EndTime, timeRange.StartTime) : timeRange;
                timeIntervals.Add(new AFTimeIntervalDefinition(adjustedRange, 1));
            }

            try
            {
                // The results are shifted back onto the caller's timeline below, as in
                // SummariesAsync.
                values = await pt.FilteredSummariesAsync(timeRange, summaryDuration, convertedFilter, summaryType, calculationBasis, sampleType, sampleInterval, timeType, cancellationToken).ConfigureAwait(false);
            }
            catch (PIPointInvalidException)
            {
                if (!HandleInvalidPtID(out resolvedConfig, out pt, out uom))
                {
                    return null;
                }

                values = await pt.FilteredSummariesAsync(timeRange, summaryDuration, convertedFilter, summaryType, calculationBasis, sampleType, sampleInterval, timeType, cancellationToken).ConfigureAwait(false);
            }

            // apply relative time
            if (applyRelativeTime)
            {
                foreach (KeyValuePair<AFSummaryTypes, AFValues> item in values)
                {
                    ApplyRelativeTimeToValues(item.Value, negatedOffset);
                }
            }

            return values;
        }

        /// <summary>
        /// Writes a collection of values to their corresponding PI point.
        /// </summary>
        /// <param name="values">The collection of values to write.</param>
        /// <param name="updateOption">The update option.</param>
        /// <param name="bufferOption">The buffer option.</param>
        /// <param name="cancellationToken">The optional cancellationToken.</param>
        /// <returns>
        /// An AFErrors object containing the errors from update operation.
        /// </returns>
        public override async Task<AFErrors<AFValue>> UpdateValuesAsync(AFValues values, AFUpdateOption updateOption, AFBufferOption bufferOption, CancellationToken cancellationToken)
        {
            // A null collection is rejected at once. Unlike a failed validation, which returns
            // null, this throws.
            if (values == null)
            {
                throw new ArgumentNullException(nameof(values));
            }

            SinglePIPointResolvedConfiguration resolvedConfig = this.GetSinglePIPointResolvedConfiguration(null);
            PIPoint pt;
            UOM uom;
            if (!resolvedConfig.GetPIPointValidated(out pt, out uom))
            {
                return null;
            }
            AFErrors<AFValue> errors = null;
            bool isRelative = false;

            // For a relative configuration, the timestamps in the caller's values collection are
            // shifted in place before writing. The returned offset is later used to undo that
            // shift.
            AFTimeSpan negatedOffset = ApplyTimeOffsetWithinInputValuesIfRelativeAttribute(resolvedConfig, values, out isRelative);
                
            try
            {
                errors = await pt.UpdateValuesAsync(values, updateOption, bufferOption, cancellationToken).ConfigureAwait(false);

                // Point-invalid failures come back inside the error collection rather than as an
                // exception. When any value has one, the point is resolved again and the whole
                // batch is written once more.
                if (errors != null && errors.Errors != null &&
                    errors.Errors.Values.Where(err => err is PIPointInvalidException).Count() > 0)
                {
                    if (!HandleInvalidPtID(out resolvedConfig, out pt, out uom))
                    {
                        return null;
                    }

                    errors = await pt.UpdateValuesAsync(values, updateOption, bufferOption, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown before the general catch, so it is not turned into
                // per-value errors.
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure is reported as the same exception attached to every input
                // value. This keeps the result shape the same as a partial failure.
                errors = new AFErrors<AFValue>();

                if (values != null)
                {
                    foreach (var item in values)
                    {
                        errors.AddError(item, ex);
                    }
                }
            }

            // Runs after both the success and the error paths, so the caller's AFValues get their
            // original timestamps back. It has to stay after the write: the shifted timestamps
            // were the ones actually sent to the server.
            ReverseTimestampsWithinInputValuesIfRelativeAttribute(negatedOffset, values, isRelative);

            return errors;
        }


        /// <summary>
        /// Picks the check that can load point attributes on newer SDKs. Older SDKs get the
        /// synchronous check, wrapped in a completed task.
        /// </summary>
        private static Task CheckSummaryTypeAgainstPointTypesAsync(AFSummaryTypes summaryType, PIPoint ptPI)
        {
            if (isAF295SDKOrGreater)
            {
                return UnsafeCheckSummaryTypeAgainstPointTypesAsync(summaryType, ptPI);
            }
            else
            {
                CheckSummaryTypeAgainstPointType(summaryType, ptPI);
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Only summary types beyond those allowed for non-numeric points need the point type. If
        /// those types are requested and the point's type is not loaded, the type is fetched first.
        /// </summary>
        private static async Task UnsafeCheckSummaryTypeAgainstPointTypesAsync(AFSummaryTypes summaryType, PIPoint ptPI)
        {
            // We will check to see if the requested summary types is valid for the point type.  If that is not possible since
            // not all point attributes are loaded, then we will prefetch the required point attributes first.
            if ((summaryType & ~AFSummaryTypes.AllForNonNumeric) != 0 && ptPI != null)
            {
                // The PointType read below needs the data-access attributes, so they are loaded
                // once if they are missing.
                if (!PIPointHelper.IsLoadedForDataAccess(ptPI))
                {
                    PIPointList list = new PIPointList() { ptPI };
                    await list.LoadAttributesAsync(PIPointDR.DefaultPointAttributesToLoad).ConfigureAwait(false);
                }

                // Now we can evaluate the point type client side and throw the error, if necessary.
                if (ptPI.PointType == PIPointType.Blob || ptPI.PointType == PIPointType.Timestamp ||
                    ptPI.PointType == PIPointType.String || ptPI.PointType == PIPointType.Digital)
                {
                    throw new InvalidOperationException(Resources.ERR_SUMMARY_NotNumeric);
                }
            }
        }

        /// <summary>
        /// Writes a collection of values to their corresponding PI point.
        /// </summary>
        /// <param name="timeRange">The time range for values to overwrite/replace.</param>
        /// <param name="values">The collection of values to write.  Any previously existing values, within the provided
        /// time range, on the PI points will be removed prior to this update.</param>
        /// <param name="bufferOption">The buffer option.</param>
        /// <param name="cancellationToken">The optional cancellationToken.</param>
        /// <returns>An AFErrors object containing the errors from update operation.</returns>
        public override async Task<AFErrors<AFValue>> ReplaceValuesAsync(AFTimeRange timeRange, AFValues values, AFBufferOption bufferOption, CancellationToken cancellationToken)
        {
            SinglePIPointResolvedConfiguration resolvedConfig = this.GetSinglePIPointResolvedConfiguration(null);
            PIPoint pt;
            UOM uom;
            if (!resolvedConfig.GetPIPointValidated(out pt, out uom))
            {
                return null;
            }
            AFErrors<AFValue> errors = null;
            bool isRelative = false;

            // The caller's values are shifted in place here. The replace time range must be moved
            // the same way, which is why the next line applies the negated offset.
            AFTimeSpan negatedOffset = ApplyTimeOffsetWithinInputValuesIfRelativeAttribute(resolvedConfig, values, out isRelative);
            // The range is shifted by the opposite of negatedOffset, which is the same direction
            // the values were moved. That keeps the range covering the shifted values. For
            // example, with a negatedOffset of -1h, a 10:00–11:00 range becomes 11:00–12:00 in the
            // same way the values do.
            timeRange = ApplyTimeOffsetWithinTimeRange(timeRange, negatedOffset.Negate());

            try
            {
                errors = await pt.ReplaceValuesAsync(timeRange, values, bufferOption, cancellationToken).ConfigureAwait(false);
                // As in UpdateValuesAsync, an invalid point shows up as an entry in the per-value
                // errors. Finding one triggers a single re-resolve and one more full replace.
                if (errors != null && errors.Errors != null &&
                    errors.Errors.Values.Where(err => err is PIPointInvalidException).Count() > 0)
                {

                    if (!HandleInvalidPtID(out resolvedConfig, out pt, out uom))
                    {
                        return null;
                    }

                    errors = await pt.ReplaceValuesAsync(timeRange, values, bufferOption, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException)
            {
                // Rethrow cancellation so the catch-all below does not swallow it as per-value
                // errors.
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure marks every input value with that exception instead of
                // throwing.
                errors = new AFErrors<AFValue>();

                if (values != null)
                {
                    foreach (var item in values)
                    {
                        errors.AddError(item, ex);
                    }
                }
            }

            // Put the caller's timestamps back only after the replace has finished with the
            // shifted values. This runs whether the replace succeeded or failed.
            ReverseTimestampsWithinInputValuesIfRelativeAttribute(negatedOffset, values, isRelative);

            return errors;
        }

    }
}
