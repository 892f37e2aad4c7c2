using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.PI.Net;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ServiceModel;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;

namespace OSIsoft.AF.PI
{
    /// <summary>Represents a point in the PI Server that contains timestamps and values.</summary>
    /// <threadsafety static="true" instance="true" />
    public sealed partial class PIPoint : IAFNamedObject, IComparable, IComparable<PIPoint>, IEquatable<PIPoint>
    {
        #region Summary Data

        /// <summary>
        /// Convert from PI MDA Summary Type to OSIsoft.AF.Data.AFSummaryTypes
        /// </summary>
        /// <param name="summariesType"></param>
        /// <returns></returns>
        private static AFSummaryTypes ConvertMDAtoAFSummaryType(SummariesType summariesType)
        {
            // Any summary type without a matching case stays None, so callers must treat None as a
            // type that could not be converted.
            AFSummaryTypes summaryType = AFSummaryTypes.None;

            switch (summariesType)
            {
                case SummariesType.Total:
                    summaryType = AFSummaryTypes.Total;
                    break;
                case SummariesType.Average:
                    summaryType = AFSummaryTypes.Average;
                    break;
                case SummariesType.Maximum:
                    summaryType = AFSummaryTypes.Maximum;
                    break;
                case SummariesType.Minimum:
                    summaryType = AFSummaryTypes.Minimum;
                    break;
                case SummariesType.Range:
                    summaryType = AFSummaryTypes.Range;
                    break;
                case SummariesType.StdDev:
                    summaryType = AFSummaryTypes.StdDev;
                    break;
                case SummariesType.PopulationStdDev:
                    summaryType = AFSummaryTypes.PopulationStdDev;
                    break;
                case SummariesType.Count:
                    summaryType = AFSummaryTypes.Count;
                    break;
            }

            return summaryType;
        }

        
        /// <summary>
        /// Gets the summaries for the interval defined by startTime and endTime filtered 
        /// by the provided filter expression.
        /// </summary>
        /// <param name="timeRange">timerang of summaries</param>
        /// <param name="summaryDuration">size of the interval of each summary</param>
        /// <param name="filterExpression">formula expression, example expression "'PointName'&gt;50 AND 'PointName' &lt;55"</param>
        /// <param name="summaryType">The type of summary to get.</param>
        /// <param name="calcBasis">The calculation method used to weight the data.</param>
        /// <param name="sampleType">The sample type.</param>
        /// <param name="sampleInterval">If using timebased sampling, the interval in time between successive samples.</param>
        /// <param name="timeType">The values desired: actual values in each interval or values at the interval boundaries.</param>
        /// <returns>A dictionary with summary types as the key and a value collection as the value.</returns>
        public IDictionary<AFSummaryTypes, AFValues> FilteredSummaries(
            AFTimeRange timeRange,
            AFTimeSpan summaryDuration,
            string filterExpression,
            AFSummaryTypes summaryType,
            AFCalculationBasis calcBasis,
            AFSampleType sampleType,
            AFTimeSpan sampleInterval,
            AFTimestampCalculation timeType)
        {
            if (summaryType == AFSummaryTypes.None)
            {
                throw new ArgumentOutOfRangeException("summaryType");
            }

            if (String.IsNullOrEmpty(filterExpression) == true)
            {
                throw new ArgumentException(Properties.Resources.ERR_EMPTY_FILTER_EXPRESSION, "filterExpression");
            }

            // The direction is taken from the range before it is split into intervals, because the
            // interval list alone does not say whether the caller asked for reversed time.
            bool reverseTime = (timeRange.StartTime > timeRange.EndTime);

            var intervals = summaryDuration.GetEvenTimeIntervalDefinitions(timeRange);

            return FilteredSummaries(intervals, reverseTime, filterExpression, summaryType, calcBasis, sampleType, sampleInterval, timeType);
        }


