using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.PI.Net.UnsafeNativeMethods;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Turns times into the UTC ticks the native library takes, kept within the range of times the
    /// server stores.
    /// </summary>
    public static partial class DateTimeExtensions
    {
        /// <summary>
        /// UTC ticks of the time; local times are converted, unspecified ones taken as UTC. Times
        /// before or after the server's range give the range's first or last time.
        /// </summary>
        internal static long ToValidPITicks(this DateTime time)
        {
            long ticks = ToUtc(time).Ticks;
            long min = PItimestamp.GetMinTimestampInTicks();
            long max = PItimestamp.GetMaxTimestampInTicks();
            return ticks < min ? min : ticks > max ? max : ticks;
        }

        /// <summary>
        /// UTC ticks of a time that bounds an event query; open ends (the smallest and largest
        /// DateTime) become the server's range ends.
        /// </summary>
        internal static long ToValidPITicksForEventQuery(this DateTime time)
        {
            return time.ToValidPITicks();
        }

        internal static long[] ToValidPITicksForEventQuery(this IReadOnlyList<DateTime> times)
        {
            return times.Select(ToValidPITicksForEventQuery).ToArray();
        }

        /// <summary>
        /// The times of a summary query bound its intervals: they must lie within the server's
        /// range and increase from one to the next.
        /// </summary>
        internal static void ValidateForSummaryQuery(IReadOnlyList<DateTime> times, string paramName)
        {
            for (int i = 0; i < times.Count; i++)
            {
                times[i].ThrowIfOutOfRange(paramName);
                if (i > 0 && ToUtc(times[i]) <= ToUtc(times[i - 1]))
                {
                    throw new ArgumentException(Localizable.TimeMonotonicException, paramName);
                }
            }
        }

        /// <summary>
        /// Throws when the time lies outside the range of times the server stores.
        /// </summary>
        internal static void ThrowIfOutOfRange(this DateTime time, string paramName)
        {
            long ticks = ToUtc(time).Ticks;
            if (ticks < PItimestamp.GetMinTimestampInTicks() || ticks > PItimestamp.GetMaxTimestampInTicks())
            {
                throw new ArgumentOutOfRangeException(paramName, time, null);
            }
        }

        /// <summary>
        /// The time in the server's precision (the legacy one), as UTC.
        /// </summary>
        internal static DateTime ToLegacyPITimePrecisionInUTC(DateTime time)
        {
            return new DateTime(PItimestamp.ConvertToLegacyPrecision(time.ToValidPITicks()), DateTimeKind.Utc);
        }

        /// <summary>
        /// The time in the server's own text form.
        /// </summary>
        internal static string ToPITimeString(this DateTime time)
        {
            using (var text = new PIString(PItimestamp.GetPITimeStringFromTicks(time.ToValidPITicks())))
            {
                return text.ToString();
            }
        }

        private static DateTime ToUtc(DateTime time)
        {
            return time.Kind == DateTimeKind.Local ? time.ToUniversalTime() : time;
        }
    }
}
