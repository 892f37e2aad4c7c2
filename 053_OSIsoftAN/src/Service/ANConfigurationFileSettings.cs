/*
 * Reads the optional TraceSwitch app setting from the executable's configuration file once, on
 * first use of the class, and exposes it as a nullable trace level. Null means the setting is
 * absent, empty or not parseable as a level; the name match is case-insensitive.
 */
using OSIsoft.AF.Diagnostics;
using System;
using System.Configuration;

namespace OSIsoft.AN.Service
{
    /// <summary>
    /// Provides access to Configuration File Application Settings as Typed properties
    /// </summary>
    /// <remarks>
    /// All other settings are in the Configuration UI.
    /// </remarks>
    internal static class ANConfigurationFileSettings
    {
        public static AFTraceSwitchLevel? TraceLevel
        {
            get { return _defaultTraceLevel; }
        }

        private static AFTraceSwitchLevel? GetTraceLevel()
        {
            AFTraceSwitchLevel traceLevel = AFTraceSwitchLevel.Off;
            var appSettings = _configuration.AppSettings;

            if (appSettings != null)
            {
                var traceSwitchSetting = appSettings.Settings["TraceSwitch"];
                if (traceSwitchSetting != null && !string.IsNullOrEmpty(traceSwitchSetting.Value))
                {
                    if (Enum.TryParse(traceSwitchSetting.Value, true, out traceLevel))
                    {
                        return traceLevel;
                    }
                }
            }

            return null;
        }

        private static readonly Configuration _configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
        /// <summary>
        /// Must stay after _configuration. Static initializers run in textual order, and
        /// GetTraceLevel reads _configuration, which would still be null if this line came first.
        /// </summary>
        private static readonly AFTraceSwitchLevel? _defaultTraceLevel = GetTraceLevel();
    }
}
