/*
 * Turns the base query results, a variant table keyed by attribute name, into typed
 * value-and-description statistics. These cover the handshake time, the synchronized module count
 * and the security report state, as well as the health, error, migration and AF location data.
 * Every entry value is a nested VariantTable that is first read by
 * PIAFLinkModuleDatabaseStatistic<T>.Parse. Numeric flags then become booleans, numeric codes
 * become enums, and beginning-of-PI-time timestamps become statistics with a null Value. The
 * constructor is private, so PIAFLinkModuleDatabaseStatistics.Parse, which passes its
 * BaseQueryResults entry here, gets its instance only through Parse.
 */
using System;
using OSIsoft.PI.Diagnostics;

namespace OSIsoft.PI.Net
{
    // Holds the status information for a PI AF Link module database.
    public class PIAFLinkModuleDatabaseBase : IPIAFLinkModuleDatabaseStatistic
    {
        // No need to have a factory method as the AF SDK library does not create objects of this type.
        private PIAFLinkModuleDatabaseBase()
        {
        }

        // The last handshake time.
        public PIAFLinkModuleDatabaseStatistic<DateTime?> LastHandShakeTime { get; private set; }

        // The number of modules synchronized.
        public PIAFLinkModuleDatabaseStatistic<int> ModulesSynchronized { get; private set; }

        //The last report runtime.
        public PIAFLinkModuleDatabaseStatistic<DateTime?> LastSecurityReportRunTime { get; private set; }

