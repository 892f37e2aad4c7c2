using System;

namespace OSIsoft.AN
{
    /// <summary>
    /// Timer used by the analysis service framework
    /// </summary>
    internal interface IANTimer
    {
        /// <summary>
        /// Occurs when time has elapsed.
        /// </summary>        
        event EventHandler<TimerEventArgs> Tick;

        /// <summary>
        /// Changes the start time and the interval between method invocations for a timer, using System.TimeSpan values to measure time intervals.
        /// </summary>
        /// <param name="dueTime">The amount of time to delay before the invoking the callback method specified when the Timer was constructed,
        /// in milliseconds. Specify Infinite to prevent the timer from restarting. Specify zero (0) to restart the timer immediately.</param>
        /// <param name="period">The time interval between invocations of the callback method specified when the Timer was constructed,
        /// in milliseconds. Specify Infinite to disable periodic signaling.</param>
        /// <returns></returns>
        void Change(TimeSpan dueTime, TimeSpan period);
    }
}
