using System;
using System.Collections.Generic;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Compares times at the precision the server of a channel stores them: to the microsecond on
    /// servers with high timestamp precision, at the legacy precision on older ones. Times are
    /// compared in UTC.
    /// </summary>
    internal sealed class DateTimeComparer
    {
        public DateTimeComparer(ClientChannel channel)
        {
            var comparer = new PrecisionComparer(channel.ServerVersion.SupportHighTimestampPrecision());
            TimestampEqualityComparer = comparer;
            ValueEqualityComparer = comparer;
        }

        /// <summary>
        /// Compares the timestamps of events.
        /// </summary>
        public IEqualityComparer<DateTime> TimestampEqualityComparer { get; }

        /// <summary>
        /// Compares time values (of timestamp points).
        /// </summary>
        public IEqualityComparer<DateTime> ValueEqualityComparer { get; }

        private sealed class PrecisionComparer : IEqualityComparer<DateTime>
        {
            private readonly bool _highPrecision;

            public PrecisionComparer(bool highPrecision)
            {
                _highPrecision = highPrecision;
            }

            public bool Equals(DateTime x, DateTime y) => Stored(x) == Stored(y);

            public int GetHashCode(DateTime obj) => Stored(obj).GetHashCode();

            private long Stored(DateTime time)
            {
                var utc = time.Kind == DateTimeKind.Local ? time.ToUniversalTime() : time;
                return _highPrecision
                    ? utc.Ticks / 10 * 10
                    : DateTimeExtensions.ToLegacyPITimePrecisionInUTC(utc).Ticks;
            }
        }
    }
}
