using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace OSIsoft.AN.Telemetry
{
    /// <summary>
    /// Helper class to configure WCF channels.
    /// </summary>
    internal static class ANTelemetryWCFConfigurator
    {
        private static readonly string IpcBaseAddress = "net.pipe://localhost/Analysis";
        private const string TelemetryServicePath = "TelemetryService";

        /// <summary>
        /// Get the address for the Telemetry service.
        /// </summary>
        /// <returns>URI of the telemetry service.</returns>
        public static Uri GetTelemetryServiceAddress()
        {
            var pr = System.Diagnostics.Process.GetCurrentProcess();
            // The process id and the sanitized AppDomain name keep each domain's pipe address
            // separate, e.g. process 4120 gives ".../Analysis/4120/AppDomain_X/TelemetryService".
            var appDomainFriendlyName = $"AppDomain_{AppDomain.CurrentDomain.FriendlyName}";
            var illegalCharacters = new HashSet<char>(Path.GetInvalidFileNameChars().Concat(Path.GetInvalidPathChars()));
            var sanitizedAppDomainName = new String(appDomainFriendlyName.Where(c => !illegalCharacters.Contains(c)).ToArray());

            return new Uri($"{IpcBaseAddress}/{pr.Id}/{sanitizedAppDomainName}/{TelemetryServicePath}");
        }
    }
}
