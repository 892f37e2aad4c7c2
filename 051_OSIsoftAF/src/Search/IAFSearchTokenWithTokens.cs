namespace OSIsoft.AF.Search
{
    /// <summary>
    /// A search token that holds other tokens: a query token or an expression token.
    /// </summary>
    internal interface IAFSearchTokenWithTokens
    {
        /// <summary>
        /// Tells a query token from an expression token.
        /// </summary>
        AFSearchTokenType TokenType { get; }

        /// <summary>
        /// The tokens held by this token.
        /// </summary>
        AFSearchTokenCollection TokenCollection { get; }
    }
}
