namespace OSIsoft.AF.Search
{
    /// <summary>
    /// How a text pattern is matched against a string.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(AFEnumConverter))]
    public enum AFSearchTextOption
    {
        /// <summary>
        /// The whole string must match the pattern.
        /// </summary>
        ExactMatch = 0,
        /// <summary>
        /// The string must start with the pattern.
        /// </summary>
        StartsWith,
        /// <summary>
        /// The string must end with the pattern.
        /// </summary>
        EndsWith,
        /// <summary>
        /// The string must contain the pattern.
        /// </summary>
        Contains
    }
}
