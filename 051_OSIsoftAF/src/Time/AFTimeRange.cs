namespace OSIsoft.AF.Time
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using OSIsoft.AF.Time;

    /// <summary>
    /// The <see cref="AFTimeRange"/> structure represents a time range by defining start and end times.
    /// It provides methods to manipulate and derive the information about the range.
    /// </summary>
    [Serializable]
    public struct AFTimeRange : IComparable, IComparable<AFTimeRange>, IEquatable<AFTimeRange>, IFormattable
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AFTimeRange"/> class.
        /// </summary>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        public AFTimeRange(AFTime startTime, AFTime endTime)
            : this()
        {
            // No order is enforced. A start after the end makes a reverse range, which Intersect
            // and AdjustForSyncTime handle and Span reports as negative.
            this.StartTime = startTime;
            this.EndTime = endTime;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFTimeRange"/> class.
        /// </summary>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        public AFTimeRange(string startTime, string endTime)
            : this(startTime, endTime, CultureInfo.CurrentCulture)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AFTimeRange"/> class.
        /// </summary>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        /// <param name="provider">The format provider to use. If null, GlobalizationHelper.Default.
        /// <see cref="GlobalizationHelper.Default"/></param>
        public AFTimeRange(string startTime, string endTime, IFormatProvider provider)
            : this()
        {
            // This path gets the current culture from the two-string constructor, whereas TryParse
            // without a provider passes null.
            AFTime startAFTime, endAFTime;
            // Uses the throwing parse path, so bad text raises an exception rather than producing
            // a default range.
            TryParseImpl(startTime, endTime, AFTime.Now, provider, true, out startAFTime, out endAFTime);
            this.StartTime = startAFTime;
            this.EndTime = endAFTime;
        }
        #endregion

        #region Additional Parse logic

        /// <summary>
        /// Parses a string into a time range.
        /// </summary>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        /// <param name="provider">The format provider to use. If null, GlobalizationHelper.Default.
        /// <see cref="GlobalizationHelper.Default"/></param>
        /// <returns>The time range.</returns>
        public static AFTimeRange Parse(string startTime, string endTime, IFormatProvider provider = null)
        {
            // Relative parts are resolved against the moment of the call.
            return AFTimeRange.Parse(startTime, endTime, AFTime.Now, provider);
        }

        /// <summary>
        /// Parses a string into a time range.
        /// </summary>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        /// <param name="referenceTime">The context time used to help figure out missing time info.
        /// (e.g. calling Parse("X","X","d") 9 May 2008 -> [10 May 2008, 11 May 2008])</param>
        /// <param name="provider">The format provider to use. If null, GlobalizationHelper.Default.
        /// <see cref="GlobalizationHelper.Default"/></param>
        /// <returns>The time range.</returns>
        public static AFTimeRange Parse(string startTime, string endTime, AFTime referenceTime, IFormatProvider provider = null)
        {
            AFTimeRange timeRange;
            // Throwing path, so the values from a failed parse never reach the caller.
            TryParseImpl(startTime, endTime, referenceTime, provider, true, out timeRange);
            return timeRange;
        }
        #endregion

        #region TryParse

        /// <summary>
        /// Attempts to parse a string into a time range.
        /// </summary>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        /// <param name="result">Result of the parse.</param>
        /// <returns>True if the parse succeeds, otherwise false.</returns>
        public static bool TryParse(string startTime, string endTime, out AFTimeRange result)
        {
            return TryParse(startTime, endTime, AFTime.Now, (IFormatProvider)null, out result);
        }

        /// <summary>
        /// Attempts to parse a string into a time range.
        /// </summary>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        /// <param name="provider">The format provider to use. If null, GlobalizationHelper.Default.
        /// <see cref="GlobalizationHelper.Default"/></param>
        /// <param name="result">Result of the parse.</param>
        /// <returns>True if the parse succeeds, otherwise false.</returns>
        public static bool TryParse(string startTime, string endTime, IFormatProvider provider, out AFTimeRange result)
        {
            return TryParse(startTime, endTime, AFTime.Now, provider, out result);
        }

        /// <summary>
        /// Attempts to parse a string into a time range.
        /// </summary>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        /// <param name="referenceTime">The context time used to help figure out missing time info.
        /// (e.g. calling TryParse("X","X","d") 9 May 2008 -> [10 May 2008, 11 May 2008])</param>
        /// <param name="result">Result of the parse.</param>
        /// <returns>True if the parse succeeds, otherwise false.</returns>
        public static bool TryParse(string startTime, string endTime, AFTime referenceTime, out AFTimeRange result)
        {
            return TryParse(startTime, endTime, referenceTime, (IFormatProvider)null, out result);
        }

        /// <summary>
        /// Attempts to parse a string into a time range.
        /// </summary>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        /// <param name="referenceTime">The context time used to help figure out missing time info.
        /// (e.g. calling TryParse("X","X","d") 9 May 2008 -> [10 May 2008, 11 May 2008])</param>
        /// <param name="provider">The format provider to use. If null, GlobalizationHelper.Default.
        /// <see cref="GlobalizationHelper.Default"/></param>
        /// <param name="result">Result of the parse.</param>
        /// <returns>True if the parse succeeds, otherwise false.</returns>
        public static bool TryParse(string startTime, string endTime, AFTime referenceTime, IFormatProvider provider, out AFTimeRange result)
        {
            // Non-throwing path: it returns false instead of raising an exception, and result is
            // still assigned.
            return TryParseImpl(startTime, endTime, referenceTime, provider, false, out result);
        }
        #endregion

        #region Fields

        /// <summary>
        /// An empty AFTimeRange.
        /// </summary>
        public static readonly AFTimeRange Empty = new AFTimeRange(AFTime.MinValue, AFTime.MinValue);
        #endregion

        #region Properties

        /// <summary>
        /// The start AFTime object represented by this range.
        /// </summary>
        public AFTime StartTime
        {
            get; set;
        }

        /// <summary>
        /// The end AFTime object represented by this range.
        /// </summary>
        public AFTime EndTime
        {
            get; set;
        }

        /// <summary>
        /// The time span represented by this range (same as EndTime - StartTime).
        /// </summary>
        public TimeSpan Span
        {
            [DebuggerStepThrough]
            get
            {
                // Computed from UTC ticks, so a change of local offset between the two times does
                // not distort it. A reverse range gives a negative value, for example start 10:00
                // and end 08:00 gives minus two hours.
                return new TimeSpan(this.EndTime.UtcTime.Ticks - this.StartTime.UtcTime.Ticks);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Find the intersection of two time ranges.
        /// </summary>
        /// <param name="timeRange">The time range to intersect with.</param>
        /// <returns>The intersection of the two time ranges.</returns>
        public AFTimeRange Intersect(AFTimeRange timeRange)
        {
            // The argument's direction is normalized first, so only this range's direction decides
            // which branch runs.
            if (timeRange.StartTime > timeRange.EndTime)
            {
                timeRange = new AFTimeRange(timeRange.EndTime, timeRange.StartTime);
            }

            // A reverse range gives a reverse result. For example, this = (10:00, 08:00) with
            // [09:00, 12:00] overlaps from 09:00 to 10:00 and returns (10:00, 09:00).
            if (this.StartTime > this.EndTime)
            {
                // reverse time range
                var startTime = (timeRange.StartTime > this.EndTime) ? timeRange.StartTime : this.EndTime;
                var endTime = (timeRange.EndTime < this.StartTime) ? timeRange.EndTime : this.StartTime;
                if (startTime > endTime)
                {
                    // Disjoint ranges give Empty. Ranges that only touch give a zero-length range
                    // at the shared time, not Empty.
                    return AFTimeRange.Empty;
                }

                return new AFTimeRange(endTime, startTime);
            }
            else
            {
                // forward time range
                var startTime = (timeRange.StartTime > this.StartTime) ? timeRange.StartTime : this.StartTime;
                var endTime = (timeRange.EndTime < this.EndTime) ? timeRange.EndTime : this.EndTime;
                // startTime is the later start and endTime the earlier end. For example, [08:00,
                // 11:00] with [10:00, 12:00] gives [10:00, 11:00]. A start after the end means
                // there is no overlap.
                if (startTime > endTime)
                {
                    return AFTimeRange.Empty;
                }

                return new AFTimeRange(startTime, endTime);
            }
        }

        /// <summary>
        /// Returns the local time represented by this AFTimeRange as a string.
        /// </summary>
        /// <returns>A string containing the local time for this <see cref="AFTimeRange"/> object.</returns>
        [DebuggerStepThrough]
        public override string ToString()
        {
            return this.ToString(null, null);
        }

        /// <summary>
        /// Returns the local time represented by this AFTimeRange as a string.
        /// </summary>
        /// <param name="provider">The format provider to use. If null, GlobalizationHelper.Default.
        /// <see cref="GlobalizationHelper.Default"/></param>
        /// <returns>A string containing the local time for this <see cref="AFTimeRange"/> object.</returns>
        [DebuggerStepThrough]
        public string ToString(IFormatProvider provider)
        {
            return this.ToString(null, provider);
        }

        /// <summary>
        /// Returns the local time represented by this AFTimeRange as a string.
        /// </summary>
        /// <param name="format">A numeric format string. If format is null ("G"),
        /// most derived pattern is used. If format is string.Empty, AFTime.IsoStandard used.</param>
        /// <returns>A string containing the local time for this <see cref="AFTimeRange"/> object,
        /// formatted using current user culture information.</returns>
        [DebuggerStepThrough]
        public string ToString(string format)
        {
            return this.ToString(format, null);
        }

        /// <summary>
        /// Returns the local time represented by this AFTimeRange as a string.
        /// </summary>
        /// <param name="format">The format applied to the start and end times.</param>
        /// <param name="provider">The format provider to use.</param>
        /// <returns>A string containing the local time for this <see cref="AFTimeRange"/> object.</returns>
        [DebuggerStepThrough]
        public string ToString(string format, IFormatProvider provider)
        {
            // format and provider apply to each endpoint separately. The layout of the pair comes
            // from the FMT_TimeRange resource.
            return AFSupport.FormatString(OSIsoft.AF.Properties.Resources.FMT_TimeRange, this.StartTime.LocalTime.ToString(format, provider), this.EndTime.LocalTime.ToString(format, provider));
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Adjust time range for a synctime and interval
        /// </summary>
        /// <param name="interval">The interval.</param>
        /// <param name="syncTime">The synctime.</param>
        /// <param name="boundaryType"><see cref="AFBoundaryType"/></param>
        public void AdjustForSyncTime(AFTimeSpan interval, AFTime syncTime, AF.Data.AFBoundaryType boundaryType)
        {
            // Changes this struct in place. Called on a copy, such as a value read from a property
            // or a readonly field, it changes only the copy.
            bool reversedTimeRange = false;

            if (this.StartTime > this.EndTime)
            {
                // Snapping works on a forward range. A reverse range is flipped here and flipped
                // back at the end.
                this.Reverse();
                reversedTimeRange = true;
            }

            // Range must be at least one 'interval' wide
            if (syncTime == AFTime.MinValue ||
                syncTime == AFTime.MaxValue ||
                interval.IsNegative ||
                interval == AFTimeSpan.Zero ||
                this.Span < interval.ToTimeSpan())
            {
                // Rejects a sync time at either AFTime limit, a zero or negative interval, and a
                // range shorter than one interval. For example, a 30-minute range with a one-hour
                // interval throws.
                throw new ArgumentException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_TIMERANGE_SYNCTIME_TIMESPAN_NOT_VALID, this, syncTime, interval));
            }

            if (boundaryType == AF.Data.AFBoundaryType.Interpolated)
            {
                // Interpolated is rejected. Only Inside and Outside snap.
                throw new NotSupportedException(OSIsoft.AF.Properties.Resources.ERR_BOUNDARYTYPE_INTERPOLATED_NOT_SUPPORTED);
            }

            // Saved so that a failed snap can restore the value before throwing.
            AFTimeRange oldTimeRange = this;
            // The start loops move syncTime, and this copy lets the end loops begin again from the
            // caller's sync time.
            AFTime syncTimeEnd = syncTime;
            AFTime tempSyncTime = AFTime.MinValue;

            switch (boundaryType)
            {
                // A time already on a sync point matches neither branch and stays as it is. Each
                // loop step moves one interval, so the number of steps grows with the distance
                // between the sync time and the range.
                case AF.Data.AFBoundaryType.Inside:
                    {
                        // Adjust StartTime
                        if (this.StartTime > syncTime)
                        {
                            // Inside, with the start later than the sync time: step forward to the
                            // first sync point at or after the start.
                            while (this.StartTime > syncTime)
                            {//increase
                                syncTime = interval.Add(syncTime);
                            }
                            this.StartTime = syncTime;
                        }
                        else if (this.StartTime < syncTime)
                        {
                            // Inside, with the start earlier: step back past the start.
                            // tempSyncTime keeps the last point still at or after it, and that
                            // point becomes the start. For example, sync 12:00, interval 1h and
                            // start 09:30 give 10:00.
                            while (this.StartTime <= syncTime)
                            {// Decrease
                                tempSyncTime = syncTime;
                                syncTime = interval.Negate().Add(syncTime);
                            }
                            this.StartTime = tempSyncTime;
                        }

                        // Adjust EndTime
                        syncTime = syncTimeEnd;
                        if (this.EndTime > syncTime)
                        {
                            // Inside, with the end later: step forward while still at or before
                            // the end, and tempSyncTime holds the last point not after it. For
                            // example, sync 00:00, interval 1h and range 01:30–05:30 become
                            // 02:00–05:00.
                            while (this.EndTime >= syncTime)
                            {//increase
                                tempSyncTime = syncTime;
                                syncTime = interval.Add(syncTime);
                            }
                            this.EndTime = tempSyncTime;
                        }
                        else if (this.EndTime < syncTime)
                        {
                            // Inside, with the end earlier: step back to the first sync point at
                            // or before the end.
                            while (this.EndTime < syncTime)
                            {// Decrease
                                syncTime = interval.Negate().Add(syncTime);
                            }
                            this.EndTime = syncTime;
                        }
                    }
                    break;
                case AF.Data.AFBoundaryType.Outside:
                    {
                        // Adjust StartTime
                        if (this.StartTime > syncTime)
                        {
                            // Outside, with the start later: step forward while not past the
                            // start. tempSyncTime keeps the last point at or before it, which
                            // widens the range. For example, sync 00:00, interval 1h and range
                            // 01:30–05:30 become 01:00–06:00.
                            while (this.StartTime >= syncTime)
                            {//increase
                                tempSyncTime = syncTime;
                                syncTime = interval.Add(syncTime);
                            }
                            this.StartTime = tempSyncTime;
                        }
                        else if (this.StartTime < syncTime)
                        {
                            // Outside, with the start earlier: step back to the first sync point
                            // at or before the start.
                            while (this.StartTime < syncTime)
                            {// Decrease
                                syncTime = interval.Negate().Add(syncTime);
                            }
                            this.StartTime = syncTime;
                        }

                        // Adjust EndTime
                        syncTime = syncTimeEnd;
                        if (this.EndTime > syncTime)
                        {
                            // Outside, with the end later: step forward to the first sync point at
                            // or after the end.
                            while (this.EndTime > syncTime)
                            {//increase
                                syncTime = interval.Add(syncTime);
                            }
                            this.EndTime = syncTime;
                        }
                        else if (this.EndTime < syncTime)
                        {
                            // Outside, with the end earlier: step back, and tempSyncTime keeps the
                            // last point at or after the end.
                            while (this.EndTime <= syncTime)
                            {// Decrease
                                tempSyncTime = syncTime;
                                syncTime = interval.Negate().Add(syncTime);
                            }
                            this.EndTime = tempSyncTime;
                        }
                    }
                    break;
                default:
                    return;
            }

            // A negative span means snapping moved the start past the end. The struct is restored
            // from oldTimeRange before throwing, so the caller keeps its original value.
            if (this.Span.TotalSeconds < 0.0)
            {
                this = oldTimeRange;
                throw new ArgumentException(
                    AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_TIMERANGE_SYNCTIME_TIMESPAN_NOT_VALID, oldTimeRange, syncTime, interval));
            }
            else if (reversedTimeRange == true)
            {
                // Puts back the reverse direction the caller passed in.
                this.Reverse();
            }
        }
        #endregion

        #region Private Methods

        private void Reverse()
        {
            AFTime tempTime = this.StartTime;
            this.StartTime = this.EndTime;
            this.EndTime = tempTime;
        }
        #endregion

        #region IComparable implementation

        /// <summary>
        /// Comparates two <see cref="AFTimeRange"/> objects by their startTimes and endTimes.
        /// </summary>
        /// <param name="obj"><see cref="AFTimeRange"/> to be compared to.</param>
        /// <returns>
        ///     Less than zero if this object is &lt; obj,
        ///     zero if this object is == obj,
        ///     greater than zero if this object is &gt; obj</returns>
        public int CompareTo(object obj)
        {
            // Only a boxed AFTimeRange is compared, and any other type throws ArgumentException. A
            // null argument counts as smaller.
            if (obj == null)
            {
                return 1;
            }
            else if (this.GetType() != obj.GetType())
            {
                throw new ArgumentException(
                    AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_TYPE_MISMATCH, obj.GetType(), this.GetType()),
                    "obj");
            }

            AFTimeRange objRange = (AFTimeRange)obj;
            // Same ordering as AFTimeRuleEvent: start first, with the end as the tie-break.
            int result = this.StartTime.CompareTo(objRange.StartTime);
            if (result != 0)
            {
                return result;
            }

            return this.EndTime.CompareTo(objRange.EndTime);
        }

        /// <summary>
        /// Comparates two <see cref="AFTimeRange"/> objects by their startTimes and endTimes.
        /// </summary>
        /// <param name="obj"><see cref="AFTimeRange"/> to be compared to.</param>
        /// <returns>
        ///     Less than zero if this object is &lt; obj,
        ///     zero if this object is == obj,
        ///     greater than zero if this object is &gt; obj</returns>
        public int CompareTo(AFTimeRange obj)
        {
            int result = this.StartTime.CompareTo(obj.StartTime);
            if (result != 0)
            {
                return result;
            }

            return this.EndTime.CompareTo(obj.EndTime);
        }
        #endregion IComparable implementation

        #region Equality

        /// <summary>
        /// Determines whether the given <see cref="AFTimeRange"/> instance is equal to the current instance.
        /// </summary>
        /// <param name="obj">
        /// The <see cref="AFTimeRange"/> instance to be compared with the current instance.</param>
        /// <returns>
        /// True if specified <see cref="AFTimeRange"/> objects are equal, otherwise false.
        /// </returns>
        [DebuggerStepThrough]
        public bool Equals(AFTimeRange obj)
        {
            // Both ends must match exactly, so a reverse range never equals its forward
            // counterpart.
            return obj.StartTime == this.StartTime && obj.EndTime == this.EndTime;
        }

        /// <summary>
        /// Determines whether the given <see cref="AFTimeRange"/> instance is equal to the current instance.
        /// </summary>
        /// <param name="obj">
        /// The <see cref="AFTimeRange"/> instance to be compared with the current instance.</param>
        /// <returns>
        /// True if specified <see cref="AFTimeRange"/> objects are equal, otherwise false.
        /// </returns>
        [DebuggerStepThrough]
        public override bool Equals(object obj)
        {
            return obj is AFTimeRange && this.Equals((AFTimeRange)obj);
        }

        /// <summary>
        /// Serves as a hash function for <see cref="AFTimeRange"/> type.
        /// </summary>
        /// <returns>A hash code for the current <see cref="AFTimeRange"/>.</returns>
        [DebuggerStepThrough]
        public override int GetHashCode()
        {
            // Uses the same two fields as Equals, so equal ranges hash alike.
            return AFSupport.CombineHashCodes(this.StartTime.GetHashCode(), this.EndTime.GetHashCode());
        }

        /// <summary>
        /// Determines whether the specified <see cref="AFTimeRange"/> instances are considered equal.
        /// </summary>
        /// <param name="lhs">
        /// The left-hand side (i.e. first) <see cref="AFTimeRange"/> instance to be compared.
        /// </param>
        /// <param name="rhs">
        /// The right-hand side (i.e. second) <see cref="AFTimeRange"/> instance to be compared.
        /// </param>
        /// <returns>
        /// True if the specified <see cref="AFTimeRange"/> instances are equal, otherwise false.
        /// </returns>
        [DebuggerStepThrough]
        public static bool operator ==(AFTimeRange lhs, AFTimeRange rhs)
        {
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Determines whether two specified <see cref="AFTimeRange"/> instances are considered to be unequal.
        /// </summary>
        /// <param name="lhs">
        /// The left-hand side (i.e. first) <see cref="AFTimeRange"/> instance to be compared.
        /// </param>
        /// <param name="rhs">
        /// The right-hand side (i.e. second) <see cref="AFTimeRange"/> instance to be compared.
        /// </param>
        /// <returns>
        /// True if lhs and rhs are not equal; otherwise, false.
        /// </returns>
        [DebuggerStepThrough]
        public static bool operator !=(AFTimeRange lhs, AFTimeRange rhs)
        {
            return !lhs.Equals(rhs);
        }

        /// <summary>
        /// Determines whether the <see cref="AFTimeRange"/> instance on the left side is less than
        /// the <see cref="AFTimeRange"/> instance on the right side.
        /// </summary>
        /// <param name="lhs">
        /// The left-hand side (i.e. first) <see cref="AFTimeRange"/> instance to be compared.
        /// </param>
        /// <param name="rhs">
        /// The right-hand side (i.e. second) <see cref="AFTimeRange"/> instance to be compared.
        /// </param>
        /// <returns>
        /// True if lhs is less than the rhs instance; otherwise, false.
        /// </returns>
        [DebuggerStepThrough]
        public static bool operator <(AFTimeRange lhs, AFTimeRange rhs)
        {
            return lhs.CompareTo(rhs) < 0;
        }

        /// <summary>
        /// Determines whether the <see cref="AFTimeRange"/> instance on the left side is less than or equal to
        /// the <see cref="AFTimeRange"/> instance on the right side.
        /// </summary>
        /// <param name="lhs">
        /// The left-hand side (i.e. first) <see cref="AFTimeRange"/> instance to be compared.
        /// </param>
        /// <param name="rhs">
        /// The right-hand side (i.e. second) <see cref="AFTimeRange"/> instance to be compared.
        /// </param>
        /// <returns>
        /// True if lhs is less than or equal to the rhs instance; otherwise, false.
        /// </returns>
        [DebuggerStepThrough]
        public static bool operator <=(AFTimeRange lhs, AFTimeRange rhs)
        {
            return lhs.CompareTo(rhs) <= 0;
        }

        /// <summary>
        /// Determines whether the <see cref="AFTimeRange"/> instance on the left side is greater than
        /// the <see cref="AFTimeRange"/> instance on the right side.
        /// </summary>
        /// <param name="lhs">
        /// The left-hand side (i.e. first) <see cref="AFTimeRange"/> instance to be compared.
        /// </param>
        /// <param name="rhs">
        /// The right-hand side (i.e. second) <see cref="AFTimeRange"/> instance to be compared.
        /// </param>
        /// <returns>
        /// True if lhs is greater than the rhs instance; otherwise, false.
        /// </returns>
        [DebuggerStepThrough]
        public static bool operator >(AFTimeRange lhs, AFTimeRange rhs)
        {
            return lhs.CompareTo(rhs) > 0;
        }

        /// <summary>
        /// Determines whether the <see cref="AFTimeRange"/> instance on the left side is greater than or equal to
        /// the <see cref="AFTimeRange"/> instance on the right side.
        /// </summary>
        /// <param name="lhs">
        /// The left-hand side (i.e. first) <see cref="AFTimeRange"/> instance to be compared.
        /// </param>
        /// <param name="rhs">
        /// The right-hand side (i.e. second) <see cref="AFTimeRange"/> instance to be compared.
        /// </param>
        /// <returns>
        /// True if lhs is greater than or equal to the rhs instance; otherwise, false.
        /// </returns>
        [DebuggerStepThrough]
        public static bool operator >=(AFTimeRange lhs, AFTimeRange rhs)
        {
            return lhs.CompareTo(rhs) >= 0;
        }
        #endregion Equality

        #region Private Helpers

        private static bool TryParseImpl(string startTime, string endTime, AFTime referenceTime, IFormatProvider provider, bool throwErrors, out AFTimeRange result)
        {
            AFTime startAFTime, endAFTime;
            bool status = TryParseImpl(startTime, endTime, referenceTime, provider, throwErrors, out startAFTime, out endAFTime);
            // The range is built even when parsing fails, from whatever start and end the parse
            // left.
            result = new AFTimeRange(startAFTime, endAFTime);
            return status;
        }

        private static bool TryParseImpl(string startTime, string endTime, AFTime referenceTime, IFormatProvider provider, bool throwErrors, out AFTime startAFTime, out AFTime endAFTime)
        {
            // Preset so that both out values are assigned on every path, including an exception
            // caught below.
            startAFTime = AFTime.MinValue;
            endAFTime = AFTime.MaxValue;
            try
            {
                NumberFormatInfo numberFormat;
                DateTimeFormatInfo dateFormat;
                Time.AFTimeResourceManager.GetFormatInfo(provider, out numberFormat, out dateFormat);

                // Both strings are trimmed here, and the trimmed text is what gets parsed.
                var isStartRelativeTime = IsRelativeTime(ref startTime, numberFormat);
                var isEndRelativeTime = IsRelativeTime(ref endTime, numberFormat);

                // First parse the non-relative time
                if (isStartRelativeTime)
                {
                    // Start time is relative, so parse endTime first then startTime
                    if (!AFTime.TryParseRetryImpl("endTime", endTime, referenceTime, provider, throwErrors, out endAFTime))
                    {
                        return false;
                    }

                    // A relative start is resolved against the parsed end time rather than
                    // referenceTime. If both count as relative, this branch wins: the end uses
                    // referenceTime and the start uses the end.
                    if (!AFTime.TryParseRetryImpl("startTime", startTime, endAFTime, provider, throwErrors, out startAFTime))
                    {
                        return false;
                    }
                }
                else if (isEndRelativeTime)
                {
                    // End time is relative, so parse startTime first then endTime
                    if (!AFTime.TryParseRetryImpl("startTime", startTime, referenceTime, provider, throwErrors, out startAFTime))
                    {
                        return false;
                    }

                    // Mirror case: a relative end is resolved against the parsed start.
                    if (!AFTime.TryParseRetryImpl("endTime", endTime, startAFTime, provider, throwErrors, out endAFTime))
                    {
                        return false;
                    }
                }
                else
                {
                    // Neither is relative, so both are parsed independently against referenceTime.
                    if (!AFTime.TryParseRetryImpl("startTime", startTime, referenceTime, provider, throwErrors, out startAFTime))
                    {
                        return false;
                    }

                    if (!AFTime.TryParseRetryImpl("endTime", endTime, referenceTime, provider, throwErrors, out endAFTime))
                    {
                        return false;
                    }
                }

                return true;
            }
            catch
            {
                // Any exception, including one from GetFormatInfo, becomes false on the Try path
                // and is rethrown unchanged on the Parse path.
                if (throwErrors)
                {
                    throw;
                }

                return false;
            }
        }

        private static bool IsRelativeTime(ref string input, NumberFormatInfo numberFormat)
        {
            // The trimmed value is written back through ref, so the caller parses it too. A null
            // or empty result is never relative.
            input = AFSupport.TrimString(input);
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }

            return AFTime.IsTimeNow(input, numberFormat) == 0;
        }
        #endregion Private Helpers
    }
}
