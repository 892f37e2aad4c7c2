/*
 * Names for stored user settings, grouped as registry keys and setting names.
 */
namespace OSIsoft.AN.UI.UserSettingsConstants
{
    internal static class UserSettingsRegistryKeys
    {
        public static readonly string ManagementUI = "ManagementUI";
        public static readonly string AnalyticsPEGrid = "AnalyticsPEGrid";
    }

    internal static class UserSettingNames
    {
        /// <summary>
        /// A composite format string for string.Format; for example, arguments a and b give
        /// Searches(a), one backslash, then Database(b).
        /// </summary>
        public static readonly string Searches = "Searches({0})\\Database({1})";
        public static readonly string LastVerticalInsertToolIsExpandedValue = "LastVerticalInsertToolIsExpandedValue";
    }
}
