namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// Values the symbols share.
    /// </summary>
    public static class Constants
    {
        /// <summary>The text a label shows when it shows nothing.</summary>
        public const string EMPTY_STRING = "";
    }
}
