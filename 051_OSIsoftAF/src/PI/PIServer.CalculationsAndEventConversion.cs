/*
 * Runs expression calculations on the PI server, routes value writes through a buffer, and turns
 * raw archive events into AF values. Each calculation method calls AutoConnect first, passes
 * Channel and EventFactoryWithoutPostProcessing to PIExpression, and converts the results with
 * PIPoint or summary helpers. When a time range runs backward, the results are built forward and
 * then reversed. Connection failures are translated by PIException.ConvertAndThrowException. The
 * ConvertMDA methods map good, bad, questionable, substituted and annotated event flags onto
 * AFValueStatus bits, and the list variants can replace timestamps or collect errors by position.
 * RemoteSupports derives feature flags from the connected server version and, for range delete,
 * from the collective.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.PI.Net;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;


namespace OSIsoft.AF.PI
{
    /// <summary>
    /// PI Server represents a PI system that provides Process Historian and Access Control services.
    /// This object exposes time series data and other attributes.
    /// </summary>
    public sealed partial class PIServer : AFObject, IAFNamedObject, IAFTimeSource, IAFChangedEvent, ISerializable, IPIPersist, IComparable<PIServer>, IEquatable<PIServer>, IBulkAnnotationSource
    {
        #region Methods

        #region AF SDK

        /// <summary>
        /// Turns the per-item warnings of a write into per-value errors. It acts only when the
        /// overall status code is -30000 and at least one warning exists. The errors collection is
        /// created on the first real failure, so it stays null when every item succeeds.
        /// </summary>
        static void HandlePIExceptionForUpdateOrReplaceValues(PIServer piServer, IList<AFValue> values, OperationStatus<Event> status, AFUpdateOption? option, ref AFErrors<AFValue> errors)
        {
            if (((PIStatus)status).Code == -30000 && status.Warnings.Count > 0)
            {
                // If there are more warnings than input values, the positions cannot all be
                // matched to values, so nothing is recorded and errors is left as it was.
                if (status.Warnings.Count > values.Count)
                    return;

                foreach (OperationResult<Event> item in status.Warnings)
                {
                    PIStatus itemStatus = item.Status;
                    // With an update option, some per-item codes count as success: -11073 is
                    // cleared under ReplaceOnly and -109 under NoReplace. Any other code is kept.
                    // With no option, every nonzero code is reported.
                    if (option.HasValue)
                    {
                        switch (itemStatus.Code)
                        {
                            case -11073: if (option.Value == AFUpdateOption.ReplaceOnly)
                                    itemStatus.Code = 0; break;
                            case -109: if (option.Value == AFUpdateOption.NoReplace)
                                    itemStatus.Code = 0; break;
                        }
                    }
                    if (itemStatus.Code != 0)
                    {
                        int index = item.Position;
                        if (errors == null)
                            errors = new AFErrors<AFValue>();
                        // Position links a warning back to the input list. A position outside
                        // 0..Count-1 has no AFValue to key an error on, so it is only traced at
                        // Error level.
                        if (index >= 0 && index < values.Count)
                        {
                            errors.AddError(values[index], ConvertPIStatusToException(piServer, itemStatus));
                        }
                        else
                        {
                            // A delay-start region writes only when tracing at this level and
                            // keyword is enabled. The message is formatted only in that case.
                            using (AFETWTraceRegion region = AFETWTrace.TraceRegionWithDelayStart(AFETWTraceLevel.Error, AFETWTraceKeywords.Data))
                            {
                                if (region.IsTraced)
                                    region.Write("PI error index {0} invalid for input values", index);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the events to PIBuffer for deferred sending. No per-value errors are produced on
        /// this path, so success returns null and any failure is thrown.
        /// </summary>
        AFErrors<AFValue> RemoteUpdateValuesInternalBuffer(Events mdaEvents)
        {
            AFErrors<AFValue> errors = null;
            try
            {
                PIBuffer.WriteEvents(mdaEvents);
            }
            catch (Exception ex)
            {
                // ConvertAndThrowException translates the exception and throws it. The bare throw
                // that follows rethrows the original exception if that call ever returns.
                PIException.ConvertAndThrowException(this, ex);
                throw;
            }

            return errors;
        }

        /// <summary>
        /// Async form of the buffered write. The token is checked once before the write. The write
        /// itself is synchronous, so cancelling after that check does not stop it.
        /// </summary>
        async Task<AFErrors<AFValue>> RemoteUpdateValuesInternalBufferAsync(Events mdaEvents, CancellationToken ct)
        {
            AFErrors<AFValue> errors = null;
            try
            {
                ct.ThrowIfCancellationRequested();

                PIBuffer.WriteEvents(mdaEvents);
            }
            catch (OperationCanceledException cancel)
            {
                // Cancellation is rethrown before the general catch. Callers therefore get an
                // OperationCanceledException and not a converted PI exception.
                throw cancel;
            }
            catch (Exception ex)
            {
                PIException.ConvertAndThrowException(this, ex);
                throw;
            }

            return errors;
        }

        /// <summary>
        /// Tries to queue the events in PIBuffer. If the buffer declines them, the values are sent
        /// directly through RemoteUpdateValuesInternal with the same option. Only that direct path
        /// can return per-value errors. A queued write returns null.
        /// </summary>
        AFErrors<AFValue> RemoteUpdateValuesInternalBufferIfPossible(IList<AFValue> values, Events mdaEvents, AFUpdateOption? option)
        {
            AFErrors<AFValue> errors = null;
            try
            {
                // write events to buffer for deferred sending
                bool queued = PIBuffer.WriteEventsIfPossible(mdaEvents);
                // A false result means nothing was queued, so the direct write is the only
                // delivery of these events.
                if (!queued)
                    return RemoteUpdateValuesInternal(values, mdaEvents, option);
            }
            catch (Exception ex)
            {
                PIException.ConvertAndThrowException(this, ex);
                throw;
            }

            return errors;
        }

        /// <summary>
        /// Async counterpart of RemoteUpdateValuesInternalBufferIfPossible. The token is checked
        /// before queuing, and the fallback awaits the async direct write with
        /// ConfigureAwait(false) so it does not need the caller's context.
        /// </summary>
        async Task<AFErrors<AFValue>> RemoteUpdateValuesInternalBufferIfPossibleAsync(IList<AFValue> values, Events mdaEvents, AFUpdateOption? option, CancellationToken ct)
        {
            AFErrors<AFValue> errors = null;
            try
            {
                ct.ThrowIfCancellationRequested();

                // write events to buffer for deferred sending
                bool queued = PIBuffer.WriteEventsIfPossible(mdaEvents);
                if (!queued)
                    return await RemoteUpdateValuesInternalAsync(values, mdaEvents, option, ct).ConfigureAwait(false);
            }
            catch (OperationCanceledException cancel)
            {
                throw cancel;
            }
            catch (Exception ex)
            {
                PIException.ConvertAndThrowException(this, ex);
                throw;
            }

            return errors;
        }

        /// <summary>
        /// VerifyNotInReadOnlyMode runs first and may throw. After that, the method returns false
        /// only for a collective that is not a direct connection and has AllowWriteValues off. A
        /// standalone server or a direct connection returns true.
        /// </summary>
        internal bool CheckAllowWriteValues()
        {
            VerifyNotInReadOnlyMode("WriteData");
            if (Collective != null && !Collective.IsDirectConnect && !Collective.AllowWriteValues)
                return false;
            return true;
        }

        #endregion


        #region Internal Data Engine

        /// <summary>
        /// Evaluates the expression at the events PIExpression.GetEvents returns between the start
        /// and end times. Unlike the interval methods, it does not reverse the result for a
        /// backward range.
        /// </summary>
        internal AFValues CalculateAtRecordedValues(String expression, AFTimeRange timeRange)
        {
            // Makes sure the connection is up before Channel is used. Every calculation method in
            // this file begins the same way.
            AutoConnect(true, false);

            try
            {
                AFValues results = null;
                results = PIPoint.AFValueCollectionToAFValues(PIExpression.GetEvents(Channel, timeRange.StartTime, timeRange.EndTime, expression, EventFactoryWithoutPostProcessing));
                return results;
            }
            catch (Exception ex)
            {
                PIException.ConvertAndThrowException(this, ex);
                throw;
            }
        }

        /// <summary>
        /// Evaluates the expression at evenly spaced times across the range. Server interpolation
        /// is used when the spacing fits a single interval definition; otherwise the timestamps are
        /// built locally and evaluated with CalculateAtTimes.
        /// </summary>
        internal AFValues CalculateAtIntervals(String expression, AFTimeRange timeRange, AFTimeSpan sampleInterval)
        {
            AutoConnect(true, false);

            try
            {
                bool reverseOrder = false;
                IReadOnlyCollection<AFValue> results = null;
                AFValues values = null;

                // The backward-range flag is taken once and applied at each return point, since
                // results are always produced in forward order.
                reverseOrder = timeRange.StartTime > timeRange.EndTime;

                // A range can split into several interval definitions. One definition is passed to
                // the server as a start, an end and a sample count.
                var intervalDefinitions = sampleInterval.GetEvenTimeIntervalDefinitions(timeRange);
                if (intervalDefinitions.Count == 1)
                {
                    // Both endpoints are sampled, so there is one more sample than intervals. For
                    // example, one hour in 10-minute steps has 6 intervals and 7 samples.
                    int numSamples = intervalDefinitions[0].NumberOfIntervals + 1;
                    // For sub-second spacing, timestamps are generated locally and evaluated one
                    // by one through CalculateAtTimes instead of the server's interpolated call.
                    if (PIPoint.IsSubSecondInterpolatedQuery(intervalDefinitions[0].Range, numSamples))
                    {
                        var subSecondTimes = AFTime.GenerateEvenTimestamps(intervalDefinitions[0].Range, numSamples);
                        values = CalculateAtTimes(expression, subSecondTimes);
                        if (reverseOrder)
                            values.Reverse();
                        return values;
                    }

                    results = PIExpression.GetInterpolatedEvents(Channel, intervalDefinitions[0].Range.StartTime, intervalDefinitions[0].Range.EndTime, numSamples, expression, EventFactoryWithoutPostProcessing);

                }
                else if (intervalDefinitions.Count > 1)
                {
                    // Several definitions are flattened into one list of timestamps and evaluated
                    // at those exact times.
                    var sampleTimes = AFData.IntervalDefinitionsToTimestamps(intervalDefinitions);
                    values = CalculateAtTimes(expression, sampleTimes);
                    if (reverseOrder)
                        values.Reverse();
                    return values;
                }

                // The result of the single-definition server interpolation is converted here. The
                // other paths have already returned.
                values = PIPoint.AFValueCollectionToAFValues(results);
                if (reverseOrder)
                    values.Reverse();
                return values;
            }
            catch (Exception ex)
            {
                PIException.ConvertAndThrowException(this, ex);
                throw;
            }
        }

        /// <summary>
        /// Copies the AFTime list into DateTime values through implicit conversion. The same
        /// DateTime list is passed both to the query and to the conversion of its results.
        /// </summary>
        internal AFValues CalculateAtTimes(String expression, IList<AFTime> times)
        {
            AutoConnect(true, false);
            try
            {
                var times2 = new List<DateTime>();
                foreach (var time in times)
                    times2.Add(time);

                AFValues values = null;
                values = PIPoint.AFValueCollectionToAFValues(
                    PIExpression.GetEvents(Channel, times2, expression, EventFactoryWithoutPostProcessing), times2);

                return values;
            }
            catch (Exception ex)
            {
                PIException.ConvertAndThrowException(this, ex);
                throw;
            }
        }

        /// <summary>
        /// Computes the requested summary types for each summaryDuration interval. The result maps
        /// each summary type to its own list of values.
        /// </summary>
        internal IDictionary<AFSummaryTypes, AFValues> CalculateSummaries(String expression, AFTimeRange timeRange, AFTimeSpan summaryDuration, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFSampleType sampleType, AFTimeSpan sampleInterval, AFTimestampCalculation timeType)
        {
            AutoConnect(true, false);

            var reverseOrder = timeRange.StartTime > timeRange.EndTime;

            List<DateTime> intervalTimes;
            List<int> numIntervals;
            List<AFTime> resultTimes;

            // Fills three lists: the boundaries and interval counts for the server call, and every
            // boundary time, which is trimmed below to stamp results.
            IntervalDefinitionsToSummaryArrays(summaryDuration.GetEvenTimeIntervalDefinitions(timeRange), out intervalTimes, out numIntervals, out resultTimes);
            var summariesHelper = new AFSummaryTypesHelper(summaryType);

            // The cast requires the AFCalculationBasis values to line up with CalculationBasis.
            CalculationBasis piCalcBasis = (CalculationBasis)calcBasis;
            // A backward range with event weighting and more than one summary interval (more than
            // two boundary times) switches to EventWeightedDiscrete.
            if (reverseOrder && calcBasis == AFCalculationBasis.EventWeighted && resultTimes.Count > 2)
                piCalcBasis = CalculationBasis.EventWeightedDiscrete;

            IEnumerable<PISummaryResultWrapper> results;
            // Interval sampling summarizes each interval directly. Any other sample type adds
            // sub-interval sample times built from sampleInterval over the whole range.
            if (sampleType == AFSampleType.Interval)
            {
                results = PIExpression.GetSummary(Channel, intervalTimes, numIntervals, false, summariesHelper.PISummariesType, piCalcBasis, expression, AFFromPISummaryResultFactory.Instance);
            }
            else
            {
                var subIntervalTimes = new List<DateTime>();
                var subIntervalCount = new List<int>();
                // Starts with the first sub-interval start, then adds each definition's end and a
                // count of its intervals plus one. For example, one definition from 0 to 60
                // minutes with 6 intervals gives times [0, 60] and counts [7].
                var subIntervals = sampleInterval.GetEvenTimeIntervalDefinitionsInternal(timeRange, true);
                // Reads subIntervals[0] directly, so at least one sub-interval definition is
                // required.
                subIntervalTimes.Add(subIntervals[0].Range.StartTime);
                foreach (var timeInterval in subIntervals)
                {
                    subIntervalTimes.Add(timeInterval.Range.EndTime);
                    subIntervalCount.Add(timeInterval.NumberOfIntervals + 1);
                }

                results = PIExpression.GetSummary(Channel, intervalTimes, numIntervals, false, summariesHelper.PISummariesType, piCalcBasis, expression, subIntervalTimes, subIntervalCount, AFFromPISummaryResultFactory.Instance);
            }

            // Auto is passed on as a flag so ConvertSummaryResults can work out each summary's
            // time. The list trimming below still runs for Auto.
            var calcAllSummaryTime = timeType == AFTimestampCalculation.Auto;
            // resultTimes holds every boundary, including the final end. For boundaries [0, 10,
            // 20], MostRecentTime removes the first and keeps the ends [10, 20]; every other
            // choice removes the last and keeps the starts [0, 10].
            if (timeType == AFTimestampCalculation.MostRecentTime)
                resultTimes.RemoveAt(0);
            else
                resultTimes.RemoveAt(resultTimes.Count - 1); // remove the output time from list of time stamps for each result

            var summaries = ConvertSummaryResults(results, summariesHelper, resultTimes, calcAllSummaryTime);
            // Each summary type has its own list, and each list is reversed to match a backward
            // range.
            if (reverseOrder)
            {
                foreach (var item in summaries)
                {
                    item.Value.Reverse();
                }
            }

            return summaries;
        }

        /// <summary>
        /// For each pair of consecutive boundary times, asks TimeTrue how many seconds the
        /// expression was true and turns that into a percentage. A percent-good value for the same
        /// interval goes to the out list in step.
        /// </summary>
        internal AFValues CalculatePercentTrue(String expression, AFTimeRange timeRange, AFTimeSpan calculationInterval, AFTimeSpan MinSampleInterval, AFTimestampCalculation timeType, out AFValues PercentGoodResult)
        {
            AutoConnect(true, false);

            try
            {
                var PercentTrueResult = new AFValues();
                PercentGoodResult = new AFValues();
                bool reverseOrder = timeRange.StartTime > timeRange.EndTime;

                var intervalTimes =
                   AFData.IntervalDefinitionsToTimestamps(calculationInterval.GetEvenTimeIntervalDefinitions(timeRange));
                TimeSpan minSampleInMilliseconds = MinSampleInterval.ToTimeSpan();

                int intervalCount = 1;
                // Earliest and Auto stamp each result at its interval start. Every other option
                // stamps it at the interval end.
                bool timeStampEarliest = (timeType == AFTimestampCalculation.EarliestTime) || (timeType == AFTimestampCalculation.Auto);
                int numIntervals = intervalTimes.Count;
                // intervalTimes[0] requires at least one timestamp. With only one timestamp the
                // loop never runs and both lists come back empty.
                DateTime startTime = intervalTimes[0];
                for (int i = 1; i < numIntervals; i++)
                {
                    DateTime endTime = intervalTimes[i];
                    var time = endTime - startTime;
                    double percentGood;
                    // The sample count is the interval length divided by MinSampleInterval,
                    // rounded by Convert.ToInt32. For example, 3600 s / 60 s gives 60. A zero
                    // MinSampleInterval makes the quotient infinite or NaN, which Convert.ToInt32
                    // rejects with an OverflowException.
                    intervalCount = Convert.ToInt32(time.TotalSeconds / minSampleInMilliseconds.TotalSeconds);

                    AFValue result;
                    AFValue percentGoodResult;
                    AFTime eventTime = timeStampEarliest ? startTime : endTime;
                    try
                    {
                        // The percentage is the seconds true divided by the interval's seconds,
                        // times 100. For example, 900 s true in a 3600 s interval gives 25.
                        result = new AFValue((PIExpression.TimeTrue(Channel, startTime, endTime, expression, intervalCount, out percentGood) / time.TotalSeconds) * 100, eventTime);
                        percentGoodResult = new AFValue(percentGood, eventTime);
                    }
                    catch (OSIsoft.PI.Net.PIException ex)
                    {
                        // A PI error in one interval becomes a Bad value in both lists at that
                        // time, so the other intervals still get results. Any other exception goes
                        // to the outer catch and ends the whole call.
                        var exception = PIException.ConvertToPIException(this, ex);
                        result = new AFValue(exception, eventTime, null, AFValueStatus.Bad);
                        percentGoodResult = new AFValue(exception, eventTime, null, AFValueStatus.Bad);
                    }

                    PercentTrueResult.Add(result);
                    PercentGoodResult.Add(percentGoodResult);

                    // The end of this interval becomes the start of the next, so the intervals
                    // join with no gaps.
                    startTime = endTime;
                }

                // Both lists are reversed together so their entries stay paired by position.
                if (reverseOrder)
                {
                    PercentTrueResult.Reverse();
                    PercentGoodResult.Reverse();
                }

                return PercentTrueResult;
            }
            catch (Exception ex)
            {
                PIException.ConvertAndThrowException(this, ex);
                throw;
            }
        }

        #endregion

        #region General Support

        /// <summary>
        /// Returns one flag per PIServerFeature value, in the order Enum.GetValues gives them.
        /// Index i of the result refers to the i-th value of that enum. Features not handled below
        /// are false, and the version out-values are discarded.
        /// </summary>
        internal bool[] RemoteSupports()
        {
            Array values = Enum.GetValues(typeof(PIServerFeature));
            var supports = new bool[values.Length];

            for (int i = 0; i < supports.Length; i++)
            {
                Version version;
                switch ((PIServerFeature)values.GetValue(i))
                {
                    case PIServerFeature.WindowsSecurity:
                        supports.SetValue(VersionExtensions.SupportWindowsSecurity(Channel.ServerVersion, out version), i);
                        break;
                    case PIServerFeature.BulkDataAccess:
                        supports.SetValue(VersionExtensions.SupportBulkDataAccess(Channel.ServerVersion, out version), i);
                        break;
                    case PIServerFeature.BulkSummary:
                        supports.SetValue(VersionExtensions.SupportBulkSummary(Channel.ServerVersion, out version), i);
                        break;
                    case PIServerFeature.FutureData:
                        supports.SetValue(VersionExtensions.SupportFutureData(Channel.ServerVersion, out version), i);
                        break;
                    case PIServerFeature.TimeSeriesDataPipe:
                        supports.SetValue(VersionExtensions.SupportTimeSeriesUpdates(Channel.ServerVersion, out version), i);
                        break;
                    case PIServerFeature.DeleteRange:
                    case PIServerFeature.DataArchive_ReplaceRange:
                        // Replacing a range is a range delete followed by the new events.
                        // Range delete needs the connected server's version to support it. In a
                        // collective, the combined collective flag then decides.
                        if (VersionExtensions.SupportRangeDeleteEvent(Channel.ServerVersion, out version))
                        {
                            // In a collective, the collective-wide flag overrides the connected
                            // server's own support.
                            if (Collective != null)
                            {
                                // We need to combine the support on the connected server with the support on all of the collective members
                                supports.SetValue(Collective.Collective.SupportsRangeDelete, i);
                            }
                            else
                            {
                                // we already know connected server supports range delete
                                supports.SetValue(true, i);
                            }
                        }
                        else
                        {
                            supports.SetValue(false, i);
                        }
                        break;
                    case PIServerFeature.BulkRecordedValuesAtTimes:
                        supports.SetValue(VersionExtensions.SupportBulkArchiveEventsByTimeRetrieval(Channel.ServerVersion, out version), i);
                        break;
                    default:
                        supports.SetValue(false, i);
                        break;
                }
            }
            return supports;
        }

        /// <summary>
        /// Creates a PIPoint tied to this server from a stream and its attribute pairs.
        /// </summary>
        internal PIPoint StreamFactory(Stream stream, IEnumerable<KeyValuePair<StreamAttributeIdentifier, object>> attrList)
        {
            return new PIPoint(this, stream, attrList);
        }


        #endregion

        #endregion

        #region Properties

        #region General Properties

        /// <summary>
        /// Returns the event factory that every PIExpression call in this file passes in.
        /// </summary>
        internal EventFactoryWithoutPostProcessing EventFactoryWithoutPostProcessing { get { return _eventFactoryWithoutPostProcessing; } }

        #endregion

        #endregion


        /// <summary>
        /// Maps an event's state flags to an AFValueStatus and builds the AFValue. In the good
        /// branch, Questionable replaces Good, and substitution adds UncertainSubstituteValue when
        /// questionable or Substituted otherwise. Annotation adds Annotated. A digital state
        /// becomes its state-set value. A null value becomes a system NoDataFound value, which
        /// drops the computed status.
        /// </summary>
        internal AFValue ConvertMDAEvent(DateTime timestamp, EventState state, object eventValue, Event eventAnnotation)
        {
            AFValue convertedEvent = null;
            long aftimeTicks = timestamp.Ticks;

            bool hasAnnotations = state.IsAnnotated;

            if (state.IsGood())
            {
                AFValueStatus valueStatus = AFValueStatus.Good;
                if (state.IsQuestionable)
                {
                    valueStatus = AFValueStatus.Questionable;
                    if (state.IsSubstituted)
                    {
                        valueStatus |= AFValueStatus.UncertainSubstituteValue;
                    }
                }
                else if (state.IsSubstituted)
                {
                    valueStatus |= AFValueStatus.Substituted;
                }

                if (hasAnnotations)
                {
                    valueStatus |= AFValueStatus.Annotated;
                }

                if (state.HasState())
                {
                    convertedEvent = new AFValue(StateSets.GetDigitalState(state.StateSet, state.State), aftimeTicks, valueStatus);
                }
                else if (eventValue == null)
                {
                    convertedEvent = AFValue.CreateSystemNoDataFound(null, new AFTime(aftimeTicks));
                }
                else
                {
                    convertedEvent = new AFValue(eventValue, aftimeTicks, valueStatus);
                }
            }
            else
            {
                // In the bad branch, substitution sets SubstatusMask, and there is no questionable
                // distinction.
                AFValueStatus valueStatus = AFValueStatus.Bad;
                if (hasAnnotations)
                {
                    valueStatus |= AFValueStatus.Annotated;
                }
                if (state.IsSubstituted)
                {
                    valueStatus |= AFValueStatus.SubstatusMask;
                }

                // For a server error, PIStatus codes -30200 and -11032 become NoDataFound, and any
                // other PIStatus becomes its exception stored as the value. Values that are not
                // PIStatus are kept as they are.
                if (state.IsServerError())
                {
                    if (eventValue.GetType() == typeof(PIStatus))
                    {
                        PIStatus mdaStatus = (PIStatus)eventValue;
                        if (mdaStatus.Code == -30200 || mdaStatus.Code == -11032)
                        {
                            convertedEvent = AFValue.CreateSystemNoDataFound(null, new AFTime(aftimeTicks));
                        }
                        else
                        {
                            convertedEvent = new AFValue(
                                ConvertPIStatusToException(this, mdaStatus),
                                aftimeTicks,
                                valueStatus);
                        }
                    }
                    else
                    {
                        convertedEvent = new AFValue(eventValue, aftimeTicks, valueStatus);
                    }
                }
                else if (state.HasState())
                {
                    // Bad states are first looked up in the system state set. The point's own
                    // state set is used only when that lookup finds nothing.
                    AFEnumerationValue enumValue = AFEnumerationSet.SystemStateSet.GetByValue(state.State);
                    if (enumValue == null)
                        enumValue = StateSets.GetDigitalState(state.StateSet, state.State);
                    convertedEvent = new AFValue(enumValue, aftimeTicks, valueStatus);
                }
                else
                {
                    convertedEvent = new AFValue(eventValue, aftimeTicks, valueStatus);
                }
            }

            // Annotated events carry a PIAnnotationHandle built from this server's ID and the
            // annotation event, stored in AdditionalInfo.
            if (hasAnnotations)
            {
                convertedEvent.AdditionalInfo = new PIPoint.PIAnnotationHandle(ID, eventAnnotation);
            }

            return convertedEvent;
        }

        /// <summary>
        /// Follows the same status rules as the overload above, but reads the flags from the Event
        /// itself. A digital state is recognized by its Value being an EventState.
        /// </summary>
        internal AFValue ConvertMDAEvent(Event mdaEvent)
        {
            AFValue convertedEvent = null;

            long aftimeTicks = mdaEvent.TimeStamp.Ticks;

            bool hasAnnotations = mdaEvent.IsAnnotated;

            if (mdaEvent.IsGood)
            {
                AFValueStatus valueStatus = AFValueStatus.Good;
                if (mdaEvent.IsQuestionable)
                {
                    valueStatus = AFValueStatus.Questionable;
                    if (mdaEvent.IsSubstituted)
                    {
                        valueStatus |= AFValueStatus.UncertainSubstituteValue;
                    }
                }
                else if (mdaEvent.IsSubstituted)
                {
                    valueStatus |= AFValueStatus.Substituted;
                }

                if (hasAnnotations)
                {
                    valueStatus |= AFValueStatus.Annotated;
                }

                object tempValue = mdaEvent.Value;
                if (tempValue is EventState)
                {
                    EventState state = (EventState)tempValue;
                    convertedEvent = new AFValue(StateSets.GetDigitalState(state.StateSet, state.State), aftimeTicks, valueStatus);
                }
                else if (tempValue == null)
                {
                    convertedEvent = AFValue.CreateSystemNoDataFound(null, new AFTime(aftimeTicks));
                }
                else
                {
                    convertedEvent = new AFValue(tempValue, aftimeTicks, valueStatus);
                }
            }
            else
            {
                // This flag keeps the NoDataFound value from being overwritten by the general
                // server-error assignment below.
                bool noDataFound = false;
                object tempValue = mdaEvent.Value;
                AFValueStatus valueStatus = AFValueStatus.Bad;
                if (hasAnnotations)
                {
                    valueStatus |= AFValueStatus.Annotated;
                }
                if (mdaEvent.IsSubstituted)
                {
                    valueStatus |= AFValueStatus.SubstatusMask;
                }

                if (mdaEvent.IsServerError)
                {
                    if (tempValue.GetType() == typeof(PIStatus))
                    {
                        PIStatus status = (PIStatus)tempValue;
                        if (status.Code == -30200 || status.Code == -11032)
                        {
                            noDataFound = true;
                            convertedEvent = AFValue.CreateSystemNoDataFound(null, new AFTime(aftimeTicks));
                        }
                        else
                        {
                            // Replacing tempValue means the exception, not the PIStatus, becomes
                            // the stored value.
                            tempValue = ConvertPIStatusToException(this, status);
                        }
                    }
                    if (noDataFound == false)
                    {
                        convertedEvent = new AFValue(tempValue, aftimeTicks, valueStatus);
                    }
                }
                else if (tempValue is EventState)
                {
                    EventState state = (EventState)tempValue;
                    AFEnumerationValue enumValue = AFEnumerationSet.SystemStateSet.GetByValue(state.State);
                    if (enumValue == null)
                        enumValue = StateSets.GetDigitalState(state.StateSet, state.State);
                    convertedEvent = new AFValue(enumValue, aftimeTicks, valueStatus);
                }
                else
                {
                    convertedEvent = new AFValue(tempValue, aftimeTicks, valueStatus);
                }
            }

            if (hasAnnotations)
            {
                convertedEvent.AdditionalInfo = new PIPoint.PIAnnotationHandle(ID, mdaEvent);
            }

            return convertedEvent;

        }

        /// <summary>
        /// Converts normally and then replaces only the timestamp. Value, status and annotation are
        /// kept.
        /// </summary>
        internal AFValue ConvertMDAEvent(Event mdaEvent, AFTime aftime)
        {
            var value = ConvertMDAEvent(mdaEvent);
            value.Timestamp = aftime;
            return value;
        }

        /*
         * Method used to convert a collection of Events from the MDA result into the AF Type.
         */
        internal AFValues ConvertMDAEvents(IReadOnlyCollection<Event> mdaEvents)
        {
            // Capacity is set to the input count, and the output matches the input one to one, in
            // order.
            var results = new AFValues(mdaEvents.Count);

            foreach (Event mdaEvent in mdaEvents)
            {
                var convertedEvent = ConvertMDAEvent(mdaEvent);
                results.Add(convertedEvent);
            }

            return results;
        }

        internal AFValues ConvertMDAEvents(IReadOnlyCollection<Event> mdaEvents, IReadOnlyList<DateTime> times)
        {
            // Each event takes the timestamp at the same position in times, so the two counts must
            // be equal. A mismatch throws ArgumentException before anything is converted.
            if (mdaEvents.Count != times.Count)
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_EventCountMismatch, mdaEvents.Count, times.Count));
            }

            var results = new AFValues(mdaEvents.Count);
            int ii = 0;

            foreach (Event mdaEvent in mdaEvents)
            {
                if (ii >= times.Count)
                    break;
                //Override the time of the source event and use the time given in the parameter.
                AFValue convertedEvent = ConvertMDAEvent(mdaEvent, times[ii]);
                results.Add(convertedEvent);
                ii++;
            }
            return results;
        }

        /*
         * Method used to convert a collection of Events from the MDA result into the AF Type.
         */
        internal AFValues ConvertMDAListEvents(ICollection<Event> mdaEvents, AFTime requestTime, out IDictionary<int, Exception> ptErrors, bool overrideTime = false)
        {
            // ptErrors stays null unless some server error converts to an exception value. Its
            // keys are the event positions in the input.
            ptErrors = null;
            var results = new AFValues(mdaEvents.Count);
            int ii = 0;
            var noErrors = true;

            foreach (Event mdaEvent in mdaEvents)
            {
                AFValue convertedEvent;

                // overrideTime puts requestTime on every event. Server-error events get
                // requestTime below whether or not the flag is set.
                if (overrideTime)
                {
                    convertedEvent = ConvertMDAEvent(mdaEvent, requestTime);
                }
                else
                {
                    convertedEvent = ConvertMDAEvent(mdaEvent);
                }

                // When an error is returned from a bulk operation the event's timestamp is not set correctly,
                // so we take the more accurate requestTime given.
                if (mdaEvent.IsServerError)
                {
                    if (convertedEvent.IsValueException)
                    {
                        if (noErrors)
                        {
                            ptErrors = new Dictionary<int, Exception>();
                            noErrors = false;
                        }

                        // Positions are unique because ii rises on every pass, so Add cannot hit a
                        // duplicate key.
                        ptErrors.Add(ii, convertedEvent.Value as Exception);
                    }

                    convertedEvent.Timestamp = requestTime;
                }

                results.Add(convertedEvent);
                ii++;
            }
            return results;
        }


        /// <summary>
        /// Turns a status that the data archive reports for one item into the exception that the
        /// library hands on for it, with the server's name and retry flag as for thrown errors.
        /// </summary>
        internal static Exception ConvertPIStatusToException(PIServer piServer, PIStatus status)
        {
            // A null status gives a null exception, and PIException is not called.
            if (status == null)
                return null;
            return PIException.ConvertToPIException(piServer, status.ToException());
        }

        /// <summary>
        /// For each definition, adds its start to IntervalTimes, its count to numIntervals, and its
        /// start plus each even step to resultTimes. The final end time is then appended to both
        /// time lists. For example, one definition from 0 to 60 minutes with 3 intervals gives
        /// IntervalTimes [0, 60], numIntervals [3] and resultTimes [0, 20, 40, 60].
        /// </summary>
        internal static void IntervalDefinitionsToSummaryArrays(IList<AFTimeIntervalDefinition> intervalDefinitions, out List<DateTime> IntervalTimes, out List<Int32> numIntervals, out List<AFTime> resultTimes)
        {
            IntervalTimes = new List<DateTime>();
            numIntervals = new List<Int32>();
            resultTimes = new List<AFTime>();

            foreach (var intervalDefinition in intervalDefinitions)
            {
                var start = intervalDefinition.Range.StartTime;
                // Integer division of ticks truncates the step. Within a definition, points sit at
                // start plus multiples of the step. The last boundary is the definition's actual
                // EndTime, so truncation never moves it.
                var tickIncrement = intervalDefinition.Range.Span.Ticks / intervalDefinition.NumberOfIntervals;
                resultTimes.Add(start);
                for (int ii = 1; ii < intervalDefinition.NumberOfIntervals; ii++)
                {
                    var tickSpan = new TimeSpan(tickIncrement * ii);
                    resultTimes.Add(start + tickSpan);
                }

                numIntervals.Add(intervalDefinition.NumberOfIntervals);
                IntervalTimes.Add(start);
            }

            // Indexes the last definition, so an empty list throws here. Only the final EndTime is
            // added, because each later definition's start already marks the end of the one
            // before.
            var lastTime = intervalDefinitions[intervalDefinitions.Count - 1].Range.EndTime;
            IntervalTimes.Add(lastTime);
            resultTimes.Add(lastTime);
            // internally resultTimes contain _ALL_ the time stamps
        }
    }
}
