namespace OSIsoft.AN.Constants
{
    /// <summary>
    /// This class defines some common constants used in the analysis rule DLL.
    /// </summary>
    internal static class ANConstants
    {
        /// <summary>
        /// Standard/Default Separator Constant for various list outputs like strings
        /// categories, etc.
        /// </summary>
        public const string Separator = ";";

        /// <summary>
        /// Standard/Default Separator Character for splitting lists
        /// </summary>
        public const char SeparatorChar = ';';
    }
    /// <summary>
    /// This identifier is a fixed string constant; changing it changes which license the lookup
    /// refers to.
    /// </summary>
    internal static class PIServerLicenseIDs
    {
        /// <summary>A static field that refers to the PI Server license identifier for the Analysis Service</summary>
        public const string AnalysisServiceLicenseID = "07ce7e80-00f8-4f7a-b081-735773d8e9c6";
    }
}