        // Determines whether any known security conflicts exist.
        public PIAFLinkModuleDatabaseStatistic<bool> AnyKnownSecurityConflicts { get; private set; }
        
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
        /// Each statistic stays null unless its key appears, and a repeated key replaces the
        /// earlier statistic.
        /// </summary>
        internal static PIAFLinkModuleDatabaseBase Parse(IVariantTable variantTable)
        {
            // Null input gives a null result, which leaves the Base property of the parent
            // statistics null.
            if (variantTable == null)
            {
                return null;
            }

            var outputTable = new PIAFLinkModuleDatabaseBase();
            foreach (var entry in variantTable)
            {
                switch (entry.Key)
                {
                    case "MigStatus":
                        // A value that is not a VariantTable makes the cast throw. The int is cast
                        // to the migration enum without any range check, and a missing "Value" key
                        // gives 0.
                        var intValue = PIAFLinkModuleDatabaseStatistic<int>.Parse((VariantTable) entry.Value);
                        outputTable.MigrationStatus = new PIAFLinkModuleDatabaseStatistic<PIAFLinkModuleDatabaseMigrationStatus>(
                            (PIAFLinkModuleDatabaseMigrationStatus) intValue.Value, intValue.Description);
                        break;

                    case "KnownSOErrorsFlag":
                        // The security conflict flag arrives as an int; any nonzero value means
                        // conflicts exist, for example 2 gives true.
                        var boolValue = PIAFLinkModuleDatabaseStatistic<int>.Parse((VariantTable) entry.Value);
                        outputTable.AnyKnownSecurityConflicts = new PIAFLinkModuleDatabaseStatistic<bool>(Convert.ToBoolean(boolValue.Value),
                            boolValue.Description);
                        break;

                    case "HealthStatus":
                        // The int-to-enum cast works the same way for health status, and an
                        // unnamed number passes through unchanged.
                        var healthIntValue = PIAFLinkModuleDatabaseStatistic<int>.Parse((VariantTable) entry.Value);
                        outputTable.HealthStatus = new PIAFLinkModuleDatabaseStatistic<PIAFLinkModuleDatabaseHealthStatus>(
                            (PIAFLinkModuleDatabaseHealthStatus) healthIntValue.Value, healthIntValue.Description);
                        break;

                    case "HealthStatusUpdateTime":
                        var updateTimeValue = PIAFLinkModuleDatabaseStatistic<DateTime>.Parse((VariantTable) entry.Value);
                        // A time equal to the beginning of PI time means it was never set, so only
                        // the description is kept and Value is null.
                        outputTable.HealthStatusUpdateTime = updateTimeValue.Value == PIConstants.BeginningOfPiTime
                            ? new PIAFLinkModuleDatabaseStatistic<DateTime?>(updateTimeValue.Description)
                            : new PIAFLinkModuleDatabaseStatistic<DateTime?>(updateTimeValue.Value,
                                updateTimeValue.Description);
                        break;

                    case "HealthStatusStartTime":
                        var startTimeValue = PIAFLinkModuleDatabaseStatistic<DateTime>.Parse((VariantTable) entry.Value);
                        // The start time follows the same sentinel rule as the update time.
                        outputTable.HealthStatusStartTime = startTimeValue.Value == PIConstants.BeginningOfPiTime
                            ? new PIAFLinkModuleDatabaseStatistic<DateTime?>(startTimeValue.Description)
                            : new PIAFLinkModuleDatabaseStatistic<DateTime?>(startTimeValue.Value,
                                startTimeValue.Description);
                        break;

                    case "ErrorCode":
                        // The raw value is converted straight to PIStatus by Convert.ChangeType
                        // inside the generic Parse.
                        outputTable.ErrorCode = PIAFLinkModuleDatabaseStatistic<PIStatus>.Parse((VariantTable) entry.Value);
                        break;

                    case "ErrorReason":
                        outputTable.ErrorReason = PIAFLinkModuleDatabaseStatistic<string>.Parse((VariantTable) entry.Value);
                        break;

                    case "AFServer":
                        outputTable.AFServer = PIAFLinkModuleDatabaseStatistic<string>.Parse((VariantTable) entry.Value);
                        break;

                    case "AFDB":
                        // The key AFDB maps to AFDatabase, and ParentElement below maps to
                        // AFElement.
                        outputTable.AFDatabase = PIAFLinkModuleDatabaseStatistic<string>.Parse((VariantTable) entry.Value);
                        break;

                    case "ParentElement":
                        outputTable.AFElement = PIAFLinkModuleDatabaseStatistic<string>.Parse((VariantTable) entry.Value);
                        break;

                    case "LastSOReportTime":
                        // The security report time uses the same beginning-of-PI-time rule, so a
                        // report that never ran has a null Value.
                        var reportTimeValue = PIAFLinkModuleDatabaseStatistic<DateTime>.Parse((VariantTable)entry.Value);
                        outputTable.LastSecurityReportRunTime = reportTimeValue.Value == PIConstants.BeginningOfPiTime
                            ? new PIAFLinkModuleDatabaseStatistic<DateTime?>(reportTimeValue.Description)
                            : new PIAFLinkModuleDatabaseStatistic<DateTime?>(reportTimeValue.Value, reportTimeValue.Description);
                        break;

                    case "UpgradeStatus":
                        outputTable.UpgradeStatus = PIAFLinkModuleDatabaseStatistic<string>.Parse((VariantTable)entry.Value);
                        break;

                    case "HealthStatusAutoRecoverable":
                        // The short is turned into a bool, so 0 gives false and any other number
                        // gives true.
                        var recoverableValue = PIAFLinkModuleDatabaseStatistic<short>.Parse((VariantTable)entry.Value);
                        outputTable.IsHealthStatusAutoRecoverable = new PIAFLinkModuleDatabaseStatistic<bool>(Convert.ToBoolean(recoverableValue.Value), 
                            recoverableValue.Description);
                        break;

                    case "HealthStatusDescription":
                        outputTable.HealthStatusDescription = PIAFLinkModuleDatabaseStatistic<string>.Parse((VariantTable) entry.Value);
                        break;

                    case "SyncModuleCount":
                        // The module count is kept as an int with no conversion, and a missing
                        // "Value" key reads as 0 synchronized modules.
                        outputTable.ModulesSynchronized = PIAFLinkModuleDatabaseStatistic<int>.Parse((VariantTable) entry.Value);
                        break;

                    case "LastHandShakeTime":
                        // The handshake time gets the same sentinel check as the other timestamps.
                        var handShakeValue = PIAFLinkModuleDatabaseStatistic<DateTime>.Parse((VariantTable) entry.Value);
                        outputTable.LastHandShakeTime = handShakeValue.Value == PIConstants.BeginningOfPiTime
                            ? new PIAFLinkModuleDatabaseStatistic<DateTime?>(handShakeValue.Description)
                            : new PIAFLinkModuleDatabaseStatistic<DateTime?>(handShakeValue.Value,
                                handShakeValue.Description);
                        break;

                    default:
                        // An unknown key is traced and the loop carries on with the next entry.
                        ExecutionTrace.TraceWarning("PIAFLinkModuleDatabaseBase Parse",
                            "Unknown PIAFLinkModuleDatabaseBase attribute found: " + entry.Key);
                        break;
                }
            }

            return outputTable;
        }

        /// <summary>
        /// Only the health status and the AF server appear in the text.
        /// </summary>
        public override string ToString()
        {
            // A HealthStatus or AFServer absent from the parsed table is shown as empty text.
            return $"HealthStatus: {HealthStatus?.Value}; AFServer: {AFServer?.Value}";
        }
    }
}
