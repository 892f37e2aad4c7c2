using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using OSIsoft.AF;
using OSIsoft.AF.Time;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Support;
using Resources = OSIsoft.AF.Asset.DataReference.Properties.Resources;
using OSIsoft.AF.Asset.DataReference.Properties;
using OSIsoft.AF.UnitsOfMeasure;


namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Provide access to a PIPoint. Supports read and write.
    /// </summary>
    // Attributes, Config and SinglePIPointConfiguration: see PIPointDR.cs and PIPointDR.Configuration.cs.
    public partial class PIPointDR : PIBaseDR
    {

        #region "AF 2.x Methods"

        /// <summary>
        /// Maps values fetched for a set of requested times onto those times according to mode.
        /// Both lists must already be in ascending time order. Each result copies a value but takes
        /// the requested timestamp; a time with no match gets a NoData system-state value. Modes
        /// not listed in the switch return an empty collection.
        /// </summary>
        private static AFValues TrimValuesBasedOnMode(IList<AFTime> inTimes, AFValues tempValues,
            AFRetrievalMode mode)
        {
            AFValues outValues = new AFValues();
            int valuesIndex = 0;
            int timesIndex = 0;
            switch (mode)
            {
                // inTimes and tempValues have been ordered before we leave impl for data reference
                // So no need to check for ordering here again. Assume the shorter list is the one to loop through
                case AFRetrievalMode.AtOrBefore:
                case AFRetrievalMode.AtOrAfter:
                case AFRetrievalMode.Exact:

                    // Each pass fills exactly one output slot for inTimes[timesIndex]; the loop
                    // stops when either list runs out, so if values run out first the remaining
                    // requested times get no entry at all and the result can be shorter than
                    // inTimes.
                    while (timesIndex < inTimes.Count && valuesIndex < tempValues.Count)
                    {
                        if (mode == AFRetrievalMode.Exact)
                        {
                            // Skips values that are both earlier than the requested time and
                            // farther than 150 ticks from it. The tolerance is 150 ticks, which is
                            // 15 microseconds, because one tick is 100 ns.
                            while ((valuesIndex < tempValues.Count) &&
                                (Math.Abs((tempValues[valuesIndex].Timestamp - inTimes[timesIndex]).Ticks) > 150L) &&
                                (tempValues[valuesIndex].Timestamp < inTimes[timesIndex]))
                            {
                                valuesIndex++;
                            }

                            // A value within 150 ticks on either side counts as a match. For
                            // example, a requested time of 10:00:00.0000000 matches a value at
                            // 10:00:00.0000140 (140 ticks away) but not one at 10:00:00.0000160
                            // (160 ticks away).
                            if ((valuesIndex >= 0) && (valuesIndex < tempValues.Count) &&
                                (Math.Abs((tempValues[valuesIndex].Timestamp - inTimes[timesIndex]).Ticks) <= 150L))
                            {
                                // The output value is a copy carrying the requested timestamp
                                // rather than the archive timestamp, so callers can line results
                                // up one-to-one with inTimes.
                                AFValue val = new AFValue(tempValues[valuesIndex]);
                                val.Timestamp = inTimes[timesIndex];
                                outValues.Add(val);
                            }
                            else
                                outValues.Add(AFValue.CreateSystemStateValue(AFSystemStateCode.NoData, inTimes[timesIndex]));
                        }
                        else
                        {
                            if (mode == AFRetrievalMode.AtOrAfter)
                            {
                                // Advances to the first value at or after the requested time;
                                // valuesIndex is never reset, so later requested times continue
                                // from here, which relies on both lists being ascending.
                                while ((valuesIndex < tempValues.Count) && (tempValues[valuesIndex].Timestamp < inTimes[timesIndex]))
                                {
                                    ++valuesIndex;
                                }

                                // When the scan stops on a value, that value is at or after the
                                // requested time and is taken; otherwise NoData is returned.
                                if ((valuesIndex >= 0) && (valuesIndex < tempValues.Count))
                                {
                                    AFValue val = new AFValue(tempValues[valuesIndex]);
                                    val.Timestamp = inTimes[timesIndex];
                                    outValues.Add(val);
                                }
                                else
                                    outValues.Add(AFValue.CreateSystemStateValue(AFSystemStateCode.NoData, inTimes[timesIndex]));

                            }
                            else if (mode == AFRetrievalMode.AtOrBefore)
                            {
                                // Stops just past the last value whose time is at or before the
                                // requested time; equal timestamps are consumed, unlike the
                                // AtOrAfter scan, which stops on them.
                                while ((valuesIndex < tempValues.Count) && (tempValues[valuesIndex].Timestamp <= inTimes[timesIndex]))
                                {
                                    ++valuesIndex;
                                }

                                if ((valuesIndex >= 0) && (valuesIndex < tempValues.Count))
                                {
                                    // Steps back onto the last value at or before the requested
                                    // time. If the very first value is already later than the
                                    // requested time, index 0 is still used, so a later value is
                                    // returned.
                                    if (valuesIndex != 0) valuesIndex--;
                                    AFValue val = new AFValue(tempValues[valuesIndex]);
                                    val.Timestamp = inTimes[timesIndex];
                                    outValues.Add(val);
                                }
                                else if (valuesIndex == tempValues.Count && tempValues[valuesIndex - 1].Timestamp <= inTimes[timesIndex])
                                {
                                    // in this specific case, we can reduce an index by 1
                                    // and still be "at or before" the last value
                                    valuesIndex--;
                                    AFValue val = new AFValue(tempValues[valuesIndex]);
                                    val.Timestamp = inTimes[timesIndex];
                                    outValues.Add(val);
                                }
                                else
                                    outValues.Add(AFValue.CreateSystemStateValue(AFSystemStateCode.NoData, inTimes[timesIndex]));
                            }
                        }
                        timesIndex++;
                    }
                    break;

                case AFRetrievalMode.Before:
                case AFRetrievalMode.After:

                    // Before and After walk both lists from the end backwards, so outValues is
                    // built newest-first and reversed after the loop.
                    valuesIndex = tempValues.Count - 1;
                    timesIndex = inTimes.Count - 1;
                    for (; timesIndex >= 0 && valuesIndex >= 0; timesIndex--)
                    {
                        if (mode == AFRetrievalMode.After)
                        {
                            // Moves back to the last value at or before the requested time, again
                            // keeping valuesIndex across iterations for the next, earlier
                            // requested time.
                            while (valuesIndex >= 0 && tempValues[valuesIndex].Timestamp > inTimes[timesIndex])
                            {
                                --valuesIndex;
                            }

                            if ((valuesIndex >= 0) && (valuesIndex < tempValues.Count))
                            {
                                // When the last value in the list is itself at or before the
                                // requested time, nothing comes after it in the fetched set, so
                                // the slot gets NoData.
                                if (!(valuesIndex == tempValues.Count - 1 && tempValues[valuesIndex].Timestamp <= inTimes[timesIndex]))
                                {
                                    // Steps forward to the first value strictly after the
                                    // requested time. This step is skipped only when valuesIndex
                                    // is already the last index.
                                    if (valuesIndex != tempValues.Count - 1)
                                    {
                                        valuesIndex++;
                                    }

                                    AFValue val = new AFValue(tempValues[valuesIndex]);
                                    val.Timestamp = inTimes[timesIndex];
                                    outValues.Add(val);
                                    continue;
                                }
                            }
                            // Also reached when the backward scan ran past the start (valuesIndex
                            // < 0); after that, the for condition ends the loop, so earlier
                            // requested times get no slot.
                            outValues.Add(AFValue.CreateSystemStateValue(AFSystemStateCode.NoData, inTimes[timesIndex]));
                        }
                        else if (mode == AFRetrievalMode.Before)
                        {
                            // Moves back past every value at or after the requested time, so equal
                            // timestamps are excluded as Before requires.
                            while (valuesIndex >= 0 && tempValues[valuesIndex].Timestamp >= inTimes[timesIndex])
                            {
                                --valuesIndex;
                            }
                            if (valuesIndex >= 0 && valuesIndex < tempValues.Count)
                            {
                                // Takes the last value earlier than the requested time.
                                AFValue val = new AFValue(tempValues[valuesIndex]);
                                val.Timestamp = inTimes[timesIndex];
                                outValues.Add(val);
                            }
                            else if (valuesIndex < 0 && tempValues[0].Timestamp >= inTimes[timesIndex])
                            {
                                ++valuesIndex;
                                AFValue val = new AFValue(tempValues[valuesIndex]);
                                val.Timestamp = inTimes[timesIndex];
                                outValues.Add(val);
                            }
                            else
                            {
                                outValues.Add(AFValue.CreateSystemStateValue(AFSystemStateCode.NoData, inTimes[timesIndex]));
                            }
                        }
                    }
                    // Restores ascending order to match inTimes, since the Before/After branch
                    // appended results from the latest requested time to the earliest.
                    outValues.Reverse();
                    break;
            }

            return outValues;
        }

        #endregion 

        #region AF 3.0 Methods

        /// <summary>
        /// Override for the Summary function for the PIPoint data reference.
        /// </summary>
        /// <param name="timeRange">The interval to calculate the summary over.</param>
        /// <param name="summaryType">The type(s) of statistics to calculate.</param>
        /// <param name="calcBasis">The basis to use for the calculation.</param>
        /// <param name="timeType">The type of timestamp to use in the returned summary.</param>
        /// <returns>A IDictionary<AFSummaryTypes, AFValue> containing zero or more results from 
        /// out-of-the-box summary calculations. If no valid data exists, then all contents will be null.</returns>
        public override IDictionary<AFSummaryTypes, AFValue> Summary(AFTimeRange timeRange, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFTimestampCalculation timeType)
        {
            // Resolves the configuration for this call; the null argument is passed straight
            // through as given.
            SinglePIPointResolvedConfiguration resolvedConfig = GetSinglePIPointResolvedConfiguration(null);
            // retrieve and ensure validity of PIPoint
            if (!resolvedConfig.GetPIPointValidated(out PIPoint ptPIPoint, out UOM uomOut))
            {
                return null; // no pi point
            }

            // prepare to re-try up to 1 time for PIPointInvalidExceptions.
            IDictionary<AFSummaryTypes, AFValue> rangeResults = null;
            // call on PIPoint
            bool fIsRelativeTimeValue = false;
            AFTimeSpan tSpanApplied = default(AFTimeSpan);
            // The point-type check can be the first call to touch the point, so a stale point is
            // detected here and re-resolved once before the summary is requested.
            try
            {
                CheckSummaryTypeAgainstPointType(summaryType, ptPIPoint);
            }
            catch (PIPointInvalidException)
            {
                // Re-resolves the point and replaces resolvedConfig, ptPIPoint and uomOut. A
                // second PIPointInvalidException from the retry is not caught and reaches the
                // caller.
                if (!HandleInvalidPtID(out resolvedConfig, out ptPIPoint, out uomOut))
                {
                    return null;
                }
                CheckSummaryTypeAgainstPointType(summaryType, ptPIPoint);
            }
            // For a relative-time attribute this shifts the range that is queried, and
            // tSpanApplied holds the shift that is added back onto the result timestamps further
            // down.
            timeRange = (AFTimeRange)CheckRelativeConfig(resolvedConfig.Configuration, out fIsRelativeTimeValue, out tSpanApplied, timeRange);
            try
            {
                rangeResults = ptPIPoint.Summary(timeRange, summaryType, calcBasis, timeType);
            }
            catch (PIPointInvalidException)
            {
                if (!HandleInvalidPtID(out resolvedConfig, out ptPIPoint, out uomOut))
                {
                    return null;
                }
                // call on PIPoint
                rangeResults = ptPIPoint.Summary(timeRange, summaryType, calcBasis, timeType);
            }
            // Moves result timestamps back into the caller's time frame. rangeResults cannot be
            // null here unless PIPoint.Summary returns null, which the loop would not tolerate.
            if (fIsRelativeTimeValue)
            {
                foreach (var rangeResultObj in rangeResults)
                {
                    rangeResultObj.Value.Timestamp += tSpanApplied;
                }
            }
            return rangeResults;
        }

        /// <summary>
        /// PIPoint version of Summaries method
        /// </summary>
        /// <param name="timeRange">The time range to return values.</param>
        /// <param name="summaryDuration">The duration over which to calculate the summaries.</param>
        /// <param name="summaryType">The type(s) of summaries to calculate.</param>
        /// <param name="calcBasis">The basis to use for the calculation.</param>
        /// <param name="timeType">The type of timestamp to use in the returned summary.</param>
        /// <returns>An array of AFValues.</returns>
        public override IDictionary<AFSummaryTypes, AFValues> Summaries(AFTimeRange timeRange, AFTimeSpan summaryDuration, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFTimestampCalculation timeType)
        {
            SinglePIPointResolvedConfiguration resolvedConfig = GetSinglePIPointResolvedConfiguration(null);

            // retrieve and ensure validity of PIPoint
            if (!resolvedConfig.GetPIPointValidated(out PIPoint ptPIPoint, out UOM uomOut))
            {
                return null; // no pi point
            }
            IDictionary<AFSummaryTypes, AFValues> rangeResults = null;
            AFTimeSpan tspanApplied = default(AFTimeSpan);
            bool fIsRelativeTimeValue = false;
            try
            {
                CheckSummaryTypeAgainstPointType(summaryType, ptPIPoint);
            }
            catch (PIPointInvalidException)
            {
                if (!HandleInvalidPtID(out resolvedConfig, out ptPIPoint, out uomOut))
                {
                    return null;
                }
                CheckSummaryTypeAgainstPointType(summaryType, ptPIPoint);
            }
            // The relative offset is applied before fReversed is computed and before the intervals
            // are built, so both reflect the shifted range.
            timeRange = (AFTimeRange)CheckRelativeConfig(resolvedConfig.Configuration, out fIsRelativeTimeValue, out tspanApplied, timeRange);

            // For consistency with AF 2.x SDK
            // if endtime is earlier than start time, the order of the time range is reversed.

            bool fReversed = timeRange.StartTime > timeRange.EndTime;
            IList<AFTimeIntervalDefinition> intervals = summaryDuration.GetEvenTimeIntervalDefinitions(timeRange);
            // A zero-length range yields no intervals; a single interval with the range in
            // ascending order is added so the point still returns one summary per type.
            if (intervals.Count == 0)
            {
                AFTimeRange zeroDurationRange = fReversed ? new AFTimeRange(timeRange.EndTime, timeRange.StartTime) : timeRange;
                intervals.Add(new AFTimeIntervalDefinition(zeroDurationRange, 1));
            }

            // call on PIPoint
            try
            {
                rangeResults = ptPIPoint.Summaries(intervals, fReversed, summaryType, calcBasis, timeType);                
            }
            catch (PIPointInvalidException)
            {
                if (!HandleInvalidPtID(out resolvedConfig, out ptPIPoint, out uomOut))
                {
                    return null;
                }
                rangeResults = ptPIPoint.Summaries(intervals, fReversed, summaryType, calcBasis, timeType);
            }
            if (fIsRelativeTimeValue)
            {
                foreach (var rangeResult in rangeResults)
                {
                    // Shifts every value in each series back by the offset that was applied to the
                    // query range.
                    ApplyRelativeTimeToValues(rangeResult.Value, tspanApplied);
                }
            }
            return rangeResults;
        }
        
        /// <summary>
        /// PIPoint version of FilteredSummaries
        /// </summary>
        /// <param name="timeRange">The time range to return values.</param>
        /// <param name="summaryDuration">The duration over which to calculate the summaries.</param>
        /// <param name="filterExpression">The archive filter to apply.</param>
        /// <param name="summaryType">The type(s) of summaries to calculate.</param>
        /// <param name="calcBasis">The basis to use for the calculation.</param>
        /// <param name="sampleType">The sampling method to use when determining the 
        /// interval end point values.</param>
        /// <param name="sampleInterval">Defines the expression interval when sampleType is 
        /// ExpressionRecordedValues (default value is 1 second).</param>
        /// <param name="timeType">The type of timestamp to use in the returned summary.</param>
        /// <returns>An array of AFValues.</returns>
        public override IDictionary<AFSummaryTypes, AFValues> FilteredSummaries(AFTimeRange timeRange, AFTimeSpan summaryDuration, string filterExpression, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFSampleType sampleType, AFTimeSpan sampleInterval, AFTimestampCalculation timeType)
        {
            // Like Summary and Summaries, this method calls CheckRelativeConfig, so the time range
            // and the returned timestamps are shifted for relative-time attributes.
            SinglePIPointResolvedConfiguration resolvedConfig = GetSinglePIPointResolvedConfiguration(null);

            // retrieve and ensure validity of PIPoint
            if (!resolvedConfig.GetPIPointValidated(out PIPoint ptPIPoint, out UOM uomOut))
            {
                return null; // no pi point
            }
            try
            {
                CheckSummaryTypeAgainstPointType(summaryType, ptPIPoint);
            }
            catch (PIPointInvalidException)
            {
                if (!HandleInvalidPtID(out resolvedConfig, out ptPIPoint, out uomOut))
                {
                    return null;
                }
                CheckSummaryTypeAgainstPointType(summaryType, ptPIPoint);
            }

            // The filter expression is converted against the point's own server, and this happens
            // after any re-resolution, so the server in use is the re-resolved one.
            string filter = ConvertFilter(ptPIPoint.Server, filterExpression);

            bool fIsRelativeTimeValue = false;
            AFTimeSpan tSpanApplied = default(AFTimeSpan);
            timeRange = (AFTimeRange)CheckRelativeConfig(resolvedConfig.Configuration, out fIsRelativeTimeValue, out tSpanApplied, timeRange);

            bool reversed = timeRange.StartTime > timeRange.EndTime;

            IList<AFTimeIntervalDefinition> intervals = summaryDuration.GetEvenTimeIntervalDefinitions(timeRange);
            if (intervals.Count == 0)
            {
                AFTimeRange zeroDurationRange = reversed ? new AFTimeRange(timeRange.EndTime, timeRange.StartTime) : timeRange;
                intervals.Add(new AFTimeIntervalDefinition(zeroDurationRange, 1));
            }

            IDictionary<AFSummaryTypes, AFValues> rangeResults = null;
            // call on PIPoint
            try
            {
                rangeResults = ptPIPoint.FilteredSummaries(intervals, reversed, filter, summaryType, calcBasis, sampleType, sampleInterval, timeType);
            }
            catch (PIPointInvalidException)
            {
                if (!HandleInvalidPtID(out resolvedConfig, out ptPIPoint, out uomOut))
                {
                    return null;
                }
                rangeResults = ptPIPoint.FilteredSummaries(intervals, reversed, filter, summaryType, calcBasis, sampleType, sampleInterval, timeType);
            }
            if (fIsRelativeTimeValue)
            {
                foreach (var rangeResult in rangeResults)
                {
                    ApplyRelativeTimeToValues(rangeResult.Value, tSpanApplied);
                }
            }
            return rangeResults;
        }

        /// <summary>
        /// PIPoint version of UpdateValue method.
        /// </summary>
        /// <param name="value">The value to update. The time is also used by this DR
        /// to determine which PIPoint to update.</param>
        /// <param name="updateOption">Indicates when and how the update method should resolve extended logic. Examples could be
        /// inserting the passed value(s) and when told to replace duplicate timestamps which original and new copies to keep.</param>
        public override void UpdateValue(AFValue value, AFUpdateOption updateOption)
        {
            SinglePIPointResolvedConfiguration resolvedConfig = GetSinglePIPointResolvedConfiguration(null);
            // A buffer option of 0 with false makes the internal method call the point overload
            // that takes no buffer option.
            UpdateValueInternal(resolvedConfig, value, updateOption, 0, false);
        }

        /// <summary>
        /// PIPoint version of UpdateValues with buffering support.
        /// </summary>
        /// <param name="value">The data to be written.</param>
        /// <param name="updateOption">Indicates when and how the update method should resolve
        /// multiple values at the same timestamp.  Relevant for PI2 (replace, merge or insert).
        /// and related to Acknowledge in AF1.</param>
        /// <param name="bufferOption">The buffer option to use when updating (Use buffering or not).</param>
        public override void UpdateValue(AFValue value, AFUpdateOption updateOption, AFBufferOption bufferOption)
        {
            SinglePIPointResolvedConfiguration resolvedConfig = GetSinglePIPointResolvedConfiguration(null);
            // The enum is passed as an int and cast back inside the internal method; the true flag
            // selects the buffered overload.
            UpdateValueInternal(resolvedConfig, value, updateOption, (int)bufferOption, true);
        }

        /// <summary>
        /// Internal method to do PIPoint update.
        /// </summary>
        /// <param name="resolvedConfig">Resolved config for particular thread</param>
        /// <param name="value">Value (with timestamp) to update</param>
        /// <param name="updateOption">Desired update method</param>
        /// <param name="bufferOption">value of buffer option parameter</param>
        /// <param name="callerSupportsBufferOption">True if caller requires our buffering support</param>
        void UpdateValueInternal(SinglePIPointResolvedConfiguration resolvedConfig, AFValue value, AFUpdateOption updateOption, int bufferOption, bool callerSupportsBufferOption)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // retrieve and ensure validity of PIPoint
            if (!resolvedConfig.GetPIPointValidated(out PIPoint ptPIPoint, out UOM uomOut))
            {
                // When no point is configured the write is silently skipped; no exception is
                // thrown.
                return;   // no pi point, no update
            }

            bool fIsRelativeTimeValue = false;
            // The caller's AFValue is modified in place, so its original timestamp is saved here
            // and put back after the write.
            AFTime originalValueTime = value.Timestamp;
            AFTimeSpan tSpanApplied;
            value.Timestamp = (AFTime)CheckRelativeConfig(resolvedConfig.Configuration, out fIsRelativeTimeValue, out tSpanApplied, value.Timestamp);

            // prepare to re-try up to 1 time for PIPointInvalidExceptions.
            try
            {
                if (callerSupportsBufferOption)
                {
                    ptPIPoint.UpdateValue(value, updateOption, (AFBufferOption)bufferOption);
                }
                else
                {
                    ptPIPoint.UpdateValue(value, updateOption);
                }
            }
            catch (PIPointInvalidException)
            {
                // If the point cannot be re-resolved, the method returns without restoring
                // value.Timestamp, so the caller's value keeps the shifted time.
                if (!HandleInvalidPtID(out resolvedConfig, out ptPIPoint, out uomOut))
                {
                    return;
                }

                if (callerSupportsBufferOption)
                {
                    ptPIPoint.UpdateValue(value, updateOption, (AFBufferOption)bufferOption);
                }
                else
                {
                    ptPIPoint.UpdateValue(value, updateOption);
                }
            }
            // Reached only when no exception escapes; an exception from the write or the retry
            // leaves the caller's value with the shifted timestamp.
            if (fIsRelativeTimeValue)
            {
                value.Timestamp = originalValueTime;
            }
        }

        /// <summary>
        /// PIPoint version of UpdateValues
        /// </summary>
        /// <param name="values">The list of AFValues to update.</param>
        /// <param name="updateOption">Indicates when and how the update method should resolve
        /// multiple values at the same timestamp.  Relevant for PI2 (replace, merge or insert).
        /// and related to Acknowledge in AF1.</param>
        /// <returns>Collection of update errors. Null if none. Note that it is possible to
        /// receive less item errors in the AFErrors collection than the number of input
        /// values to update. This occurs when PIPointServer::UpdateValues method raises an 
        /// exception (crashes) while executing. Even when this occurs, it is probable that
        /// some of the input values were successfully updated before PIPointServer::UpdateValues
        /// crashed.</returns>
        public override AFErrors<AFValue> UpdateValues(AFValues values, AFUpdateOption updateOption)
        {
            SinglePIPointResolvedConfiguration resolvedConfig = GetSinglePIPointResolvedConfiguration(null);
            return UpdateValuesInternal(resolvedConfig, values, updateOption, 0, false);
        }

        /// <summary>
        /// PIPoint version of UpdateValues with buffering support.
        /// </summary>
        /// <param name="values">The list of AFValues to update. AFValue to be written.</param>
        /// <param name="updateOption">Indicates when and how the update method should resolve
        /// multiple values at the same timestamp.  Relevant for PI2 (replace, merge or insert).
        /// and related to Acknowledge in AF1.</param>
        /// <param name="bufferOption">The buffer option to use when updating (Use buffering or not).</param>
        /// <returns>Collection of update errors. Null if none. Note that it is possible to
        /// receive less item errors in the AFErrors collection than the number of input
        /// values to update. This occurs when PIPointServer::UpdateValues method raises an 
        /// exception (crashes) while executing. Even when this occurs, it is probable that
        /// some of the input values were successfully updated before PIPointServer::UpdateValues
        /// crashed.</returns>
        public override AFErrors<AFValue> UpdateValues(AFValues values, AFUpdateOption updateOption, AFBufferOption bufferOption)
        {
            SinglePIPointResolvedConfiguration resolvedConfig = GetSinglePIPointResolvedConfiguration(null);
            return UpdateValuesInternal(resolvedConfig, values, updateOption, (int)bufferOption, true);
        }

        /// <summary>
        /// Internal method for handling UpdateValues call to PIPoint
        /// </summary>
        /// <param name="resolvedConfig">Resolved config for particular thread</param>
        /// <param name="values">Values to update</param>
        /// <param name="updateOption">Desired update method</param>
        /// <param name="bufferOption">value of buffer option parameter</param>
        /// <param name="callerSupportsBufferOption">True if caller requires our buffering support</param>
        AFErrors<AFValue> UpdateValuesInternal(SinglePIPointResolvedConfiguration resolvedConfig, AFValues values, AFUpdateOption updateOption, int bufferOption, bool callerSupportsBufferOption)
        {
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            // retrieve and ensure validity of PIPoint
            if (!resolvedConfig.GetPIPointValidated(out PIPoint ptPIPoint, out UOM uomOut))
            {
                return null;   // no pi point, no update
            }
            
            AFErrors<AFValue> valErrors = null;
            // An empty collection makes no server call and returns null, which is the same result
            // as "no errors".
            if (values.Count > 0)
            {
                // prepare to re-try up to 1 time for PIPointInvalidExceptions.
                bool bApplied = false;
                // Shifts the caller's values in place; the shift is undone further down once the
                // write attempt has finished.
                AFTimeSpan tSpanApplied = ApplyTimeOffsetWithinInputValuesIfRelativeAttribute(resolvedConfig, values, out bApplied);
                try
                {
                    // call on PIPoint
                    if (callerSupportsBufferOption)
                    {
                        valErrors = ptPIPoint.UpdateValues(values, updateOption, (AFBufferOption)bufferOption);
                    }
                    else
                    {
                        valErrors = ptPIPoint.UpdateValues(values, updateOption);
                    }

                    if (valErrors != null && valErrors.Errors != null)
                    {
                        // need to decide if this was due to PIPointInvalid
                        IEnumerable<Exception> pipointInvalid = valErrors.Errors.Values.Where(err => err is PIPointInvalidException);
                        // A single per-value PIPointInvalidException triggers re-resolution and
                        // rewriting of the whole collection, not just the values that failed.
                        if (pipointInvalid.Count() > 0)
                        {
                            // we have a PIPointInvalidException, so let's see if we can retry and succeed
                            if (!HandleInvalidPtID(out resolvedConfig, out ptPIPoint, out uomOut))
                            {
                                // Returning here skips the timestamp reversal, so the caller's
                                // values keep the shifted timestamps.
                                return null;    // still cannot get point, so fail
                            }

                            if (callerSupportsBufferOption)
                            {
                                // since we have a new pipoint id from HandleInvalidPtID, let's 
                                // try again on PIPoint
                                valErrors = ptPIPoint.UpdateValues(values, updateOption, (AFBufferOption)bufferOption);
                            }
                            else
                            {
                                // since we have a new pipoint id from HandleInvalidPtID, let's 
                                // try again on PIPoint
                                valErrors = ptPIPoint.UpdateValues(values, updateOption);
                            }
                        }
                    }
                }
                catch (Exception Ex)
                {
                    // deviation. In case of updatevalues, in AF2.0.X version of the SDK, 
                    // an AFErrorCode=PE_INPUT_COLLECTION is returned with a description
                    // mentioning failure of the PI point (on top of the PI Point!=pilist error)
                    valErrors = new AFErrors<AFValue>();
                    foreach (AFValue currentValue in values)
                    {
                        // In AF2 version, the outputs are different than the inputs, making it diff to return a matching list
                        valErrors.AddError(currentValue, Ex);
                    }
                }

                // Restores the caller's timestamps after either success or a caught exception.
                ReverseTimestampsWithinInputValuesIfRelativeAttribute(tSpanApplied, values, bApplied);
            }
            return valErrors;
        }

        /// <summary>
        /// PIPoint version of ReplaceValues.
        /// </summary>
        /// <param name="timeRange">The time range to be replaced.</param>
        /// <param name="values">The values to replace with.</param>
        /// <param name="bufferOption">The buffer option to use when updating (RequestBuffering or DoNotBuffer).</param>
        /// <returns>Collection of update errors. Null if none. Note that it is possible to
        /// receive less item errors in the AFErrors collection than the number of input
        /// values to update. This occurs when PIPointServer::ReplaceValues method raises an
        /// exception (crashes) while executing. Even when this occurs, it is probable that
        /// some of the input values were successfully updated before PIPointServer::ReplaceValues
        /// crashed.</returns>
        public override AFErrors<AFValue> ReplaceValues(AFTimeRange timeRange, AFValues values, AFBufferOption bufferOption)
        {
            SinglePIPointResolvedConfiguration resolvedConfig = GetSinglePIPointResolvedConfiguration(null);

            // retrieve and ensure validity of PIPoint
            if (!resolvedConfig.GetPIPointValidated(out PIPoint ptPIPoint, out UOM uomOut))
            {
                return null;   // no pi point, no replace
            }

            AFErrors<AFValue> valErrors = null;

            // prepare to re-try up to 1 time for PIPointInvalidExceptions.
            bool bApplied = false;
            // Shifts the values in place. The time range is then moved by the negated offset;
            // ApplyTimeOffsetWithinInputValuesIfRelativeAttribute shifts values after the first
            // with the negated offset too, so the range is meant to move with them.
            AFTimeSpan tSpanApplied = ApplyTimeOffsetWithinInputValuesIfRelativeAttribute(resolvedConfig, values, out bApplied);
            timeRange = ApplyTimeOffsetWithinTimeRange(timeRange, tSpanApplied.Negate());
            try
            {
                // call on PIPoint
                valErrors = ptPIPoint.ReplaceValues(timeRange, values, bufferOption);
                if (valErrors != null && valErrors.Errors != null)
                {
                    // need to decide if this was due to PIPointInvalid
                    IEnumerable<Exception> pipointInvalid = valErrors.Errors.Values.Where(err => err is PIPointInvalidException);
                    if (pipointInvalid.Count() > 0)
                    {
                        // we have a PIPointInvalidException, so let's see if we can retry and succeed
                        if (!HandleInvalidPtID(out resolvedConfig, out ptPIPoint, out uomOut))
                        {
                            // Returning here leaves the caller's values shifted, because the
                            // reversal below is skipped.
                            return null;    // still cannot get point, so fail
                        }
                        // since we have a new pipoint id from HandleInvalidPtID, let's 
                        // try again on PIPoint
                        valErrors = ptPIPoint.ReplaceValues(timeRange, values, bufferOption);
                    }
                }
            }
            catch (Exception Ex)
            {
                // deviation. In case of replacevalues, in AF2.0.X version of the SDK, 
                // an AFErrorCode=PE_INPUT_COLLECTION is returned with a description
                // mentioning failure of the PI point (on top of the PI Point!=pilist error)
                valErrors = new AFErrors<AFValue>();
                // values can be null here, since neither
                // ApplyTimeOffsetWithinInputValuesIfRelativeAttribute nor the error loop requires
                // it.
                if(values != null)
                {
                    foreach (AFValue currentValue in values)
                    {
                        valErrors.AddError(currentValue, Ex);
                    }
                }
            }
            ReverseTimestampsWithinInputValuesIfRelativeAttribute(tSpanApplied, values, bApplied);            
            return valErrors;
        }

        private static AFTimeRange ApplyTimeOffsetWithinTimeRange(AFTimeRange afTimeRange, AFTimeSpan offset)
        {
            AFTimeRange timeRange = new AFTimeRange(afTimeRange.StartTime + offset, afTimeRange.EndTime + offset);
            return timeRange;
        }

        /// <summary>
        /// Only the first value's timestamp decides whether the attribute is relative and by how
        /// much. The first value goes through CheckRelativeConfig, while the rest are moved by the
        /// negated offset through ApplyRelativeTime. A null or empty collection returns Zero with
        /// isRelative set to false.
        /// </summary>
        private AFTimeSpan ApplyTimeOffsetWithinInputValuesIfRelativeAttribute(SinglePIPointResolvedConfiguration resolvedConfig, AFValues values, out bool isRelative)
        {
            isRelative = false;
            AFTimeSpan tSpanApplied = AFTimeSpan.Zero;
            if (values != null && values.Count > 0)
            {
                // looking only at the first value here to see if we're applying an offset
                values[0].Timestamp = (AFTime)CheckRelativeConfig(resolvedConfig.Configuration, out isRelative, out tSpanApplied, values[0].Timestamp);
                if (isRelative)
                {
                    AFTimeSpan tsNegatedOffset = tSpanApplied.Negate();
                    for (int i = 1; i < values.Count; ++i)
                    {
                        values[i].Timestamp = ApplyRelativeTime(resolvedConfig.Configuration, values[i].Timestamp, tsNegatedOffset);
                    }
                }
            }
            return tSpanApplied;
        }

        /// <summary>
        /// Adds the given span to every timestamp when isRelative is true. Callers pass the same
        /// tSpanApplied that was returned from the apply step.
        /// </summary>
        private static void ReverseTimestampsWithinInputValuesIfRelativeAttribute(AFTimeSpan negatedOffset, AFValues values, bool isRelative)
        {
            if (isRelative && values != null)
            {
                for (int i = 0; i < values.Count; ++i)
                {
                    values[i].Timestamp = values[i].Timestamp + negatedOffset;
                }
            }
        }  

        #endregion

        #region AF 2.x Properties
               
        /// <summary>
        /// Override for Zero, used with data references that work on numeric values
        /// </summary>
        [Category(("PI Point Archive"))]
        [Description("Indicates the lowest possible value for a numeric tag.")]
        public override double Zero
        {
            get
            {
                SinglePIPointResolvedConfiguration resolvedConfig = GetSinglePIPointResolvedConfiguration(null);
                return resolvedConfig.Zero;
            }
        }

        /// <summary>
        /// Override for Span property, used with data references that work on numeric values
        /// </summary>
        [Category(("PI Point Archive"))]
        [Description("The span is the difference between the top and bottom of the range of a numeric tag.")]
        public override double Span
        {
            get
            {
                SinglePIPointResolvedConfiguration resolvedConfig = GetSinglePIPointResolvedConfiguration(null);
                return resolvedConfig.Span;
            }
        }

        /// <summary>
        /// Gets the step flag for the archived data. The step flag indicates if the PIPoint archived
        /// values should be treated discretely, or, interpolated.
        /// </summary>
        [Category(("PI Point Archive"))]
        [Description("The step flag indicates if the PIPoint archived values should be treated discretely, or, interpolated.")]
        public override bool Step
        {
            get
            {
                // Step is not available on a template attribute, which has no concrete point;
                // asking for it there is an error rather than a default value.
                if (this.Template != null)
                {
                    throw new InvalidOperationException(
                        AFBackwardCompatibility.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_StepNotValidForAttributeTemplates, this.Path));
                }

                SinglePIPointResolvedConfiguration resolvedConfig = GetSinglePIPointResolvedConfiguration(null);

                // retrieve and ensure validity of PIPoint
                if (!resolvedConfig.GetPIPointValidated(out PIPoint ptPIPoint, out UOM uomOut))
                {
                    throw new ApplicationException(
                        AFBackwardCompatibility.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Resources.ERR_StepNotAvailable, this.Path));        // no pipoint given
                }
                try
                {
                    return ptPIPoint.Step;
                }
                catch
                {
                    throw new NotSupportedException(
                        AFBackwardCompatibility.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Resources.ERR_StepNotSupported, this.Path));
                }
            }
        }

        /// <summary>
        /// Gets PIServer time source; which is a PIServer object
        /// </summary>
        public override object ServerTimeSource { 
            get {
                SinglePIPointResolvedConfiguration resolvedConfig = GetSinglePIPointResolvedConfiguration(null);

                // retrieve and ensure validity of PIPoint
                if (!resolvedConfig.GetPIPointValidated(out PIPoint ptPIPoint, out UOM uomOut))
                {
                    return null;
                }
                return ptPIPoint.Server; 
            } 
        }

        /// <summary>
        /// Gets the current time of the PI server being referenced.
        /// </summary>
        public override AFTime ServerTime { 
            get {
                SinglePIPointResolvedConfiguration resolvedConfig = GetSinglePIPointResolvedConfiguration(null);

                // retrieve and ensure validity of PIPoint
                if (!resolvedConfig.GetPIPointValidated(out PIPoint ptPIPoint, out UOM uomOut))
                {
                    // With no point, the local current time is returned instead of null, so
                    // callers always get a usable time.
                    return AFTime.Now;  // no pi point
                }
                    return ptPIPoint.Server.ServerTime; 
            } 
        }

        /// <summary>
        /// Gets the time zone of the PI server being referenced.
        /// </summary>
        public override AFTimeZone ServerTimeZone
        {
            get {
                SinglePIPointResolvedConfiguration resolvedConfig = GetSinglePIPointResolvedConfiguration(null);

                // retrieve and ensure validity of PIPoint
                if (!resolvedConfig.GetPIPointValidated(out PIPoint ptPIPoint, out UOM uomOut))
                {
                    // With no point, the current AF time zone is returned as a fallback.
                    return AFTimeZone.CurrentAFTimeZone;    // no pi point
                }
                return ptPIPoint.Server.ServerTimeZone; 
            }
        }

        /// <summary>
        /// Gets or sets the PIPoint.
        /// </summary>
        public override PIPoint PIPoint
        {
            get
            {
                SinglePIPointResolvedConfiguration resolvedConfig = GetSinglePIPointResolvedConfiguration(null);

                // retrieve and ensure validity of PIPoint
                if (resolvedConfig.GetPIPointValidated(out PIPoint ptPIPoint, out UOM uomOut))
                {
                    return ptPIPoint;
                }
                return null;    // no point set
            }
            set
            {
                // Replaces the whole configuration with one built from the point, then stores the
                // point on the resolved configuration so a later read does not have to resolve it
                // again.
                Config = SinglePIPointConfiguration.WithPIPoint(value);
                SinglePIPointResolvedConfiguration resolvedConfig = GetSinglePIPointResolvedConfiguration(null);
                resolvedConfig.SetResolvedPIPoint(value, false);
            }
        }
        #endregion

        #region "Utility Methods"

        private static void CheckSummaryTypeAgainstPointType(AFSummaryTypes summaryType, PIPoint ptPI)
        {
            // Count and PercentGood are allowed on any point type. Any other summary type on a
            // Blob, Timestamp, String or Digital point throws InvalidOperationException. A null
            // point is not checked.
            if ((summaryType & ~(AFSummaryTypes.Count | AFSummaryTypes.PercentGood)) != 0 && ptPI != null)
            {
                if (ptPI.PointType == PIPointType.Blob ||
                    ptPI.PointType == PIPointType.Timestamp ||
                    ptPI.PointType == PIPointType.String ||
                    ptPI.PointType == PIPointType.Digital)
                {
                    throw new InvalidOperationException(Resources.ERR_SUMMARY_NotNumeric);
                }
            }
        }

        /// <summary>
        /// Adjusts the summary time range for TRO calls
        /// </summary>
        /// <param name="requestedRange">Requested time range</param>
        /// <param name="duration">duration of one interval</param>
        /// <param name="bIsPositiveDuration">Is it a positive duration</param>
        /// <param name="adjustedRange">adjusted time range</param>
        /// <param name="intervalSpan">interval span to adjust</param>
        /// <returns></returns>
        private static bool AdjustSummaryTimeRange(AFTimeRange requestedRange, string duration, bool bIsPositiveDuration, out AFTimeRange adjustedRange, out AFTimeSpan intervalSpan)
        {
            bool fValidInterval = false;
            adjustedRange = requestedRange; // initialization
            intervalSpan = default(AFTimeSpan);

            if (!string.IsNullOrEmpty(duration))
            {
                fValidInterval = AFTimeSpan.TryParse(duration, out intervalSpan);
            }

            // since we are using the data reference interface, we do not support
            // any odd relative time intervals i.e. TimeZero, Negative or Any times 
            if (!fValidInterval)
            {
                throw new NotSupportedException(Resources.ERR_Invalid_Relative_Time_For_TRO_Calls);
            }

            if (bIsPositiveDuration)
            {
                AFTime newEndTime = intervalSpan.Add(requestedRange.EndTime);
                adjustedRange = new AFTimeRange(requestedRange.StartTime, newEndTime);
                intervalSpan = intervalSpan.Negate();
            }
            else
            {
                AFTime endTimeTest = intervalSpan.Add(requestedRange.EndTime);
                AFTime newStartTime = requestedRange.StartTime;
                // Returning false signals that the shifted end would not lie after the start, so
                // there is no usable range; adjustedRange still holds the requested range.
                if (endTimeTest <= newStartTime)
                    return false;
                newStartTime = intervalSpan.Add(newStartTime);
                adjustedRange = new AFTimeRange(newStartTime, requestedRange.EndTime);
            }
            return true;
        }

        /// <summary>
        /// determines if the duration is a positive duration. This is useful for checking start/end times on the sampled function calls
        /// </summary>
        /// <param name="duration">span of a single duration to check</param>
        /// <returns>True if a positive duration</returns>
        private bool IsPositiveDuration(string duration)
        {
            if (string.IsNullOrEmpty(duration))
                return false;

            if (duration.StartsWith("+", StringComparison.Ordinal))
            {
                return true;
            }
            else if (duration.StartsWith("-", StringComparison.Ordinal))
            {
                return false;
            }
            else
            {
                // throw not supported exception
                throw new NotSupportedException(AFBackwardCompatibility.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_GetValuesNotSupportedForOddRelativeTime, this.Path));
            }
        }
        #endregion PI Point related 

        #region "Helper method for Tag resolution"

        /// <summary>
        /// Given a resolved config string, resolve the tag into a PIPoint or return the tag name.
        /// </summary>
        /// <param name="strPIServer">PI Server name, or null</param>
        /// <param name="strTag">Tag to resolve</param>
        /// <param name="refAttribute">Looked up tag attribute</param>
        /// <returns>PIPoint or null, as appropriate</returns>
        internal PIPoint ResolveTag(string strPIServer, string strTag, out AFAttribute refAttribute)
        {
            refAttribute = null;

            // strPIServer and strTag come from the resolved configuration string, so
            // parameter substitution must have already occurred. Redundant checks are here
            // for defense-in-depth purposes.
            strPIServer = SubstituteParameters(null, strPIServer);
            strTag = SubstituteParameters(null, strTag);

            // && binds tighter than ||, so a non-empty server always takes the point branch,
            // whatever the tag contains.
            if (!string.IsNullOrEmpty(strPIServer) ||
                strTag.IndexOfAny(PIPointHelper.PathDelimiters) < 0 && strTag != "..")
            {
                PIServer piServer = PIPointHelper.GetPIServer(this, strPIServer);
                if (piServer == null)
                {
                    // A named server that cannot be found is an error here rather than a null
                    // return, so callers cannot confuse it with the attribute case.
                    throw new ApplicationException(
                        AFBackwardCompatibility.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, Resources.ERR_PIServerNotFound, strPIServer));
                }

                return ResolveTagString(piServer, strTag);       // a PI Tag
            }
            else
            {
                refAttribute = ResolveAttributeString(strTag);  // an AF Attribute
                return null;
            }
        }

        #endregion "Helper method for Tag resolution"
    }
}
