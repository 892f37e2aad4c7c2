namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// The kinds of token the String Builder configuration is split into (StringBuilderDR's tokenizer).
    /// </summary>
    internal enum StringOperatorType
    {
        /// <summary>A quoted literal.</summary>
        String,
        /// <summary>An attribute path (unquoted text).</summary>
        Attribute,
        /// <summary>An operator name followed by its parameter list, e.g. "UCase(".</summary>
        Symbol,
        /// <summary>The "(" that opens an operator's parameter list.</summary>
        OpenList,
        /// <summary>The ")" that closes an operator's parameter list.</summary>
        CloseList,
        /// <summary>Text that could not be read (the token carries the reason).</summary>
        Error,
    }
}
