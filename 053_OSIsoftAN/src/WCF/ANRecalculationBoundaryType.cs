namespace OSIsoft.AN.WCF
{
    using System;

    /// <summary>
    /// Boundary options for time range recalculations
    /// </summary>
    [Flags]
    internal enum ANRecalculationBoundaryType
    {
        /// <summary>
        /// Include start and end times in calculation
        /// </summary>
        IncludeBoth,

        /// <summary>
        /// Exclude end time from calculation
        /// </summary>
        ExcludeEnd,

        /// <summary>
        /// Exclude start time from calculation
        /// </summary>
        ExcludeStart,

        /// <summary>
        /// Exclude start and end times from calculation
        /// </summary>
        ExcludeBoth,
        /// <summary>
        /// Evaluate every trigger in the range, boundaries included, without narrowing
        /// </summary>
        BruteForce,
    }
}
