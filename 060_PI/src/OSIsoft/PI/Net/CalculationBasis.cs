namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Defines how the events of a stream are weighted when a summary is calculated.
    /// </summary>
    public enum CalculationBasis
    {
        /// <summary>
        /// Events are weighted by time.
        /// </summary>
        TimeWeighted = 0,

        /// <summary>
        /// Each event is weighted equally.
        /// </summary>
        EventWeighted = 1,

        /// <summary>
        /// Events are weighted by time, treating the stream as continuous.
        /// </summary>
        TimeWeightedContinuous = 2,

        /// <summary>
        /// Events are weighted by time, treating the stream as discrete.
        /// </summary>
        TimeWeightedDiscrete = 3,

        /// <summary>
        /// Each event is weighted equally, excluding the most recent event.
        /// </summary>
        EventWeightedExcludeMostRecentEvent = 4,

        /// <summary>
        /// Each event is weighted equally, excluding the earliest event.
        /// </summary>
        EventWeightedExcludeEarliestEvent = 5,

        /// <summary>
        /// Each event is weighted equally, including the events at both ends.
        /// </summary>
        EventWeightedIncludeBothEnds = 6,

        /// <summary>
        /// The names the AF SDK uses for event weighting over a reversed range, which leaves
        /// out each interval's most recent event.
        /// </summary>
        EventWeightedDiscrete = EventWeightedExcludeMostRecentEvent,

        ReverseEventWeighted = EventWeightedExcludeMostRecentEvent,

        ExcludeBoth = EventWeightedExcludeMostRecentEvent,
    }
}
