/*
 * Passes a time through ToLegacyPITimePrecisionInUTC and turns the result back to local time only
 * when the input's Kind was Local.
 */
using System;

namespace OSIsoft.PI.Net
{
    public static partial class DateTimeExtensions
    {
        // Methods
        public static DateTime ToLegacyPITimePrecision(this DateTime time)
        {
            // Kind is saved first because time is overwritten with the UTC result.
            DateTimeKind kind = time.Kind;
            DateTime utcTime = DateTimeExtensions.ToLegacyPITimePrecisionInUTC(time);
            time = utcTime;
            if (kind == DateTimeKind.Local)
            {
                return time.ToLocalTime();
            }
            return utcTime;
        }
    }
}
