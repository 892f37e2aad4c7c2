namespace OSIsoft.PISymbols.Symbols
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using OSIsoft.Context.Cog;
    using OSIsoft.PIDataServices.DataAccess;
    using OSIsoft.PISymbols.DataAccess;
    using OSIsoft.PISymbols.DataLibrary;
    using OSIsoft.PISymbols.LogManager;
    using OSIsoft.PISymbols.Symbols.Properties;
    using OSIsoft.PISymbols.Utilities;

    /// <summary>
    /// Time scale for UTC-second data; picks the tick interval from the visible span and places
    /// ticks in either absolute or relative time, depending on Format.
    /// </summary>
    class UTCSecondScaleCalc : LinearScaleCalc
    {

        #region fields
        private TimeScaleFormat _Format;
        #endregion

        /// <summary>
        /// A null event maps to NaN, so callers get a value that fails every comparison rather than
        /// an exception.
        /// </summary>
        public static new double GetTimeValue(IEventData data)
        {
            if (data == null)
                return double.NaN;
            else
                return data.Time;
        }

        public override GetScaledValueHandler GetScaledValueFunction()
        {
            return new GetScaledValueHandler(GetTimeValue);
        }

        public override bool IsTime => true;

        /// <summary>
        /// Constructor
        /// </summary>
        public UTCSecondScaleCalc()
        {
            // Time scales align to the end by default, so the latest data stays anchored at the
            // scale edge.
            this.Align = ScaleAlignment.AlignEnd;
        }
        /// <summary>
        /// Get the scale position array for the pending area at the start of the time 
        /// scale. The pending area is included as part of the minimum to maximum data range.
        /// </summary>
        /// <param name="min">The starting scale position of the pending area or 0 if there
        /// is not pending area</param>
        /// <param name="max">The ending scale position of the pending area or 0 if there
        /// is not pending area</param>
        /// <returns>false if there is not pending area at the start of the scale</returns>
        /// <remarks>
        /// For UTC scale, the pending data is at the start of scale. This method will return true if
        /// the first event is pending and only if the first event was added after 
        /// the ActualDataMinimum. This can occur only if the minimum data value did
        /// not align to a time scale increment.
        /// </remarks>
        public override bool GetStartPendingArea(out double min, out double max)
        {
            if (EventDataSet != null && EventDataSet.Count > 0)
            {
                EventDataVisual data = EventDataSet[0];
                // A pending area exists only when the first event is pending and starts after the
                // range minimum. If the first event sits exactly on the minimum, there is no gap
                // to shade.
                if (data.IsPendingData() && ActualDataMinimum < data.Time)
                {
                    min = GetScalePosition(ActualDataMinimum);
                    // The end is clamped to ActualDataMaximum so the area never extends past the
                    // visible range.
                    max = GetScalePosition(Math.Min(data.Time, ActualDataMaximum));
                    // Positions are swapped on a flipped scale so that min is always the smaller
                    // screen position.
                    this.SwapOnFlip(ref min, ref max);
                    return true;
                }
            }
            min = max = 0;
            return false;
        }

        /// <summary>
        /// Exchanges the two values only when the scale is flipped; otherwise both are left as they
        /// are.
        /// </summary>
        internal void SwapOnFlip(ref double value1, ref double value2)
        {
            if (this.Flip)
            {
                double value = value2;
                value2 = value1;
                value1 = value;
            }
        }

        /// <summary>
        /// Get the scale position array for the pending area at the end of the time 
        /// scale. The pending area is included as part of the minimum to maximum data range.
        /// </summary>
        /// <param name="min">The starting scale position of the pending area or 0 if there
        /// is not pending area</param>
        /// <param name="max">The ending scale position of the pending area or 0 if there
        /// is not pending area</param>
        /// <returns>false if there is not pending area at the end of the scale</returns>
        /// <remarks>
        /// For UTC scale, the pending data is not at the end of scale. This method will return true if
        /// the last event is pending and only if the ActualDataMaximum is greater than event time
        /// of the last event. This will occur if the ActualDataMaximum does not align to a 
        /// time scale increment.
        /// </remarks>
        public override bool GetEndPendingArea(out double min, out double max)
        {
            if (EventDataSet != null && EventDataSet.Count > 0)
            {
                EventDataVisual data = EventDataSet[EventDataSet.Count - 1];
                // This mirrors the start case: it returns true only when the last event is pending
                // and the maximum lies beyond it.
                if (data.IsPendingData() && ActualDataMaximum > data.Time)
                {
                    // The start is clamped to ActualDataMinimum so the shaded area stays inside
                    // the visible range.
                    min = GetScalePosition(Math.Max(data.Time, ActualDataMinimum));
                    max = GetScalePosition(ActualDataMaximum);
                    this.SwapOnFlip(ref min, ref max);
                    return true;
                }
            }
            min = max = 0;
            return false;
        }
        /// <summary>
        /// Inherited method called when a scale property changes. This method will
        /// verify the scale range and recalculate the scale interval and scale position
        /// </summary>
        protected override void OnUpdateScaleCalc()
        {
            if (EventDataSet != null)
            {
                if (CalcInZoom)
                {
                    // If the zoom window still matches the data set's start and end, the zoom is
                    // current and recalculation is skipped.
                    if (EventDataSet.StartTime == ZoomStartTime &&
                        EventDataSet.EndTime == ZoomEndTime)
                    {
                        return;
                    }
                    ClearZoom();        // Zoom data has changed so clear zoom data values.
                }

                // Initialize the Actual data range of the scale;
                double minimum = (Minimum == Scale.ScaleRange.All)
                    ? MinAbsolute
                    : EventDataSet.StartTime;
                // ScaleRange.All uses the absolute bounds; any other setting follows the event
                // data set's time range.
                double maximum = (Maximum == Scale.ScaleRange.All)
                    ? MaxAbsolute
                    : EventDataSet.EndTime;
                this.SetDesiredDataRange(minimum, maximum);

                // CurrentTime is taken from the data set here because relative formats later use
                // it as their zero reference.
                this.CurrentTime = EventDataSet.CurrentTime;

                this.RaiseScaleCalcChanged();
            }
        }

        private void ShaperResult_IsUpdatingChanged(object sender, PropertyChangedEventArgs e)
        {
            RaiseUpdatingChanged();
        }

        private WeakEventListener<UTCSecondScaleCalc, ShaperResult, PropertyChangedEventArgs> _weakUpdatingEventListener;

        private static void WeakEventListenerOnEventAction(UTCSecondScaleCalc instance, object source, PropertyChangedEventArgs eventArgs)
        {
            instance.ShaperResult_IsUpdatingChanged(source, eventArgs);
        }

        private static void WeakEventListenerOnOnDetachAction(WeakEventListener<UTCSecondScaleCalc, ShaperResult, PropertyChangedEventArgs> weakEventListener, ShaperResult source)
        {
            source.IsUpdatingChanged -= weakEventListener.OnEvent;
        }

        public override void UpdateScaleCalc(ShaperResult result, double scaleLength)
        {
            // Any listener on the previous ShaperResult is detached first, so a replaced result no
            // longer raises updating notifications here.
            if (this._weakUpdatingEventListener != null)
            {
                this._weakUpdatingEventListener.Detach();
                this._weakUpdatingEventListener = null;
            }
            // The base call assigns ShaperResult, which is why the new listener is attached only
            // after it.
            base.UpdateScaleCalc(result, scaleLength);

            if (this.ShaperResult != null)
            {
                // The weak listener keeps the ShaperResult from holding this scale calc alive
                // through its event subscription.
                this._weakUpdatingEventListener = new WeakEventListener<UTCSecondScaleCalc, ShaperResult, PropertyChangedEventArgs>(this, this.ShaperResult)
                {
                    OnEventAction = WeakEventListenerOnEventAction,
                    OnDetachAction = WeakEventListenerOnOnDetachAction
                };
                this.ShaperResult.IsUpdatingChanged += this._weakUpdatingEventListener.OnEvent;
            }
        }

        protected override void OnActualDataRangeChange()
        {
            base.OnActualDataRangeChange();

            // Calculate the best scale interval
            this.GetBestScaleInterval();

            // Order matters: tick positions depend on the Major and Minor intervals picked just
            // above.
            this.CalculateScalePositions();

            this.RaiseScaleCalcChanged();
        }

        /// <summary>
        /// A value indicates whether the scale label is in partial time, full time, relative time in seconds, relative
        /// time in seconds after start or after the event start in a relative trend.
        /// </summary>
        public TimeScaleFormat Format
        {
            get
            {
                return _Format;
            }
            set
            {
                bool changed = _Format != value;
                _Format = value;
                // Nothing is recalculated when the same format is assigned again. Intervals and
                // positions are recomputed only when the data range is valid.
                if (changed)
                {
                    if (ActualDataRangeValid)
                    {
                        this.GetBestScaleInterval();

                        this.CalculateScalePositions();
                    }
                    this.RaiseScaleCalcChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the calendar clock time of the event start.
        /// This property is valid with relative scale with TimeScaleFormat.RelativeEventTimeScale.
        /// </summary>
        public double EventStartTime
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the collection of major and minor interval rule collection
        /// </summary>
        public UtcSecondIntervalRuleCollection IntervalRules
        {
            get
            {
                return _IntervalRules;
            }
            set
            {
                _IntervalRules = value;
                // A new rule set takes effect immediately when a valid range exists, because
                // OnActualDataRangeChange is rerun.
                if (ActualDataRangeValid)
                    OnActualDataRangeChange();
            }
        }
        private UtcSecondIntervalRuleCollection _IntervalRules;

        /// <summary>
        /// Gets or sets interval format rules.
        /// </summary>
        public MinorIntervalFormatRules IntervalFormatRules
        {
            get
            {
                return this._IntervalFormatRules;
            }
            set
            {
                this._IntervalFormatRules = value;
                this.SetIntervalFormatRule();
            }
        }
        MinorIntervalFormatRules _IntervalFormatRules;

        /// <summary>
        /// Gets the format rule for the current minor interval.
        /// </summary>
        public MinorIntervalFormatRule IntervalFormatRule
        {
            get
            {
                return this._IntervalFormatRule;
            }
        }

        internal void SetIntervalFormatRule()
        {
            // Picks the first format rule whose TimeUnit matches the minor interval. With no
            // match, or with a null Minor or null rule set, the rule is null and labels render
            // empty.
            if (this.Minor != null && this.IntervalFormatRules != null)
            {
                for (int i = 0; i < this.IntervalFormatRules.Count; i++)
                {
                    if (this.IntervalFormatRules[i].TimeUnit == this.Minor.TimeUnit)
                    {
                        this._IntervalFormatRule = this.IntervalFormatRules[i];
                        return;
                    }
                }
            }
            this._IntervalFormatRule = null;
        }
        MinorIntervalFormatRule _IntervalFormatRule;

        /// <summary>
        /// Get the correct scale interval based on the time span of the current scale.
        /// </summary>
        internal void GetBestScaleInterval()
        {
            double ActualDataDuration = this.ActualDataMaximum - this.ActualDataMinimum;

            // A quick exit for an unchanged duration and rule set. The previous-value fields are
            // never assigned here, so this check only ever compares against their defaults.
            if (GetBestScaleInterval_prevScaleDuration == ActualDataDuration && GetBestScaleInterval_prevIntervalRules == this.IntervalRules)
                return;

            if (IntervalRules != null && IntervalRules.Count > 0)
            {
                int i;
                int count = IntervalRules.Count;
                // Rules are scanned in order and the first whose MaxScaleDurationUtc covers the
                // span wins. The collection is therefore expected to be sorted by ascending
                // duration.
                for (i = 0; i < count; i++)
                {
                    if (ActualDataDuration <= IntervalRules[i].MaxScaleDurationUtc)
                    {
                        this.Major = IntervalRules[i].MajorInterval;
                        this.Minor = IntervalRules[i].MinorInterval;
                        return;
                    }
                }
                // A span longer than every rule falls back to the last, widest rule rather than
                // leaving the intervals unset.
                this.Major = IntervalRules[count - 1].MajorInterval;
                this.Minor = IntervalRules[count - 1].MinorInterval;
            }
            else
            {
                Major = null;
                Minor = null;
            }
        }

        double GetBestScaleInterval_prevScaleDuration;
        UtcSecondIntervalRuleCollection GetBestScaleInterval_prevIntervalRules;

        /// <summary>
        /// Gets or sets the desired interval between major scale hash marks.
        /// </summary>
        public UtcSecondScaleInterval Major
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the desired interval between minor scale hash marks.
        /// </summary>
        public UtcSecondScaleInterval Minor
        {
            get
            {
                return _Minor;
            }
            set
            {
                _Minor = value;
                this.SetIntervalFormatRule();
            }
        }
        UtcSecondScaleInterval _Minor;

        public string ScaleTitle
        {
            get
            {
                if (Minor != null)
                {
                    switch (Minor.TimeUnit)
                    {
                        case TimeUnit.Year:
                            return Resources.YEARS;
                        case TimeUnit.Month:
                            return Resources.MONTHS;
                        case TimeUnit.Week:
                            return Resources.WEEKS;
                        case TimeUnit.Day:
                            return Resources.DAYS;
                        case TimeUnit.Hour:
                            return Resources.HOURS;
                        case TimeUnit.Minute:
                            return Resources.MINUTES;
                        case TimeUnit.Second:
                            return Resources.SECONDS;
                        case TimeUnit.Millisecond:
                            return Resources.MILLISECONDS;
                    }
                }
                // An empty title is returned when there is no minor interval or its unit is not
                // listed above.
                return "";
            }
        }
        /// <summary>
        /// Calculate the scale positions for all minor intervals on the scale.
        /// </summary>
        /// <returns>true if successful, otherwise false</returns>
        internal override bool CalculateScalePositions()
        {
            // MinorInterval is reset so it stays 0 if no ticks are generated.
            MinorInterval = 0;
            if (!base.CalculateScalePositions())
                return false;

            if ((this.Major == null && this.Minor == null) ||
                    (this.ScaleLength <= 0 && this.ScalePositions != null))
            {
                // The list is cleared in place; otherwise new scales get added to a non-empty
                // scale, leaving labels that do not match the ticks.
                ScalePositions?.Clear();     // Otherwise new scales get added to a non-empty scale leaving labels that do not match up to tics
                return true;
            }

            UtcSecondScaleInterval scaleInterval = this.Minor;
            // If only a major interval is configured, it is also used as the tick step.
            if (this.Minor == null)
                scaleInterval = this.Major;

            ScalePosition firstMajorPosition = CalcFirstTimeScalePosition(this.Major);
            ScalePosition firstMinorPosition = CalcFirstTimeScalePosition(scaleInterval);

            double nextScaleValue = firstMinorPosition.ScaleValue;
            double nextMajorValue = firstMajorPosition.ScaleValue;

            double firstIntervalValue = firstMinorPosition.RelativeValue;
            int i = 0;
            List<ScalePosition> scalePositions = new List<ScalePosition>();
            bool minorIntervalSet = false;
            // One pass walks the minor ticks. A minor tick counts as major only when it lands
            // exactly on the next major value, which is why both sequences are rounded to 5
            // decimals.
            while (nextScaleValue < this.ActualDataMaximum)
            {
                ScalePosition position = new ScalePosition();
                position.ScaleValue = nextScaleValue;
                position.Position = GetScalePosition(nextScaleValue);
                // RelativeValue counts intervals from the reference time. For example, with
                // firstIntervalValue -3 and UnitCount 2, tick i=1 gets (-3+1)*2 = -4.
                position.RelativeValue = (firstIntervalValue + i) * scaleInterval.UnitCount;
                if (nextScaleValue >= nextMajorValue)
                {
                    position.Major = (nextScaleValue == nextMajorValue);
                    // The next major value is advanced even when the major value was skipped over,
                    // so the major sequence keeps pace with the minor one.
                    NextTimeScale(ref nextMajorValue, this.Major);
                }

                // A tick exactly at the scale minimum is dropped, because it coincides with the
                // scale edge.
                if (nextScaleValue != this.ActualDataMinimum)
                {    // ignore the first scale value.
                    scalePositions.Add(position);
                }

                // Calculate the next scale value.
                double previousValue = nextScaleValue;
                NextTimeScale(ref nextScaleValue, scaleInterval);

                if (!minorIntervalSet)
                {
                    // The spacing of the first step is recorded as MinorInterval. For month or
                    // year units later steps may differ in length.
                    this.MinorInterval = nextScaleValue - previousValue;
                    minorIntervalSet = true;
                }
                i++;
            }
            // An empty result is stored as null, not as an empty list.
            if (scalePositions.Count == 0)
                scalePositions = null;

            ScalePositions = scalePositions;

            return true;
        }


        private ScalePosition CalcFirstTimeScalePosition(UtcSecondScaleInterval interval)
        {
            ScalePosition firstPosition = new ScalePosition();
            if (interval == null)
                return firstPosition;

            firstPosition.ScaleValue = 0;
            double scaleValue = 0.0;
            int numIntervals = 0;

            bool scaleValueInData = false;

            switch (this.Format)
            {
                case TimeScaleFormat.FullTimeScale:
                case TimeScaleFormat.PartialTimeScale:
                    scaleValue = ActualDataMinimum;
                    scaleValueInData = false;
                    PITimeZoneInfo pitz = PITimeZoneInfo.Instance;
                    TimeUnit timeUnit = interval.TimeUnit;
                    // For multi-unit intervals above a day, such as 3 weeks, the time is aligned
                    // to the next smaller unit. Whole intervals from that point are then floored,
                    // so ticks do not all snap to unit boundaries.
                    if ((timeUnit > TimeUnit.Day) && interval.UnitCount != 1)
                    {
                        double seconds = interval.SecsPerScaleInterval;
                        double alignStart = scaleValue;
                        if (seconds > 0)
                        {
                            alignStart = pitz.AlignTime(alignStart, timeUnit - 1);
                            // For example, with a 2-week interval of 1209600 s and a minimum 1.5
                            // intervals past alignStart, the floor lands 1 interval past
                            // alignStart. The increment below then moves it to 2 intervals.
                            scaleValue = Math.Floor((scaleValue - alignStart) / seconds) * seconds + alignStart;
                            scaleValueInData = true;
                        }
                    }
                    else
                    {
                        scaleValueInData = true;
                        scaleValue = pitz.AlignTime(scaleValue, interval.TimeUnit);
                    }
                    if (scaleValueInData)
                    {
                        // An aligned value before the minimum is moved forward one interval, so
                        // the first tick is never before the visible range.
                        if (scaleValue < ActualDataMinimum)
                        {
                            scaleValue = pitz.IncrementTime(scaleValue, interval.TimeUnit, interval.UnitCount);
                        }
                    }
                    if (!scaleValueInData)
                    {
                        scaleValue = ActualDataMinimum;
                    }
                    break;
                case TimeScaleFormat.RelativeTimeScale:
                    double refStartTime = this.CurrentTime;
                    // The zero reference is the current time clamped into the visible range.
                    if (this.CurrentTime < this.ActualDataMinimum)
                        refStartTime = this.ActualDataMinimum;
                    else if (this.CurrentTime > this.ActualDataMaximum)
                        refStartTime = this.ActualDataMaximum;

                    scaleValue = GetFirstScaleTime(interval, refStartTime, ref numIntervals);
                    break;
                case TimeScaleFormat.RelativeStartTimeScale:
                    scaleValue = ActualDataMinimum;
                    break;
                case TimeScaleFormat.RelativeEventTimeScale:
                    scaleValue = GetFirstScaleTime(interval, this.EventStartTime, ref numIntervals);
                    break;
                default:
                    scaleValue = ActualDataMinimum;
                    break;
            }

            // Rounding to 5 decimals keeps the exact equality tests against major values stable.
            scaleValue = Math.Round(scaleValue, 5);
            firstPosition.ScaleValue = scaleValue;
            firstPosition.RelativeValue = numIntervals;

            return firstPosition;
        }
        // scaleStart will be modified based on the relative time start.
        private double GetFirstScaleTime(UtcSecondScaleInterval interval, double ZeroRef, ref int NumIntervals)
        {
            NumIntervals = 0;
            // When the reference equals the minimum, the first tick is the minimum and the
            // interval count is 0.
            if (ZeroRef == ActualDataMinimum)
                return ActualDataMinimum;

            bool startRelative = (this.Format == TimeScaleFormat.RelativeStartTimeScale ||
                this.Format == TimeScaleFormat.RelativeEventTimeScale);

            Dictionary<string, object> logDetails = this.BuildErrorLogDetails();
            // This is an estimated interval count from the reference to the minimum. It is
            // truncated toward zero, so it can be off by one in either direction; the loops below
            // correct it.
            NumIntervals = (int)((ActualDataMinimum - ZeroRef) / interval.SecsPerScaleInterval);
            PITimeZoneInfo pitz = PITimeZoneInfo.Instance;
            double timeValue = ZeroRef;
            // Start-relative formats step by fixed seconds. Other formats use calendar-aware
            // increments, whose lengths can vary.
            if (startRelative)
                timeValue += NumIntervals * interval.SecsPerScaleInterval;
            else
                timeValue = pitz.IncrementTime(timeValue, interval.TimeUnit, NumIntervals * interval.UnitCount);

            // If time increment accurately falls on start position (within .00001secs) return this time increment
            if (Math.Abs(timeValue - ActualDataMinimum) < .00001)
                return timeValue;

            double smallestValueOverMin = timeValue;
            int count;
            if (timeValue < this.ActualDataMinimum)
            {
                count = 0;
                // Each stepping loop is capped at 100 steps. If the cap is reached, a warning is
                // logged and the code falls back to the minimum with a count of 0.
                while (timeValue < this.ActualDataMinimum && count < 100)
                {
                    if (startRelative)
                        timeValue += interval.SecsPerScaleInterval;
                    else
                        timeValue = pitz.IncrementTime(timeValue, interval.TimeUnit, interval.UnitCount);
                    count++;
                }
                NumIntervals += count;
                smallestValueOverMin = timeValue;
            }
            else
            {
                count = 0;
                while (timeValue > this.ActualDataMinimum && count < 100)
                {
                    // While stepping backward, this keeps the last value that was still above the
                    // minimum, which becomes the first tick.
                    smallestValueOverMin = timeValue;
                    if (startRelative)
                        timeValue -= interval.SecsPerScaleInterval;
                    else
                        timeValue = pitz.IncrementTime(timeValue, interval.TimeUnit, -interval.UnitCount);
                    count++;
                }
                NumIntervals -= count - 1;
            }
            if (count >= 100)
            {
                Log.AddLogEntry(this, "PISymbols_UTCTimeScale",
                    "Error_UTCTimeIncrement", ErrorSeverity.Warning, logDetails, 4);
                NumIntervals = 0;
                return ActualDataMinimum;
            }

            return smallestValueOverMin;
        }

        private void NextTimeScale(ref double nextTime, UtcSecondScaleInterval interval)
        {
            if (interval == null)
                return;

            // Start-relative formats add fixed seconds. Other formats increment by calendar unit
            // in the time zone.
            if (this.Format == TimeScaleFormat.RelativeStartTimeScale ||
                this.Format == TimeScaleFormat.RelativeEventTimeScale)
                nextTime += interval.SecsPerScaleInterval;
            else
            {
                // Calculate the next scale value, note that<paramref name="nextTime"/> will accumulate and will be the 
                // current time position of the current scale interval 
                PITimeZoneInfo pitz = PITimeZoneInfo.Instance;
                nextTime = pitz.IncrementTime(nextTime, interval.TimeUnit, interval.UnitCount);
            }
            nextTime = Math.Round(nextTime, 5);
        }

        /// <summary>
        /// Format the scale value for the time scale 
        /// </summary>
        /// <param name="info">Scale position information.</param>
        /// <returns>The formatted scale value</returns>
        public override string FormatScaleValue(ScalePosition info)
        {
            string scaleLabel = string.Empty;

            // Labels are produced only when a format rule matches the minor unit. Partial-time
            // labels show clock time; every other format shows the relative interval count.
            if (IntervalFormatRule != null && info != null)
            {
                if (this.Format == TimeScaleFormat.PartialTimeScale)
                {
                    DateTime dt = TimeUtilities.FromUtcSeconds(info.ScaleValue);
                    if (PITimeZoneInfo.Instance != null)
                        scaleLabel = PITimeZoneInfo.Instance.FormatDateTime(dt, IntervalFormatRule.Format, CultureInfo.CurrentCulture);
                    else
                        scaleLabel = dt.ToString(IntervalFormatRule.Format, CultureInfo.CurrentCulture);
                }
                else
                    scaleLabel = info.RelativeValue.ToString(CultureInfo.CurrentCulture);
            }

            return scaleLabel;
        }

        /// <summary>
        /// Gets the seconds represented by each device independent unit.
        /// </summary>
        /// <remarks>
        /// The ActualData minimum and maximum will be round to the nearest time represented
        /// by n device independent units, where is n is an integral number.
        /// </remarks>
        double GetSecondsPerDeviceIndependentUnit
        {
            get
            {
                // This is the inverse of the scale factor. For example, a factor of 0.5 DIU per
                // second gives 2 seconds per DIU.
                return 1 / this.LinearScaleFactor;
            }
        }
        /// <summary>
        /// Round the UTC seconds to the nearest time increment with less precise than one second.
        /// </summary>
        /// <param name="utcseconds">UTC seconds to be rounded</param>
        /// <returns>The rounded UTC seconds.</returns>
        internal double RoundTime(double utcseconds)
        {
            double precisionInMs = GetSecondsPerDeviceIndependentUnit;

            // Round the ActualDataMinimum and ActualDataMaximum
            double roundedValue = utcseconds;
            // Without a time zone instance, the value is returned unrounded.
            if (PITimeZoneInfo.Instance != null)
                roundedValue = PITimeZoneInfo.Instance.RoundTime(utcseconds, precisionInMs);
            return roundedValue;
        }

        /// <summary>
        /// Round the duration to the nearest interval with less precise than one second.
        /// </summary>
        /// <param name="duration">Duration in seconds to be rounded</param>
        /// <returns>The rounded duration.</returns>
        internal double RoundDuration(double duration)
        {
            double precisionInMs = GetSecondsPerDeviceIndependentUnit;
            return PITimeZoneInfo.RoundDuration(duration, precisionInMs);
        }

        /// <summary>
        /// Gets the data value represented by the specified positional value on this scale.
        /// </summary>
        /// <param name="scalePosition">
        /// Scale position in screen space pixels, relative to 0 at the left side of the area in which the scale is drawn
        /// </param>
        /// <returns>Data value of the event.</returns>
        public override double GetRoundedDataValueFromScalePosition(double scalePosition)
        {
            // The raw time under a screen position is rounded to screen precision before it is
            // returned.
            double dataValue = base.GetDataValueFromScalePosition(scalePosition);
            return RoundTime(dataValue);
        }
    }
}
