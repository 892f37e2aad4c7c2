namespace OSIsoft.AN.Constants
{
    /// <summary>
    /// String constants pertaining to the AN API.
    /// </summary>
    internal static class ANConstants
    {
        /// <summary>
        /// Used to separate multiple messages or columns.
        /// </summary>
        public const string Separator = ";";

        /// <summary>
        /// Used to separate multiple messages or columns.
        /// </summary>
        public const char SeparatorChar = ';';
    }
}
