namespace OSIsoft.PIDataServices.DataAccess
{
    /// <summary>
    /// Texts of this library's messages.
    /// </summary>
    internal static class DataAccessLiterals
    {
        internal const string errNoData = "No Data";

        internal const string errColumnNotFound = "Column not found";

        internal const string errEntryNull = "Entry cannot be null";
    }
}