        /// <summary>
        /// Gets the summaries for the interval defined by startTime and endTime filtered 
        /// by the provided filter expression.
        /// </summary>
        /// <param name="intervalDefinitions">Time interval definitions of summary ranges.</param>
        /// <param name="reverseTime">true if time is in reversed direction</param>
        /// <param name="filterExpression">formula expression, example expression "'PointName'&gt;50 AND 'PointName' &lt;55"</param>
        /// <param name="summaryType">The type of summary to get.</param>
        /// <param name="calcBasis">The calculation method used to weight the data.</param>
        /// <param name="sampleType">The sample type.</param>
        /// <param name="sampleInterval">If using timebased sampling, the interval in time between successive samples.</param>
        /// <param name="timeType">The values desired: actual values in each interval or values at the interval boundaries.</param>
        /// <returns>A dictionary with summary types as the key and a value collection as the value.</returns>
        public IDictionary<AFSummaryTypes, AFValues> FilteredSummaries(
            IList<AFTimeIntervalDefinition> intervalDefinitions,
            bool reverseTime,
            string filterExpression,
            AFSummaryTypes summaryType,
            AFCalculationBasis calcBasis,
            AFSampleType sampleType,
            AFTimeSpan sampleInterval,
            AFTimestampCalculation timeType)
        {
            // A null list and an empty list are both rejected with the same exception, because at
            // least one interval is needed to build the summary arrays.
            if (intervalDefinitions == null || intervalDefinitions.Count == 0)
            {
                throw new ArgumentNullException("intervalDefinitions");
            }

            if (summaryType == AFSummaryTypes.None)
            {
                throw new ArgumentOutOfRangeException("summaryType");
            }

            if (String.IsNullOrEmpty(filterExpression) == true)
            {
                throw new ArgumentException(Properties.Resources.ERR_EMPTY_FILTER_EXPRESSION, "filterExpression");
            }

            List<DateTime> summaryTimes;
            List<int> intervals;
            List<AFTime> timestamps;
            PIServer.IntervalDefinitionsToSummaryArrays(intervalDefinitions, out summaryTimes, out intervals, out timestamps);

            AFSummaryTypesHelper summaryHelper = new AFSummaryTypesHelper(summaryType);
            CalculationBasis calcMethod = (CalculationBasis)calcBasis;
            // A backward event-weighted calculation is chosen only for reversed time with more
            // than two boundary timestamps, so forward and single-interval requests keep the
            // caller's calculation basis.
            if (reverseTime && (calcBasis == AFCalculationBasis.EventWeighted) && timestamps.Count > 2)
            {
                calcMethod = CalculationBasis.ReverseEventWeighted;
            }

            // Connect to the PI Server.
            AutoConnect();

            IEnumerable<PISummaryResultWrapper> res;
            try
            {
                if (sampleType == AFSampleType.ExpressionRecordedValues)
                {
                    // get the summaries
                    res = PIMDAHelper.StreamGetFilteredSummary(
                        Stream,
                        summaryTimes,
                        intervals,
                        false,
                        summaryHelper.PISummariesType,
                        calcMethod,
                        filterExpression,
                        GetSummaryResultFactory());

                }
                else
                {
                    // create new intervals
                    AFTimeRange newTimeRange = new AFTimeRange(summaryTimes.First(), summaryTimes.Last());

                    List<System.DateTime> summarytimesSample = new List<DateTime>();
                    List<int> intervalsSample = new List<Int32>();

                    var intervalDefinitionsSample = sampleInterval.GetEvenTimeIntervalDefinitionsInternal(newTimeRange, true);

                    // The sampling times hold one start time followed by each end time, so there
                    // are always one more time than counts in intervalsSample.
                    summarytimesSample.Add(intervalDefinitionsSample[0].Range.StartTime);

                    foreach (var def in intervalDefinitionsSample)
                    {
                        summarytimesSample.Add(def.Range.EndTime);
                        // Each count is NumberOfIntervals plus one, so it gives the number of
                        // sample points including both ends of the definition.
                        intervalsSample.Add(def.NumberOfIntervals + 1);
                    }

                    // get the summaries
                    res = PIMDAHelper.StreamGetFilteredSummary(
                        Stream,
                        summaryTimes,
                        intervals,
                        false,
                        summaryHelper.PISummariesType,
                        calcMethod,
                        filterExpression,
                        summarytimesSample,
                        intervalsSample,
                        GetSummaryResultFactory());

                }
            }
            catch (Exception pe)
            {
                PIException.ConvertAndThrowException(Server, pe);
                // ConvertAndThrowException is expected to throw; this rethrow keeps the original
                // exception if it returns without throwing.
                throw;
            }

            // Only Auto asks the converter to adjust result timestamps; every other timestamp mode
            // keeps them as computed here.
            bool convertTimestampVals;
            if (timeType == AFTimestampCalculation.Auto)
            {
                convertTimestampVals = true;
            }
            else
            {
                convertTimestampVals = false;
            }

            // The boundary list has one more entry than there are intervals; dropping one end
            // leaves one timestamp per interval. For example, boundaries 00:00, 01:00 and 02:00
            // become 00:00 and 01:00, or 01:00 and 02:00 when MostRecentTime is requested.
            if (timeType == AFTimestampCalculation.MostRecentTime)
            {
                timestamps.RemoveAt(0); // Remove starttime because of the convention to show results as startdate-enddate.
                                        // When most recent time is required not need to show start time.
            }
            else
            {
                timestamps.RemoveAt(timestamps.Count - 1); // Remove enddate because of the convention to show results as startdate-enddate. 
            }

            // Convert the results, combining multiple interval based results for a summaryType into single AFValues
            IDictionary<AFSummaryTypes, AFValues> outputDict = PIServer.ConvertSummaryResults(res, summaryHelper, timestamps, convertTimestampVals);

            // Set the PIPoint in the returned AFValues
            foreach (KeyValuePair<AFSummaryTypes, AFValues> kv in outputDict)
            {
                // Results are produced in ascending order, so a reversed range is flipped to match
                // the caller's start-to-end direction.
                if (reverseTime)
                {
                    kv.Value.Reverse();
                }
                kv.Value.PIPoint = this;
            }
            return outputDict;
        }

        #endregion Summary Data

        #region write

