/*
 * Keeps the identifier as a string const, so its value is compiled into callers.
 */
namespace OSIsoft.AN.Constants
{
    internal static class PIServerLicenseIDs
    {
        public const string AnalysisServiceLicenseID = "07ce7e80-00f8-4f7a-b081-735773d8e9c6";
    }
}
