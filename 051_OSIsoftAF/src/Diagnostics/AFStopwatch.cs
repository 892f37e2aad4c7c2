using System;
using System.Diagnostics;

namespace OSIsoft.AF.Diagnostics
{
    /// <summary>
    /// Provides a set of methods and properties that you can use to accurately measure elapsed time with milliseconds resolution.
    /// </summary>
    public class AFStopwatch
    {
        /// <summary>
        /// Initializes a new instance of the AFStopwatch class.
        /// </summary>
        /// <requirements>
        /// <para>
        /// AFSDK
        /// </para>
        /// <para>
        /// .NET Framework 3.5
        /// </para>
        /// </requirements>
        public AFStopwatch()
        {
            // Environment.TickCount is an int count of milliseconds that wraps. Subtracting in
            // unchecked int arithmetic still gives the right elapsed time across a wrap, as long
            // as the interval is under about 24.8 days.
            _startTicks = Environment.TickCount;
        }

        /// <summary>
        /// Gets the total elapsed time measured by the current instance, in milliseconds.
        /// </summary>
        /// <value>
        /// A read-only integer representing the total number of milliseconds measured by the current instance.
        /// </value>
        /// <requirements>
        /// AFSDK
        /// .NET Framework 3.5
        /// </requirements>
        public int ElapsedMilliseconds
        {
            get
            {
                // A value read before Start or construction is not possible. The result is
                // negative only if more than int.MaxValue milliseconds have passed.
                return (Environment.TickCount - _startTicks);
            }
        }

        /// <summary>
        /// Starts, or restarts, measuring elapsed time for an interval.
        /// </summary>
        /// <requirements>
        /// AFSDK
        /// .NET Framework 3.5
        /// </requirements>
        public void Start()
        {
            _startTicks = Environment.TickCount;
        }

        /// <summary>
        /// Gets the string representation of the elapsed time of the current instance.
        /// </summary>
        /// <returns>
        /// The string representation of the elapsed time of the current instance.
        /// </returns>
        /// <requirements>
        /// AFSDK
        /// .NET Framework 3.5
        /// </requirements>
        [DebuggerStepThrough]
        public override string ToString()
        {
            // For example, 1500 ms gives "00:00:01.5000000".
            return TimeSpan.FromMilliseconds(ElapsedMilliseconds).ToString();
        }

        private int _startTicks;
    }
}
