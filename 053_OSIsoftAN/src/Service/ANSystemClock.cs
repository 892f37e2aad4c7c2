using System;

namespace OSIsoft.AN.Service
{
    /// <summary>
    /// Implementation of IANClock that returns the local system time.
    ///</summary>
    internal class ANSystemClock : IANClock
    {
        // Prevent external instantiation
        private ANSystemClock()
        {
        }

        public static ANSystemClock Instance
        {
            get { return _instance; }
        }

        public DateTime Now
        {
            // Local time, not UTC, so timestamps jump when the local offset changes.
            get { return DateTime.Now; }
        }

        /// <summary>
        /// Single shared instance; the private constructor allows no other.
        /// </summary>
        private static ANSystemClock _instance = new ANSystemClock();
    }
}
