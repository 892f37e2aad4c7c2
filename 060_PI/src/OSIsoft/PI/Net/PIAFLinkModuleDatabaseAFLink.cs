/*
 * Turns the AF Link query results, a variant table keyed by attribute name, into a set of typed
 * statistics that each pair a value with its description. Parse casts every entry value to
 * VariantTable and hands it to PIAFLinkModuleDatabaseStatistic<T>.Parse. Where the public type
 * differs from the raw one, Parse then converts the value: integers become enums or booleans, a
 * second count becomes a TimeSpan, and a beginning-of-PI-time timestamp becomes a statistic whose
 * Value is null. Unknown keys are traced and skipped. PIAFLinkModuleDatabaseStatistics.Parse calls
 * this for its AFLinkQueryResults entry and stores the result in its AFLink property.
 */
using System;
using OSIsoft.PI.Diagnostics;

namespace OSIsoft.PI.Net
{
    // Holds the status information for a PI AF Link module database.
    public class PIAFLinkModuleDatabaseAFLink : IPIAFLinkModuleDatabaseStatistic
    {
        // Determines whether a PI AF element checkin is in progress.
        public PIAFLinkModuleDatabaseStatistic<bool> IsCheckinInProgress { get; private set; }

        // Determines whether module tracing is enabled.
        public PIAFLinkModuleDatabaseStatistic<bool> IsTracingEnabled { get; private set; }

        // The start time of module tracing.
        public PIAFLinkModuleDatabaseStatistic<DateTime?> TraceStartTime { get; private set; }

        // The bounded period of module tracing.
        public PIAFLinkModuleDatabaseStatistic<TimeSpan> TraceTimeout { get; private set; }

        // The file name of the trace log.
        public PIAFLinkModuleDatabaseStatistic<string> TraceLogFileName { get; private set; }

        // The directory location of the trace log file.
        public PIAFLinkModuleDatabaseStatistic<string> TraceLogFileDirectory { get; private set; }

        // The AF Element name.
        public PIAFLinkModuleDatabaseStatistic<string> AFElement { get; private set; }

        // The AF Database name.
        public PIAFLinkModuleDatabaseStatistic<string> AFDatabase { get; private set; }

        // The AF Server name.
        public PIAFLinkModuleDatabaseStatistic<string> AFServer { get; private set; }

        // The error reason as a string.
        public PIAFLinkModuleDatabaseStatistic<string> ErrorReason { get; private set; }

        // The error code represented by a PIStatus object.
        public PIAFLinkModuleDatabaseStatistic<PIStatus> ErrorCode { get; private set; }

        // The health status start time.
        public PIAFLinkModuleDatabaseStatistic<DateTime?> HealthStatusStartTime { get; private set; }

        // The health status update time.
        public PIAFLinkModuleDatabaseStatistic<DateTime?> HealthStatusUpdateTime { get; private set; }

        // The health status value as an enum.
        public PIAFLinkModuleDatabaseStatistic<PIAFLinkModuleDatabaseHealthStatus> HealthStatus { get; private set; }

        // The health status description as a string.
        public PIAFLinkModuleDatabaseStatistic<string> HealthStatusDescription { get; private set; }

        // The PI Module Database migration status.
        public PIAFLinkModuleDatabaseStatistic<PIAFLinkModuleDatabaseMigrationStatus> MigrationStatus { get; private set; }

        // The PI Module Database upgrade status.
        public PIAFLinkModuleDatabaseStatistic<string> UpgradeStatus { get; private set; }

        // Determines whether the health status can be recovered automatically.
        public PIAFLinkModuleDatabaseStatistic<bool> IsHealthStatusAutoRecoverable { get; private set; }

