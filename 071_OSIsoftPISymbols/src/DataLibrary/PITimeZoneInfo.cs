using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;
using OSIsoft.Context.Cog;
using System.IO;
using System.Globalization;
using OSIsoft.PISymbols.DataLibrary.Properties;

namespace OSIsoft.PISymbols.DataLibrary
{
    /// <summary>
    /// This is a stripped down version of the System.TimeZone class that allows
    /// us store daylight savings time information for all points in the past
    /// </summary>
    [DataContract]
    [XmlInclude(typeof(PIAdjustmentRule))]
    [KnownType(typeof(PIAdjustmentRule))]
    public class PITimeZoneInfo
    {
        /// <summary>
        /// PI-specific encoding of commas in attribute values, used by EncodeCommas and UNEncodeCommas.
        /// </summary>
        private const string CommaReplacement = "%2c";

        private static PITimeZoneInfo _Utc;

        private static PITimeZoneInfo _instance;

        private OSIsoft.AF.Time.AFTimeZone _afTimeZone;
        private OSIsoft.AF.Time.AFTimeZoneFormatProvider _afTimeZoneFormatter;

        #region "Constructor"
        /// <summary>
        /// Initializes a new instance of the PITimeZoneInfo class.
        /// </summary>
        public PITimeZoneInfo()
            : this(string.Empty, new TimeSpan())
        {
        }

        /// <summary>
        /// Initializes a new instance of the PITimeZoneInfo class.
        /// </summary>
        protected PITimeZoneInfo(string displayName, TimeSpan baseUtcOffset)
        {
            this.DisplayName = displayName;
            this.Id = displayName;
            this.BaseUtcOffset = baseUtcOffset;
            this.AdjustmentRules = new List<PIAdjustmentRule>();
        }

        /// <summary>
        /// Initializes the class after a call to instance constructor
        /// </summary>
        static PITimeZoneInfo()
        {
            _Utc = new PITimeZoneInfo(TimeZoneInfo.Utc.DisplayName, TimeZoneInfo.Utc.BaseUtcOffset) { Id = TimeZoneInfo.Utc.Id };
            Instance = Utc;
        }

        #endregion

        #region "Properties"
        /// <summary>
        /// Gets or sets the  display name.
        /// </summary>
        /// <value>The  display name.</value>
        [DataMember]
        [XmlAttribute]
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the  id. NOTE: We have to keep this non-static so that serialization works.
        /// </summary>
        /// <value>The  display name.</value>
        [DataMember]
        [XmlAttribute]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the  base utc offset.
        /// </summary>
        /// <value>The  base utc offset.</value>
        [DataMember]
        [XmlIgnore]
        public TimeSpan BaseUtcOffset { get; set; }

        [XmlAttribute("BaseUtcOffset")]
        [IgnoreDataMember]
        public string XmlBaseUtcOffset
        {
            get
            {
                return XmlConvert.ToString(BaseUtcOffset);
            }
            set
            {
                BaseUtcOffset = XmlConvert.ToTimeSpan(value);
            }
        }

        /// <summary>
        /// Gets or sets the adjustment rules.
        /// </summary>
        /// <value>The adjustment rules.</value>
        [DataMember]
        public List<PIAdjustmentRule> AdjustmentRules { get; set; }

        #endregion

        #region "Methods"
        /// <summary>
        /// Adds the adjustment rule.
        /// </summary>
        public void AddAdjustmentRule(PIAdjustmentRule adjustmentRule)
        {
            this.AdjustmentRules.Add(adjustmentRule);
        }

        #region Creation Methods
        /// <summary>
        /// Creates the instance.
        /// </summary>
        public static PITimeZoneInfo CreateInstance(string displayName, TimeSpan baseUtcOffset)
        {
            return new PITimeZoneInfo(displayName, baseUtcOffset);
        }
        #endregion

        /// <summary>
        /// Checks whether a given day is within a transition
        /// </summary>
        public PIAdjustmentRule GetAdjustmentRule(DateTime dateTime)
        {
            // Rules are matched by calendar date only, and both ends are inclusive. When ranges
            // overlap, the first rule in list order wins, and null means no DST applies.
            DateTime date = dateTime.Date;
            foreach (PIAdjustmentRule rule in this.AdjustmentRules)
            {
                if (date >= rule.DateStart && date <= rule.DateEnd)
                {
                    return rule;
                }
            }
            return null;
        }

        /// <summary>
        /// The given DateTime object will be converted to this time zone.
        /// </summary>
        /// <param name="dateTime">A DateTime object from which to compare.
        /// This object will not be modified.</param>
        /// <returns>Returns a new DateTime object in this time zone, clamped to the
        /// DateTime range. Throws an ArgumentException if dateTime.Kind is Unspecified.</returns>
        public DateTime ConvertToPITimeZone(DateTime dateTime)
        {
            if (DateTimeKind.Unspecified == dateTime.Kind)
            {
                throw new ArgumentException(ContextBase.ConvertDateTimeKindUnspecifiedError);
            }
            // Local and Utc inputs are first normalised to UTC, because BaseUtcOffset is added to
            // raw ticks. Unspecified was rejected above since it has no defined UTC meaning.
            dateTime = TimeZoneInfo.ConvertTime(dateTime, TimeZoneInfo.Utc);
            long ticks = dateTime.Ticks + this.BaseUtcOffset.Ticks;
            // The range is clamped before the DST lookup, so new DateTime(ticks) never throws on
            // an out-of-range tick count. The DST delta added afterwards is not clamped.
            if (ticks <= DateTime.MinValue.Ticks)
            {
                return DateTime.MinValue;
            }
            if (ticks >= DateTime.MaxValue.Ticks)
            {
                return DateTime.MaxValue;
            }
            // The DST offset is looked up with the standard-time value, before daylight saving is
            // applied. For a +1h rule, 02:30 standard on the spring-forward day lands in the gap,
            // and GetDaylightSavingsTimeOffset then retries it at 03:30.
            ticks += this.GetDaylightSavingsTimeOffset(new DateTime(ticks, DateTimeKind.Unspecified), DSTOffset.unknown).Ticks;
            return new DateTime(ticks, DateTimeKind.Unspecified);
        }

