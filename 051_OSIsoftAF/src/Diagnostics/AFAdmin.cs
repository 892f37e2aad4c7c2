using System;

namespace OSIsoft.AF.Diagnostics
{
    /// <summary>
    /// Helpers for the administration data the server reports.
    /// </summary>
    internal static class AFAdmin
    {
        /// <summary>
        /// Reads a version string such as "2.10.5.9047"; a missing or unreadable one gives 0.0.
        /// </summary>
        internal static Version GetVersion(string version)
        {
            return Version.TryParse(version?.Trim(), out Version result) ? result : new Version(0, 0);
        }
    }
}