        /// <summary>
        /// Updates a value in the archive.
        /// </summary>
        /// <param name="value">The AFValue to update.</param>
        /// <param name="option">
        /// Controls the circumstances under which the value will be stored,
        /// dependent on whether an archive event already exists for that time and
        /// on the existing data quality flags, if any.
        /// </param>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <c>null</c>.</exception>
        /// <exception cref="System.ServiceModel.FaultException">
        /// The server could not complete the operation due to conditions
        /// that pertain to the server and not the caller.
        /// </exception>
        public void UpdateValue(AFValue value, AFUpdateOption option)
        {
            UpdateValue(value, option, AFData.BufferOption);
        }

        /// <summary>
        /// Updates a value in the archive.
        /// </summary>
        /// <param name="value">The AFValue to update.</param>
        /// <param name="option">
        /// Controls the circumstances under which the value will be stored,
        /// dependent on whether an archive event already exists for that time and
        /// on the existing data quality flags, if any.
        /// </param>
        /// <param name="bufferOption">The buffering option to use.</param>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <c>null</c>.</exception>
        /// <exception cref="System.ServiceModel.FaultException">
        /// The server could not complete the operation due to conditions
        /// that pertain to the server and not the caller.
        /// </exception>
        public void UpdateValue(AFValue value, AFUpdateOption option, AFBufferOption bufferOption)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            CheckSecurityToWrite(bufferOption, "UpdateValue");

            // The converted events are disposed whichever buffer path is taken, including when the
            // write throws. An unknown buffer option matches no case, so nothing is written.
            using (Events mdaEvents = ConvertAFValueToMDAEvents(value, option))
            {
                switch (bufferOption)
                {
                    case AFBufferOption.DoNotBuffer:
                        UpdateValueInternal(mdaEvents, option);
                        break;
                    case AFBufferOption.Buffer:
                        UpdateValueInternalBuffer(mdaEvents);
                        break;
                    case AFBufferOption.BufferIfPossible:
                        UpdateValueInternalBufferIfPossible(mdaEvents, option);
                        break;
                }
            }
        }

        /// <summary>
        /// Directly updates a value in the archive.
        /// </summary>
        /// <param name="mdaEvents">mda events to write</param>
        /// <param name="option">Controls the circumstances under which the value will be stored,
        /// dependent on whether an archive event already exists for that time and
        /// on the existing data quality flags, if any.
        /// </param>
        private void UpdateValueInternal(Events mdaEvents, AFUpdateOption option)
        {
            AutoConnect();

            // Direct writes go to the primary server; buffered writes skip this step and leave
            // routing to the buffer.
            Server.SwitchToPrimaryForWriteValues();

            try
            {
                var opStatus = PIMDAHelper.EventsWrite(mdaEvents, Server.Channel);

                // Only the first warning is passed on, so with several warnings the rest are not
                // reported by this call.
                if (opStatus.Type == PIStatusType.HasWarnings)
                {
                    HandlePIExceptionForUpdateValue(Server, opStatus.Warnings.First().Status, option);
                }
            }
            catch (Exception pe)
            {
                PIException.ConvertAndThrowException(Server, pe);
                throw;
            }
        }

        /// <summary>
        /// Updates a value in the archive through buffering.
        /// </summary>
        /// <param name="mdaEvents">mda events to write</param>
        private void UpdateValueInternalBuffer(Events mdaEvents)
        {
            try
            {
                Server.PIBuffer.WriteEvents(mdaEvents);
            }
            catch (Exception pe)
            {
                PIException.ConvertAndThrowException(Server, pe);
                throw;
            }
        }

        /// <summary>
        /// Updates a value in the archive through buffering and if that fails, updates directly in the archive.
        /// </summary>
        /// <param name="mdaEvents">mda events to write</param>
        /// <param name="option">Controls the circumstances under which the value will be stored,
        /// dependent on whether an archive event already exists for that time and
        /// on the existing data quality flags, if any.
        /// </param>
        private void UpdateValueInternalBufferIfPossible(Events mdaEvents, AFUpdateOption option)
        {
            // try buffering
            try
            {
                // When the buffer reports that it did not take the events, they are written
                // directly instead, so each value is sent through only one path.
                if (!Server.PIBuffer.WriteEventsIfPossible(mdaEvents))
                {
                    // switch to primary for this method.  This way
                    // the check on primaries can be localized.
                    UpdateValueInternal(mdaEvents, option);
                }
            }
            catch (Exception pe)
            {
                PIException.ConvertAndThrowException(Server, pe);
                throw;
            }
        }

        /// <summary>
        /// Updates the multiple values in the PI archive.
        /// </summary>
        /// <param name="values">The values to update.</param>
        /// <param name="option">
        /// Controls the circumstances under which the values will be stored,
        /// dependent on whether an archive event already exists for that time and
        /// on the existing data quality flags, if any.
        /// </param>
        /// <returns>
        /// An <see href="http://msdn.microsoft.com/en-us/library/bb359062.aspx">IAFErrors</see> object 
        /// containing errors corresponding to the AFValues that could not be updated. The errors 
        /// returned may be <see cref="AFValues"/> with an <see cref="AFValue.Error"/> set, <see cref="Exception"/>, 
        /// or <see cref="Object"/>. The returned errors will appear in the same order as the <paramref name="values"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="values"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="values"/> is an empty <see cref="IList"/>.</exception>
        /// <exception cref="System.ServiceModel.FaultException">
        /// The server could not complete the operation due to conditions
        /// that pertain to the server and not the caller.
        /// </exception>
        public AFErrors<AFValue> UpdateValues(IList<AFValue> values, AFUpdateOption option)
        {
            return UpdateValues(values, option, AFData.BufferOption);
        }