        /// <summary>
        /// Each entry value is itself a nested table holding "Value" and "Desc". Keys that are
        /// absent leave their statistic null.
        /// </summary>
        internal static PIAFLinkModuleDatabaseAFLink Parse(IVariantTable variantTable)
        {
            // A null table yields null rather than an empty object, so the AFLink property of
            // PIAFLinkModuleDatabaseStatistics can be null.
            if (variantTable == null)
            {
                return null;
            }

            var outputTable = new PIAFLinkModuleDatabaseAFLink();
            foreach (var entry in variantTable)
            {
                switch (entry.Key)
                {
                    case "MigStatus":
                        // Each entry value must be a VariantTable, or the cast throws
                        // InvalidCastException. The number is read as an int and cast to the enum
                        // with no range check, and a nested table without a "Value" key gives 0.
                        var migIntValue = PIAFLinkModuleDatabaseStatistic<int>.Parse((VariantTable) entry.Value);
                        outputTable.MigrationStatus = new PIAFLinkModuleDatabaseStatistic<PIAFLinkModuleDatabaseMigrationStatus>(
                            (PIAFLinkModuleDatabaseMigrationStatus) migIntValue.Value, migIntValue.Description);
                        break;

                    case "HealthStatus":
                        // Health status follows the same int-to-enum cast as MigStatus, keeping
                        // the description unchanged.
                        var healthIntValue = PIAFLinkModuleDatabaseStatistic<int>.Parse((VariantTable) entry.Value);
                        outputTable.HealthStatus = new PIAFLinkModuleDatabaseStatistic<PIAFLinkModuleDatabaseHealthStatus>(
                            (PIAFLinkModuleDatabaseHealthStatus) healthIntValue.Value, healthIntValue.Description);
                        break;

                    case "HealthStatusUpdateTime":
                        // When the reported time equals the beginning of PI time, the
                        // description-only constructor is used, so Value is null instead of that
                        // sentinel; any other time is wrapped as a non-null DateTime?.
                        var updateTimeValue = PIAFLinkModuleDatabaseStatistic<DateTime>.Parse((VariantTable) entry.Value);
                        outputTable.HealthStatusUpdateTime = updateTimeValue.Value == PIConstants.BeginningOfPiTime
                            ? new PIAFLinkModuleDatabaseStatistic<DateTime?>(updateTimeValue.Description)
                            : new PIAFLinkModuleDatabaseStatistic<DateTime?>(updateTimeValue.Value,
                                updateTimeValue.Description);
                        break;

                    case "HealthStatusStartTime":
                        // The start time gets the same sentinel check as the update time.
                        var startTimeValue = PIAFLinkModuleDatabaseStatistic<DateTime>.Parse((VariantTable) entry.Value);
                        outputTable.HealthStatusStartTime = startTimeValue.Value == PIConstants.BeginningOfPiTime
                            ? new PIAFLinkModuleDatabaseStatistic<DateTime?>(startTimeValue.Description)
                            : new PIAFLinkModuleDatabaseStatistic<DateTime?>(startTimeValue.Value,
                                startTimeValue.Description);
                        break;

                    case "ErrorCode":
                        // No conversion follows here: the raw value goes through
                        // Convert.ChangeType straight to PIStatus inside the generic Parse.
                        outputTable.ErrorCode = PIAFLinkModuleDatabaseStatistic<PIStatus>.Parse((VariantTable) entry.Value);
                        break;

                    case "ErrorReason":
                        // String statistics are stored exactly as the generic Parse returns them,
                        // with no further conversion.
                        outputTable.ErrorReason = PIAFLinkModuleDatabaseStatistic<string>.Parse((VariantTable) entry.Value);
                        break;

                    case "AFServer":
                        outputTable.AFServer = PIAFLinkModuleDatabaseStatistic<string>.Parse((VariantTable) entry.Value);
                        break;

                    // The key AFDB fills AFDatabase, and ParentElement below fills AFElement, so
                    // the key names and the property names do not match.
                    case "AFDB":
                        outputTable.AFDatabase = PIAFLinkModuleDatabaseStatistic<string>.Parse((VariantTable) entry.Value);
                        break;

                    case "ParentElement":
                        outputTable.AFElement = PIAFLinkModuleDatabaseStatistic<string>.Parse((VariantTable) entry.Value);
                        break;

                    case "UpgradeStatus":
                        outputTable.UpgradeStatus = PIAFLinkModuleDatabaseStatistic<string>.Parse((VariantTable)entry.Value);
                        break;

                    case "HealthStatusAutoRecoverable":
                        // The flag is read as a short, and Convert.ToBoolean turns any nonzero
                        // number into true: 1 gives true and 0 gives false.
                        var recoverableValue = PIAFLinkModuleDatabaseStatistic<short>.Parse((VariantTable)entry.Value);
                        outputTable.IsHealthStatusAutoRecoverable = new PIAFLinkModuleDatabaseStatistic<bool>(Convert.ToBoolean(recoverableValue.Value),
                            recoverableValue.Description);
                        break;

                    case "HealthStatusDescription":
                        outputTable.HealthStatusDescription = PIAFLinkModuleDatabaseStatistic<string>.Parse((VariantTable)entry.Value);
                        break;

                    case "CIStatus":
                        // CIStatus arrives as an int flag; a nonzero value marks a checkin as in
                        // progress.
                        var ciIntValue = PIAFLinkModuleDatabaseStatistic<int>.Parse((VariantTable)entry.Value);
                        outputTable.IsCheckinInProgress = new PIAFLinkModuleDatabaseStatistic<bool>(Convert.ToBoolean(ciIntValue.Value),
                            ciIntValue.Description);
                        break;

                    case "Trace":
                        // The tracing flag uses the same nonzero-is-true rule as CIStatus.
                        var traceIntValue = PIAFLinkModuleDatabaseStatistic<int>.Parse((VariantTable)entry.Value);
                        outputTable.IsTracingEnabled = new PIAFLinkModuleDatabaseStatistic<bool>(Convert.ToBoolean(traceIntValue.Value),
                            traceIntValue.Description);
                        break;

                    case "TraceStartTime":
                        var traceStartValue = PIAFLinkModuleDatabaseStatistic<DateTime>.Parse((VariantTable)entry.Value);
                        // The trace start time uses the same beginning-of-PI-time rule as the
                        // health status times, so the sentinel becomes a null Value.
                        outputTable.TraceStartTime = traceStartValue.Value == PIConstants.BeginningOfPiTime
                            ? new PIAFLinkModuleDatabaseStatistic<DateTime?>(traceStartValue.Description)
                            : new PIAFLinkModuleDatabaseStatistic<DateTime?>(traceStartValue.Value, traceStartValue.Description);
                        break;

                    case "TraceTimeout":
                        // The raw int is a count of seconds, passed as the seconds argument of
                        // TimeSpan(hours, minutes, seconds), so 90 becomes 00:01:30.
                        var traceSpanValue = PIAFLinkModuleDatabaseStatistic<int>.Parse((VariantTable)entry.Value);
                        outputTable.TraceTimeout = new PIAFLinkModuleDatabaseStatistic<TimeSpan>(
                            new TimeSpan(0, 0, traceSpanValue.Value), traceSpanValue.Description);
                        break;

                    case "TraceFile":
                        // Mind the key mapping: TraceFile fills TraceLogFileDirectory, while
                        // OwnLogFileName below fills TraceLogFileName.
                        outputTable.TraceLogFileDirectory = PIAFLinkModuleDatabaseStatistic<string>.Parse((VariantTable)entry.Value);
                        break;

                    case "OwnLogFileName":
                        outputTable.TraceLogFileName = PIAFLinkModuleDatabaseStatistic<string>.Parse((VariantTable)entry.Value);
                        break;

                    default:
                        // An unknown key leaves every statistic as it was and parsing goes on.
                        ExecutionTrace.TraceWarning("PIAFLinkModuleDatabaseAFLink Parse",
                            "Unknown PIAFLinkModuleDatabaseAFLink attribute found: " + entry.Key);
                        break;
                }
            }

            return outputTable;
        }

        /// <summary>
        /// Only two of the statistics are summarised here.
        /// </summary>
        public override string ToString()
        {
            // A missing HealthStatus or AFServer is shown as empty text.
            return $"HealthStatus: {HealthStatus?.Value}; AFServer: {AFServer?.Value}";
        }
    }
}
