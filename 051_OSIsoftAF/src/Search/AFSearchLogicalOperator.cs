namespace OSIsoft.AF.Search
{
    /// <summary>
    /// How the tokens of a search expression are joined.
    /// </summary>
    public enum AFSearchLogicalOperator
    {
        /// <summary>
        /// Every token must match.
        /// </summary>
        And = 0,
        /// <summary>
        /// At least one token must match.
        /// </summary>
        Or
    }
}