        /// <summary>
        /// Updates the multiple values in the PI archive.
        /// </summary>
        /// <param name="values">The values to update.</param>
        /// <param name="updateOption">
        /// Controls the circumstances under which the values will be stored,
        /// dependent on whether an archive event already exists for that time and
        /// on the existing data quality flags, if any.
        /// </param>
        /// <param name="bufferOption">The buffering option to use.</param>
        /// <returns>
        /// An <see href="http://msdn.microsoft.com/en-us/library/bb359062.aspx">IAFErrors</see> object 
        /// containing errors corresponding to the AFValues that could not be updated. The errors 
        /// returned may be <see cref="AFValues"/> with an <see cref="AFValue.Error"/> set, <see cref="Exception"/>, 
        /// or <see cref="Object"/>. The returned errors will appear in the same order as the <paramref name="values"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="values"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="values"/> is an empty <see cref="IList"/>.</exception>
        /// <exception cref="System.ServiceModel.FaultException">
        /// The server could not complete the operation due to conditions
        /// that pertain to the server and not the caller.
        /// </exception>
        public AFErrors<AFValue> UpdateValues(IList<AFValue> values, AFUpdateOption updateOption, AFBufferOption bufferOption)
        {
            if (values == null)
                throw new ArgumentNullException("values");
            if (values.Count <= 0)
                throw new ArgumentException(Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO, "values");

            AFErrors<AFValue> errors = null;

            try
            {
                CheckSecurityToWrite(bufferOption, "UpdateValues");

                // Values that fail conversion are recorded in errors here and are left out of
                // validValues, so only the valid values are sent to the server.
                using (Events mdaEvents = ConvertAFValuesToMDAEvents(values, updateOption, ref errors, out IList<AFValue> validValues))
                {
                    AFErrors<AFValue> errorsUpdateValues = Server.RemoteUpdateValues(validValues, mdaEvents, updateOption, bufferOption);

                    // Conversion errors and server errors are merged into one collection; errors
                    // stays null only when both steps succeed.
                    if (errors != null)
                        errors.Add(errorsUpdateValues);
                    else
                        errors = errorsUpdateValues;
                }
            }
            catch (Exception ePISendValues)
            {
                ePISendValues = PIException.ConvertToException(Server, ePISendValues);
                LazyCollection.Get(ref errors);
                errors.AddPIServerErrorMissing(Server, ePISendValues, values);
            }

            return errors;
        }

        /// <summary>
        /// Replaces values in the given time range with the passed values.
        /// </summary>
        /// <param name="timeRange">The time range for the data being replaced.</param>
        /// <param name="values">The specified replacement values.</param>
        /// <exception cref="ArgumentNullException"><paramref name="values"/> is <c>null</c>.</exception>
        /// <exception cref="System.ServiceModel.FaultException">
        /// The server could not complete the operation due to conditions
        /// that pertain to the server and not the caller.
        /// </exception>
        public AFErrors<AFValue> ReplaceValues(AFTimeRange timeRange, IList<AFValue> values)
        {
            return ReplaceValues(timeRange, values, AFData.BufferOption);
        }

        /// <summary>
        /// Replaces values in the given time range with the passed values.
        /// </summary>
        /// <param name="timeRange">The time range for the data being replaced.</param>
        /// <param name="values">The specified replacement values.</param>
        /// <param name="bufferOption">The buffering option to use.</param>
        /// <exception cref="ArgumentNullException"><paramref name="values"/> is <c>null</c>.</exception>
        /// <exception cref="System.ServiceModel.FaultException">
        /// The server could not complete the operation due to conditions
        /// that pertain to the server and not the caller.
        /// </exception>
        public AFErrors<AFValue> ReplaceValues(AFTimeRange timeRange, IList<AFValue> values, AFBufferOption bufferOption)
        {
            if (AFETWTraceProvider.IsEnabled(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data))
            {
                AFETWTrace.Write(AFETWTrace.Append(AFETWTrace.Append<AFValue>(AFETWTrace.Append("PIPoint.ReplaceValues", timeRange), values), bufferOption));
            }

            if (values == null)
                throw new ArgumentNullException("values");

            // Check RangeDelete is supported
            Server.CheckPIServerFeature(PIServerFeature.DeleteRange);

            AFErrors<AFValue> errors = null;

            try
            {
                // Check for bufferOption Security
                CheckSecurityToWrite(bufferOption, "ReplaceValues");

                IList<AFValue> validValues = null;
                // Convert values to a serializable form
                using (Events mdaEvents = ConvertAFValuesToMDAEventsForRangeReplace(timeRange, values, out errors, out validValues))
                {
                    // Only send if we have valid values - all current conversion errors mean client side problems ...
                    if (errors == null)
                    {
                        // Send the data in MDA format along with the column information, if we have a valid proxy
                        errors = Server.RemoteUpdateValues(validValues, mdaEvents, null, bufferOption);
                    }
                    else
                    {
                        // Every value not already listed as an error is marked as aborted, so the
                        // caller can see that nothing in the range was written.
                        errors.AddErrorsMissing(values, new ArgumentException(Properties.Resources.ERR_Aborted_Invalid_Values_ReplaceValues));
                    }
                }
            }
            catch (Exception ePISendValues)
            {
                ePISendValues = PIException.ConvertToException(Server, ePISendValues);
                LazyCollection.Get(ref errors);
                errors.AddPIServerErrorMissing(Server, ePISendValues, values);
            }

            return errors;
        }

