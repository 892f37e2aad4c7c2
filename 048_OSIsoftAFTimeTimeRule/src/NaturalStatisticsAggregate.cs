namespace OSIsoft.AF.Time.TimeRule
{
    /// <summary>
    /// The counts the Natural time rule reports to the analysis service's telemetry
    /// (NaturalStatisticsObserver), numbered 0..n-1 as the observer indexes them.
    /// </summary>
    internal enum NaturalStatisticsAggregate
    {
        /// <summary>Natural time rules in use.</summary>
        NumTimeRules = 0,

        /// <summary>Those that trigger on any input.</summary>
        NumAllTriggered = 1,

        /// <summary>Those that trigger on chosen inputs.</summary>
        NumCustomTriggered = 2
    }
}
