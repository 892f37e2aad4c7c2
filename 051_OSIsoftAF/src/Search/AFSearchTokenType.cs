namespace OSIsoft.AF.Search
{
    /// <summary>
    /// The kind of a search token.
    /// </summary>
    internal enum AFSearchTokenType
    {
        /// <summary>
        /// A filter or value token that compares one field.
        /// </summary>
        Filter = 0,
        /// <summary>
        /// A filter token holding a nested query.
        /// </summary>
        Query,
        /// <summary>
        /// An expression that joins tokens with a logical operator.
        /// </summary>
        Expression
    }
}