        /// <summary>
        /// Asynchronosouly Updates the multiple values in the PI archive.
        /// </summary>
        /// <remarks>
        /// HandleProcessCorruptedStateExceptions() is required to 
        /// receive an InsufficientExecutionStackException generated
        /// by .NET WCF. That exception is a Corrupted State exception.
        /// </remarks>
        /// <param name="values">The values to update.</param>
        /// <param name="updateOption">
        /// Controls the circumstances under which the values will be stored,
        /// dependent on whether an archive event already exists for that time and
        /// on the existing data quality flags, if any.
        /// </param>
        /// <param name="cancellationToken">The token used to monitor for cancellation requests</param>
        /// <returns>
        /// A <see href="http://msdn.microsoft.com/en-us/library/bb359062.aspx">IAFErrors</see> object 
        /// containing errors corresponding to the AFValues that could not be updated. The errors 
        /// returned may be <see cref="AFValues"/> with an <see cref="AFValue.Error"/> set, <see cref="Exception"/>, 
        /// or <see cref="Object"/>. The returned errors will appear in the same order as the <paramref name="values"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="values"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="values"/> is an empty <see cref="IList"/>.</exception>
        /// <exception cref="System.ServiceModel.FaultException">
        /// The server could not complete the operation due to conditions
        /// that pertain to the server and not the caller.
        /// </exception>
        // http://msdn.microsoft.com/en-us/library/ee409587.aspx
        // HandleProcessCorruptedStateExceptions(ExceptionState.ReturnStatus | ExceptionState.Handled) -->
        // Receive an InsufficientExecutionStackException generated by .NET WCF
        // Corrupted State exception.
        [HandleProcessCorruptedStateExceptions()]
        public Task<AFErrors<AFValue>> UpdateValuesAsync(IList<AFValue> values, AFUpdateOption updateOption, CancellationToken cancellationToken = default(CancellationToken))
        {
            return UpdateValuesAsync(values, updateOption, AFData.BufferOption, cancellationToken);
        }

        /// <summary>
        /// Asynchronosouly Updates the multiple values in the PI archive.
        /// </summary>
        /// <remarks>
        /// HandleProcessCorruptedStateExceptions() is required to 
        /// receive an InsufficientExecutionStackException generated
        /// by .NET WCF. That exception is a Corrupted State exception.
        /// </remarks>
        /// <param name="values">The values to update.</param>
        /// <param name="updateOption">
        /// Controls the circumstances under which the values will be stored,
        /// dependent on whether an archive event already exists for that time and
        /// on the existing data quality flags, if any.
        /// </param>
        /// <param name="bufferOption">The buffering option to use.</param>
        /// <param name="cancellationToken">The token used to monitor for cancellation requests</param>
        /// <returns>
        /// A <see href="http://msdn.microsoft.com/en-us/library/bb359062.aspx">IAFErrors</see> object 
        /// containing errors corresponding to the AFValues that could not be updated. The errors 
        /// returned may be <see cref="AFValues"/> with an <see cref="AFValue.Error"/> set, <see cref="Exception"/>, 
        /// or <see cref="Object"/>. The returned errors will appear in the same order as the <paramref name="values"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="values"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="values"/> is an empty <see cref="IList"/>.</exception>
        /// <exception cref="System.ServiceModel.FaultException">
        /// The server could not complete the operation due to conditions
        /// that pertain to the server and not the caller.
        /// </exception>
        // http://msdn.microsoft.com/en-us/library/ee409587.aspx
        // HandleProcessCorruptedStateExceptions(ExceptionState.ReturnStatus | ExceptionState.Handled) -->
        // Receive an InsufficientExecutionStackException generated by .NET WCF
        // Corrupted State exception.
        [HandleProcessCorruptedStateExceptions()]
        public async Task<AFErrors<AFValue>> UpdateValuesAsync(IList<AFValue> values, AFUpdateOption updateOption, AFBufferOption bufferOption, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (values == null)
                throw new ArgumentNullException("values");
            if (values.Count <= 0)
                throw new ArgumentException(Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO, "values");

            AFErrors<AFValue> errors = null;

            try
            {
                CheckSecurityToWrite(bufferOption, "UpdateValuesAsync");

                using (Events mdaEvents = ConvertAFValuesToMDAEvents(values, updateOption, ref errors, out IList<AFValue> validValues))
                {
                    AFErrors<AFValue> errorsUpdateValues = await Server.RemoteUpdateValuesAsync(validValues, mdaEvents, updateOption, bufferOption, cancellationToken).ConfigureAwait(false);

                    if (errors != null)
                        errors.Add(errorsUpdateValues);
                    else
                        errors = errorsUpdateValues;
                }
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception exception)
            {
                exception = PIException.ConvertToException(Server, exception);
                LazyCollection.Get(ref errors);
                errors.AddPIServerErrorMissing(Server, exception, values);
            }

            return errors;
        }

