using System;
using OSIsoft.PI.Net.UnsafeNativeMethods;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// One daylight saving change of a time zone, in force from <see cref="StartYear"/> to
    /// <see cref="EndYear"/>. Week 1 to 5 (5 = last) with Day 1 to 7 (Sunday to Saturday) gives a
    /// floating date; week 0 gives the fixed Day of the Month. It holds no native handle.
    /// </summary>
    internal sealed class PITimeZoneRule : ITimeChangeRule
    {
        public short StartYear { get; set; }
        public short EndYear { get; set; }
        public short Month { get; set; }
        public short Week { get; set; }
        public short Day { get; set; }
        public TimeSpan TimeOfChange { get; set; }

        /// <summary>
        /// Negative when the clocks go forward (the server's sign convention).
        /// </summary>
        public TimeSpan DifferenceFromStandardTime { get; set; }

        public void Dispose() { }
    }

    /// <summary>
    /// A native time zone read from a server's answer or from an archive set's settings.
    /// </summary>
    internal sealed class PITimeZoneInfo : NativeHandle, ITimeZoneInfo
    {
        public PITimeZoneInfo(IntPtr pointer)
            : base(pointer)
        {
            PItzinfo.GetDetails(pointer, out ushort ruleCount, out int isJanStdTime, out IntPtr zoneName,
                out IntPtr stdTimeName, out IntPtr dstName, out int timeZoneOffset);
            RuleCount = ruleCount;
            IsJanuaryStandard = isJanStdTime != 0;
            ZoneName = zoneName.AsString();
            StandardTimeName = stdTimeName.AsString();
            DaylightSavingTimeName = dstName.AsString();
            DifferenceFromUtc = TimeSpan.FromMinutes(timeZoneOffset);
        }

        /// <summary>
        /// The time zone of a time zone query's answer.
        /// </summary>
        public static PITimeZoneInfo Parse(VariantTable table)
        {
            PIStatus.ThrowIfBad(PItzinfo.GetFromVT(table.Pointer, out IntPtr tzInfo));
            return new PITimeZoneInfo(tzInfo);
        }

        public string ZoneName { get; }
        public string StandardTimeName { get; }
        public string DaylightSavingTimeName { get; }
        public TimeSpan DifferenceFromUtc { get; }
        public ushort RuleCount { get; }
        public bool IsJanuaryStandard { get; }

        public ITimeChangeRule GetRuleAt(ushort index)
        {
            PIStatus.ThrowIfBad(PItzinfo.GetChangeRuleInfo(Pointer, index, out short startYear, out short endYear,
                out short month, out short week, out short day, out short timeOfChange, out short difference));
            return new PITimeZoneRule
            {
                StartYear = startYear,
                EndYear = endYear,
                Month = month,
                Week = week,
                Day = day,
                TimeOfChange = TimeSpan.FromMinutes(timeOfChange),
                DifferenceFromStandardTime = TimeSpan.FromMinutes(difference)
            };
        }

        protected override void Destruct(IntPtr pointer) => PItzinfo.Delete(pointer);
    }

    /// <summary>
    /// A daylight saving change in one year: the rule, the daylight offset it brings and the
    /// local time at which it happens that year.
    /// </summary>
    internal sealed class DaylightSavingTimeTransition
    {
        public DaylightSavingTimeTransition(int year, TimeSpan daylightOffset, TimeZoneInfo.TransitionTime transition)
        {
            DaylightOffset = daylightOffset;
            Transition = transition;
            Time = GetDate(year, transition) + transition.TimeOfDay.TimeOfDay;
        }

        public TimeSpan DaylightOffset { get; }

        public TimeZoneInfo.TransitionTime Transition { get; }

        public DateTime Time { get; }

        private static DateTime GetDate(int year, TimeZoneInfo.TransitionTime transition)
        {
            if (transition.IsFixedDateRule)
            {
                return new DateTime(year, transition.Month, Math.Min(transition.Day, DateTime.DaysInMonth(year, transition.Month)));
            }
            var first = new DateTime(year, transition.Month, 1);
            var date = first.AddDays(((int)transition.DayOfWeek - (int)first.DayOfWeek + 7) % 7 + 7 * (transition.Week - 1));
            while (date.Month != transition.Month)
            {
                // Week 5 stands for the last such day of the month.
                date = date.AddDays(-7);
            }
            return date;
        }
    }
}
