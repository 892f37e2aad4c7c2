using System;
using System.Collections.Generic;
using System.Diagnostics;
using OSIsoft.AF.Data;
using OSIsoft.AF.Data.Measurement;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// Ordered list of AFValue objects.
    /// </summary>
    [Serializable(), DebuggerDisplay("AFValues Count = {Count}")]
    public sealed class AFValues : List<AFValue>
    {
        private Boolean _bStepInitialized;
        private Boolean _bStep;
        private Boolean _bRevFlag;
        private Object _attributeOrPIPoint;
        private const Int32 Bad_Scrunch = -1;

        /// <summary>
        /// Create an empty AFValues collection.
        /// </summary>
        public AFValues()
        { }

        /// <summary>
        /// Create an empty AFValues collection with the given initial capacity.
        /// </summary>
        /// <param name="capacity">The initial capacity size of the AFValues collection.</param>
        public AFValues(Int32 capacity)
        {
            this.Capacity = capacity;
        }

        /// <summary>
        /// Create an AFValues collection from the given object, DateTime, and status arrays.
        /// </summary>
        /// <param name="values">Value array. All arrays must be of the same size.</param>
        /// <param name="timestamps">Timestamp array. All arrays must be of the same size.</param>
        /// <param name="statuses">Status array. This is used to set the AFValue.Status property. All arrays must be of the same size.</param>
        /// <param name="uom">UOM of the <c>values</c>.</param>
        public AFValues(Object[] values, DateTime[] timestamps, AFValueStatus[] statuses, UOM uom)
        {
            if (values == null)
                throw new ArgumentNullException("values");
            if (timestamps == null)
                throw new ArgumentNullException("timestamps");
            if (statuses == null)
                throw new ArgumentNullException("statuses");

            if (values.Length != timestamps.Length || values.Length != statuses.Length)
                throw new ArgumentException(OSIsoft.AF.Properties.Resources.ERR_ALL_ARRAY_INDEXES_MUST_MATCH);

            Capacity = values.Length;
            // Bounds come from the values array; the equal-length check above keeps the other
            // arrays in range.
            for (Int32 i = values.GetLowerBound(0), t = values.GetUpperBound(0); i <= t; i++)
            {
                Add(new AFValue(values[i], timestamps[i], uom, statuses[i]));
            }
        }

        /// <summary>
        /// Create an AFValues collection from the given object, DateTime, and status arrays.
        /// </summary>
        /// <param name="values">Value array. All arrays must be of the same size.</param>
        /// <param name="timestamps">Timestamp array. All arrays must be of the same size.</param>
        /// <param name="statuses">Status array. This is used to set the AFValue.Status property. All arrays must be of the same size.</param>
        /// <param name="uoms">UOM of each item in the <c>values</c> array.</param>
        public AFValues(Object[] values, DateTime[] timestamps, AFValueStatus[] statuses, UOM[] uoms)
        {
            if (values == null)
                throw new ArgumentNullException("values");
            if (timestamps == null)
                throw new ArgumentNullException("timestamps");
            if (statuses == null)
                throw new ArgumentNullException("statuses");
            if (uoms == null)
                throw new ArgumentNullException("uoms");

            if (values.Length != timestamps.Length || values.Length != statuses.Length || values.Length != uoms.Length)
                throw new ArgumentException(OSIsoft.AF.Properties.Resources.ERR_ALL_ARRAY_INDEXES_MUST_MATCH);

            Capacity = values.Length;
            for (Int32 i = values.GetLowerBound(0), t = values.GetUpperBound(0); i <= t; i++)
            {
                Add(new AFValue(values[i], timestamps[i], uoms[i], statuses[i]));
            }
        }

        /// <summary>
        /// Items are replaced with new AFValue objects tied to the attribute rather than modified,
        /// so values shared with another collection are left untouched.
        /// </summary>
        internal void SetAttributeOnClonedData(AFAttribute attribute)
        {
            _attributeOrPIPoint = attribute;
            Int32 count = Count;
            for (Int32 i = 0; i < count; i++)
            {
                AFValue evt = this[i];
                if (evt != null)
                {
                    this[i] = new AFValue(evt.Timestamp, evt.Measurement, attribute);
                }
            }
            _bStepInitialized = false;      //force the Step property to be reset
        }

        /// <summary>
        /// Returns the related AFAttribute of this AFValues object.
        /// </summary>
        /// <remarks>
        /// Setting the property will set the property on all the AFValue items.
        /// </remarks>
        public AFAttribute Attribute
        {
            get { return _attributeOrPIPoint as AFAttribute; }
            set { SetAttribute(value, true); }
        }

        internal void SetAttribute(AFAttribute attribute, Boolean setItems = false)
        {
            // Items are only updated when the attribute actually changes, so assigning the same
            // attribute again does nothing.
            if (_attributeOrPIPoint == null
                || !(_attributeOrPIPoint is AFAttribute)
                || attribute != (AFAttribute)_attributeOrPIPoint)
            {
                _attributeOrPIPoint = attribute;

                if (setItems)
                {
                    foreach (AFValue evt in this)
                    {
                        evt.Attribute = attribute;
                    }
                }
                _bStepInitialized = false;      //force the Step property to be reset
            }
        }

        /// <summary>
        /// Returns the related PIPoint of this AFValues object.
        /// </summary>
        /// <remarks>
        /// Setting the property will set the property on all the AFValue items.
        /// </remarks>
        public PIPoint PIPoint
        {
            get { return _attributeOrPIPoint is AFAttribute ? (_attributeOrPIPoint as AFAttribute).PIPoint : _attributeOrPIPoint as PIPoint; }
            set { SetPIPoint(value, true); }
        }

        /// <summary>
        /// Returns the value of the step property in metadata
        /// </summary>
        internal Boolean Step
        {
            get
            {
                try
                {
                    if (!_bStepInitialized && _attributeOrPIPoint != null)
                    {
                        if (_attributeOrPIPoint is AFAttribute)
                            _bStep = ((AFAttribute)_attributeOrPIPoint).Step;
                        else
                            _bStep = ((PIPoint)_attributeOrPIPoint).Step;
                        _bStepInitialized = true;
                    }

                    return _bStepInitialized ? _bStep : false;
                }
                catch (Exception ex)
                {
                    if (AFETWTrace.IsErrorEnabled)
                        AFETWTrace.WriteError(ex);

                    return false;
                }
            }
        }

        internal Boolean IsDataMethodNotSupportedError { get; set; }

        internal void SetPIPoint(PIPoint pt, Boolean setItems = false)
        {
            if (_attributeOrPIPoint == null
                || !(_attributeOrPIPoint is PIPoint)
                || pt != (PIPoint)_attributeOrPIPoint)
            {
                _attributeOrPIPoint = pt;

                if (setItems)
                {
                    foreach (AFValue evt in this)
                    {
                        evt.PIPoint = pt;
                    }
                }
                _bStepInitialized = false;      //force the Step property to be reset
            }
        }

        /// <summary>
        /// Create a COM object (Used to be IPIData) filled with the contents of the values collection.
        /// </summary>
        /// <returns>The COM object with the data converted.</returns>
        [Obsolete("This property returns a PI SDK COM object which may not be available on all platforms.", false)]
        public Object ToPIValues()
        {
            Object oPIVALS = PISDKTypes.CreatePISDKInstance("PIValuesClass");
            dynamic pivals = oPIVALS;
            // The collection must be writable while it is filled and is locked again before it is
            // returned.
            pivals.ReadOnly = false;

            foreach (var evt in this)
            {
                if (evt.IsGood && !(evt.Value is DateTime)
                    && !(evt.Value is AFEnumerationValue) && !evt.Questionable
                    && !evt.Annotated && !evt.Substituted)
                {
                    // Only good, plain, numeric events after the PI time base go through the fast
                    // add using seconds since that base; all others are inserted as converted PI
                    // values.
                    if (evt.Timestamp.UtcTime > AFTime.PITimeOffset)
                    {
                        // AFTime.PITimeOffset is January 1, 1970, DateTime.Now.Ticks is 01 January 0001 0:0:0.0 and
                        // TimeSpan.MaxValue in January 1970 is "10675199.02:48:05.4775807""
                        var ts = evt.Timestamp.UtcTime - AFTime.PITimeOffset;
                        PISDKTypes.PIValuesAddItem(oPIVALS, ts.TotalSeconds, evt.Value);
                        continue;
                    }
                }

                pivals.Insert(evt.ToPIValue());
            }
            pivals.ReadOnly = true;

            return oPIVALS;
        }

        /// <summary>
        /// Gets the values, timestamps, and status of the values.
        /// </summary>
        /// <param name="values">Value array containing the event values.</param>
        /// <param name="timestamps">Timestamp array containing the event timestamps.</param>
        /// <param name="flags">Status array containing the event value statuses.</param>
        public void GetValueArrays(out Object[] values, out DateTime[] timestamps, out AFValueStatus[] flags)
        {
            var count = Count;
            values = new Object[count];
            timestamps = new DateTime[count];
            flags = new AFValueStatus[count];
            for (Int32 i = 0; i < count; i++)
            {
                AFValue evt = this[i];
                values[i] = evt.Value;
                timestamps[i] = (DateTime)evt.Timestamp;
                flags[i] = evt.Status;
            }
        }

        /// <summary>
        /// Converts the values to <c>uom</c>. Represented values will remain the same.
        /// </summary>
        /// <param name="uom">Target <see cref="OSIsoft.AF.UnitsOfMeasure.UOM"/>.</param>
        /// <returns><see cref="AFValues"/> object converted to a new <see cref="OSIsoft.AF.UnitsOfMeasure.UOM"/>.</returns>
        /// <exception cref="AFObjectDeletedException"><i>Method invoked after being deleted</i>.</exception>
        /// <exception cref="ArgumentNullException"><c>uom</c> is null</exception>
        /// <exception cref="AFArgumentException"><c>uom</c> is invalid or belongs to a different <see cref="OSIsoft.AF.UnitsOfMeasure.UOMDatabase"/>.</exception>
        /// <exception cref="AFException">Any exception that could be thrown when committing database changes.</exception>
        public AFValues Convert(UOM uom)
        {
            AFObject.CheckNullOrDeleted("uom", uom);

            AFValues copy = new AFValues(this.Count);
            foreach (AFValue evt in this)
            {
                copy.Add(evt.Convert(uom));
            }
            // The copy keeps the same attribute or point but leaves its step cache unset, so it is
            // read again on first use.
            copy._attributeOrPIPoint = _attributeOrPIPoint;
            return copy;
        }

        /// <summary>
        /// Convert the value to new <see cref="UOM"/> objects with respective <c>uomGroup</c>.
        /// </summary>
        /// <param name="uomGroup">Target <see cref="UOMGroup"/> if not null, otherwise use the base <see cref="UOM"/> in the <see cref="UOM.BaseGroup"/> group.</param>
        /// <returns><see cref="AFValue"/> object converted to a new <see cref="UOM"/> with <c>uomGroup</c></returns>
        /// <exception cref="AFObjectDeletedException"><i>Method invoked after being deleted</i>.</exception>
        /// <exception cref="AFArgumentException"><c>uomGroup</c> is invalid or belongs to a different <see cref="UOMDatabase"/>.</exception>
        /// <exception cref="AFException">Any exception that could be thrown when committing database changes.</exception>
        public AFValues Convert(UOMGroup uomGroup = null)
        {
            if (uomGroup != null)
                uomGroup.CheckDeleted();

            AFValues copy = new AFValues(this.Count);
            foreach (AFValue evt in this)
            {
                copy.Add(evt.Convert(uomGroup));
            }
            copy._attributeOrPIPoint = _attributeOrPIPoint;
            return copy;
        }

        /// <summary>
        /// Calculate summary from the events
        /// </summary>
        /// <param name="timeRange">The time range of the summary evaluation</param>
        /// <param name="summaryType">The types of summaries to calculate</param>
        /// <param name="calcBasis">Summary calculation basis</param>
        /// <param name="timeType">How to determine timestamps when computing multiple summaries</param>
        /// <returns>The summary calculation results. Keys are the summary types and Values are the calculated summaries</returns>
        public IDictionary<AFSummaryTypes, AFValue> Summary(AFTimeRange timeRange, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFTimestampCalculation timeType)
        {
            AFTimeSpan timeSpan = new AFTimeSpan(timeRange.Span);
            ClientSideSummary<AFValues> summaries = SummariesInternal(timeRange, timeSpan, summaryType, calcBasis, timeType);
            return AFData.UnpackSummaryFromSummaries(summaries);
        }

        /// <summary>
        /// Calculate raw summary from the events
        /// </summary>
        /// <param name="timeRange">The time range of the summary evaluation</param>
        /// <param name="summaryType">The types of summaries to calculate</param>
        /// <param name="calcBasis">Summary calculation basis</param>
        /// <param name="timeType">How to determine timestamps when computing multiple summaries</param>
        /// <returns>The raw summary calculation results. Keys are the summary types and Values are the calculated summaries</returns>
        internal IDictionary<AFSummaryTypes, AFValue> RawSummary(AFTimeRange timeRange, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFTimestampCalculation timeType)
        {
            AFTimeSpan timeSpan = new AFTimeSpan(timeRange.Span);
            ClientSideSummary<AFValues> summaries = RawSummaries(timeRange, timeSpan, summaryType, calcBasis, timeType);
            return AFData.UnpackSummaryFromSummaries(summaries);
        }

        /// <summary>
        /// Calculate summaries for each time slot based on the input values from the event series
        /// </summary>
        /// <param name="timeRange">The time range of the summary evaluation</param>
        /// <param name="summaryDuration">Duration of each summary slot</param>
        /// <param name="summaryType">The types of summaries to calculate</param>
        /// <param name="calcBasis">Summary calculation basis</param>
        /// <param name="timeType">How to determine timestamps when computing multiple summaries</param>
        /// <returns>The summary calculation results. Keys are the summary types and Values are the calculated time series of summaries</returns>
        public IDictionary<AFSummaryTypes, AFValues> Summaries(AFTimeRange timeRange, AFTimeSpan summaryDuration, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFTimestampCalculation timeType)
        {
            return SummariesInternal(timeRange, summaryDuration, summaryType, calcBasis, timeType);
        }

        /// <summary>
        /// Summaries are computed raw and then converted into the attribute's display units; bad
        /// values are left unconverted.
        /// </summary>
        internal ClientSideSummary<AFValues> SummariesInternal(AFTimeRange timeRange, AFTimeSpan summaryDuration, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFTimestampCalculation timeType)
        {
            ClientSideSummary<AFValues> rawResults = RawSummaries(timeRange, summaryDuration, summaryType, calcBasis, timeType, true);
            AFSummaryValueConverter converter = new AFSummaryValueConverter(Attribute, calcBasis, true, rawResults.ResultUOM);
            foreach (KeyValuePair<AFSummaryTypes, AFValues> item in rawResults)
            {
                IMeasurementConverter mConvert = converter.GetMeasurementConverter(item.Key);
                foreach (AFValue evt in item.Value)
                {
                    if (evt.IsGood)
                    {
                        evt.Measurement = mConvert.Convert(evt.Measurement);
                    }
                }
            }
            rawResults.IsAttributeUomConverted = true;

            return rawResults;
        }

        internal ClientSideSummary<AFValues> RawSummaries(AFTimeRange timeRange, AFTimeSpan summaryDuration, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFTimestampCalculation timeType)
        {
            const Boolean NoValidation = false;
            return RawSummaries(timeRange, summaryDuration, summaryType, calcBasis, timeType, NoValidation);
        }

        private ClientSideSummary<AFValues> RawSummaries(AFTimeRange timeRange, AFTimeSpan summaryDuration, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFTimestampCalculation timeType, Boolean validateValueConsistency)
        {
            // Both the range and each summary duration must be at least one millisecond in either
            // direction.
            if (Math.Abs(timeRange.Span.Ticks) < TimeSpan.TicksPerMillisecond ||
                Math.Abs(summaryDuration.Ticks) < TimeSpan.TicksPerMillisecond)
            { throw new ArgumentException(OSIsoft.AF.Properties.Resources.ERR_TimeSpanIsLessThanOneMillisecond, "timeRange"); }

            AFSummaryTypesHelper helper = new AFSummaryTypesHelper(summaryType);
            AFSummaryIterator iterator = ConvertSummariesArguments(timeRange, summaryDuration, helper.DataReferenceSummaries, calcBasis, timeType, validateValueConsistency);
            Int32 max = this.Count - 1;

            Boolean bEarlyTermination = false;
            // The iterator sees events in time order of the request; processing stops at the first
            // error code or when it signals early termination.
            for (Int32 i = 0; i < this.Count; i++)
            {
                Int32 index = _bRevFlag ? max - i : i;
                scErrCode errCode = iterator.ProcessEvent(this[index], out bEarlyTermination);
                if (errCode != 0)
                {
                    throw new InvalidOperationException(AFSummaryIterator.ConvertErrCode(errCode));
                }
                if (bEarlyTermination)
                    break;
            }

            ClientSideSummary<AFValues> results = null;
            iterator.GetResults(out results);
            helper.ConvertDataReferenceSummariesResults(results);

            return results;
        }

        /// <summary>
        /// Calculate interpolated values of an event array at the given times 
        /// </summary>
        /// <param name="times">The array of requested sample timestamps</param>
        /// <returns>The interpolated values at the given times if Interpolated is specified</returns>
        public AFValues InterpolatedValuesAtTimes(IList<AFTime> times)
        {
            if (times == null)
                throw new ArgumentNullException("times");
            if (times.Count <= 0)
                return null;

            // Only the ends are compared here; full ordering is checked next, and a reversed list
            // is rejected rather than reversed.
            Boolean timesReverseChrono = (times[0] > times[times.Count - 1]);
            if (timesReverseChrono)
                throw new ArgumentException(OSIsoft.AF.Properties.Resources.ERR_TIMES_NOT_ASCENDING, "times");

            Boolean timesCausesNonMonotonicOutput;
            if (!AFData.IsTimeArrayMonotonic(times, out timesCausesNonMonotonicOutput))
                throw new ArgumentException(OSIsoft.AF.Properties.Resources.ERR_TIMES_NOT_MONOTONIC, "times");

            if (this.Count == 0)
                return null;
            // Values are only checked at their ends; an internal descending pair is detected later
            // during the search.
            Boolean valuesReverseChrono = (this[0].Timestamp > this[this.Count - 1].Timestamp);
            if (valuesReverseChrono)
                throw new InvalidOperationException(OSIsoft.AF.Properties.Resources.ERR_VALUES_TIMESTAMPS_NOT_ASCENDING);

            AFValues a = new AFValues(times.Count);
            a.SetAttribute(this.Attribute, true);
            Int32 evtCount = 0, endStartingIndex = 0;
            for (Int32 i = 0; i < times.Count; i++)
            {
                // Each search resumes at the index where the previous one stopped, which only
                // works because the times are checked ascending above; a null result becomes a
                // NoData system value at that time.
                AFValue evt = InterpolatedValue(times[i], evtCount, out endStartingIndex);
                evtCount = endStartingIndex;

                AFValue item = null;
                if (evt == null)
                {
                    item = AFValue.CreateSystemStateValue(Attribute, AFSystemStateCode.NoData, times[i]);
                }
                else
                {
                    // The value is copied before retiming so that events in this collection are
                    // not changed.
                    item = new AFValue(evt);
                    item.Timestamp = times[i];
                }
                a.Add(item);
            }

            return a;
        }

        /// <summary>
        /// Calculate PLOT values for the given time range.
        /// </summary>
        /// <param name="timeRange">The range over which to look for values.</param>
        /// <param name="intervals">The desired number of intervals. TimeSpan/intervals is the desired interval.</param>
        /// <remarks>This method is different from Get PlotValues because it understands other data shapes/methods as well as sparse data. Consider using Plot Interpolated/Step if you need better performance and you will always have dense data.</remarks>
        /// <returns>The scrunched values.</returns>
        public AFValues PlotValues(AFTimeRange timeRange, Int32 intervals)
        {
            if (intervals < 1)
            {
                throw new ArgumentOutOfRangeException("intervals");
            }

            if (this.Count <= 0)
            {
                return null;
            }

            Boolean reverseTime = (timeRange.StartTime > timeRange.EndTime);
            Boolean reverseData = (this[0].Timestamp > this[this.Count - 1].Timestamp);

            // AFDataCache.ProcessPlotInterpolated() relies on this layer to detect a reversed time range.
            // AFDataCache.ProcessPlotInterpolated() always reverses the returned events from this method if a reversed
            // time range was specified.  So why reverse the data here as well?  Because AFDataCache.ProcessPlotInterpolated()
            // uses the result of this method to compute interpolated step boundaries.  If the data is not also
            // reversed here, then interpolated step boundaries will be computed based on the start time of the true
            // chronologically first value and the end time of the true chronologically last value.  If those values
            // fall on the requested time range, it will appear as if too many boundary steps are being returned, but
            // that is accurate because they are on the requested time range boundaries.

            AFTime earlier, later;
            if (reverseTime)
            {
                earlier = timeRange.EndTime;
                later = timeRange.StartTime;
            }
            else
            {
                earlier = timeRange.StartTime;
                later = timeRange.EndTime;
            }

            // Why reverse the data here?  See comment above.
            if (reverseData)
            {
                this.Reverse();
            }

            AFValues events = new AFValues();
            events.SetAttribute(Attribute, true);

            // Seconds per plot interval: a one-hour range with 60 intervals gives 60.
            Double timeInterval = ((Double)later.UtcSeconds - (Double)earlier.UtcSeconds) / intervals;
            DateTime endTime;
            UInt32 timeInt = 2;

            // establish a script to add values at the beginning of the retrieved range; be sure to copy returned value
            AFValue val = new AFValue();            // value will be used for scrunch at start or placed at end as need
            AFValue begVal = null;
            AFValue nextVal = null;

            // put initial value at start of return values
            endTime = earlier.UtcTime.Subtract(new TimeSpan(0, 0, 1));
            Int32 originalIndex = -1;
            Int32 prevIndex = -1;
            // The constructor copy keeps the boundary event from sharing an instance with this
            // collection before its timestamp and status are changed.
            begVal = new AFValue(GetFirstValue(earlier, GetFirstValueRequestType.OnOrBefore, out originalIndex));
            if (originalIndex >= 0)
            {
                if (originalIndex + 1 < this.Count)
                {
                    nextVal = new AFValue(this[originalIndex + 1]);
                    prevIndex = originalIndex + 1;
                }
            }
            else
            {
                // There is no data on or before requested time range
                begVal = AFValue.CreateSystemStateValue(Attribute, AFSystemStateCode.NoData, earlier);
                nextVal = new AFValue(GetFirstValue(earlier, GetFirstValueRequestType.OnOrAfter, out originalIndex));
                prevIndex = originalIndex;
            }

            // Interpolate at the range start only for non-step data whose preceding event is
            // strictly before the start; otherwise the earlier value is restamped at the start.
            if (originalIndex >= 0 && nextVal != null && !this.Step && begVal.Timestamp.UtcTime < earlier.UtcTime)
            {
                // need to compute interpolated value for the start of time range
                begVal = AFValues.ComputeInterpolatedValue(begVal, nextVal, earlier);
                events.Add(begVal);
            }
            else
            {
                // copy beginning value but must set time to be at start; if interpolated, must remove those
                // annotations and formatting
                Boolean interpolatedValToStart = begVal.Timestamp.UtcTime == earlier.UtcTime;
                begVal.Timestamp = new AFTime((DateTime)earlier);
                Boolean hasInterpolateFormatting = (begVal.Annotated || begVal.Questionable ||
                                                    begVal.Substituted);
                // Status flags are cleared only on a restamped value that did not already lie
                // exactly on the start.
                if (!interpolatedValToStart && hasInterpolateFormatting)
                {
                    begVal.ClearStatusInfoForInterpolatedValue();
                }
                events.Add(begVal);
            }

            // Without a following event the output is the start value plus a placeholder that
            // PlotValuesLast removes.
            if (originalIndex < 0 || nextVal == null) // Added Veracode FlawID 46
            {
                // There is no data on or after the requested time range
                // Done
                events.Add(val);
                PlotValuesLast(events);
                // Probably should not enter here since it was checked way earlier in the function
                if (reverseData)
                    Reverse();
                if (reverseTime || reverseData)
                    events.Reverse();
                return events;
            }

            // perform intermediate scrunching
            Int32 top = 0;
            ScrunchElements scrVars = new ScrunchElements();
            PlotValuesScrunch(ref top, ref scrVars, ref endTime, timeInterval, events);

            Boolean reachedEnd = false;
            // Index 0 holds the start boundary, so scanning continues from index 1 with the next
            // event.
            top = 1;
            // do not make a copy here since this is not shared in cache as in the next case
            events.Add(nextVal);

            // check for crossing over the endtime
            if (events[top].Timestamp.UtcTime > later.UtcTime)
            {
                reachedEnd = true;
                if (this.Step)
                {
                    //hold previous value till the end time
                    events[top] = begVal.CloneWithoutStatusInfoForInterpolatedValue(later);
                }
                else
                {
                    //interpolate the value at the end time, the difference from this result and the PIFD for interpolated is PIFD does more than 2 points with 18+ digits
                    events[1] = AFValues.ComputeInterpolatedValue(events[0], nextVal, later);
                }
            }

            // scrunch if not at the end of the time period
            PlotValuesScrunch(ref top, ref scrVars, ref endTime, timeInterval, events);

            // loop through all the events in the time period
            while (!reachedEnd && ++top < 2147483646)
            {
                // A placeholder slot is appended and then overwritten, or dropped by
                // PlotValuesLast when data runs out.
                events.Add(val);
                prevIndex++;
                if (prevIndex < Count)
                {
                    // Order is enforced pairwise while scanning, so a descending pair throws even
                    // though only the ends were compared before.
                    if (this[prevIndex].Timestamp.CompareTo(this[prevIndex - 1].Timestamp) < 0)
                    {
                        throw new InvalidOperationException(OSIsoft.AF.Properties.Resources.ERR_VALUES_TIMESTAMPS_NOT_MONOTONIC);
                    }
                    events[top] = new AFValue(this[prevIndex]);
                    timeInt++;
                    if (events[top].Timestamp.UtcTime > later.UtcTime)
                    {
                        //crossed the most recent event, stop here.
                        reachedEnd = true;

                        if (this.Step)
                        {
                            //hold previous value till the end time
                            events[top] = events[top - 1].CloneWithoutStatusInfoForInterpolatedValue(later);
                        }
                        else
                        {
                            //interpolate the value at the end time, the difference from this result and the PIFD for interpolated is PIFD does more than 2 points with 18+ digits
                            events[top] = AFValues.ComputeInterpolatedValue(events[top - 1], events[top], later);
                        }
                    }

                    // scrunch
                    PlotValuesScrunch(ref top, ref scrVars, ref endTime, timeInterval, events);
                }
                else
                {
                    // ran out of data before the end of the range
                    PlotValuesLast(events);
                    reachedEnd = true;
                    break;
                }
            }

            if (reverseData)
                Reverse();
            if (reverseTime || reverseData)
                events.Reverse();

            // Only the first and last events are coerced, because only the boundary events can be
            // interpolated values.
            CoerceInterpolatedBoundaryEventsToAttributeOrPointTypePrecision(events);

            return events;
        }

        /// <summary>
        /// Discard excess events from a <c>List&lt;AFEventsClientReceiveData&gt;</c>.
        /// </summary>
        /// <param name="maxCount">If maxCount is 0 or negative, no events will be discarded.</param>
        /// <param name="trimFromEnd">If true, events will be discarded from the end of the list as needed to make Count &lt;= maxCount.</param>
        /// <remarks>All this is doing is removing the events from the end of the list (i.e. removing the oldest events). So it is much like 
        /// return PIEventsData.GetNewEvents(maxCount, true);</remarks>
        internal void TrimToMaxCount(Int32 maxCount, Boolean trimFromEnd = true)
        {
            // A maxCount of zero or less, or a list already short enough, leaves it unchanged.
            // Trimming from the end keeps the first maxCount events; otherwise the first events
            // are removed.
            if (maxCount <= 0 || Count <= maxCount)
                return;

            if (trimFromEnd)
            {
                RemoveRange(maxCount, Count - maxCount);
            }
            else
            {
                RemoveRange(0, Count - maxCount);
            }
        }

        /// <summary>
        /// Calculate Recorded values of an AFValue array at the given times
        /// </summary>
        /// <param name="times">Requested timestamps</param>
        /// <param name="mode">Specify how to choose recorded values if no stored data exists at the given time</param>
        /// <returns>The recorded values at the given times if RecordedOnly is specified</returns>
        internal AFValues RecordedValuesAtTimes(IList<AFTime> times, AFRetrievalMode mode)
        {
            if (times == null)
                throw new ArgumentNullException("times");
            if (times.Count <= 0)
                return null;

            if (this.Count == 0)
                return null;

            if (this[0].Timestamp > this[this.Count - 1].Timestamp)
                throw new InvalidOperationException(OSIsoft.AF.Properties.Resources.ERR_VALUES_TIMESTAMPS_NOT_ASCENDING);

            AFValues ret = new AFValues(times.Count);
            ret.SetAttribute(this.Attribute, true);
            foreach (AFTime time in times)
            {
                ret.Add(RecordedValue(time, mode));
            }

            return ret;
        }

        private AFValue RecordedValue(AFTime requestTime, AFRetrievalMode mode)
        {
            AFValue value;
            AFValue prevVal, nextVal;
            Boolean bExact;
            Int32 index = FindValueByTime(this, 0, (this.Count - 1), requestTime, out prevVal, out nextVal, out bExact);
            // A negative index means the request is before all data, so only After and AtOrAfter
            // can answer, with the first event.
            if (index < 0)
            {
                switch (mode)
                {
                    case AFRetrievalMode.After:
                    case AFRetrievalMode.AtOrAfter:
                        value = this[0];
                        break;
                    case AFRetrievalMode.AtOrBefore:
                    case AFRetrievalMode.Before:
                    case AFRetrievalMode.Auto:
                    case AFRetrievalMode.Exact:
                        value = AFValue.CreateSystemNoDataFound(null, requestTime);
                        break;
                    default:
                        throw new ArgumentException(OSIsoft.AF.Properties.Resources.ERR_INVALID_RECORDEDVALUE_MODE, "mode");
                }
                return value;
            }
            ComputeRecordedValue(this, index, 0, requestTime, mode, prevVal, nextVal, out value, bExact, Step);
            return value;
        }

        /// <summary>
        /// Picks the recorded value for a mode from prevVal and nextVal found by FindValueByTime.
        /// Non-step data in Auto mode interpolates; step data in Auto holds the previous value.
        /// Returns false only when Before finds no strictly earlier event.
        /// </summary>
        internal static Boolean ComputeRecordedValue(IList<AFValue> values, Int32 index, Int32 minIndex, AFTime requestTime, AFRetrievalMode mode, AFValue prevVal, AFValue nextVal,
            out AFValue value, Boolean bExact, Boolean step)
        {
            if (mode == AFRetrievalMode.Auto)
            {
                value = ComputeInterpolatedValue(prevVal, nextVal, requestTime, bExact, step);
                return true;
            }

            switch (mode)
            {
                case AFRetrievalMode.After:
                    if (nextVal == null)
                    {
                        value = AFValue.CreateSystemNoDataFound(null, requestTime);
                    }
                    else
                    {
                        value = new AFValue(nextVal);
                    }
                    break;
                case AFRetrievalMode.AtOrAfter:
                    if (bExact)
                    {
                        value = new AFValue(prevVal);
                    }
                    else
                    {
                        if (nextVal == null)
                        {
                            value = AFValue.CreateSystemNoDataFound(null, requestTime);
                        }
                        else
                        {
                            value = new AFValue(nextVal);
                        }
                    }
                    break;
                case AFRetrievalMode.AtOrBefore:
                    // AtOrBefore relies on prevVal being non-null, which holds whenever
                    // FindValueByTime returned a non-negative index.
                    value = new AFValue(prevVal);
                    break;
                case AFRetrievalMode.Before:
                    if (bExact)
                    {
                        // On an exact hit, Before must skip every event at the request time,
                        // walking back with wrap-around until minIndex.
                        while (index != minIndex)
                        {
                            if (index == 0) index = values.Count;
                            index--;
                            prevVal = values[index];
                            if (prevVal.Timestamp < requestTime)
                            {
                                value = new AFValue(prevVal);
                                return true;
                            }
                        }
                        value = null;
                        return false;
                    }
                    else
                    {
                        value = new AFValue(prevVal);
                    }
                    break;
                case AFRetrievalMode.Exact:
                    if (bExact)
                    {
                        value = new AFValue(prevVal);
                    }
                    else
                    {
                        value = AFValue.CreateSystemNoDataFound(null, requestTime);
                    }
                    break;
                default:
                    throw new ArgumentException(OSIsoft.AF.Properties.Resources.ERR_INVALID_RECORDEDVALUE_MODE, "mode");
            }

            return true;
        }

        /// <summary>
        /// Returns the index of the event on or before the request, with prevVal at that event and
        /// nextVal after it, or -1 when the request is before minIndex. Indices may wrap past the
        /// list end, so minIndex can exceed maxIndex.
        /// </summary>
        internal static Int32 FindValueByTime(IList<AFValue> values, Int32 minIndex, Int32 maxIndex, AFTime requestTime, out AFValue prevVal, out AFValue nextVal, out Boolean bExact)
        {
            bExact = false;
            prevVal = null;
            nextVal = null;

            Int32 searchStartIndex = minIndex;
            Int32 startingIndex;

            Int32 requestTimeRelativeToEnds = CheckRequestedTime(values, minIndex, maxIndex, requestTime,
                                                                 out searchStartIndex, out startingIndex);

            // On or after the last event the answer is always maxIndex with no next value.
            if (requestTimeRelativeToEnds >= 0)
            {
                prevVal = values[maxIndex];
                if (requestTimeRelativeToEnds == 0)
                    bExact = true;
                return maxIndex;
            }

            // A negative start comparison means the request is before the first event.
            if (searchStartIndex < 0)
                return -1;

            Int32 ret;

            // A zero start comparison means the request equals the first event, so bExact starts
            // true and the search moves forward over any duplicates of that time.
            if (searchStartIndex == 0)
            {
                // In this case the target must be later in time than events[0], so we're searching forward. 
                prevVal = values[minIndex];
                bExact = true;
                if (minIndex == maxIndex)
                    return minIndex;
                searchStartIndex = minIndex;
                ret = searchForward(values, maxIndex, searchStartIndex, requestTime, ref prevVal, out nextVal, ref bExact);
            }
            else
            {
                prevVal = values[startingIndex];
                Int32 tmp = prevVal.Timestamp.CompareTo(requestTime);
                // The estimated starting event decides the direction: on or before the request
                // searches forward, later searches backward.
                if (tmp <= 0)
                {
                    if (tmp == 0)
                        bExact = true;
                    ret = searchForward(values, maxIndex, startingIndex, requestTime, ref prevVal, out nextVal, ref bExact);
                }
                else
                {
                    nextVal = prevVal;
                    ret = searchBackward(values, minIndex, startingIndex, requestTime, ref nextVal, out prevVal, out bExact);
                }
            }

            return ret;
        }

        /// <remarks>
        /// Check whether requested time is not on or between, given start and end indices.
        /// <para>If time range should be:</para>
        /// <para>IDnT = IDn + ((IDn-1 - IDn) * (T - Tn) / (Tn-1 - Tn)))</para>
        /// </remarks>
        private static Int32 CheckRequestedTime(IList<AFValue> values, Int32 minIndex, Int32 maxIndex, AFTime requestTime,
                                                out Int32 compareStartTime, out Int32 startingIndex)
        {
            AFTime lastTime = values[maxIndex].Timestamp;
            // Estimates a start index by assuming evenly spaced timestamps: with minIndex 0,
            // maxIndex 100, data spanning 0..1000 s and a request at 250 s, offset is 25. The
            // return value is the request compared with the last time, so zero means an exact hit
            // on the last event and positive means after it.
            AFTime firstTime = values[minIndex].Timestamp;
            // Stays 1 when the request is on or after the last time; set to the comparison with
            // the first time otherwise, so a negative or zero value here tells the caller the
            // request is on or before the first event.
            compareStartTime = 1;

            Int32 compareEndTime = requestTime.CompareTo(lastTime);
            if (compareEndTime < 0)
            {
                // Above only determines if timestamp equals the last time or is earlier,
                // comparison of startTime greater than the first time is also needed.
                compareStartTime = requestTime.CompareTo(firstTime);
                if (compareStartTime > 0)
                {
                    Int32 range = maxIndex - minIndex;

                    // A negative range means the window wraps past the end of the list, as in a
                    // ring buffer, so the real length is Count plus range.
                    if (range < 0) range = values.Count + range;
                    TimeSpan tsSE = lastTime - firstTime;
                    TimeSpan tsSR = requestTime - firstTime;
                    Int32 offset = (Int32)(range * (tsSR.TotalMilliseconds / tsSE.TotalMilliseconds) + 0.5);
                    if (offset >= range)
                    {
                        startingIndex = maxIndex;
                        return compareEndTime;
                    }
                    if (offset <= 0)
                    {
                        startingIndex = minIndex;
                        return compareEndTime;
                    }
                    startingIndex = minIndex + offset;
                    // The estimated index may run past the list end in a wrapped window and is
                    // folded back to the start.
                    if (startingIndex >= values.Count)
                    {
                        startingIndex -= values.Count;
                        return compareEndTime;
                    }
                }
                else
                {
                    startingIndex = minIndex;
                    return compareEndTime;
                }
            }
            else
            {
                startingIndex = maxIndex;
            }
            return compareEndTime;
        }

        /// <summary>
        /// Walks forward from startIndex, wrapping at Count, until an event later than the request;
        /// returns the index before it. The returned index stays on the last event that equals the
        /// request, so duplicates resolve to the latest one.
        /// </summary>
        private static Int32 searchForward(IList<AFValue> values, Int32 maxIndex, Int32 startIndex, AFTime requestTime, ref AFValue prevVal, out AFValue nextVal, ref Boolean bExact)
        {
            Int32 i = startIndex + 1;
            if (i == values.Count) i = 0;

            while (true)
            {
                nextVal = values[i];
                Int32 cmp = nextVal.Timestamp.CompareTo(requestTime);

                if (cmp > 0)
                {
                    // Index zero reached by wrapping means the previous element is the last slot
                    // of the list.
                    if (i <= 0)
                        return values.Count - 1;
                    else
                        return i - 1;
                }
                else
                {
                    if (cmp == 0)
                        bExact = true;
                }

                prevVal = nextVal;

                // moving end reached
                if (i == maxIndex)
                    break;

                // next position
                i++;
                if (i >= values.Count) i = 0;
            }

            // Reaching maxIndex without a later event leaves no next value; only an exact hit
            // keeps a valid result.
            nextVal = null;

            if (bExact)
                return maxIndex;
            else
                prevVal = null;
            return -1;
        }

        /// <summary>
        /// Walks backward from the slot before startIndex, wrapping at zero, until an event on or
        /// before the request; -1 and a null prevVal mean minIndex was passed without one.
        /// </summary>
        private static Int32 searchBackward(IList<AFValue> values, Int32 minIndex, Int32 startIndex, AFTime requestTime, ref AFValue nextVal, out AFValue prevVal, out Boolean bExact)
        {
            bExact = false;
            Int32 i = startIndex == 0 ? (values.Count - 1) : (startIndex - 1);

            while (true)
            {
                prevVal = values[i];
                Int32 tmp = prevVal.Timestamp.CompareTo(requestTime);
                if (tmp == 0)
                {         // time match
                    bExact = true;
                    return i;
                }

                if (tmp < 0)
                {
                    return i;
                }

                // moving end reached
                if (i == minIndex)
                    break;
                nextVal = prevVal;

                if (i == 0) i = values.Count;
                i--;
            }

            prevVal = null;
            return -1;
        }

        /// <summary>
        /// Step data, an exact hit or a missing next event all hold the previous value at the
        /// request time instead of interpolating.
        /// </summary>
        internal static AFValue ComputeInterpolatedValue(AFValue prevVal, AFValue nextVal, AFTime requestTime, Boolean bExact, Boolean step)
        {
            AFValue ret;
            if (step || bExact || nextVal == null)
            {
                ret = prevVal.CloneWithoutStatusInfoForInterpolatedValue(requestTime);
            }
            else
            {
                // Compute interpolated value
                ret = AFValues.ComputeInterpolatedValue(prevVal, nextVal, requestTime);
            }

            return ret;
        }

        /// <summary>
        /// Calculate the value at a specified time using interpolation
        /// </summary>
        /// <param name="requestTime">Requested timestamp</param>
        /// <param name="startingIndex">Index to use as a starting point for searching. A negative value returns the last value.</param>
        /// <returns>The interpolated value, or null if <c>requestTime</c> is before the start of the data or if <c>startingIndex</c> is &gt;= Count</returns>
        internal AFValue InterpolatedValue(AFTime requestTime, Int32 startingIndex = 0)
        {
            if (this.Count == 0)
                return null;
            if (startingIndex < 0)
                return this[this.Count-1];
            if (startingIndex >= this.Count)
                return null;

            Int32 endingIndex;
            AFValue interpValue = InterpolatedValue(requestTime, startingIndex, out endingIndex);
            return interpValue;
        }

        /// <summary>
        /// Calculate the value at a specified time using interpolation 
        /// </summary>
        /// <param name="requestTime">Requested timestamp</param>
        /// <param name="startingIndex">Index to use as a starting point for searching</param>
        /// <param name="endingIndex">Index of events array where calculated value falls</param>
        /// <returns>The interpolated value otherwise null if the requested time is before the start of the data</returns>
        private AFValue InterpolatedValue(AFTime requestTime, Int32 startingIndex, out Int32 endingIndex)
        {
            endingIndex = startingIndex;
            AFValue firstVal = this[startingIndex];

            Int32 compareValue = requestTime.CompareToWithEmptyCheck(firstVal.Timestamp);
            if (compareValue == 0)
            {
                return firstVal;
            }

            // A request earlier than the starting event is answered only when it lies between that
            // event and the one before; anything earlier gives null instead of searching further
            // back.
            if (compareValue < 0)
            {
                if (startingIndex == 0)
                {
                    return null;
                }

                // compare requested time with the value before the starting point
                if (requestTime.CompareTo(this[startingIndex - 1].Timestamp) < 0)
                {
                    return null;
                }
                else
                {
                    // requested time is between the values before the starting point and the starting point
                    if (this.Step)
                        return this[startingIndex - 1];
                    else
                        return AFValues.ComputeInterpolatedValue(this[startingIndex - 1], firstVal, requestTime);
                }
            }
            else
            {
                if (this.Count == 1)
                {
                    return firstVal;
                }

                // Checks the end once before the scan so that requests after all data return the
                // last event without walking the list.
                firstVal = this[this.Count - 1];
                if (requestTime.CompareTo(firstVal.Timestamp) >= 0)
                {
                    return firstVal;
                }

                AFValue valBefore = null;
                AFValue valAfter = null;
                for (Int32 i = startingIndex + 1; i < this.Count; i++)
                {
                    endingIndex = i;
                    // The scan enforces ascending order and throws on the first descending pair,
                    // since interpolation between out-of-order events would be meaningless.
                    if (this[i].Timestamp.CompareTo(this[i - 1].Timestamp) < 0)
                    {
                        throw new InvalidOperationException(OSIsoft.AF.Properties.Resources.ERR_VALUES_TIMESTAMPS_NOT_MONOTONIC);
                    }

                    compareValue = requestTime.CompareTo(this[i].Timestamp);
                    if (compareValue == 0)
                    {
                        return this[i];
                    }

                    if (compareValue < 0)
                    {
                        if (this.Step)
                            return this[i - 1];

                        valBefore = this[i - 1];
                        valAfter = this[i];
                        break;
                    }
                }

                if (valBefore == null || valAfter == null)
                    return null;
                
                // requested time is between the values before this point and this point
                return AFValues.ComputeInterpolatedValue(valBefore, valAfter, requestTime);
            }
        }

        /// <summary>
        /// Drops the trailing placeholder, but never the only remaining event.
        /// </summary>
        private void PlotValuesLast(AFValues events)
        {
            Int32 lastIndex = events.Count - 1;
            if (lastIndex < 1)
            {
                return;
            }

            events.RemoveAt(lastIndex);
        }

        private struct ScrunchElements
        {
            internal Int32 startElem { get; set; }
            internal Int32 highElem { get; set; }
            internal Int32 lowElem { get; set; }
            internal Int32 badElem { get; set; }
        }

        /// <summary>
        /// Keeps events from top back to the start of the current interval reduced to start, high,
        /// low and bad plus the newest event. An event past endTime opens a new interval whose end
        /// is rounded to a whole multiple of timeInterval from the first event's time.
        /// </summary>
        private static void PlotValuesScrunch(ref Int32 top, ref ScrunchElements scrunchElems, ref DateTime endTime, Double timeInterval, AFValues events)
        {
            // check if we just exceeded the upper bound of a range, which would mark the beginning of a new scrunched values, resetting all the counters
            if (events[top].Timestamp.UtcTime > endTime.ToUniversalTime())
            {
                endTime = (DateTime)events[0].Timestamp;
                // Example: first event at 0 s, interval 60 s, new event at 130 s gives (Int64)(1 +
                // 130/60) = 3, so the interval ends at 180 s.
                endTime = endTime.AddSeconds(timeInterval * (Int64)(1 + ((Double)(events[top].Timestamp.UtcSeconds) - (Double)(events[0].Timestamp.UtcSeconds)) / timeInterval));

                scrunchElems.startElem = top;

                if (events[top].IsGood)
                {
                    scrunchElems.highElem = scrunchElems.lowElem = top;
                    scrunchElems.badElem = -1;
                }
                else
                {
                    scrunchElems.highElem = scrunchElems.lowElem = -1;
                    scrunchElems.badElem = top;
                }
                return;
            }
            else
            {
                // scrunches each group of values in a range into at most {start, high, low, bad status, end} set of values
                // update high, low, or bad within the scrunched value range, as appropriate
                if (!events[top].IsGood)
                    scrunchElems.badElem = top;
                else
                {
                    if (scrunchElems.highElem == -1)
                        scrunchElems.highElem = top;
                    else if (events[top].CompareToByValue(events[scrunchElems.highElem]) > 0)
                        scrunchElems.highElem = top;
                    if (scrunchElems.lowElem == -1)
                        scrunchElems.lowElem = top;
                    else if (events[top].CompareToByValue(events[scrunchElems.lowElem]) < 0)
                        scrunchElems.lowElem = top;
                }
            }
            Int32 tmp;
            // Finds the newest event behind top that is not start, high, low or bad; everything
            // newer than it must be kept.
            for (tmp = top - 1; (tmp > scrunchElems.startElem) && (tmp == scrunchElems.highElem || tmp == scrunchElems.lowElem || tmp == scrunchElems.badElem); tmp--)
            { }

            // remove those within the range that aren't start, end, high, low, bad status
            if (tmp > scrunchElems.startElem)
            {
                // Removes that one redundant event by shifting later events down one slot and
                // adjusting the tracked indices that moved.
                top--;
                for (Int32 i = tmp; i <= top; i++)
                {
                    events[i] = new AFValue(events[i + 1]);
                }
                if (scrunchElems.highElem > tmp && scrunchElems.highElem != -1)
                    scrunchElems.highElem--;
                if (scrunchElems.lowElem > tmp && scrunchElems.lowElem != -1)
                    scrunchElems.lowElem--;
                if (scrunchElems.badElem > tmp && scrunchElems.badElem != -1)
                    scrunchElems.badElem--;
            }

            // Anything beyond top after the shift is discarded so events ends at the current
            // newest event.
            Int32 removeCount = (events.Count - 1) - top;
            if (removeCount > 0)
            {
                events.RemoveRange(top + 1, removeCount);
            }
        }

        private enum GetFirstValueRequestType
        {
            OnOrBefore,
            OnOrAfter
        }

        /// <summary>
        /// Linear scan returning the last event on or before, or the first on or after, the
        /// request, with its index; index stays -1 when none exists. Ties return the first event
        /// equal to the request.
        /// </summary>
        private AFValue GetFirstValue(AFTime requestTime, GetFirstValueRequestType requestType, out Int32 index)
        {
            index = -1;
            if (this.Count == 0)
                return null;

            if (requestTime < this[0].Timestamp)
            {
                if (requestType == GetFirstValueRequestType.OnOrBefore)
                    return null;

                index = 0;
                return this[0];
            }

            if (requestTime > this[this.Count - 1].Timestamp)
            {
                if (requestType == GetFirstValueRequestType.OnOrAfter)
                    return null;

                index = this.Count - 1;
                return this[this.Count - 1];
            }

            for (Int32 i = 0; i < this.Count; i++)
            {
                if (i > 0)
                {
                    if (this[i].Timestamp.CompareTo(this[i - 1].Timestamp) < 0)
                    {
                        throw new InvalidOperationException(OSIsoft.AF.Properties.Resources.ERR_VALUES_TIMESTAMPS_NOT_MONOTONIC);
                    }
                }
                Int32 cmp = requestTime.CompareTo(this[i].Timestamp);
                if (cmp == 0)
                {
                    index = i;
                    return this[i];
                }
                else if (cmp < 0)
                {
                    switch (requestType)
                    {
                        case GetFirstValueRequestType.OnOrBefore:
                            index = i - 1;
                            return this[i - 1];
                        case GetFirstValueRequestType.OnOrAfter:
                            index = i;
                            return this[i];
                    }
                }
            }
            return null;
        }

        private void CoerceInterpolatedBoundaryEventsToAttributeOrPointTypePrecision(AFValues events)
        {
            if (events != null && events.Count > 1)
            {
                CoerceInterpolatedEventToAttributeOrPointTypePrecision(events[0]);
                CoerceInterpolatedEventToAttributeOrPointTypePrecision(events[events.Count - 1]);
            }
        }

        private void CoerceInterpolatedEventToAttributeOrPointTypePrecision(AFValue interpEvent)
        {
            if (this.Attribute == null)
            {
                if (this.PIPoint == null)
                    return;

                AFValueConverter.CoerceInterpolatedEventToPointTypePrecision(interpEvent, this.PIPoint.PointType);
            }
            else
            {
                AFValueConverter.CoerceInterpolatedEventToAttributeTypePrecision(interpEvent, this.Attribute.Type);
            }
        }

        /// <summary>
        /// Builds the summary iterator and sets _bRevFlag, which tells RawSummaries to feed events
        /// from the end when the data is in descending order. Time-weighted bases require at least
        /// two events covering the whole requested range.
        /// </summary>
        private AFSummaryIterator ConvertSummariesArguments(AFTimeRange timeRange, AFTimeSpan summaryDuration, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFTimestampCalculation timeType, Boolean validateValueConsistency)
        {
            Boolean reverseTime = (timeRange.StartTime > timeRange.EndTime);

            Boolean isTimeWeightedSettable = calcBasis == AFCalculationBasis.TimeWeighted ||
                                             calcBasis == AFCalculationBasis.TimeWeightedContinuous ||
                                             calcBasis == AFCalculationBasis.TimeWeightedDiscrete;

            if (this.Count > 1)
            {
                // With one event _bRevFlag keeps whatever value an earlier call left.
                _bRevFlag = this[0].Timestamp > this[this.Count - 1].Timestamp;
            }

            // just some basic check to avoid the timestamp gap issue...also needed here to handle
            // summary calls bypassing the data access layer
            if (isTimeWeightedSettable)
            {
                Boolean rangeOutsideDataRange = false;
                if (this.Count >= 2)
                {
                    Int64 requestStart = timeRange.StartTime.UtcTime.Ticks;
                    Int64 requestEnd = timeRange.EndTime.UtcTime.Ticks;
                    if (reverseTime)
                    {
                        Int64 tmp = requestStart;
                        requestStart = requestEnd;
                        requestEnd = tmp;
                    }

                    Int64 dataStart = this[0].Timestamp.UtcTime.Ticks;
                    Int64 dataEnd = this[this.Count - 1].Timestamp.UtcTime.Ticks;
                    if (_bRevFlag)
                    {
                        Int64 tmp = dataStart;
                        dataStart = dataEnd;
                        dataEnd = tmp;
                    }
                    if (requestStart < dataStart || requestEnd > dataEnd)
                        rangeOutsideDataRange = true;
                }
                else
                {
                    rangeOutsideDataRange = true;
                }
                if (rangeOutsideDataRange)
                {
                    throw new ArgumentException(OSIsoft.AF.Properties.Resources.ERR_RequestTimeRangeOutsideDataTimeRange);
                }
            }

            IList<AFTime> intervals = AFData.IntervalDefinitionsToTimestamps(summaryDuration.GetEvenTimeIntervalDefinitions(timeRange));

            AFSummaryIterator iterator = null;
            if (isTimeWeightedSettable)
            {
                AFSummaryIteratorTimeWeighted timeWeightIterator = new AFSummaryIteratorTimeWeighted();
                Boolean discrete = false;

                if (calcBasis == AFCalculationBasis.TimeWeightedDiscrete)
                    discrete = true;
                else if (calcBasis == AFCalculationBasis.TimeWeightedContinuous)
                    discrete = false;
                else
                    discrete = Step;

                timeWeightIterator.SetParams(summaryType, timeType, reverseTime, discrete, validateValueConsistency);
                iterator = timeWeightIterator;
            }
            else
            {
                AFSummaryIteratorEventWeighted eventWeightIterator = new AFSummaryIteratorEventWeighted();
                AFSummaryIteratorEventWeighted.EventBoundaryType eventBoundaryType = AFSummaryIteratorEventWeighted.EventBoundaryType.Both;
                if (calcBasis == AFCalculationBasis.EventWeightedExcludeEarliestEvent)
                    eventBoundaryType = AFSummaryIteratorEventWeighted.EventBoundaryType.End;
                else if (calcBasis == AFCalculationBasis.EventWeightedExcludeMostRecentEvent)
                    eventBoundaryType = AFSummaryIteratorEventWeighted.EventBoundaryType.Start;
                else if (calcBasis == AFCalculationBasis.EventWeighted && intervals.Count > 2)
                {
                    if (reverseTime)
                        eventBoundaryType = AFSummaryIteratorEventWeighted.EventBoundaryType.End;
                    else
                        eventBoundaryType = AFSummaryIteratorEventWeighted.EventBoundaryType.Start;
                }

                eventWeightIterator.SetParams(summaryType, timeType, reverseTime, eventBoundaryType, validateValueConsistency);
                iterator = eventWeightIterator;
            }

            iterator.SetConstraint(intervals, null);

            return iterator;
        }

        /// <summary>
        /// Linear interpolation in milliseconds: value1=10 at t0, value2=20 at t0+10s, request
        /// t0+4s gives slope 0.001 per ms and result 14. Status is Bad if either end lacks the Good
        /// bit, else Questionable if either is questionable, else Good. Non-numeric ends return a
        /// clone of value1 stamped at the request time; equal timestamps return null.
        /// </summary>
        internal static AFValue ComputeInterpolatedValue(AFValue value1, AFValue value2, AFTime requestTime)
        {
            // Compute interpolated value
            Double l_value1, l_value2;
            // This conversion is done since the underlying Double values, arising from PI and AF Attributes, can be stored internally in PI as floats and can be difficult to interpolate with due to precision issues.

            // Interpolation should only work with the primitive AFAttribute types that can be represented as double (e.g. not DateTime)
            if (!TryToConvertToDouble(value1.Measurement, out l_value1) ||
                !TryToConvertToDouble(value2.Measurement, out l_value2))
            {
                return value1.CloneWithoutStatusInfoForInterpolatedValue(requestTime);
            }

            AFValueStatus flags;
            if ((value1.Status & AFValueStatus.Good) == 0 ||
                (value2.Status & AFValueStatus.Good) == 0)
            {
                flags = AFValueStatus.Bad;
            }
            else if (value1.Questionable || value2.Questionable)
            {
                flags = AFValueStatus.Questionable;
            }
            else
                flags = AFValueStatus.Good;

            Double othervalue;
            try
            {
                TimeSpan tsEE = value2.Timestamp.UtcTime - value1.Timestamp.UtcTime;
                // Two events with the same timestamp give no slope, so callers must accept a null
                // result here.
                if (tsEE.TotalMilliseconds == 0)
                {
                    return null;
                }
                Double slope = (l_value2 - l_value1) / tsEE.TotalMilliseconds;

                TimeSpan tsET = requestTime - value1.Timestamp;
                othervalue = slope * tsET.TotalMilliseconds + l_value1;
            }
            catch
            {
                flags = AFValueStatus.Bad;
                othervalue = 0;
            }

            // The result keeps the attribute's declared type: String attributes get the
            // invariant-culture text of the number, other non-Double types get a number built with
            // the extra factory arguments.
            if (value1.Attribute == null || value1.Attribute.Type == typeof(System.Double))
            {
                return new AFValue(requestTime, AFMeasurementFactory.Create(othervalue, value1.UOM, flags), value1.Attribute);
            }
            else if (value1.Attribute.Type == typeof(System.String))
            {
                return new AFValue(requestTime, AFMeasurementFactory.Create(othervalue.ToString(System.Globalization.CultureInfo.InvariantCulture), value1.UOM, flags, null, false), value1.Attribute);
            }
            else
            {
                return new AFValue(requestTime, AFMeasurementFactory.Create(othervalue, value1.UOM, flags, null, false), value1.Attribute);
            }
        }

        internal static Boolean TryToConvertToDouble(AFMeasurement measurement, out Double rValue)
        {
            UOM valueUom; //ignored
            return TryToConvertToDouble(measurement, out rValue, out valueUom);
        }

        /// <summary>
        /// Primitive types go through GetDoubleValue; strings are parsed with invariant culture and
        /// any number style, so "1,5" does not read as 1.5. Null values and other types give false
        /// with zero.
        /// </summary>
        internal static Boolean TryToConvertToDouble(AFMeasurement measurement, out Double rValue, out UOM valueUom)
        {
            if (!measurement.IsValueNull && measurement.Type.IsPrimitive)
            {
                try
                {
                    rValue = measurement.GetDoubleValue();
                    valueUom = measurement.UOM;
                    return true;
                }
                catch { }
            }

            valueUom = null;
            if (!measurement.IsValueNull && measurement.Type == typeof(System.String))
            {
                return Double.TryParse((string)measurement.ObjectValue, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out rValue);
            }

            rValue = 0;
            valueUom = null;
            return false;
        }
    }
}