        /// <summary>
        /// Replaces values in the given time range with the passed values.
        /// </summary>
        /// <param name="timeRange">The time range for the data being replaced.</param>
        /// <param name="values">The specified replacement values.</param>
        /// <param name="cancellationToken">The token used to monitor for cancellation requests</param>
        /// <exception cref="ArgumentNullException"><paramref name="values"/> is <c>null</c>.</exception>
        /// <exception cref="System.ServiceModel.FaultException">
        /// The server could not complete the operation due to conditions
        /// that pertain to the server and not the caller.
        /// </exception>
        public Task<AFErrors<AFValue>> ReplaceValuesAsync(AFTimeRange timeRange, IList<AFValue> values, CancellationToken cancellationToken = default(CancellationToken))
        {
            return ReplaceValuesAsync(timeRange, values, AFData.BufferOption, cancellationToken);
        }

        /// <summary>
        /// Replaces values in the given time range with the passed values.
        /// </summary>
        /// <param name="timeRange">The time range for the data being replaced.</param>
        /// <param name="values">The specified replacement values.</param>
        /// <param name="bufferOption">The buffering option to use.</param>
        /// <param name="cancellationToken">The token used to monitor for cancellation requests</param>
        /// <exception cref="ArgumentNullException"><paramref name="values"/> is <c>null</c>.</exception>
        /// <exception cref="System.ServiceModel.FaultException">
        /// The server could not complete the operation due to conditions
        /// that pertain to the server and not the caller.
        /// </exception>
        public async Task<AFErrors<AFValue>> ReplaceValuesAsync(AFTimeRange timeRange, IList<AFValue> values, AFBufferOption bufferOption, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (AFETWTraceProvider.IsEnabled(AFETWTraceLevel.Informational, AFETWTraceKeywords.Data))
            {
                AFETWTrace.Write(AFETWTrace.Append(AFETWTrace.Append<AFValue>(AFETWTrace.Append("PIPoint.ReplaceValuesAsync", timeRange), values), bufferOption));
            }

            if (values == null)
                throw new ArgumentNullException("values");

            // Check RangeDelete is supported
            Server.CheckPIServerFeature(PIServerFeature.DeleteRange);

            AFErrors<AFValue> errors = null;

            try
            {
                // Check for bufferOption Security
                CheckSecurityToWrite(bufferOption, "ReplaceValuesAsync");

                IList<AFValue> validValues = null;
                // Convert values to a serializable form
                // convert to MDAEvents
                using (Events mdaEvents = ConvertAFValuesToMDAEventsForRangeReplace(timeRange, values, out errors, out validValues))
                {
                    // Only send if we have valid values - all current conversion errors mean client side problems ...
                    if (errors == null)
                    {
                        errors = await Server.RemoteUpdateValuesAsync(validValues, mdaEvents, null, bufferOption, cancellationToken).ConfigureAwait(false);
                    }
                    else
                    {
                        errors.AddErrorsMissing(values, new ArgumentException(Properties.Resources.ERR_Aborted_Invalid_Values_ReplaceValues));
                    }
                }
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception exception)
            {
                exception = PIException.ConvertToException(Server, exception);
                LazyCollection.Get(ref errors);
                errors.AddPIServerErrorMissing(Server, exception, values);
            }

            return errors;
        }

        #endregion

        #region read

        /// <summary>
        /// Determine whether the given exception is for PI "No data",
        /// returning the expected "No data" AFValue if it is.
        /// </summary>
        /// <param name="pisrv">
        /// The PI Server that generated the exception.
        /// </param>
        /// <param name="ex">
        /// The exception.
        /// </param>
        /// <param name="time">
        /// The time value being retrieved, which is returned as part of the
        /// value result.
        /// </param>
        /// <returns>
        /// If the exception is for "No data", a value representing that result;
        /// otherwise the exception is just rethrown.
        /// </returns>
        private static AFValue ConvertException(PIServer pisrv, Exception ex, AFTime time)
        {
            // A no-data failure becomes a normal value carrying the requested time; any other
            // failure is converted and thrown.
            if (PIException.IsNoDataException(ex) == true)
            {
                return AFValue.CreateSystemNoDataFound(null, time);
            }

            PIException.ConvertAndThrowException(pisrv, ex);

            // will never hit this because the call about will force a rethrow.
            return null;
        }

