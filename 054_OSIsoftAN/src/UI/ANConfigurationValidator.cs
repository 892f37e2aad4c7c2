using System;
using System.Collections.Generic;
using System.Linq;

using NLog;

using OSIsoft.AF.Diagnostics;
using OSIsoft.AN.Constants;
using OSIsoft.AN.Service;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Checks if we can perform configuration operations
    /// </summary>
    internal class ANConfigurationValidator : IANConfigurationValidator
    {
        #region Fields

        /// <summary>
        /// Logger for writing out errors and other messages
        /// </summary>
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Oldest AF server that can configure analyses at all.
        /// </summary>
        private static readonly Version MinimumServerVersion = new Version(2, 6);
        /// <summary>
        /// Output time overrides need this exact build or later; 2.7.0.6514 is rejected.
        /// </summary>
        private static readonly Version MinimumAFServerVersionForOutputTimeOverride = new Version(2, 7, 0, 6515);
        private static readonly Version MinimumAFServerVersionForTemplateCreateEnabled = new Version(2, 8, 0, 0);
        private static readonly Version MinimumAFServerVersionForSeverity = new Version(2, 8, 0, 0);
        private static readonly Version MinimumAFVersionForNewSearch = new Version(2, 9, 0, 0);
        /// <summary>
        /// Also used as the minimum Performance Equation plug-in version for service resubmission.
        /// </summary>
        private static readonly Version MinimumAFServerVersionForAutoRecalculation = new Version(2, 9, 5, 8190);
        /// <summary>
        /// Servers from this version onward skip the database permission check.
        /// </summary>
        private static readonly Version MinimumVersionForNonDatabasePermissionCheck = new Version(2, 9, 5, 0);
        private static readonly Version MinimumAFServerVersionForOutputTimeOverrideFromVariable = new Version(2, 10, 0, 0);

        /// <summary>
        /// List of plugins for checking basic configuration paths
        /// If the PI Server has newer versions of the plugins listed, then it is a PI Server from the future and the UI/API are not compatible
        /// </summary>
        private static readonly IReadOnlyDictionary<Guid, Version> PluginMinimumVersions = new Dictionary<Guid, Version>()
        {
            { AnalysisRuleIDs.PerformanceEquation, new Version(1, 2, 1207) },     // Performance Equation
            { AnalysisRuleIDs.Rollup, null },                                     // Rollup
            { AnalysisRuleIDs.EventFrame, null },                                 // Event Frame
            { TimeRuleIDs.Natural, new Version(1, 2, 1207) },                     // Natural Time
        };

        /// <summary>
        /// Both channels must be installed at the listed version for status calls to be used.
        /// </summary>
        private static readonly IReadOnlyDictionary<Guid, Version> DeliveryChannelMinimumVersions = new Dictionary<Guid, Version>()
        {
            { DeliveryChannelIDs.Email, new Version(2, 9, 0) },                  // Email
            { DeliveryChannelIDs.WebService, new Version(2, 9, 0) },             // PI Web API (Web Service)
        };

        /// <summary>
        /// Exact plug-in versions that block configuration; only an equal version matches, not a
        /// range.
        /// </summary>
        private static readonly IReadOnlyDictionary<Guid, IEnumerable<Version>> PluginDisabledVersions = new Dictionary<Guid, IEnumerable<Version>>()
        {
            {
                AnalysisRuleIDs.PerformanceEquation,
                new List<Version>() // 2.3 -2.5.4 builds of PE are disabled, 2.5.5 enabled again
                {
                    new Version(1, 2, 1207, 1927),
                    new Version(1, 3, 0, 284)
                }
            },
            {
                AnalysisRuleIDs.Rollup,
                new List<Version>() // 2.3 -2.5.4 builds of Rollup are disabled, 2.5.5 enabled again
                {
                    new Version(1, 3, 0, 284)
                }
            },
            {
                AnalysisRuleIDs.EventFrame,
                new List<Version>() // 2.3 -2.5.4 builds of EF are disabled, 2.5.5 enabled again
                {
                    new Version(1, 3, 0, 284)
                }
            },
            {
                TimeRuleIDs.Natural, // 2.3 -2.5.4 builds of Natural are disabled, 2.5.5 enabled again
                new List<Version>()
                {
                    new Version(1, 2, 1207, 1927),
                    new Version(1, 3, 0, 284)
                }
            },
        };

        /// <summary>
        /// Either plug-in satisfies the time true requirement; at least one must pass.
        /// </summary>
        private static readonly IReadOnlyDictionary<Guid, Version> TimeTruePluginMinimumVersions = new Dictionary<Guid, Version>()
        {
            { AnalysisRuleIDs.TimeTrue, new Version(1, 2, 1207) },         // Time True
            { AnalysisRuleIDs.AnalysisTimeTrue, null },                    // Analysis Time True
        };

        #endregion

        #region IANConfigurationValidator interface implementation

        /// <summary>
        /// Checks if AF SDK version is all right for running analyses releated functionality in the UI
        /// </summary>
        /// <param name="version">Server version to check</param>
        /// <returns>True if server version is high enough to support severity filtering behavior</returns>
        public static bool SupportsSeverity(string version)
        {
            // A null or empty version counts as unsupported rather than throwing.
            if (string.IsNullOrEmpty(version))
            {
                return false;
            }
            ANVersion anVersion;
            // Unparseable version text also yields false.
            if (ANVersion.TryParse(version, out anVersion))
            {
                if (anVersion.Version >= MinimumAFServerVersionForSeverity)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Tests whether the database supports analyses recalculation
        /// </summary>
        /// <param name="database">Database to check for support</param>
        /// <returns>True if database supports analyses recalculation</returns>
        public ANValidationResult SupportsAutoRecalculation(IANDatabase database)
        {
            // Only the AF server version is checked here, not the analysis service.
            if (!IsValidAFServerVersionForAutoRecalculation(database.PISystem))
            {
                // The second reason is fixed English text for logs, independent of the UI culture.
                return new ANValidationResult(false, LocalizedResources.InvalidAFServerVersionForAutoRecalculation, "PI AF Server 2017 R2 or later is required for automatic recalculation.");
            }

            return ANValidationResult.HasPermissionResult;
        }

        /// <summary>
        /// Tests whether the Analysis Engine Service supports resubmitting analyses for recalculation
        /// </summary>
        /// <param name="database">The database that knows how to get the Analysis Engine Service version</param>
        /// <returns>false if the analysis service doesn't support analysis resubmission. true otherwise.</returns>
        public bool AnalysisServiceSupportsAutoRecaculation(IANDatabase database)
        {
            // No service version fallback, so only the plug-in version can enable this.
            return CheckMinimumAnalysisServiceVersion(database, MinimumAFServerVersionForAutoRecalculation, null);
        }

        /// <summary>
        /// Tests whether the Analysis Engine Service supports OutputTime overrides
        /// </summary>
        /// <param name="database">The database to check the Analysis Engine Service</param>
        /// <returns>false if the analysis service doesn't support output time overrides. true otherwise.</returns>
        public bool AnalysisServiceSupportsOutputTimeOverride(IANDatabase database)
        {
            return CheckMinimumAnalysisServiceVersion(database, MinimumAFServerVersionForOutputTimeOverride, null);
        }

        /// <summary>
        /// Tests whether the Analysis Engine Service supports OutputTime overrides
        /// </summary>
        /// <param name="database">The database to check the Analysis Engine Service</param>
        /// <returns>false if the analysis service doesn't support output time overrides. true otherwise.</returns>
        public bool AnalysisServiceSupportsOutputTimeOverrideFromVariable(IANDatabase database)
        {
            return CheckMinimumAnalysisServiceVersion(database, MinimumAFServerVersionForOutputTimeOverrideFromVariable, null);
        }

        /// <summary>
        /// Tests whether the database supports configuring analyses
        /// </summary>
        /// <param name="database">The database to validate</param>
        /// <param name="resources">Strings used in the validation</param>
        /// <returns>A result that indicates whether analyses are supported</returns>
        public ANValidationResult SupportsAnalyses(IANDatabaseInfo database, IAnalysisUIResources resources)
        {
            // Checks run in order and the first failure is returned, so the reported reason is the
            // earliest problem.
            if (!IsValidAFServerVersion(database.PISystem))
            {
                return new ANValidationResult(false, resources.InvalidAFServerVersion, "The AF server version is invalid.");
            }

            if (!IsAnalysisServiceInstalled(database.PISystem))
            {
                return new ANValidationResult(false, resources.AnalysisServiceIsNotInstalled, "The Analysis Service is not installed.");
            }

            // The configuration database cannot hold analyses even when versions are sufficient.
            if (database.IsConfigDatabase)
            {
                _Logger.Info("Analyses not supported: the current database is the configuration database.");
                return new ANValidationResult(false, resources.ConfigurationDatabaseIsUsedText, "Cannot create analyses in the configuration database.");
            }

            // Rejects plug-in builds listed in PluginDisabledVersions.
            if (!IsAnalysisServiceNewerThan26(database.PISystem))
            {
                return new ANValidationResult(false, resources.NewerThan26ServiceRequiredText, "This PI AF Server is running with older version of PI Analysis Service. Configuring analyses with this version of PI System Explorer requires PI Analysis Service 2015 or newer.");
            }

            return ANValidationResult.HasPermissionResult;
        }

        /// <summary>
        /// Tests whether the database supports output time overrides
        /// </summary>
        /// <param name="database">The database to validate</param>
        /// <returns>A result that indicates whether output time overrides are supported</returns>
        public ANValidationResult SupportsOutputTimeOverride(IANDatabase database)
        {
            if (!IsValidAFServerVersionForOutputTimeOverride(database.PISystem))
            {
                return new ANValidationResult(false, LocalizedResources.InvalidAFServerVersionForOutputTimeOverride, "PI AF Server 2015 or later is required to specify alternative output time stamps.");
            }

            return ANValidationResult.HasPermissionResult;
        }

        /// <summary>
        /// Tests whether the database supports template creation
        /// </summary>
        /// <param name="database">The database to validate</param>
        /// <returns>A result that indicates whether template creation is supported</returns>
        public ANValidationResult SupportsTemplateCreateEnabled(IANDatabase database)
        {
            if (!IsValidAFServerVersionForTemplateCreateEnabled(database.PISystem))
            {
                // Reuses the output time override reason and message for this check.
                return new ANValidationResult(false, LocalizedResources.InvalidAFServerVersionForOutputTimeOverride, "PI AF Server 2015 or later is required to specify alternative output time stamps.");
            }

            return ANValidationResult.HasPermissionResult;
        }

        /// <summary>
        /// Tests whether the Analysis Service and plug-in versions support the new search protocol.
        /// This new search feature runs on 2.9 and newer PI AF (minimum version) 
        /// and PI Analysis Service version 5 or newer (new search enabled)
        /// </summary>
        /// <param name="database">The database to check Analysis Service and plug-in versions</param>
        /// <returns>true if the new search protocol is supported. false, otherwise</returns>
        public bool SupportsNewSearch(IANDatabase database)
        {
            try
            {
                // The server version is checked first so the slower service query is skipped on
                // older servers.
                return database.PISystem.ServerVersion.Version >= MinimumAFVersionForNewSearch &&
                    CheckMinimumAnalysisServiceVersion(database, MinimumAFVersionForNewSearch, ANServiceVersion.Analysis2016R2);
            }
            catch (Exception genericException)
            {
                // Any failure, such as a missing server version, is logged and treated as
                // unsupported.
                _Logger.Error(genericException);
            }

            return false;
        }

        /// <summary>
        /// Checks whether the plug-in versions support getting the delivery channel
        /// status.
        /// </summary>
        /// <param name="piSystem">The PI System to check.</param>
        /// <returns>True if the PI System supports the retrieval of the delivery channel status.</returns>
        public bool SupportsNotificationServiceStatusCalls(IANPISystem piSystem)
        {
            // Every listed channel must be installed and new enough; one failure makes the whole
            // check false.
            foreach (var deliveryChannelGuidAndMinVersion in DeliveryChannelMinimumVersions)
            {
                Guid id = deliveryChannelGuidAndMinVersion.Key;

                ANPlugIn plugin;
                if (!piSystem.DeliveryChannelPlugIns.TryGetValue(id, out plugin))
                {
                    return false;
                }

                Version minVersion = deliveryChannelGuidAndMinVersion.Value;
                if (minVersion != null && plugin.Version.Version < minVersion)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks whether the user should perform a database permission check.
        /// </summary>
        /// <param name="piSystem">The PI System to check.</param>
        /// <returns>True if the user should perform a database permission check, false otherwise.</returns>
        public bool MustCheckDatabasePermissions(IANPISystem piSystem)
        {
            // Uses the first space-separated token of the version text; a null system or version
            // passes null to Version, which throws.
            return new Version(piSystem?.ServerVersion?.ToString().Split()[0]) < MinimumVersionForNonDatabasePermissionCheck;
        }
        #endregion
        #region Private helper methods
        /// <summary>
        /// Checks the minimum analysis service version, by checking version of PE plug-in. If is equivalent or higher than the minPluginVersion parameter,
        /// returns true. Otherwise, checks the minimum server version.
        /// </summary>
        /// <param name="database">The PI System to check</param>
        /// <param name="minPluginVersion">Minimum plugin version to support this feature.</param>
        /// <param name="minServiceVersion">Minimum analysis service version to support this feature. Can be null.</param>
        private static bool CheckMinimumAnalysisServiceVersion(IANDatabase database, Version minPluginVersion, ANServiceVersion? minServiceVersion)
        {
            try
            {
                ANPlugIn analysisPlugin;
                // The Performance Equation plug-in version stands in for the analysis service
                // version.
                if (!database.PISystem.AnalysisRulePlugIns.TryGetValue(AnalysisRuleIDs.PerformanceEquation, out analysisPlugin))
                {
                    return false;
                }
                // A new enough plug-in passes without contacting the service.
                if (analysisPlugin.Version.Version >= minPluginVersion)
                {
                    return true;
                }
                if (minServiceVersion.HasValue)
                {
                    try
                    {
                        //if the service connection status is not connected, request for updating.
                        if (!database.ServiceStatus.ServiceConnectionStatus.IsConnected)
                        {
                            // Waits at most two seconds for a refresh; a timeout continues with
                            // the current status.
                            database.ServiceStatus.RequestUpdate(System.Threading.CancellationToken.None).Wait(TimeSpan.FromSeconds(2));
                        }
                    }
                    catch (AggregateException)
                    {
                        //ignored
                    }
                    //check the service version.
                    if (database.ServiceStatus.ServiceConnectionStatus.IsConnected && database.ServiceStatus.ServiceVersion >= minServiceVersion)
                    {
                        return true;
                    }
                }
            }
            catch (Exception genericException)
            {
                // Unexpected errors count as unsupported instead of blocking the UI.
                _Logger.Error(genericException);
            }
            return false;
        }

        /// <summary>
        /// Checks to see if Analysis Plugin that supports analysis validation with Native time rules can be created
        /// on the app server.
        /// </summary>
        /// <param name="piSystem">PISystem to check.</param>
        /// <returns>Returns false if any installed plugin has a disabled version, true otherwise</returns>
        private static bool IsAnalysisServiceNewerThan26(IANPISystem piSystem)
        {
            // Plug-ins that are not installed are skipped; only installed matching builds fail.
            foreach (KeyValuePair<Guid, IEnumerable<Version>> plugIdAndMinVersion in PluginDisabledVersions)
            {
                Guid id = plugIdAndMinVersion.Key;
                ANPlugIn plugin;
                if (piSystem.AnalysisRulePlugIns.TryGetValue(id, out plugin))
                {
                    IEnumerable<Version> disabledVersions = plugIdAndMinVersion.Value;
                    // A null disabled list means no build of that plug-in is blocked.
                    Version matchingPluginVersion = disabledVersions?.FirstOrDefault(v => plugin.Version.Version == v);
                    if (matchingPluginVersion != null)
                    {
                        _Logger.Info("Analyses not supported: PlugIn {0} version {1} is not supported", id, matchingPluginVersion);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Checks that the PISystem has the minimum allowable AF Server version
        /// </summary>
        /// <param name="piSystem">The PISystem to validate has the correct AF Server version</param>
        /// <returns>Returns true if the AF Server version is high enough, false otherwise</returns>
        private static bool IsValidAFServerVersion(IANPISystem piSystem)
        {
            // A 2.5 server fails; 2.6 or any later build passes.
            bool isValid = piSystem.ServerVersion.Version >= MinimumServerVersion;
            if (!isValid)
            {
                _Logger.Info("Analyses not supported: Expected minimum AF Server version: {0}, Actual: {1}", MinimumServerVersion, piSystem.ServerVersion);
            }
            return isValid;
        }

        /// <summary>
        /// Checks that the PISystem that AnalysisOutputCollectiveBase.Target points to
        /// is the correct version for the output time override feature.
        /// Validates that the database supports output time overrides
        /// </summary>
        /// <param name="piSystem">The PISystem to validate</param>
        /// <returns>Returns true if the AF Server version is high enough, false otherwise</returns>
        private static bool IsValidAFServerVersionForOutputTimeOverride(IANPISystem piSystem)
        {
            return piSystem.ServerVersion.Version >= MinimumAFServerVersionForOutputTimeOverride;
        }

        /// <summary>
        /// Checks that the PISystem that AnalysisOutputCollectiveBase.Target points to
        /// is the correct version for the new recalculation feature.
        /// </summary>
        /// <param name="piSystem">The PISystem to validate</param>
        /// <returns>Returns true if the AF Server version is high enough, false otherwise</returns>
        private static bool IsValidAFServerVersionForAutoRecalculation(IANPISystem piSystem)
        {
            return piSystem.ServerVersion.Version >= MinimumAFServerVersionForAutoRecalculation;
        }

        /// <summary>
        /// Checks that the PISystem that AnalysisOutputCollectiveBase.Target points to
        /// is the correct version for allowing template creation
        /// Attempting to run templates on versions before then will yield unknown results
        /// at runtime.
        /// </summary>
        /// <param name="piSystem">The PISystem to validate</param>
        /// <returns>Returns true if the server supports template create enabled, false otherwise</returns>
        private static bool IsValidAFServerVersionForTemplateCreateEnabled(IANPISystem piSystem)
        {
            return piSystem.ServerVersion.Version >= MinimumAFServerVersionForTemplateCreateEnabled;
        }

        /// <summary>
        /// Checks to see the minimum plugin versions are installed
        /// </summary>
        /// <param name="piSystem">The PISystem to validate has the correct set of plugins installed and the versions are
        /// set correctly</param>
        /// <returns>Returns true if the required plugins are installed, false otherwise</returns>
        private static bool IsAnalysisServiceInstalled(IANPISystem piSystem)
        {
            foreach (var plugIdAndMinVersion in PluginMinimumVersions)
            {
                Guid id = plugIdAndMinVersion.Key;
                ANPlugIn plugin;
                // Looks in analysis rule plug-ins first, then time rule plug-ins, because Natural
                // Time is a time rule.
                if (!piSystem.AnalysisRulePlugIns.TryGetValue(id, out plugin) && !piSystem.TimeRulePlugIns.TryGetValue(id, out plugin))
                {
                    _Logger.Info("Analyses not supported: Could not find required plugin with ID: {0}", id);
                    return false;
                }

                Version minVersion = plugIdAndMinVersion.Value;
                // Version comparison treats missing parts as lower, so 1.2.1207 is below
                // 1.2.1207.0.
                if (minVersion != null && plugin.Version.Version < minVersion)
                {
                    _Logger.Info("Analyses not supported: PlugIn {0} version is not supported. Expected version: {1}, actual: {2}", id, minVersion, plugin.Version);
                    return false;
                }
            }

            /*                       TimeTrue/
             * PE          PE          Analysis
             *             Not Found   Time True
             * ----------- ----------- ---------
             * >= pe min                >= tt min
             * >= pe min                <  tt min
             * < pe min    >= pe min
             * < pe min                 >= tt min  
             */

            // Check: Need pe version at least, regardless of Time True vs Analysis Time True
            int pluginsFound = 0;
            // Default message is kept when neither time true plug-in is installed.
            var invalidPluginMessage = string.Format("Analysis not supported: Could not find required time true plugin");
            foreach (var plugIdAndMinVersion in TimeTruePluginMinimumVersions)
            {
                Guid id = plugIdAndMinVersion.Key;
                ANPlugIn plugin;
                if (piSystem.AnalysisRulePlugIns.TryGetValue(id, out plugin))
                {
                    Version minVersion = plugIdAndMinVersion.Value;
                    if (minVersion != null && plugin.Version.Version < minVersion)
                    {
                        // Keeps only the last too-old plug-in message; it is logged only if none
                        // passes.
                        invalidPluginMessage = string.Format("Analyses not supported: PlugIn {0} version is not supported. Expected version: {1}, actual: {2}", id, minVersion, plugin.Version);
                    }
                    else
                    {
                        ++pluginsFound;
                    }
                }
            }

            // Fails only when no time true plug-in meets its minimum; one passing is enough.
            if (pluginsFound == 0)
            {
                _Logger.Info(invalidPluginMessage);
                return false;
            }

            return true;
        }


        #endregion
    }
}
