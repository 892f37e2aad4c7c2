using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Owns one native timestamp and holds the static range limits used to validate managed times
    /// before they cross to native code.
    /// </summary>
    internal class PITimestamp : IDisposable
    {
        private unsafe PItimestamp *_time;
        private static DateTime _minValue;
        private static DateTime _minValueForEventQuery;
        private static DateTime _maxValue;
        #region IDisposable Members
        /// <summary>
        /// Safe to call more than once: the pointer is nulled after the destructor runs and the
        /// memory is deleted, so a second call does nothing.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            PItimestamp* time = _time;
            if (time != null)
            {
                PItimestamp* ptr2 = time;
                Module1.PItimestamp_destructor(ptr2);
                Module1.delete(ptr2, 8u);
                _time = null;
            }
        }

        /// <summary>
        /// Both branches release the same native memory, because there are no managed members that
        /// would need the disposing path.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.ReleaseNative();
            }
            else
            {
                this.ReleaseNative();
            }
        }

        ~PITimestamp()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Returns the native address truncated to 32 bits, so it only round-trips on a 32-bit
        /// process.
        /// </summary>
        public unsafe int Pointer
        {
            get
            {
                return (int)this._time;
            }
        }

        /// <summary>
        /// Gets the DateTime value of this timestamp
        /// </summary>
        public unsafe System.DateTime Value
        {
            get
            {
                return Module1.ToDateTime(this._time);
            }
        }

        /// <summary>
        /// MinValue is the minimum timestamp that can be represented
        //  in the PI system in all contexts.
        // </summary>
        public static DateTime MinValue
        {
            get
            {
                return _minValue;
            }
        }

        /// <summary>
        /// MinValueForEventQuery is the minimum timestamp that can be represented
        //  in the PI system in timestamp from the client code
        // </summary>
        public static DateTime MinValueForEventQuery
        {
            get
            {
                return _minValueForEventQuery;
            }
        }

        /// <summary>
        /// MaxValue is the maximum timestamp that can be represented
        //  in the PI system in all contexts.
        // </summary>
        public static DateTime MaxValue
        {
            get
            {
                return _maxValue;
            }
        }

        public static void ThrowIfOutOfRange(System.DateTime time, string paramName)
        {
            DateTime result = new DateTime();
            if (!PITimestamp.TryGetValidPITime(time, out result))
            {
                throw new ArgumentOutOfRangeException(paramName);
            }
        }

        /// <summary>
        /// Validates that the time given is within the valid range. The time is converted
        /// to UTC unless it is the default time or DateTime.MaxValue.
        /// </summary>
        /// <param name="time">The given time.</param>
        /// <param name="piTime">The time converted to UTC (even if false is returned).</param>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool TryGetValidPITime(System.DateTime time, out System.DateTime piTime)
        {
            // The default DateTime and DateTime.MaxValue pass through unconverted and unchecked,
            // so they can act as "unset" and "open ended" markers.
            DateTime zero = default(DateTime);
            if (!(time == zero) && !(time == DateTime.MaxValue))
            {
                // Local and Unspecified times are converted to UTC before comparing, because the
                // limits are compared as UTC values.
                if (time.Kind != DateTimeKind.Utc)
                {
                    System.DateTime utcTime = time.ToUniversalTime();
                    time = utcTime;
                }

                // Both bounds are inclusive; a time exactly equal to a limit is accepted.
                if (time < _minValue || time > _maxValue)
                {
                    // piTime still gets the converted time on failure, so callers can report the
                    // UTC value that was rejected.
                    piTime = time;
                    return false;
                }
                piTime = time;
                return true;
            }

            piTime = time;
            return true;
        }

        /// <summary>
        /// Only the first and last entries are checked, so the list is expected to be in ascending
        /// order and to hold at least two times.
        /// </summary>
        public static void ValidateTimestampsForSummaryQuery(IReadOnlyList<DateTime> times, string paramName)
        {
            // A last time of DateTime.MaxValue is allowed as an open end only when the time before
            // it is below the maximum. For example, the list [t, MaxValue] with t < _maxValue
            // passes, while [_maxValue, MaxValue] throws.
            if (times[times.Count - 1] >= _maxValue &&
                (times[times.Count - 1] != DateTime.MaxValue || times[times.Count - 2] >= _maxValue))
            {
                throw new ArgumentOutOfRangeException(paramName, "At least one timestamp is beyond the maximum supported timestamp");
            }
            // In the same way, a first time of DateTime.MinValue is allowed only when the second
            // time is above the minimum. Any other first time at or below _minValue is rejected.
            if (times[0] <= _minValue &&
                (times[0] != DateTime.MinValue || times[1] <= _minValue))
            {
                throw new ArgumentOutOfRangeException(paramName, "At least one timestamp is before the minimum supported timestamp");
            }
        }
    }
}
