using System;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// This class provides extension methods to check version compatibility
    /// The version here is server version with format X.Y.N, for example 3.4.390.16
    /// </summary>
    public static class VersionExtensions
    {
        #region Members

        /// <summary>
        /// An empty Version is 0.0, so IsDefault matches only a version that was never set; any
        /// real server version compares greater than it.
        /// </summary>
        internal static readonly Version DefaultVersion = new Version();
        #endregion
        #region Server release version

        // This is the critical version to check the feature.
        private static readonly Version _server375 = new Version(3, 4, 375);
        private static readonly Version _server380 = new Version(3, 4, 380);
        private static readonly Version _server2010 = new Version(3, 4, 385);
        private static readonly Version _server2012 = new Version(3, 4, 390, 16); // however, if a feature is addded in the patch, specify the patch number, like 3.4.390.18
        /// <summary>
        /// Only three revisions past 390.16 and still in the same build, so a 390.18 server passes
        /// SupportBulkDataAccess but fails SupportBulkSummary.
        /// </summary>
        private static readonly Version _server2012patch = new Version(3, 4, 390, 19);

        /// <summary>
        ///  Starts from 2015, we use 3.4.BIGVERSION.PATCH4CHAR as the server version
        /// </summary>
        private static readonly Version _server2015 = new Version(3, 4, 395, 64);
        private static readonly Version _server2015r2 = new Version(3, 4, 395, 72);
        private static readonly Version _server2016 = new Version(3, 4, 400);
        private static readonly Version _server2016r2 = new Version(3, 4, 405);
        private static readonly Version _server2017 = new Version(3, 4, 410);
        private static readonly Version _server2018 = new Version(3, 4, 420);
        private static readonly Version _server2018sp2patch1 = new Version(3, 4, 435);

        #endregion


        #region Common version


        /// <summary>
        /// Major 4 puts this above every 3.4.x server constant, so it only makes sense against a
        /// buffer subsystem version, never a server version.
        /// </summary>
        private static readonly Version _bufss2016 = new Version(4, 5);

        #endregion

        #region SetValue

        /// <summary>
        /// Version since 380 support digital state update
        /// </summary>
        public static bool SupportDigitalUpdate(this Version version, out Version minVersion)
        {
            // Every SupportX method sets minVersion before comparing, so callers can report the
            // required version even when the check fails.
            minVersion = _server380;
            return version >= minVersion;
        }

        /// <summary>
        /// Starting from 375 PI SDK supports event properties on bulk inserts
        /// </summary>
        public static bool SupportEventForBulkPoints(this Version version, out Version minVersion)
        {
            minVersion = _server375;
            // Compares against the field directly, which has the same result as comparing against
            // minVersion because both hold the same reference.
            return version >= _server375;
        }


        #endregion

        #region ModuleRecord/Database (AFLink)

        /// <summary>
        /// Starting from 385 AFLink support module database
        /// </summary>
        public static bool SupportAFLinkModuleDatabase(this Version version, out Version minVersion)
        {
            // The 2010 constant is 3.4.385, so an earlier 3.4.380 server reports no module
            // database support.
            minVersion = _server2010;
            return version >= minVersion;
        }

        /// <summary>
        /// Starting from 2015 AFLink support batch database
        /// </summary>
        public static bool SupportAFLinkBatchDatabase(this Version version, out Version minVersion)
        {
            minVersion = _server2015;
            return version >= minVersion;
        }

        #endregion

        #region Security

        /// <summary>
        /// Version since 380 SDK add windows authentication supporting
        /// </summary>
        public static bool SupportWindowsSecurity(this Version version, out Version minVersion)
        {
            minVersion = _server380;
            return version >= minVersion;
        }

        #endregion

        #region PI High Availability

        /// <summary>
        /// starting from 375, SDKs support mixed security channels to connect to PI HA.
        /// </summary>
        public static bool SupportHighAvailability(this Version version, out Version minVersion)
        {
            minVersion = _server375;
            return version >= minVersion;
        }

        #endregion

        #region Bulk Data Access

        /// <summary>
        /// Starting from 2012 390.16 server supports bulk data access requests
        /// </summary>
        public static bool SupportBulkDataAccess(this Version version, out Version minVersion)
        {
            // A server at 3.4.390 with no revision has revision -1, so it fails this check even
            // though the build number matches.
            minVersion = _server2012;
            return version >= minVersion;
        }

        #endregion

        #region Bulk Summary

        /// <summary>
        /// in 390.19 PI_BulkTagSummary3 supports server-side pagination
        /// </summary>
        public static bool SupportBulkSummary(this Version version, out Version minVersion)
        {
            minVersion = _server2012patch;
            return version >= minVersion;
        }

        #endregion

        #region Futuredata / ArchiveSets

        /// <summary>
        /// Start from server 2015, archive supports future data
        /// </summary>
        public static bool SupportFutureData(this Version version, out Version minVersion)
        {
            minVersion = _server2015;
            return version >= minVersion;
        }

        /// <summary>
        /// Start from server 2015, archive supports multiple archive sets
        /// </summary>
        public static bool SupportArchiveSets(this Version version, out Version minVersion)
        {
            minVersion = _server2015;
            return version >= minVersion;
        }

        #endregion

        #region Multiple archive retrieval

        /// <summary>
        /// Starting from 380, SDK supports multi archive data retrieval
        /// </summary>
        public static bool SupportMultipleArchiveRetrieval(this Version version, out Version minVersion)
        {
            minVersion = _server380;
            return version >= minVersion;
        }

        #endregion

        #region Version ranges

        internal static bool Is390OrGreater(this Version version)
        {
            return version >= _server2012;
        }

        internal static bool IsPre375(this Version version)
        {
            // The exact opposite of the 375 feature checks: true here exactly when SupportTrust,
            // SupportPIBufss and the other 375 gates return false.
            return version < _server375;
        }

        #endregion

        #region ArchiveReprocess

        /// <summary>
        /// Starting from 2016, SDK supports archive reprocessing
        /// </summary>
        public static bool SupportArchiveReprocess(this Version version, out Version minVersion)
        {
            minVersion = _server2016;
            return version >= minVersion;
        }

        /// <summary>
        /// Starting from 2016 R2, SDK supports reprocess input range delete
        /// </summary>
        public static bool SupportArchiveReprocessWithInputDelete(this Version version, out Version minVersion)
        {
            minVersion = _server2016r2;
            return version >= minVersion;
        }

        #endregion

        #region archive incident

        /// <summary>
        /// Starting from 2016
        /// </summary>
        public static bool SupportDataArchiveIncident(this Version version, out Version minVersion)
        {
            minVersion = _server2016;
            return version >= minVersion;
        }
        #endregion

        #region High Timestamp

        /// <summary>
        /// Higher Timestamp Precision (Down to the microsecond)
        /// </summary>
        public static bool SupportHighTimestampPrecision(this Version version)
        {
            // The version is ignored and the result is always false, so no server version turns
            // this feature on through this method.
            return false;
        }

        #endregion

        #region Bufss new features

        #region Time series update

        /// <summary>
        /// Update value at a specific timestamp
        /// </summary>
        public static bool SupportTimeSeriesUpdates(this Version version, out Version minVersion)
        {
            minVersion = _server2015;
            return version >= minVersion;
        }

        #endregion

        #region Range delete

        /// <summary>
        /// In 2016 R2 PI supports events range delete
        /// </summary>
        public static bool SupportRangeDeleteEvent(this Version version, out Version minVersion)
        {
            minVersion = _server2016r2;
            return version >= minVersion;
        }

        public static bool BufssSupportRangeDeleteEvent(this Version version, out Version minVersion)
        {
            // The gate is the buffer subsystem's 4.5, not the server's 2016 R2, so the caller must
            // pass the buffer version for the answer to mean anything.
            minVersion = _bufss2016;
            return version >= minVersion;
        }

        #endregion

        #region Thread History

        /// <summary>
        /// From 2015, PI supports event thread history query 
        /// </summary>
        public static bool SupportThreadHistory(this Version version, out Version minVersion)
        {
            minVersion = _server2015;
            return version >= minVersion;
        }

        #endregion

        #region Bulk Event retrieval

        /// <summary>
        /// From 2016, PI supports bulkly event retrieval by time range
        /// </summary>
        public static bool SupportBulkArchiveEventsByTimeRetrieval(this Version version, out Version minVersion)
        {
            minVersion = _server2016;
            return version >= minVersion;
        }

        #endregion

        #endregion

        #region BackupRPC

        public static bool SupportBackupRPC(this Version version, out Version minVersion)
        {
            minVersion = _server380;
            return version >= minVersion;
        }

        #endregion

        #region ServiceInfo

        internal static bool SupportGetSumbsystemInfo(this Version version, out Version minVersion)
        {
            minVersion = _server380;
            return version >= minVersion;
        }

        #endregion

        #region PIG Tables

        internal static bool SupportPIGTableAccess(this Version version, out Version minVersion)
        {
            minVersion = _server375;
            return version >= minVersion;
        }

        internal static bool SupportPIGTableBulkAccess(this Version version, out Version minVersion)
        {
            minVersion = _server2015;
            return version >= minVersion;
        }

        #endregion

        #region Trust
        public static bool SupportTrust(this Version version, out Version minVersion)
        {
            minVersion = _server375;
            return version >= minVersion;
        }

        public static bool SupportTrustIsEnabled(this Version version, out Version minVersion)
        {
            minVersion = _server380;
            return version >= minVersion;
        }
        #endregion Trust

        #region BufferSS

        public static bool SupportPIBufss(this Version version, out Version minVersion)
        {
            minVersion = _server375;
            return version >= minVersion;
        }
        #endregion

        #region DataReport
        public static bool SupportPersistentUpdate(this Version version, out Version minVersion)
        {
            minVersion = _server2017;
            return version >= minVersion;
        }

        public static bool SupportCollectiveCertificates(this Version version, out Version minVersion)
        {
            minVersion = _server2017;
            return version >= minVersion;
        }
        #endregion DataReport

        internal static bool IsDefault(this Version version)
        {
            // Version equality checks all four parts, so a 0.0 that was parsed into an object with
            // set build or revision numbers does not count as default.
            return version == DefaultVersion;
        }

        #region Modern Message


        /// <summary>
        /// Check if the server version supports modern message codec
        /// </summary>
        /// <returns>true if the server supports it.</returns>
        internal static bool SupportModernMessage(this Version version, out Version minVersion)
        {
            minVersion = _server380;
            return version >= _server380;
        }
        #endregion

        #region iHub

        internal static bool SupportPIUpdateManagerStatistics(this Version version, out Version minVersion)
        {
            minVersion = _server380;
            return version >= _server380;
        }

        #endregion


        #region HealthIncident

        /// <summary>
        /// check if the server version supports health incident query.
        /// </summary>
        public static bool SupportHealthIncidentQuery(this Version version, out Version minVersion)
        {
            minVersion = _server2017;
            return version >= minVersion;
        }

        #endregion


        #region ScheduledShifts

        public static bool SupportScheduledShifts(this Version version, out Version minVersion)
        {
            minVersion = _server2018;
            return version >= minVersion;
        }

        #endregion

        #region LeastRequiredPrivilege

        public static bool SupportLeastRequiredPrivilege(this Version version, out Version minVersion)
        {
            // 3.4.435 is later than the 2018 constant, 3.4.420, so a 2018 server without this
            // patch level fails the check.
            minVersion = _server2018sp2patch1;
            return version >= minVersion;
        }

        #endregion

        /// <summary>
        /// This is a hot fix on PIPC side due to PISDK change tracefile location to PIHOME64, which is not return to PIPC previously, then causes the file has been indexed by AV
        /// </summary>
        public static bool DisableChangingAFLinkTraceFile(this Version version)
        {
            return version >= _server2015r2;
        }
    }
}
