using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace OSIsoft.AF.Time
{
    /// <summary>
    /// A time zone used to convert between UTC and the local (wall clock) time of a zone, such as the
    /// zone of a PI Data Archive, an AF server or a table.
    /// </summary>
    /// <remarks>
    /// An AFTimeZone wraps a <see cref="TimeZoneInfo"/> and is a <see cref="TimeZone"/>, so code
    /// written against either API works with it. A <see cref="DateTime"/> that is not
    /// <see cref="DateTimeKind.Utc"/> is always read as a wall clock time of this zone, so
    /// <c>ToUniversalTime(ToLocalTime(t))</c> gives <c>t</c> back for every zone.
    /// </remarks>
    [Serializable]
    public class AFTimeZone : TimeZone, IEquatable<AFTimeZone>
    {
        private readonly TimeZoneInfo _timeZoneInfo;

        private static readonly object s_lock = new object();
        private static AFTimeZone s_current;
        private static AFTimeZone s_utc;
        private static ReadOnlyCollection<AFTimeZone> s_systemTimeZones;

        /// <summary>
        /// Creates an AFTimeZone for the local time zone of the machine.
        /// </summary>
        public AFTimeZone()
            : this(TimeZoneInfo.Local)
        {
        }

        /// <summary>
        /// Creates an AFTimeZone for a <see cref="TimeZoneInfo"/>.
        /// </summary>
        /// <param name="timeZoneInfo">The zone.</param>
        /// <exception cref="ArgumentNullException"><paramref name="timeZoneInfo"/> is null.</exception>
        public AFTimeZone(TimeZoneInfo timeZoneInfo)
        {
            _timeZoneInfo = timeZoneInfo ?? throw new ArgumentNullException(nameof(timeZoneInfo));
        }

        #region Static members

        /// <summary>
        /// The time zone AF uses for local times: the local time zone of the machine. The instance is
        /// kept until <see cref="ClearCachedData"/> is called.
        /// </summary>
        public static AFTimeZone CurrentAFTimeZone
        {
            get
            {
                AFTimeZone current = s_current;
                if (current == null)
                {
                    lock (s_lock)
                    {
                        if (s_current == null)
                            s_current = new AFTimeZone(TimeZoneInfo.Local);
                        current = s_current;
                    }
                }
                return current;
            }
        }

        /// <summary>
        /// The Coordinated Universal Time zone.
        /// </summary>
        public static AFTimeZone UtcTimeZone
        {
            get
            {
                AFTimeZone utc = s_utc;
                if (utc == null)
                {
                    lock (s_lock)
                    {
                        if (s_utc == null)
                            s_utc = new AFTimeZone(TimeZoneInfo.Utc);
                        utc = s_utc;
                    }
                }
                return utc;
            }
        }

        /// <summary>
        /// Clears the cached current zone and list of system zones, for example after the time zone
        /// of the machine was changed.
        /// </summary>
        public static void ClearCachedData()
        {
            TimeZoneInfo.ClearCachedData();
            lock (s_lock)
            {
                s_current = null;
                s_utc = null;
                s_systemTimeZones = null;
            }
        }

        /// <summary>
        /// Gets the time zones of the machine, sorted the way <see cref="TimeZoneInfo.GetSystemTimeZones"/>
        /// returns them.
        /// </summary>
        /// <returns>A read-only list of the zones.</returns>
        public static IList<AFTimeZone> GetSystemTimeZones()
        {
            ReadOnlyCollection<AFTimeZone> zones = s_systemTimeZones;
            if (zones == null)
            {
                var list = new List<AFTimeZone>();
                foreach (TimeZoneInfo tzi in TimeZoneInfo.GetSystemTimeZones())
                    list.Add(new AFTimeZone(tzi));
                zones = list.AsReadOnly();
                lock (s_lock)
                {
                    if (s_systemTimeZones == null)
                        s_systemTimeZones = zones;
                    zones = s_systemTimeZones;
                }
            }
            return zones;
        }

        /// <summary>
        /// Finds a time zone by its <see cref="Name"/> (the system ID). When no zone has that ID, the
        /// display, standard and daylight names are compared too, ignoring case.
        /// </summary>
        /// <param name="name">The ID or name of the zone.</param>
        /// <returns>The zone, or null when there is none of that name.</returns>
        public static AFTimeZone FromName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return null;
            name = name.Trim();

            AFTimeZone current = CurrentAFTimeZone;
            if (string.Equals(current.Name, name, StringComparison.OrdinalIgnoreCase))
                return current;
            if (string.Equals(TimeZoneInfo.Utc.Id, name, StringComparison.OrdinalIgnoreCase))
                return UtcTimeZone;

            try
            {
                return new AFTimeZone(TimeZoneInfo.FindSystemTimeZoneById(name));
            }
            catch (TimeZoneNotFoundException)
            {
            }
            catch (InvalidTimeZoneException)
            {
            }
            catch (System.Security.SecurityException)
            {
            }

            foreach (AFTimeZone zone in GetSystemTimeZones())
            {
                if (string.Equals(zone.Name, name, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(zone.DisplayName, name, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(zone.StandardName, name, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(zone.DaylightName, name, StringComparison.OrdinalIgnoreCase))
                {
                    return zone;
                }
            }
            return null;
        }

        /// <summary>
        /// Creates an AFTimeZone for a <see cref="TimeZoneInfo"/>.
        /// </summary>
        /// <param name="timeZoneInfo">The zone.</param>
        /// <returns>The AFTimeZone, or null when <paramref name="timeZoneInfo"/> is null.</returns>
        public static AFTimeZone FromTimeZoneInfo(TimeZoneInfo timeZoneInfo)
        {
            return timeZoneInfo == null ? null : new AFTimeZone(timeZoneInfo);
        }

        /// <summary>
        /// Creates a time zone that is not one of the system zones; the arguments are those of
        /// <see cref="TimeZoneInfo.CreateCustomTimeZone(string, TimeSpan, string, string, string, TimeZoneInfo.AdjustmentRule[], bool)"/>.
        /// </summary>
        /// <param name="id">The ID (<see cref="Name"/>) of the zone.</param>
        /// <param name="baseUtcOffset">The offset of standard time from UTC.</param>
        /// <param name="displayName">The display name.</param>
        /// <param name="standardDisplayName">The name of standard time.</param>
        /// <param name="daylightDisplayName">The name of daylight saving time.</param>
        /// <param name="adjustmentRules">The daylight saving time rules, or null for none.</param>
        /// <param name="disableDaylightSavingTime">True to create the zone without daylight saving time.</param>
        /// <returns>The new zone.</returns>
        public static AFTimeZone CreateCustomTimeZone(string id, TimeSpan baseUtcOffset, string displayName, string standardDisplayName,
            string daylightDisplayName, TimeZoneInfo.AdjustmentRule[] adjustmentRules, bool disableDaylightSavingTime)
        {
            TimeZoneInfo tzi = TimeZoneInfo.CreateCustomTimeZone(id, baseUtcOffset, displayName, standardDisplayName,
                daylightDisplayName, adjustmentRules, disableDaylightSavingTime);
            return new AFTimeZone(tzi);
        }

        /// <summary>
        /// Converts a time to UTC with a zone, or with <see cref="CurrentAFTimeZone"/> when the zone is null.
        /// </summary>
        /// <param name="timeZone">The zone, or null.</param>
        /// <param name="time">The time.</param>
        /// <returns>The UTC time.</returns>
        public static DateTime ToUniversalTime(AFTimeZone timeZone, DateTime time)
        {
            return (timeZone ?? CurrentAFTimeZone).ToUniversalTime(time);
        }

        /// <summary>
        /// Converts a UTC time to the local time of a zone, or of <see cref="CurrentAFTimeZone"/> when
        /// the zone is null.
        /// </summary>
        /// <param name="timeZone">The zone, or null.</param>
        /// <param name="time">The time.</param>
        /// <returns>The local time.</returns>
        public static DateTime ToLocalTime(AFTimeZone timeZone, DateTime time)
        {
            return (timeZone ?? CurrentAFTimeZone).ToLocalTime(time);
        }

        /// <summary>
        /// Gets the <see cref="TimeZoneInfo"/> an AFTimeZone wraps.
        /// </summary>
        public static explicit operator TimeZoneInfo(AFTimeZone timeZone)
        {
            return timeZone?._timeZoneInfo;
        }

        #endregion

        #region Properties

        /// <summary>The ID of the zone, for example "Eastern Standard Time".</summary>
        public string Name => _timeZoneInfo.Id;

        /// <summary>The display name of the zone.</summary>
        public string DisplayName => _timeZoneInfo.DisplayName;

        /// <summary>The name of standard time in the zone.</summary>
        public override string StandardName => _timeZoneInfo.StandardName;

        /// <summary>The name of daylight saving time in the zone.</summary>
        public override string DaylightName => _timeZoneInfo.DaylightName;

        /// <summary>The offset of standard time from UTC.</summary>
        public TimeSpan BaseUtcOffset => _timeZoneInfo.BaseUtcOffset;

        /// <summary>True when the zone has daylight saving time rules.</summary>
        public bool SupportsDaylightSavingsTime => _timeZoneInfo.SupportsDaylightSavingTime;

        /// <summary>The <see cref="System.TimeZoneInfo"/> this zone wraps.</summary>
        public TimeZoneInfo TimeZoneInfo => _timeZoneInfo;

        #endregion

        #region Conversions

        /// <summary>
        /// Converts a time to UTC. A time of kind <see cref="DateTimeKind.Utc"/> is returned as it is;
        /// any other is read as a wall clock time of this zone. A time in the gap of a change to
        /// daylight saving time is read with the standard offset; an ambiguous time as standard time.
        /// </summary>
        public override DateTime ToUniversalTime(DateTime time)
        {
            if (time.Kind == DateTimeKind.Utc)
                return time;

            DateTime wallClock = DateTime.SpecifyKind(time, DateTimeKind.Unspecified);
            TimeSpan offset = _timeZoneInfo.GetUtcOffset(wallClock);
            long ticks = wallClock.Ticks - offset.Ticks;
            return new DateTime(ClampTicks(ticks), DateTimeKind.Utc);
        }

        /// <summary>
        /// Converts a UTC time to the wall clock time of this zone. A time that is not of kind
        /// <see cref="DateTimeKind.Utc"/> is first converted to UTC with <see cref="ToUniversalTime(DateTime)"/>.
        /// The result is of kind <see cref="DateTimeKind.Local"/>.
        /// </summary>
        public override DateTime ToLocalTime(DateTime time)
        {
            DateTime utc = time.Kind == DateTimeKind.Utc ? time : ToUniversalTime(time);
            TimeSpan offset = _timeZoneInfo.GetUtcOffset(utc);
            long ticks = utc.Ticks + offset.Ticks;
            return new DateTime(ClampTicks(ticks), DateTimeKind.Local);
        }

        /// <summary>
        /// Gets the offset from UTC at a time (UTC, or a wall clock time of this zone).
        /// </summary>
        public override TimeSpan GetUtcOffset(DateTime time)
        {
            return _timeZoneInfo.GetUtcOffset(AsZoneTime(time));
        }

        /// <summary>
        /// True when daylight saving time is in effect at a time (UTC, or a wall clock time of this zone).
        /// </summary>
        public override bool IsDaylightSavingTime(DateTime time)
        {
            return _timeZoneInfo.IsDaylightSavingTime(AsZoneTime(time));
        }

        /// <summary>
        /// True when a wall clock time occurs twice in this zone (the hour repeated when daylight
        /// saving time ends).
        /// </summary>
        public bool IsAmbiguousTime(DateTime time)
        {
            return _timeZoneInfo.IsAmbiguousTime(AsZoneTime(time));
        }

        /// <summary>
        /// True when a wall clock time does not occur in this zone (the hour skipped when daylight
        /// saving time starts).
        /// </summary>
        public bool IsInvalidTime(DateTime time)
        {
            if (time.Kind == DateTimeKind.Utc)
                return false;
            return _timeZoneInfo.IsInvalidTime(DateTime.SpecifyKind(time, DateTimeKind.Unspecified));
        }

        internal bool IsInvalidOrAmbiguousTime(DateTime time)
        {
            return IsInvalidTime(time) || IsAmbiguousTime(time);
        }

        /// <summary>
        /// Gets the daylight saving time period of a year: start and end as wall clock times of this
        /// zone, and the change of the clock. A year without daylight saving time gives a period that
        /// starts and ends at <see cref="DateTime.MinValue"/> with a delta of zero.
        /// </summary>
        public override System.Globalization.DaylightTime GetDaylightChanges(int year)
        {
            if (year < 1 || year > 9999)
                throw new ArgumentOutOfRangeException(nameof(year));

            if (_timeZoneInfo.SupportsDaylightSavingTime)
            {
                foreach (TimeZoneInfo.AdjustmentRule rule in _timeZoneInfo.GetAdjustmentRules())
                {
                    if (rule.DateStart.Year <= year && rule.DateEnd.Year >= year && rule.DaylightDelta != TimeSpan.Zero)
                    {
                        DateTime start = GetTransitionDate(rule.DaylightTransitionStart, year);
                        DateTime end = GetTransitionDate(rule.DaylightTransitionEnd, year);
                        return new System.Globalization.DaylightTime(start, end, rule.DaylightDelta);
                    }
                }
            }
            return new System.Globalization.DaylightTime(DateTime.MinValue, DateTime.MinValue, TimeSpan.Zero);
        }

        /// <summary>
        /// Gets the daylight saving time rules of the zone.
        /// </summary>
        public TimeZoneInfo.AdjustmentRule[] GetAdjustmentRules()
        {
            return _timeZoneInfo.GetAdjustmentRules();
        }

        private DateTime AsZoneTime(DateTime time)
        {
            return time.Kind == DateTimeKind.Utc ? time : DateTime.SpecifyKind(time, DateTimeKind.Unspecified);
        }

        private static long ClampTicks(long ticks)
        {
            if (ticks < DateTime.MinValue.Ticks)
                return DateTime.MinValue.Ticks;
            if (ticks > DateTime.MaxValue.Ticks)
                return DateTime.MaxValue.Ticks;
            return ticks;
        }

        private static DateTime GetTransitionDate(TimeZoneInfo.TransitionTime transition, int year)
        {
            DateTime timeOfDay = transition.TimeOfDay;
            int day;
            if (transition.IsFixedDateRule)
            {
                day = Math.Min(transition.Day, DateTime.DaysInMonth(year, transition.Month));
            }
            else
            {
                // Week 1-4 is the n-th given weekday of the month, week 5 the last one.
                DateTime first = new DateTime(year, transition.Month, 1);
                int delta = ((int)transition.DayOfWeek - (int)first.DayOfWeek + 7) % 7;
                day = 1 + delta + (transition.Week - 1) * 7;
                int daysInMonth = DateTime.DaysInMonth(year, transition.Month);
                while (day > daysInMonth)
                    day -= 7;
            }
            return new DateTime(year, transition.Month, day, timeOfDay.Hour, timeOfDay.Minute, timeOfDay.Second, timeOfDay.Millisecond);
        }

        #endregion

        #region Time zone index

        // The "Index" of the Windows time zones, which older configuration strings (for example a
        // table lookup "TZ=35") use instead of the name.
        private static readonly Dictionary<uint, string> s_timeZoneIndexes = new Dictionary<uint, string>
        {
            { 0, "Dateline Standard Time" }, { 1, "Samoa Standard Time" }, { 2, "Hawaiian Standard Time" },
            { 3, "Alaskan Standard Time" }, { 4, "Pacific Standard Time" }, { 10, "Mountain Standard Time" },
            { 13, "Mountain Standard Time (Mexico)" }, { 15, "US Mountain Standard Time" }, { 20, "Central Standard Time" },
            { 25, "Canada Central Standard Time" }, { 30, "Central Standard Time (Mexico)" }, { 33, "Central America Standard Time" },
            { 35, "Eastern Standard Time" }, { 40, "US Eastern Standard Time" }, { 45, "SA Pacific Standard Time" },
            { 50, "Atlantic Standard Time" }, { 55, "SA Western Standard Time" }, { 56, "Pacific SA Standard Time" },
            { 60, "Newfoundland Standard Time" }, { 65, "E. South America Standard Time" }, { 70, "SA Eastern Standard Time" },
            { 73, "Greenland Standard Time" }, { 75, "Mid-Atlantic Standard Time" }, { 80, "Azores Standard Time" },
            { 83, "Cape Verde Standard Time" }, { 85, "GMT Standard Time" }, { 90, "Greenwich Standard Time" },
            { 95, "Central Europe Standard Time" }, { 100, "Central European Standard Time" }, { 105, "Romance Standard Time" },
            { 110, "W. Europe Standard Time" }, { 113, "W. Central Africa Standard Time" }, { 115, "E. Europe Standard Time" },
            { 120, "Egypt Standard Time" }, { 125, "FLE Standard Time" }, { 130, "GTB Standard Time" },
            { 135, "Israel Standard Time" }, { 140, "South Africa Standard Time" }, { 145, "Russian Standard Time" },
            { 150, "Arab Standard Time" }, { 155, "E. Africa Standard Time" }, { 158, "Arabic Standard Time" },
            { 160, "Iran Standard Time" }, { 165, "Arabian Standard Time" }, { 170, "Caucasus Standard Time" },
            { 175, "Afghanistan Standard Time" }, { 180, "Ekaterinburg Standard Time" }, { 185, "West Asia Standard Time" },
            { 190, "India Standard Time" }, { 193, "Nepal Standard Time" }, { 195, "Central Asia Standard Time" },
            { 200, "Sri Lanka Standard Time" }, { 201, "N. Central Asia Standard Time" }, { 203, "Myanmar Standard Time" },
            { 205, "SE Asia Standard Time" }, { 207, "North Asia Standard Time" }, { 210, "China Standard Time" },
            { 215, "Singapore Standard Time" }, { 220, "Taipei Standard Time" }, { 225, "W. Australia Standard Time" },
            { 227, "North Asia East Standard Time" }, { 230, "Korea Standard Time" }, { 235, "Tokyo Standard Time" },
            { 240, "Yakutsk Standard Time" }, { 245, "AUS Central Standard Time" }, { 250, "Cen. Australia Standard Time" },
            { 255, "AUS Eastern Standard Time" }, { 260, "E. Australia Standard Time" }, { 265, "Tasmania Standard Time" },
            { 270, "Vladivostok Standard Time" }, { 275, "West Pacific Standard Time" }, { 280, "Central Pacific Standard Time" },
            { 285, "Fiji Standard Time" }, { 290, "New Zealand Standard Time" }, { 300, "Tonga Standard Time" },
        };

        /// <summary>
        /// Gets the name (ID) of the time zone with a Windows time zone index, or null when the index
        /// is unknown. Found by name through reflection by the table lookup data reference.
        /// </summary>
        private static string GetTimeZoneNameByUnsignedIndex(uint index)
        {
            return s_timeZoneIndexes.TryGetValue(index, out string name) ? name : null;
        }

        #endregion

        #region Object members

        /// <summary>Gets the display name of the zone.</summary>
        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>Gets the display name of the zone; the provider is not used, the name comes from the system.</summary>
        public string ToString(IFormatProvider provider)
        {
            return DisplayName;
        }

        /// <summary>True when both zones have the same ID and the same rules.</summary>
        public bool Equals(AFTimeZone other)
        {
            if (ReferenceEquals(other, null))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return string.Equals(Name, other.Name, StringComparison.OrdinalIgnoreCase) && _timeZoneInfo.HasSameRules(other._timeZoneInfo);
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return Equals(obj as AFTimeZone);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Name ?? string.Empty);
        }

        /// <summary>True when both are null or equal.</summary>
        public static bool operator ==(AFTimeZone left, AFTimeZone right)
        {
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        /// <summary>True when not equal.</summary>
        public static bool operator !=(AFTimeZone left, AFTimeZone right)
        {
            return !(left == right);
        }

        #endregion
    }
}
