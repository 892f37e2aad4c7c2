namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// One type of token that comes out of the simple UriBuilderParser.
    /// </summary>
    internal class UriBuilderParseToken
    {
        /// <summary>
        /// The segment end token types carry no content string.
        /// </summary>
        public UriBuilderTokenType TokenType { get; set; }

        // If StringLiteral, then TokenType is StringLiteral and ContentString is the literal string
        // If ParameterSubstitution, then TokenType is ParameterSubstitution and ContentString includes the enclosing pair of %
        // If Attribute, TokenType is Attribute and ContentString is without the enclosing pair of apostrophes (').
        public string ContentString { get; set; }
    }
}