        /// <summary>
        /// True when the time lies within one second of this year's DST start. For Unspecified the
        /// start is moved forward by Delta, so it is matched against the wall clock after the jump
        /// (02:00 becomes 03:00 for +1h). Local kind throws, and the Utc branch also throws.
        /// </summary>
        private bool IsStartDaylightHour(DateTime dateTime)
        {
            if (dateTime.Kind == DateTimeKind.Local)
            {
                throw new NotImplementedException();
            }
            PIAdjustmentRule rule = this.GetAdjustmentRule(dateTime);
            if (rule != null)
            {
                DaylightTime daylightTime = GetDaylightTime(dateTime.Year, rule);
                long ticks = dateTime.Ticks;
                long startTicks = daylightTime.Start.Ticks;
                switch (dateTime.Kind)
                {
                    case DateTimeKind.Unspecified:
                        {
                            startTicks += daylightTime.Delta.Ticks;
                            break;
                        }
                    case DateTimeKind.Utc:
                        {
                            ticks += this.BaseUtcOffset.Ticks;
                            throw new NotImplementedException();
                        }
                }

                // The one-second tolerance absorbs fractional seconds left over from double
                // utcSeconds round trips.
                TimeSpan timeSpan = new TimeSpan(Math.Abs(startTicks - ticks));
                if (Math.Abs(timeSpan.TotalSeconds) <= 1.0)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Note: This function does NOT currently handle the DateTime.Kind UTC case
        /// </summary>
        public bool IsDaylightSavingTime(DateTime dateTime)
        {
            TimeSpan offset = this.GetDaylightSavingsTimeOffset(dateTime, DSTOffset.unknown);
            if (TimeSpan.Zero == offset)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns either the rule's DaylightDelta or zero for a wall-clock time. Returns zero when
        /// no rule covers the date. Only Unspecified kinds get past GetIsDaylightSavings; Local and
        /// Utc reach NotImplementedException there whenever a rule applies.
        /// </summary>
        private TimeSpan GetDaylightSavingsTimeOffset(DateTime dateTime, DSTOffset dstoffset)
        {
            PIAdjustmentRule rule = this.GetAdjustmentRule(dateTime);
            TimeSpan offset = TimeSpan.Zero;
            if (rule != null)
            {
                DaylightTime daylightTime = GetDaylightTime(dateTime.Year, rule);
                // A wall time inside the spring-forward gap does not exist. It is shifted forward
                // by the delta and tested again. If the shifted time is still invalid, the rule is
                // unusable for this date and ArgumentException is thrown.
                if (GetIsInvalidTime(dateTime, rule, daylightTime))
                {
                    if (GetIsInvalidTime(dateTime + rule.DaylightDelta, rule, daylightTime))
                    {
                        throw new ArgumentException(OSIsoft.PISymbols.DataLibrary.Properties.Resources.DateIsInvalid, "dateTime");
                    }
                    offset = GetIsDaylightSavings(dateTime + rule.DaylightDelta, rule, daylightTime, dstoffset) ?
                        rule.DaylightDelta : TimeSpan.Zero;
                }
                else
                {
                    offset = GetIsDaylightSavings(dateTime, rule, daylightTime, dstoffset) ? rule.DaylightDelta : TimeSpan.Zero;
                }
            }
            return offset;
        }


        private static double RoundUtcSeconds(double utcSeconds, double roundTo)
        {
            return Math.Round(utcSeconds / roundTo) * roundTo;
        }

        /// <summary>
        /// Rounds the time of a utcTime given the duration that it is expected to
        /// represent. This method uses a best guess to understand if a utcTime should
        /// Be rounded to the Minute, Hour, or Day.
        /// </summary>
        public double RoundTime(double utcSeconds, double utcIntervalDuration)
        {
            // Out-of-range inputs are clamped before any DateTime conversion, which could
            // otherwise throw.
            if (utcSeconds <= TimeUtilities.MinUtcSeconds)
            {
                return TimeUtilities.MinUtcSeconds;
            }
            if (utcSeconds >= TimeUtilities.MaxUtcSeconds)
            {
                return TimeUtilities.MaxUtcSeconds;
            }
            utcIntervalDuration = Math.Abs(utcIntervalDuration);
            // Intervals of a day or more round to local midnight rather than to a UTC multiple of
            // 86400. This keeps day boundaries correct in zones with an offset. Half a day (43200
            // s) or more past midnight rounds up to the next midnight.
            if (utcIntervalDuration >= 86400d)
            {
                double alignedByDate = this.AlignTime(utcSeconds, TimeUnit.Day);
                if (utcSeconds - alignedByDate >= 43200d)
                {
                    alignedByDate = this.IncrementTime(alignedByDate, TimeUnit.Day, 1L);
                }
                return alignedByDate;
            }
            return PITimeZoneInfo.InternalRoundDuration(utcSeconds, utcIntervalDuration);
        }

        /// <summary>
        /// The same thresholds as RoundTime are applied to a plain duration. Days here are fixed
        /// 86400-second units, not calendar days.
        /// </summary>
        public static double RoundDuration(double duration, double utcIntervalDuration)
        {
            utcIntervalDuration = Math.Abs(utcIntervalDuration);
            if (utcIntervalDuration >= 86400d)
            {
                return PITimeZoneInfo.RoundUtcSeconds(duration, 86400d);
            }
            else
            {
                return PITimeZoneInfo.InternalRoundDuration(duration, utcIntervalDuration);
            }
        }

        private static double InternalRoundDuration(double duration, double utcIntervalDuration)
        {
            if (utcIntervalDuration >= 3600d)
            {
                return PITimeZoneInfo.RoundUtcSeconds(duration, 3600d);
            }
            if (utcIntervalDuration >= 60d)
            {
                return PITimeZoneInfo.RoundUtcSeconds(duration, 60d);
            }
            // Intervals under a minute round to the interval's decimal precision, capped at 5
            // places. Example: 0.05 s scales to 5 after two multiplications, so rounding is to 2
            // decimals. A zero or negative interval rounds to whole seconds.
            int numberOfDecimalPlace = 0;
            double sig = utcIntervalDuration;
            while ((sig < 1d) && (sig > 0))
            {
                sig *= 10;
                numberOfDecimalPlace++;
            }
            duration = Math.Round(duration, Math.Min(numberOfDecimalPlace, 5));
            return duration;
        }
        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="PITimeZoneInfo"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents the current <see cref="PITimeZoneInfo"/>.
        /// </returns>
        public override string ToString()
        {
            return this.DisplayName + " (" + this.BaseUtcOffset.ToString() + ")";
        }

        /// <summary>
        /// Returns an XML a <see cref="System.String"/> that represents the current <see cref="PITimeZoneInfo"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents the current <see cref="PITimeZoneInfo"/>.
        /// </returns>
        public string ToXml()
        {
            return XmlUtility.ToXml(this);
        }

        /// <summary>
        /// Creates a <see cref="PITimeZoneInfo"/> from an XML <see cref="string"/> used for persisting this 
        /// object between sessions of an application.
        /// </summary>
        /// <param name="xml">A valid XML <see cref="string"/> that was obtained from a call to
        /// <see cref="PITimeZoneInfo.ToXml"/>. If argument is null or empty, null is returned.</param>
        public static PITimeZoneInfo FromXml(string xml)
        {
            PITimeZoneInfo result = null;

            if (!string.IsNullOrEmpty(xml))
            {
                // Turns comma character references left in the stored XML back into literal commas
                // before the XML is parsed. Null or empty input returns null.
                xml = xml.Replace("&#44", ",");

                using (TextReader reader = new StringReader(xml))
                {
                    System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(PITimeZoneInfo));
                    result = serializer.Deserialize(reader) as PITimeZoneInfo;
                }
            }
            return result;
        }


        #endregion

        #region "Properties"
        /// <summary>
        /// Gets the default instance <see cref="TimeZoneInfo.Utc"/>.
        /// </summary>
        [IgnoreDataMember]
        public static PITimeZoneInfo Utc
        {
            get
            {
                return PITimeZoneInfo._Utc;
            }
        }

        #endregion

        #region "Conversion"
        public static PITimeZoneInfo ConvertTimeZoneInfo(TimeZoneInfo timeZone)
        {
            if (timeZone == null)
            {
                throw new ArgumentNullException("timeZone");
            }

            PITimeZoneInfo info = new PITimeZoneInfo(timeZone.DisplayName, timeZone.BaseUtcOffset) { Id = timeZone.Id };
            PITimeZoneInfo.ProcessAdjustmentRules(info, timeZone);

            return info;
        }
        private static void ProcessAdjustmentRules(PITimeZoneInfo piTimeZone, TimeZoneInfo timeZone)
        {
            TimeZoneInfo.AdjustmentRule[] rules = timeZone.GetAdjustmentRules();
            foreach (TimeZoneInfo.AdjustmentRule rule in rules)
            {
                piTimeZone.AddAdjustmentRule(ConvertAdjustmentRule(rule));
            }
        }
        /// <summary>
        /// Converts the adjustment rule.
        /// </summary>
        public static PIAdjustmentRule ConvertAdjustmentRule(TimeZoneInfo.AdjustmentRule rule)
        {
            if (rule == null)
            {
                throw new System.ArgumentNullException("rule");
            }

            PIAdjustmentRule piRule = new PIAdjustmentRule
            {
                DateEnd = rule.DateEnd,
                DateStart = rule.DateStart,
                DaylightDelta = rule.DaylightDelta,
                DaylightTransitionEnd = ConvertTransitionTime(rule.DaylightTransitionEnd),
                DaylightTransitionStart = ConvertTransitionTime(rule.DaylightTransitionStart)
            };

            return piRule;
        }

        /// <summary>
        /// Converts the transition time. These object can't be put into MaintenanceEntities without making a copy
        /// So we can't less conversion.
        /// </summary>
        /// <param name="time">The time.</param>
        /// <returns></returns>
        public static PITransitionTime ConvertTransitionTime(TimeZoneInfo.TransitionTime time)
        {
            PITransitionTime piTime = new PITransitionTime
            {
                Day = time.Day,
                DayOfWeek = time.DayOfWeek,
                IsFixedDateRule = time.IsFixedDateRule,
                Month = time.Month,
                TimeOfDay = time.TimeOfDay,
                Week = time.Week
            };

            return piTime;
        }

        /// <summary>
        /// Returns null for null input. With no rules, a custom zone without DST is created. The Id
        /// and DisplayName arguments are passed to CreateCustomTimeZone in a different order in the
        /// two calls.
        /// </summary>
        public static TimeZoneInfo ConvertPITimeZoneInfo(PITimeZoneInfo piTimeZoneInfo)
        {

            // If AdjustmentRules is null or has a count of zero,
            // just instantiate a TimeZoneInfo object with no adjustment rules, and return it
            if (piTimeZoneInfo == null)
            {
                return null;
            }
            if (piTimeZoneInfo.AdjustmentRules == null || piTimeZoneInfo.AdjustmentRules.Count == 0)
            {
                return TimeZoneInfo.CreateCustomTimeZone(piTimeZoneInfo.DisplayName, piTimeZoneInfo.BaseUtcOffset,
                    piTimeZoneInfo.Id, piTimeZoneInfo.DisplayName);
            }

            TimeZoneInfo.AdjustmentRule[] adjustmentRules = new TimeZoneInfo.AdjustmentRule[piTimeZoneInfo.AdjustmentRules.Count];
            int i = 0;
            foreach (PIAdjustmentRule piRule in piTimeZoneInfo.AdjustmentRules)
            {

                adjustmentRules[i++] = TimeZoneInfo.AdjustmentRule.CreateAdjustmentRule(piRule.DateStart,
                    piRule.DateEnd, piRule.DaylightDelta, ConvertTransitionTime(piRule.DaylightTransitionStart),
                    ConvertTransitionTime(piRule.DaylightTransitionEnd)
                    );
            }

            return TimeZoneInfo.CreateCustomTimeZone(piTimeZoneInfo.DisplayName, piTimeZoneInfo.BaseUtcOffset,
                piTimeZoneInfo.DisplayName, piTimeZoneInfo.Id, piTimeZoneInfo.DisplayName, adjustmentRules);
        }

        private static TimeZoneInfo.TransitionTime ConvertTransitionTime(PITransitionTime time)
        {
            // Floating-rule arguments are validated by TimeZoneInfo.TransitionTime, so
            // out-of-range stored values throw here.
            TimeZoneInfo.TransitionTime timeZone = time.IsFixedDateRule ?
                TimeZoneInfo.TransitionTime.CreateFixedDateRule(time.TimeOfDay, time.Month, time.Day) :
                TimeZoneInfo.TransitionTime.CreateFloatingDateRule(time.TimeOfDay, time.Month, time.Week, time.DayOfWeek);
            return timeZone;
        }

        #endregion

        #region "Duplicated copies of PIPlainTime methods"
        public DateTime ConvertToUtc(DateTime dateTime)
        {
            if (dateTime.Kind == DateTimeKind.Utc)
            {
                // A new value is built from the raw ticks with Kind explicitly set to Utc.
                return new DateTime(dateTime.Ticks, DateTimeKind.Utc);
            }
            // A Local value is first turned into this zone's wall-clock time, which has Kind
            // Unspecified, and is then converted back out with this zone's rules.
            if (dateTime.Kind == DateTimeKind.Local)
            {
                // handle DateTime.Kind being local
                dateTime = this.ConvertToPITimeZone(dateTime);
            }
            // The DST offset is looked up from the wall-clock value itself. A time in the spring
            // gap is treated as if it were shifted by the delta, and an ambiguous autumn hour
            // resolves by the CheckIsDst window.
            TimeSpan offset = this.BaseUtcOffset + this.GetDaylightSavingsTimeOffset(dateTime, DSTOffset.unknown);
            long ticks = dateTime.Ticks - offset.Ticks;
            // Clamps to the DateTime range instead of letting the constructor throw when offset
            // arithmetic runs past the minimum or maximum.
            if (ticks <= DateTime.MinValue.Ticks)
            {
                return DateTime.MinValue;
            }
            if (ticks >= DateTime.MaxValue.Ticks)
            {
                return DateTime.MaxValue;
            }
            return new DateTime(ticks, DateTimeKind.Utc);
        }

        /// <summary>
        /// Get info about dst for the given year from the given rule
        /// </summary>
        /// <param name="year"></param>
        /// <param name="rule"></param>
        /// <returns>a structure representing the DaylightTime</returns>
        private static DaylightTime GetDaylightTime(int year, PIAdjustmentRule rule)
        {
            return new DaylightTime
                (
                    TransitionTimeToDateTime(year, rule.DaylightTransitionStart),
                    TransitionTimeToDateTime(year, rule.DaylightTransitionEnd),
                    rule.DaylightDelta
                );
        }

        private static bool GetIsDaylightSavings(DateTime time, PIAdjustmentRule rule, DaylightTime daylightTime, DSTOffset dstoffset)
        {
            if (rule == null)
            {
                return false;
            }

            DateTime start;
            DateTime end;

            // Handle Local and Unspecified.
            switch (time.Kind)
            {
                case DateTimeKind.Unspecified:

                    // If the time is known to be what daylight savings value it should be, then return it
                    if (DSTOffset.known == dstoffset)
                    {
                        start = daylightTime.Start + daylightTime.Delta;
                        end = daylightTime.End;
                    }
                    else
                    {
                        // Account for the shift in time during a daylight savings transition
                        bool dlDelta = (rule.DaylightDelta > TimeSpan.Zero);
                        // With an unknown offset and a positive delta, the window is narrowed by
                        // one delta at each end. Example for +1h with start 02:00 and end 02:00:
                        // DST is 03:00 up to but not including 01:00, so the repeated autumn hour
                        // counts as standard.
                        start = daylightTime.Start + (dlDelta ? rule.DaylightDelta : TimeSpan.Zero);
                        end = daylightTime.End + (dlDelta ? -rule.DaylightDelta : TimeSpan.Zero);
                    }
                    break;

                default:
                    throw new NotImplementedException();
            }

            // Both of these values are only ever set by the Unspecified branch; every other kind
            // has already thrown.
            bool result = CheckIsDst(start, time, end);

            // Check for ambiguous times
            if (result && GetIsAmbiguousTime(time, rule, daylightTime))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Determines if the specified date ambiguous.
        /// </summary>
        /// <param name="time">The date-time in this or some other time zone, represented as a DateTime
        /// structure.</param>
        /// <returns>If such a correspondence exists, the function returns true; otherwise, it returns
        /// false.</returns>
        /// <seealso cref="GetIsInvalidTime"/>
        private static bool GetIsAmbiguousTime(DateTime time, PIAdjustmentRule rule, DaylightTime daylightTime)
        {
            bool result = false;
            if (rule != null && rule.DaylightDelta != TimeSpan.Zero)
            {
                DateTime start;
                DateTime end;

                if (rule.DaylightDelta > TimeSpan.Zero)
                {
                    start = daylightTime.End;
                    end = daylightTime.End - rule.DaylightDelta;
                }
                else
                {
                    start = daylightTime.Start;
                    end = daylightTime.Start + rule.DaylightDelta;
                }
                // For a positive delta the ambiguous range is [End - delta, End). Example for +1h
                // with End at 02:00: 01:00 up to 02:00 occurs twice.
                result = ((time >= end) && (time < start));
                if (result || (start.Year == end.Year))
                {
                    return result;
                }

                // If the transition is around the New Year, we need to try all combinations of next year and last year.
                DateTime trialStart;
                DateTime trialEnd;
                try
                {
                    trialStart = start.AddYears(1);
                    trialEnd = end.AddYears(1);
                    result = (time >= trialEnd) && (time < trialStart);
                }
                catch (ArgumentOutOfRangeException)
                {
                }
                if (result)
                {
                    return result;
                }
                try
                {
                    trialStart = start.AddYears(-1);
                    trialEnd = end.AddYears(-1);
                    result = (time >= trialEnd) && (time < trialStart);
                }
                catch (ArgumentOutOfRangeException)
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Determines if the specified date is invalid.
        /// </summary>
        /// <param name="time">The date-time in this or some other time zone, represented as a DateTime
        /// structure.</param>
        /// <returns>If such a correspondence exists, the function returns true; otherwise, it returns
        /// false.</returns>
        /// <seealso cref="GetIsAmbiguousTime"/>
        private static bool GetIsInvalidTime(DateTime time, PIAdjustmentRule rule, DaylightTime daylightTime)
        {
            bool result = false;
            if (rule != null && rule.DaylightDelta != TimeSpan.Zero)
            {
                DateTime start;
                DateTime end;

                // A negative delta makes the gap fall at the end transition instead of the start.
                // Either way the gap is [transition, transition + |delta|).
                if (rule.DaylightDelta < TimeSpan.Zero)
                {
                    start = daylightTime.End;
                    end = daylightTime.End - rule.DaylightDelta;
                }
                else
                {
                    start = daylightTime.Start;
                    end = daylightTime.Start + rule.DaylightDelta;
                }

                // The start is inclusive and the end exclusive. Example for +1h with Start at
                // 02:00: 02:00:00 up to 02:59:59.999 is invalid, and 03:00 is valid.
                result = ((time >= start) && (time < end));
                if (result || (start.Year == end.Year))
                {
                    return result;
                }

                // If the transition is around the New Year, we need to try all combinations of next year and last year.
                DateTime trialStart;
                DateTime trialEnd;
                try
                {
                    trialStart = start.AddYears(1);
                    trialEnd = end.AddYears(1);
                    result = (time >= trialStart) && (time < trialEnd);
                }
                catch (ArgumentOutOfRangeException)
                {
                }
                if (result)
                {
                    return result;
                }
                try
                {
                    trialStart = start.AddYears(-1);
                    trialEnd = end.AddYears(-1);
                    result = (time >= trialStart) && (time < trialEnd);
                }
                catch (ArgumentOutOfRangeException)
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Checks the if is DST.
        /// </summary>
        /// <param name="startTime">The start time.</param>
        /// <param name="time">The time.</param>
        /// <param name="endTime">The end time.</param>
        /// <returns></returns>
        private static bool CheckIsDst(DateTime startTime, DateTime time, DateTime endTime)
        {
            int startYear = startTime.Year;
            int endYear = endTime.Year;

            if (startYear != endYear)
            {
                // Both bounds and the tested time are moved into the start's year, so comparisons
                // use month, day and time only. AddYears turns Feb 29 into Feb 28 in a non-leap
                // year.
                endTime = endTime.AddYears(startYear - endYear);
            }

            int year = time.Year;
            if (startYear != year)
            {
                time = time.AddYears(startYear - year);
            }

            // When start falls after end in the calendar (southern hemisphere), DST wraps around
            // the year boundary. It is then either before end or at or after start.
            if (startTime > endTime)
            {
                return (time < endTime) || (time >= startTime);
            }
            return (time >= startTime) && (time < endTime);
        }

        /// <summary>
        /// Transitions the time to date time.
        /// </summary>
        /// <param name="year">A four-digit year representing a year within the daylight saving
        /// Time period; for example, 2008. The year must be in the range supported by the
        /// GregorianCalendar class.</param>
        /// <param name="transitionTime">Daylight saving time transition time.</param>
        /// <returns></returns>
        private static DateTime TransitionTimeToDateTime(int year, PITransitionTime transitionTime)
        {
            DateTime date;

            if (transitionTime.IsFixedDateRule)
            {
                int day = DateTime.DaysInMonth(year, transitionTime.Month);
                // The fixed day is capped at the month length. Example: day 31 in April becomes
                // April 30.
                return new DateTime(year, transitionTime.Month, day < transitionTime.Day ? day : transitionTime.Day,
                    transitionTime.TimeOfDay.Hour, transitionTime.TimeOfDay.Minute,
                    transitionTime.TimeOfDay.Second, transitionTime.TimeOfDay.Millisecond);
            }

            // Week values 1 to 4 mean the Nth given weekday of the month. Example: 2nd Sunday of
            // March when March 1 is a Friday gives delta = 0 - 5 + 7 = 2, plus 7 for the second
            // week, so March 10.
            if (transitionTime.Week <= 4)
            {
                date = new DateTime(year, transitionTime.Month, 1,
                    transitionTime.TimeOfDay.Hour, transitionTime.TimeOfDay.Minute,
                    transitionTime.TimeOfDay.Second, transitionTime.TimeOfDay.Millisecond);
                int delta = transitionTime.DayOfWeek - date.DayOfWeek;

                if (delta < 0)
                {
                    delta += 7;
                }
                delta += 7 * (transitionTime.Week - 1);

                if (delta > 0)
                {
                    date = date.AddDays(delta);
                }
            }
            else
            {
                // Get last day of the transition month
                int day = DateTime.DaysInMonth(year, transitionTime.Month);
                date = new DateTime(year, transitionTime.Month, day,
                    transitionTime.TimeOfDay.Hour, transitionTime.TimeOfDay.Minute,
                    transitionTime.TimeOfDay.Second, transitionTime.TimeOfDay.Millisecond);

                int delta = (int)date.DayOfWeek - (int)transitionTime.DayOfWeek;
                if (delta < 0)
                {
                    delta += 7;
                }

                if (delta > 0)
                {
                    date = date.AddDays(-delta);
                }
            }

            return date;
        }

        #endregion

        #region "add in some semblance of CTime functionalities"
        /// <summary>
        /// Convert a PISymbols.DateTime to Utc seconds given the current time zone settings.
        public double ToUtcSeconds(DateTime dt)
        {
            dt = this.ConvertToUtc(dt);
            return TimeUtilities.ToUtcSeconds(dt);
        }

        /// <summary>
        /// Converts a utctime into a PISymbols.DateTime given the current time zone settings
        /// and then increments the time by the specified count. Finally the function converts
        /// the result back to utctime.
        /// </summary>
        public double IncrementTime(double utcTime, TimeUnit unit, double count)
        {

            switch (unit)
            {
                //No DST for time interval. All units are smaller than day
                case TimeUnit.Second:
                case TimeUnit.Millisecond:
                case TimeUnit.Minute:
                case TimeUnit.Hour:
                    return utcTime + (TimeUtilities.SecondsPerTimeUnit(unit) * count);
                //Weekly round.
                case TimeUnit.Week:
                    unit = TimeUnit.Day;
                    //Convert the week to day
                    count *= 7;
                    break;
                default:
                    break;
            }

            //Calculate the days to add as the days can be calculated by this function
            int days = (int)count;
            //Get the fraction to calculate the hours, CTime behaviour
            double value = count - days;

            //always adjust off local time
            DateTime localTime = TimeZoneInfo.ConvertTime(TimeUtilities.FromUtcSeconds(utcTime), TimeZoneInfo.Utc);
            DateTime pistdtime = this.ConvertToPITimeZone(localTime);

            DateTime newTime = pistdtime;
            switch (unit)
            {
                case TimeUnit.Year:
                    newTime = newTime.AddYears(days);
                    //No AddDays for any unit lager than day in DateTime.
                    value *= 365;
                    days = (int)value;
                    value = value - days;
                    //PRQ #419874, utotal is days + fraction so if fraction is large (such as .8), it will overflow hours (24 hours), hence, convert units to days before setting hours
                    unit = TimeUnit.Day;
                    break;
                case TimeUnit.Month:
                    newTime = newTime.AddMonths(days);
                    value *= 30;
                    days = (int)value;
                    value = value - days;
                    unit = TimeUnit.Day;
                    break;
                case TimeUnit.Day:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("unit", "Not a valid enumeration value");
            }



            // Days are added before the fractional seconds. Adding the whole fraction as seconds
            // in one step could overflow the hours.
            newTime = newTime.AddDays(days);
            newTime = newTime.AddSeconds(TimeUtilities.SecondsPerTimeUnit(TimeUnit.Day) * value);

            // Sometimes PIPlainTime will assume the wrong time zone offset, and return an incorrect time
            newTime = this.AdjustEndTimeforDST(pistdtime, newTime);

            return this.ToUtcSeconds(newTime);

        }

        /// <summary>
        /// Handles the DST adjustments.
        /// </summary>
        /// <param name="start">The start.</param>
        /// <param name="end">The end.</param>
        private DateTime AdjustEndTimeforDST(DateTime start, DateTime end)
        {
            PIAdjustmentRule rule = this.GetAdjustmentRule(end);
            if (rule != null)
            {
                DaylightTime dlTime = GetDaylightTime(end.Year, rule);
                // Check if result time is in the gap. It happens when we step into the gap in last step or the DST was changed in the future.
                if (GetIsInvalidTime(end, rule, dlTime))
                {
                    // If so, step a little forward. The result time should be at least at the start of the next day.
                    // Otherwise we still stuck in the gap, throw an exception.
                    DateTime startWithDlt = end + rule.DaylightDelta;
                    if (GetIsInvalidTime(startWithDlt, rule, dlTime))
                    {
                        throw new ArgumentException(OSIsoft.PISymbols.DataLibrary.Properties.Resources.DateIsInvalid, "start");
                    }
                    end = startWithDlt;
                }
                //Fix up if the start time is in the previous day after applying DST
                else if (this.IsStartDaylightHour(start) && !this.IsStartDaylightHour(end))
                {
                    end -= rule.DaylightDelta;
                }
            }

            return end;
        }

        /// <summary>
        /// Aligns a given utcSeconds to the beginning of the TimeUnit.
        /// </summary>
        public double AlignTime(double utcTime, TimeUnit align)
        {
            //We need to cap the alignment time. 
            if (utcTime <= TimeUtilities.MinUtcSeconds)
            {
                return TimeUtilities.MinUtcSeconds;
            }
            if (utcTime >= TimeUtilities.MaxUtcSeconds)
            {
                return TimeUtilities.MaxUtcSeconds;
            }

            DateTime newTime = TimeUtilities.FromUtcSeconds(utcTime);

            //let PIPlainTime reset hour, minute given the timezone
            newTime = this.ConvertToPITimeZone(newTime);
            DateTime tempTime;
            switch (align)
            {
                case TimeUnit.Year:
                    tempTime = new DateTime(newTime.Year, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
                    break;
                case TimeUnit.Month:
                    tempTime = new DateTime(newTime.Year, newTime.Month, 1, 0, 0, 0, DateTimeKind.Unspecified);
                    break;
                case TimeUnit.Week:
                    // Weeks start on the current culture's FirstDayOfWeek, so the same input can
                    // align differently per culture. The +7 keeps the modulus non-negative.
                    int dayOffSet = ((int)newTime.DayOfWeek - (int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek + 7) % 7;
                    tempTime = newTime.AddDays(-dayOffSet).Date;
                    tempTime = new DateTime(tempTime.Year, tempTime.Month, tempTime.Day, 0, 0, 0, DateTimeKind.Unspecified);
                    break;
                case TimeUnit.Day:
                    tempTime = new DateTime(newTime.Year, newTime.Month, newTime.Day, 0, 0, 0, DateTimeKind.Unspecified);
                    break;
                case TimeUnit.Hour:
                    tempTime = new DateTime(newTime.Year, newTime.Month, newTime.Day, newTime.Hour, 0, 0, DateTimeKind.Unspecified);
                    break;
                case TimeUnit.Minute:
                    tempTime = new DateTime(newTime.Year, newTime.Month, newTime.Day, newTime.Hour, newTime.Minute, 0, DateTimeKind.Unspecified);
                    break;
                case TimeUnit.Second:
                    // the new time does not change the date time portion, just need to clear the fraction part of the second.
                    utcTime = Math.Floor(utcTime);
                    return utcTime;
                case TimeUnit.Millisecond:
                    return (Math.Floor(utcTime * 1000) / 1000);
                default:
                    return utcTime;
            }
            // If time is in invalid DST adjust it into a valid one
            PIAdjustmentRule rule = this.GetAdjustmentRule(tempTime);
            if (rule != null)
            {
                DaylightTime dlTime = GetDaylightTime(tempTime.Year, rule);
                if (GetIsInvalidTime(tempTime, rule, dlTime))
                {
                    long ticks = tempTime.Ticks + rule.DaylightDelta.Ticks;
                    tempTime = new DateTime(ticks, DateTimeKind.Unspecified);
                }
            }
            utcTime = ToUtcSeconds(tempTime);

            return utcTime;
        }

        #endregion

        #region "Create an interface to AF to support formatting as desktop apps."

        [IgnoreDataMember]
        [XmlIgnore]
        public static PITimeZoneInfo Instance
        {
            get
            {
                return PITimeZoneInfo._instance;
            }
            set
            {
                // A null assignment falls back to Utc, so Instance is never null.
                if (value == null)
                {
                    PITimeZoneInfo._instance = Utc;
                }
                else
                {
                    PITimeZoneInfo._instance = value;
                }

            }
        }

        [CLSCompliant(false)]
        public OSIsoft.AF.Time.AFTimeZone AFTimeZone
        {
            // In C# 6, this could be an expression-bodied property.
            get
            {
                // Built once and cached. Later changes to AdjustmentRules or BaseUtcOffset are not
                // reflected.
                if (_afTimeZone == null)
                {
                    _afTimeZone = ConvertToAFTimeZone(this);
                }
                return _afTimeZone;
            }
        }

        [CLSCompliant(false)]
        public OSIsoft.AF.Time.AFTimeZoneFormatProvider AFTimeZoneFormatter
        {
            // In C# 6, this could be an expression-bodied property.
            get
            {
                // AFTimeZoneFormatProvider relies on culture info being set
                // on construction. So check if current culture has changed.
                if (_afTimeZoneFormatter == null || _afTimeZoneFormatter.Provider != System.Globalization.CultureInfo.CurrentCulture)
                {
                    _afTimeZoneFormatter = new OSIsoft.AF.Time.AFTimeZoneFormatProvider(this.AFTimeZone,
                    System.Globalization.CultureInfo.CurrentCulture);
                }

                return _afTimeZoneFormatter;
            }
        }

        [CLSCompliant(false)]
        public static OSIsoft.AF.Time.AFTimeZone ConvertToAFTimeZone(PITimeZoneInfo piTimeZone)
        {
            if (piTimeZone == null)
            {
                // Null falls back to the shared Instance, which the Instance setter never leaves
                // null.
                piTimeZone = _instance;
            }
            string id = piTimeZone.Id;
            TimeSpan baseUtcOffset = piTimeZone.BaseUtcOffset;
            string displayName = piTimeZone.DisplayName;

            TimeZoneInfo.AdjustmentRule[] adjustmentRules = null;
            // An empty rule list is passed on as null adjustment rules, which gives a zone without
            // DST.
            if (piTimeZone.AdjustmentRules.Count > 0)
            {
                adjustmentRules = new TimeZoneInfo.AdjustmentRule[piTimeZone.AdjustmentRules.Count];
                for (int index = 0; index < piTimeZone.AdjustmentRules.Count; ++index)
                {
                    PIAdjustmentRule piRule = piTimeZone.AdjustmentRules[index];
                    DateTime startDate = piRule.DateStart;
                    DateTime endDate = piRule.DateEnd;
                    TimeSpan delta = piRule.DaylightDelta;

                    TimeZoneInfo.TransitionTime dstStart = piRule.DaylightTransitionStart.IsFixedDateRule ?
                        TimeZoneInfo.TransitionTime.CreateFixedDateRule(
                        piRule.DaylightTransitionStart.TimeOfDay,
                        piRule.DaylightTransitionStart.Month,
                        piRule.DaylightTransitionStart.Day) :
                        TimeZoneInfo.TransitionTime.CreateFloatingDateRule(
                        piRule.DaylightTransitionStart.TimeOfDay,
                        piRule.DaylightTransitionStart.Month,
                        piRule.DaylightTransitionStart.Week,
                        piRule.DaylightTransitionStart.DayOfWeek);

                    TimeZoneInfo.TransitionTime dstEnd = piRule.DaylightTransitionEnd.IsFixedDateRule ?
                        TimeZoneInfo.TransitionTime.CreateFixedDateRule(
                        piRule.DaylightTransitionEnd.TimeOfDay,
                        piRule.DaylightTransitionEnd.Month,
                        piRule.DaylightTransitionEnd.Day) :
                        TimeZoneInfo.TransitionTime.CreateFloatingDateRule(
                        piRule.DaylightTransitionEnd.TimeOfDay,
                        piRule.DaylightTransitionEnd.Month,
                        piRule.DaylightTransitionEnd.Week,
                        piRule.DaylightTransitionEnd.DayOfWeek);

                    adjustmentRules[index] = TimeZoneInfo.AdjustmentRule.CreateAdjustmentRule(startDate, endDate, delta,
                        dstStart, dstEnd);
                }
            }
            return OSIsoft.AF.Time.AFTimeZone.CreateCustomTimeZone(
                id, baseUtcOffset, displayName, null, null, adjustmentRules, false);
        }
        #endregion

        #region Temp Timestamp Methods (from PIFormatting)
        public static string FormatDateTime(DateTime timestamp)
        {
            return timestamp.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, CultureInfo.CurrentCulture) + " " +
                timestamp.ToString(CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern, CultureInfo.CurrentCulture);
        }

        public static string FormatShortDate(DateTime timestamp)
        {
            return timestamp.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, CultureInfo.CurrentCulture);
        }

        public static string FormatLongDate(DateTime timestamp)
        {
            return timestamp.ToString(CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern, CultureInfo.CurrentCulture);
        }

        public static string FormatShortTime(DateTime timestamp)
        {
            return timestamp.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern, CultureInfo.CurrentCulture);
        }

        public static string FormatLongTime(DateTime timestamp)
        {
            return timestamp.ToString(CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern, CultureInfo.CurrentCulture);
        }

        public string FormatDateTime(DateTime dateTime, String format, IFormatProvider provider)
        {
            // Unspecified values are treated as already in this zone; Utc and Local are converted
            // first.
            if (dateTime.Kind != DateTimeKind.Unspecified)
            {
                dateTime = this.ConvertToPITimeZone(dateTime);
            }
            return dateTime.ToString(format, provider);
        }

        public string FormatDateTime(double utcTime, string format, IFormatProvider provider)
        {
            DateTime dt = TimeUtilities.FromUtcSeconds(utcTime);
            return this.FormatDateTime(dt, format, provider);

        }

        #endregion

        /// <summary>
        /// Enocdes attribute values that cannot contain commas.
        /// Should be used ONLY by the XML generation team for persisting display credentials from legacy (v3 or earlier) DisplayContext objects.
        /// </summary>
        public static string EncodeCommas(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            // "%2c" already present in a value is not escaped, so decoding turns it into a comma
            // too. Null or empty returns an empty string.
            return value.Replace(",", CommaReplacement);
        }

        /// <summary>
        /// Decodes attribute values whose commas were encoded by EncodeCommas.
        /// </summary>
        public static string UNEncodeCommas(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            return value.Replace(CommaReplacement, ",");
        }

        /// <summary>
        /// Tells GetIsDaylightSavings how to place the DST window for a wall-clock time. Known uses
        /// start+delta to end, while unknown also trims the end by the delta when the delta is
        /// positive. Every call shown here passes unknown.
        /// </summary>
        private enum DSTOffset
        {
            known,
            unknown
        }

    }

    /// <summary>
    /// Structure that represents a daylight savings
    /// </summary>
    class DaylightTime
    {
        /// <summary>
        /// Gets or sets Delta
        /// </summary>
        public TimeSpan Delta { get; set; }

        /// <summary>
        /// Gets or sets End
        /// </summary>
        public DateTime End { get; set; }

        /// <summary>
        /// Gets or sets Start
        /// </summary>
        public DateTime Start { get; set; }

        /// <summary>
        /// Initializes a new instance of the DaylightTime class.
        /// </summary>
        private DaylightTime() { }

        /// <summary>
        /// Initializes a new instance of the DaylightTime class.
        /// </summary>
        /// <param name="start">start time</param>
        /// <param name="end">end time</param>
        /// <param name="delta">time delta</param>
        public DaylightTime(DateTime start, DateTime end, TimeSpan delta)
        {
            this.Start = start;
            this.End = end;
            this.Delta = delta;
        }
    }
}
