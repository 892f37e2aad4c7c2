namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// Settings of the data server connection that every symbol shares.
    /// </summary>
    public static class DataServer
    {
        /// <summary>
        /// Whether values show their attribute icons (questionable, substituted, annotated); on by
        /// default.
        /// </summary>
        public static bool ShowValueAttributes { get; set; } = true;
    }
}
