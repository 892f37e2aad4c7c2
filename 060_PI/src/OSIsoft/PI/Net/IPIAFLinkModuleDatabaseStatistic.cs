using System;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Defines a set of statistics about a specific AF database
    /// in terms of the PI AF Link Module counters.
    /// </summary>
    public interface IPIAFLinkModuleDatabaseStatistic
    {
        /// <summary>
        /// Gets the name of the AF Element managing this statistic.
        /// </summary>
        PIAFLinkModuleDatabaseStatistic<string> AFElement { get; }

        /// <summary>
        /// Gets the name of the AF Database generating this statistic.
        /// </summary>
        PIAFLinkModuleDatabaseStatistic<string> AFDatabase { get; }

        /// <summary>
        /// Gets the name of the AF Server generating this statistic.
        /// </summary>
        PIAFLinkModuleDatabaseStatistic<string> AFServer { get; }

        /// <summary>
        /// Gets the name of the underlying reason for the non-successful
        /// health status of the AF database.
        /// </summary>
        PIAFLinkModuleDatabaseStatistic<string> ErrorReason { get; }

        /// <summary>
        /// Gets the numerical error code for the underlying reason for the
        /// non-successful health status of the AF database.
        /// </summary>
        PIAFLinkModuleDatabaseStatistic<PIStatus> ErrorCode { get; }

        /// <summary>
        /// Gets the local time on the Archive machine when the current PI AFLM
        /// health status began.
        /// </summary>
        PIAFLinkModuleDatabaseStatistic<DateTime?> HealthStatusStartTime { get; }

        /// <summary>
        /// Gets the local time on the Archive machine when the PI AFLM health
        /// status was last updated.
        /// </summary>
        PIAFLinkModuleDatabaseStatistic<DateTime?> HealthStatusUpdateTime { get; }

        /// <summary>
        /// Gets the health status of the AF database.
        /// </summary>
        PIAFLinkModuleDatabaseStatistic<PIAFLinkModuleDatabaseHealthStatus> HealthStatus { get; }

        /// <summary>
        /// Indicates whether the health status of the AF database is automatically recoverable.
        /// </summary>
        PIAFLinkModuleDatabaseStatistic<bool> IsHealthStatusAutoRecoverable { get; }

        /// <summary>
        /// Gets the description for the current health status.
        /// </summary>
        PIAFLinkModuleDatabaseStatistic<string> HealthStatusDescription { get; }

        /// <summary>
        /// Gets the migration status of the AF database.
        /// </summary>
        PIAFLinkModuleDatabaseStatistic<PIAFLinkModuleDatabaseMigrationStatus> MigrationStatus { get; }

        /// <summary>
        /// Gets the current Upgrade Status of the database
        /// </summary>
        PIAFLinkModuleDatabaseStatistic<string> UpgradeStatus { get; }
    }
}
