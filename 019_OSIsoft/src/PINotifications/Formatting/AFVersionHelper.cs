using System;
using System.Reflection;
using OSIsoft.AF;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// The version of the asset SDK this library runs with, which picks the value providers and
    /// number formatters.
    /// </summary>
    internal static class AFVersionHelper
    {
        public static Version CurrentSdkVersion { get; } = GetSdkVersion(typeof(PISystem).Assembly);

        private static Version GetSdkVersion(Assembly sdk)
        {
            // The file version is the SDK's release number ("2.10.5.9247"); the assembly version may be held fixed.
            var fileVersion = sdk.GetCustomAttribute<AssemblyFileVersionAttribute>();
            if (fileVersion != null && Version.TryParse(fileVersion.Version, out var version))
                return version;
            return sdk.GetName().Version;
        }
    }
}
