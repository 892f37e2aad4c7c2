using System.Diagnostics.CodeAnalysis;

namespace OSIsoft.AN.PerformanceEquation.Parse
{
    /// <summary>
    /// A TimeContext represents the times at which results are desired.
    /// A TimeContext has three types:
    ///     StartTime,
    ///     EndTime,
    ///     Count
    /// A TimeContext must have StartTime and EndTime, or StartTime and Count.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames")]
    public enum TimeContextType
    {
        /// <summary>TC start time</summary>
        StartTime,
        /// <summary>TC end time</summary>
        EndTime,
        /// <summary>TC count</summary>
        CountTimeContext
    }
}