        /// <summary>
        /// Gets the value of the point at the given time in the provided archive.
        /// </summary>
        /// <param name="time">The time.</param>
        /// <param name="arcMode">The archive mode, which controls how the value is obtained.</param>
        /// <param name="matchExactTime">If <c>true</c>, the exact time must be matched.</param>
        /// <returns>The AFValue.</returns>
        /// <exception cref="InvalidCastException">
        /// Thrown when the value returned from the PI server is a data type that
        /// cannot be converted to an AFValue (unlikely).
        /// </exception>
        /// <exception cref="System.ServiceModel.FaultException">
        /// The server could not complete the operation due to conditions
        /// that pertain to the server and not the caller.
        /// </exception>
        [HandleProcessCorruptedStateExceptions()]
        private async Task<AFValue> GetValueAsync(AFTime time, ArchiveMode arcMode, bool matchExactTime, CancellationToken ct)
        {
            // Connect to the PI Server.
            AutoConnect();

            try
            {
                ct.ThrowIfCancellationRequested();
                // Call method in proxy.
                AFValue rtnVal = await PIMDAHelper.GetValueByModeAsync(
                    Stream,
                    time.UtcTime,
                    arcMode,
                    GetEventFactory()).ConfigureAwait(false);

                // Cancellation is checked again after the server call, so a result that arrives
                // after cancellation is discarded.
                ct.ThrowIfCancellationRequested();
                // Account for exact time matching or forcing the return time
                if (matchExactTime == true)
                {
                    ProcessAFValueForExactTime(rtnVal, time, true);
                }
                else if (arcMode == ArchiveMode.Before)
                {
                    ProcessAFValueForExactTime(rtnVal, time, false);
                }
                else if (arcMode == ArchiveMode.Interpolated)
                {
                    // Set the timestamp to our AFTime (that we passed in), not the timestamp returned by the server.
                    rtnVal.Timestamp = time;
                }
                return rtnVal;
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (OSIsoft.PI.Net.PIException ePI)
            {
                AFValue converted = ConvertException(Server, ePI, time);
                if (converted == null)
                    throw new InvalidCastException(string.Format(Properties.Resources.ERR_PINetConversionFailed, ePI.Message, ePI.StatusCode));
                else
                {
                    // The no-data value is created without a point, so it is tied to this point
                    // before it is returned.
                    converted.PIPoint = this;
                    return converted;
                }

            }
        }

        /// <summary>
        /// Asynchronously gets a computed value or a recorded value from the point.
        /// </summary>
        /// <param name="time">The timestamp of the value or the starting point for the first boundary type calculation.</param>
        /// <param name="mode">Controls the exact match of the time.</param>
        /// <param name="cancellationToken">The token used to monitor for cancellation requests</param>
        /// <returns>The AFValue.</returns>
        /// <exception cref="System.ServiceModel.FaultException">
        /// The server could not complete the operation due to conditions
        /// that pertain to the server and not the caller.
        /// </exception>
        public Task<AFValue> RecordedValueAsync(AFTime time, AFRetrievalMode mode = AFRetrievalMode.Auto, CancellationToken cancellationToken = default(CancellationToken))
        {
            ArchiveMode am = PIServer.ConvertAFRetrievalMode(mode);
            // Only Exact retrieval asks for an exact time match; the other modes are mapped to an
            // archive mode alone.
            return GetValueAsync(time, am, (mode == AFRetrievalMode.Exact), cancellationToken);
        }

        /// <summary>
        /// Asynchronously gets the interpolated value of the point at the given time
        /// in the provided archive.
        /// </summary>
        /// <param name="time">The timestamp of the value.</param>
        /// <param name="cancellationToken">The token used to monitor for cancellation requests</param>
        /// <returns>The AFValue.</returns>
        /// <exception cref="InvalidCastException">
        /// Thrown when the value returned from the PI server is a data type that
        /// cannot be converted to an AFValue (unlikely).
        /// </exception>
        /// <exception cref="System.ServiceModel.FaultException">
        /// The server could not complete the operation due to conditions
        /// that pertain to the server and not the caller.
        /// </exception>
        public Task<AFValue> InterpolatedValueAsync(AFTime time, CancellationToken cancellationToken = default(CancellationToken))
        {
            return GetValueAsync(time, ArchiveMode.Interpolated, false, cancellationToken);
        }

        /// <summary>
        /// Asynchronously gets the recorded value at or just before the EOS marker
        /// </summary>
        /// <param name="cancellationToken">The token used to monitor for cancellation requests</param>
        /// <returns>The AFValue.</returns>
        /// <exception cref="InvalidCastException">
        /// Thrown when the value returned from the PI server is a data type that
        /// cannot be converted to an AFValue (unlikely).
        /// </exception>
        /// <exception cref="System.ServiceModel.FaultException">
        /// The server could not complete the operation due to conditions
        /// that pertain to the server and not the caller.
        /// </exception>
        public async Task<AFValue> EndOfStreamAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // Connect to the PI Server.
            AutoConnect();

            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                // Call the method.
                return await PIMDAHelper.GetValueEndOfStreamAsync(Stream, GetEventFactory()).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception pe)
            {
                // The inner exception is converted, so callers see the server error rather than
                // the task wrapper around it.
                if (pe is AggregateException)
                {
                    PIException.ConvertAndThrowException(Server, (pe as AggregateException).InnerException);
                }
                else
                {
                    PIException.ConvertAndThrowException(Server, pe);
                }
                throw;
            }
        }

        /// <summary>
        /// Asynchronously gets recorded values (with filter support).
        /// </summary>
        /// <param name="timeRange">A time range.</param>
        /// <param name="boundaryType">How to handle boundaries in a given range.</param>
        /// <param name="filterExpression">A filter expression.</param>
        /// <param name="includeFilteredValues"><c>true</c> to include filtered values in the collection.</param>
        /// <param name="maxCount">The maximum number of results to return.</param>
        /// <param name="cancellationToken">The token used to monitor for cancellation requests</param>
        /// <returns>A collection of AFValue.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="maxCount"/> is negative.
        /// </exception>
        /// <exception cref="System.ServiceModel.FaultException">
        /// The server could not complete the operation due to conditions
        /// that pertain to the server and not the caller.
        /// </exception>
        [HandleProcessCorruptedStateExceptions()]
        public async Task<AFValues> RecordedValuesAsync(
                AFTimeRange timeRange,
                AFBoundaryType boundaryType,
                string filterExpression,
                bool includeFilteredValues,
                int maxCount = 0,
                CancellationToken cancellationToken = default(CancellationToken))
        {
            if (maxCount < 0)
                throw new ArgumentOutOfRangeException("maxCount");

            // If MaxCount is 1 and boundary values are requested we want to increment it so the row 
            // interpolation - when times do not match. The AF Values only row can remove 
            // the interpolated row so the result is smaller.
            bool interpolate = boundaryType != AFBoundaryType.Inside;
            // A boundary request with maxCount of 1 is raised to 2 so the server has room for the
            // interpolated boundary row; the interpolated row may be removed later, so fewer
            // values than this can be returned.
            if (interpolate && maxCount == 1)
            {
                maxCount = maxCount + 1;
            }

            // Connect to the PI Server.
            AutoConnect();

            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                // Query the data.
                IReadOnlyCollection<AFValue> mdaResults = await PIMDAHelper.RecordedValuesAsync(
                    Stream,
                    timeRange.StartTime,
                    timeRange.EndTime,
                    (maxCount == 0) ? MAX_COUNT : maxCount,
                    interpolate,
                    filterExpression,
                    includeFilteredValues,
                    GetEventFactory()).ConfigureAwait(false);

                cancellationToken.ThrowIfCancellationRequested();
                AFValues rtnValues = AFValueCollectionToAFValues(mdaResults);

                // if AFValues has a PI point parameter set, the AFValue Timestamps then get formatted 
                // for this PI point for better display time
                rtnValues.SetPIPoint(this, false);

                // special case: Interpolated value at boundary:
                if (AFBoundaryType.Interpolated == boundaryType)
                {
                    // Standard attributes are loaded before the boundary helpers, which need point
                    // settings in order to interpolate.
                    await EnsureStandardAttributesLoadedAsync(cancellationToken).ConfigureAwait(false);

                    bool reverseTime = (timeRange.StartTime > timeRange.EndTime);
                    bool insertEvent = false;
                    // The boundary fix-up depends on whether the server hit the requested cap:
                    // when exactly maxCount values came back and the last one stops short of the
                    // requested end, the range was truncated and the interpolated value is added
                    // at the start instead of at both ends.
                    if (maxCount > 0 && maxCount == rtnValues.Count)
                    {
                        // The call to the server asked for a maximum number
                        // of values to be returned and that number was returned.
                        // But there is a chance that the time requested is outside
                        // the time range returned, and in that case we still must
                        // return the interpolated data, which means that we will return
                        // one more value than was requested (one less if in reverse time).
                        if (reverseTime)
                        {
                            if (timeRange.EndTime < rtnValues[rtnValues.Count - 1].Timestamp)
                            {
                                insertEvent = true;
                            }
                        }
                        else
                        {
                            if (timeRange.EndTime > rtnValues[rtnValues.Count - 1].Timestamp)
                            {
                                insertEvent = true;
                            }
                        }
                    }

                    if (insertEvent == true)
                    {
                        if (string.IsNullOrEmpty(filterExpression) == false)
                        {
                            // The last argument is true for forward time, telling the helper which
                            // direction the values run when it inserts the start boundary.
                            HandleFilterInterpolatedBoundary(rtnValues, timeRange.StartTime, filterExpression, includeFilteredValues, !reverseTime);
                        }
                        else
                        {
                            HandleInterpolatedAtStart(rtnValues, timeRange.StartTime, reverseTime);
                        }
                    }
                    else
                    {
                        // logic to handle not needing to change the value
                        AFTimeRange timerange = timeRange;

                        // The boundary helpers work on ascending ranges, so a reversed request is
                        // flipped to ascending order here and then restored to the caller's order
                        // after the helpers run.
                        if (reverseTime)
                        {
                            timerange = new AFTimeRange(timeRange.EndTime, timeRange.StartTime);
                            rtnValues.Reverse();
                        }

                        if (string.IsNullOrEmpty(filterExpression) == false)
                        {
                            HandleFilterInterpolatedBoundary(rtnValues, timerange, filterExpression, includeFilteredValues);
                        }
                        else
                        {
                            HandleInterpolatedBoundary(rtnValues, timerange);
                        }
                        if (reverseTime)
                        {
                            rtnValues.Reverse();
                        }
                    }
                }

                return rtnValues;
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception pe)
            {
                if (pe is AggregateException)
                {
                    PIException.ConvertAndThrowException(Server, (pe as AggregateException).InnerException);
                }
                else
                {
                    PIException.ConvertAndThrowException(Server, pe);
                }
                throw;
            }
        }

        #endregion read
    }
}
