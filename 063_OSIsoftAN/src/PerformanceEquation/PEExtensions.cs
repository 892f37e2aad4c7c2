using OSIsoft.AF.Time;
using OSIsoft.AN.PerformanceEquation.Evaluation;
using System;

namespace OSIsoft.AN.PerformanceEquation
{
    /// <summary>
    /// Provides extensions methods specific to PE type
    /// </summary>
    internal static class PEExtensions
    {
        /// <summary>
        /// Helper to coerce a pair of PE time values to an AF time range
        /// </summary>
        /// <remarks>
        /// This method is intended to be used to handle complicated overloads of time function which have parameters based
        /// on start time and end time.
        /// It handles the relative time calculation in certain conditions to construct an absolute time range instance.
        /// Please note certain combinations are still invalid (for example, <paramref name="startTime"/> is PEDuration and 
        /// <paramref name="endTime"/> is also PEDuration).
        /// This method throws an ArgumentException when the time range cannot be constructed.
        /// </remarks>
        public static AFTimeRange CoerceToTimeRange(this PEValue startTime, PEValue endTime)
        {
            // Each branch either normalises both values to absolute dates or throws, so the return
            // below only ever sees two Date values.
            switch (startTime.Type)
            {
                case PEValue.PEValueType.Date:
                    switch (endTime.Type)
                    {
                        case PEValue.PEValueType.Date:
                            break;
                        case PEValue.PEValueType.Duration:
                            // A duration end is an offset from the start, e.g. start 08:00 plus
                            // end 2h gives the range 08:00 to 10:00.
                            endTime += startTime; // relative to start time
                            break;
                        default:
                            throw new ArgumentException(string.Format(Resources.E_InvalidEndTimeInRange, endTime.ToString()), "'endTime'");
                    }
                    break;
                case PEValue.PEValueType.Duration:
                    switch (endTime.Type)
                    {
                        case PEValue.PEValueType.Date:
                            // A duration start is an offset from the end, e.g. start -1h with end
                            // 10:00 gives the range 09:00 to 10:00.
                            startTime += endTime; // relative to end time
                            break;
                        case PEValue.PEValueType.Duration:
                            // error when both are durations
                            throw new ArgumentException(string.Format(Resources.E_InvalidParameters_TimeIntervals, startTime.ToString(), endTime.ToString()), "'startTime', 'endTime'");
                        default:
                            throw new ArgumentException(string.Format(Resources.E_InvalidEndTimeInRange, endTime.ToString()), "'endTime'");
                    }
                    break;
                default:
                    // A start that is neither Date nor Duration is always rejected. The message
                    // names only the start when the end alone would have been usable.
                    switch (endTime.Type)
                    {
                        case PEValue.PEValueType.Date:
                        case PEValue.PEValueType.Duration:
                            throw new ArgumentException(string.Format(Resources.E_InvalidStartTimeInRange, startTime.ToString()), "'startTime'");
                        default:
                            throw new ArgumentException(string.Format(Resources.E_InvalidTimeParameters, startTime.ToString(), endTime.ToString()), "'startTime', 'endTime'");
                    }
            }

            // Only reached when both values are Date.
            return new AFTimeRange(startTime.ToAFTime(), endTime.ToAFTime());
        }

    }
}
