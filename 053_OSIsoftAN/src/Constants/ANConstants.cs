namespace OSIsoft.AN.Constants
{
    /// <summary>
    /// Specifies constants available through out analysis service and plugin developer DLLs and can be accessed from any namespace
    /// </summary>
    internal static class ANConstants
    {
        /// <summary>
        /// Use this constant to generate strings that contain separators consistent with the UI
        /// Use in bulk edit mode and also plugin properties with multiple choice items
        /// </summary>
        public const string Separator = ";";

        /// <summary>
        /// Use this constant to generate strings that contain separators consistent with the UI.
        /// </summary>
        public const char SeparatorChar = ';';
    }
}
