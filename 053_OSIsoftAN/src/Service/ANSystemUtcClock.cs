/*
 * Singleton IANClock that reports the current time as DateTime.UtcNow; the private constructor
 * makes Instance the only way to get one.
 */
using OSIsoft.AN.Library;
using System;

namespace OSIsoft.AN.Service
{
    internal class ANSystemUtcClock : IANClock
    {
        public static ANSystemUtcClock Instance
        {
            get
            {
                return _instance;
            }
        }

        private ANSystemUtcClock() { }
        private static ANSystemUtcClock _instance = new ANSystemUtcClock();

        public DateTime Now
        {
            get
            {
                return DateTime.UtcNow;
            }
        }
    }
}
