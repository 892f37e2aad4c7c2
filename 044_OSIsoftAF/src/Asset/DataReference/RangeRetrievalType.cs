namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Determines how a TimeRange attribute will attempt to retrieve its value.
    /// 
    /// Use the RangeRetrievalType to define how you want timeranges valued at 
    /// design-time (e.g., for trending).
    /// </summary>
    public enum RangeRetrievalType
    {
        /// <summary>
        /// Calculates the total value of the TimeRange.  PI expression counterpart is Total.
        /// </summary>
        Total = 0,
        /// <summary>
        /// Calculates the minimum value of the TimeRange.  PI expression counterpart is Minimum.
        /// </summary>
        Minimum = 1,
        /// <summary>
        /// Calculates the maximum value of the TimeRange.  PI expression counterpart is Maximum.
        /// </summary>
        Maximum = 2,
        /// <summary>
        /// Calculates the standard deviation of the TimeRange.  PI expression counterpart is StandardDeviation.
        /// </summary>
        StandardDeviation = 3,
        /// <summary>
        /// Calculates the range of the TimeRange.  PI expression counterpart is Range.
        /// </summary>
        Range = 4,
        /// <summary>
        /// Calculates the average value of the TimeRange.  PI expression counterpart is Average.
        /// </summary>
        Average = 5,
        /// <summary>
        /// Not exposed.
        /// </summary>
        PopulationStandardDeviation = 7,
        /// <summary>
        /// Not exposed.
        /// </summary>
        Count = 8,
        /// <summary>
        /// Not supported.
        /// </summary>
        NotSupported = 10,
        /// <summary>
        /// Calculates the delta of the TimeRange.  PI expression counterpart is Delta.
        /// 
        /// Returns 0 if there are fewer than two events for the TimeRange.
        /// </summary>
        Delta = 11,
        /// <summary>
        /// Not exposed.
        /// </summary>
        StartTime = 12,
        Sustained = 6,
        All = 9,
        None = NotSupported,
    }
}
