namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Used in point attribute config strings.
    /// </summary>
    public enum CalculationBasis
    {
        EventWeighted = 1,
        EventWeightedExcludeMostRecentEvent = 4,
        EventWeightedExcludeEarliestEvent = 5,
        EventWeightedIncludeBothEnds = 6,
        /// <summary>
        /// Declared out of numeric order; 0 is TimeWeighted, the value of an uninitialized field.
        /// </summary>
        TimeWeighted = 0,
        TimeWeightedContinuous = 2,
        TimeWeightedDiscrete = 3,
    }
}
