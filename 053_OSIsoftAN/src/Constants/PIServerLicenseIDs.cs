namespace OSIsoft.AN.Constants
{
    /// <summary>
    /// This class defines that IDs for the license elements for the analysis serivce
    /// </summary>
    internal static class PIServerLicenseIDs
    {
        /// <summary>
        /// This value is used for matching the licensing data for the analysis service.
        /// </summary>
        public const string AnalysisServiceLicenseID = "07ce7e80-00f8-4f7a-b081-735773d8e9c6";
    }
}
