/*
 * Gates server features by version. Each Support method writes its minimum version to the out
 * parameter and returns whether the given version reaches it, so a caller that gets false still
 * has the threshold to report. The thresholds are static readonly fields set once when the class
 * is first used. Is390OrGreater and SupportHighTimestampPrecision take no out parameter.
 */
using System;

namespace OSIsoft.PI.Net
{
    internal static class VersionExtensions
    {
        public static bool SupportEventForBulkPoints
                                (this Version version, out Version minVersion)
        {
            minVersion = _minEventForBulkPointsVersion;
            return version >= minVersion;
        }

        public static bool SupportAFLinkModuleDatabase
                                (this Version version, out Version minVersion)
        {
            minVersion = _minAFLinkModuleDatabaseVersion;
            return version >= minVersion;
        }

        public static bool SupportAFLinkBatchDatabase
                                (this Version version, out Version minVersion)
        {
            minVersion = _minAFLinkBatchDatabaseVersion;
            return version >= minVersion;
        }

        public static bool SupportWindowsSecurity
                                (this Version version, out Version minVersion)
        {
            minVersion = _minWindowsSecurityVersion;
            return version >= minVersion;
        }

        public static bool SupportHighAvailability
                                (this Version version, out Version minVersion)
        {
            minVersion = _minHighAvailabilityVersion;
            return version >= minVersion;
        }

        public static bool SupportBulkDataAccess
                                (this Version version, out Version minVersion)
        {
            minVersion = _minBulkDataAccessVersion;
            return version >= minVersion;
        }

        public static bool SupportBulkSummary(this Version version, out Version minVersion)
        {
            minVersion = _minBulkSummaryVersion;
            return version >= minVersion;
        }


        public static bool SupportFutureData(this Version version, out Version minVersion)
        {
            minVersion = _minFutureDataVersion;
            return version >= minVersion;
        }

        public static bool SupportArchiveSets
                                (this Version version, out Version minVersion)
        {
            minVersion = _minArchiveSetVersion;
            return version >= minVersion;
        }

        public static bool SupportMultipleArchiveRetrieval
                                (this Version version, out Version minVersion)
        {
            minVersion = _minMultipleArchiveRetrievalVersion;
            return version >= minVersion;
        }

        public static bool Is390OrGreater(this Version version)
        {
            return version >= _min390;
        }

        /// <summary>
        /// Returns false for every version; the argument is never read.
        /// </summary>
        public static bool SupportHighTimestampPrecision(this Version version)
        {
            return false;
        }

        public static bool SupportTimeSeriesUpdates(this Version version, out Version minVersion)
        {
            minVersion = _minTimeSeriesUpdates;
            return version >= minVersion;
        }

        /// <summary>
        /// Version comparison goes component by component in the order major, minor, build,
        /// revision, so a higher build wins whatever the revision.
        /// </summary>
        private static readonly Version _minWindowsSecurityVersion = new Version(3, 4, 380);
        private static readonly Version _minBulkDataAccessVersion = new Version(3, 4, 390, 16);
        private static readonly Version _minHighAvailabilityVersion = new Version(3, 4, 375);
        /// <summary>
        /// The leading zeros in 00064 are only formatting: the literal is 64, the same threshold
        /// used for archive sets, the batch database and time series updates.
        /// </summary>
        private static readonly Version _minFutureDataVersion = new Version(3, 4, 395, 00064);
        private static readonly Version _minBulkSummaryVersion = new Version(3, 4, 390, 19);
        private static readonly Version _minArchiveSetVersion = new Version(3, 4, 395, 00064);
        private static readonly Version _minMultipleArchiveRetrievalVersion = new Version(3, 4, 380);
		private static readonly Version _minAFLinkModuleDatabaseVersion = new Version(3, 4, 385);
        private static readonly Version _minAFLinkBatchDatabaseVersion = new Version(3, 4, 395, 00064);
        private static readonly Version _min390 = new Version(3, 4, 390);
        private static readonly Version _minTimeSeriesUpdates = new Version(3, 4, 395, 00064);
        /// <summary>
        /// Bulk-point events share the 3.4.375 threshold with high availability.
        /// </summary>
        private static readonly Version _minEventForBulkPointsVersion = new Version(3, 4, 375);
    }
}
