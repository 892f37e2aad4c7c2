namespace OSIsoft.AF.Search
{
    /// <summary>
    /// The type given to a search value with "AS" in a query string, or found from the value.
    /// </summary>
    public enum AFSearchValueType
    {
        /// <summary>
        /// No type was given; it is found from the value.
        /// </summary>
        None = 0,
        /// <summary>
        /// The value is a string.
        /// </summary>
        String,
        /// <summary>
        /// The value is numeric (including boolean and time values).
        /// </summary>
        Numeric,
        /// <summary>
        /// The value is a unique identifier.
        /// </summary>
        Guid,
        /// <summary>
        /// The value is a member of the enumeration set named by the type qualifier.
        /// </summary>
        EnumerationSet
    }
}
