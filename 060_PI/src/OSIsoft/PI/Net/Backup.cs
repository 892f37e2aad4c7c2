/*
 * Exposes static entry points for the PI Server backup service. The report, state and identify
 * getters hand the channel straight to Report, State and IdentifyReport. Start, Abort and both
 * CreateRestoreFile overloads share one pattern: validate the arguments, gate on the server
 * version, and build a VariantTable whose "mode" entry picks the command and whose dash-prefixed
 * entries carry options. Each then sends the table through
 * ServiceOperationFactory.Operations.BackupCommand on a new OperationHandle, disposes the response
 * and throws any error the handle recorded. ParseDateTime and MinimumServerVersionCheck are small
 * internal helpers for date sentinels and version gating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.PI.Net.BackupReport;
using OSIsoft.PI.Net.ServiceOperations;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Provides methods for performing high-level tasks against PI Server.
    /// </summary>
    public static class Backup
    {
        #region Backup and Restore Report methods

        /// <summary>
        /// Gets report details at the given index.
        /// </summary>
        /// <param name="clientChannel">transport object.</param>
        /// <param name="index">index of report to return.</param>
        /// <returns>Report.</returns>
        public static Report GetReport(ClientChannel clientChannel, int index)
        {
            // The index is passed through as given; no range check is made at this level.
            return Report.Get(clientChannel, index);
        }

        /// <summary>
        /// Gets the last backup report.
        /// </summary>
        /// <param name="clientChannel">transport object.</param>
        /// <returns>Report.</returns>
        public static Report GetLastReport(ClientChannel clientChannel)
        {
            return Report.GetLast(clientChannel);
        }

        /// <summary>
        /// Returns a summary of previous backup and restore reports.
        /// </summary>
        /// <param name="clientChannel">transport object.</param>
        /// <returns>IList of summaries.</returns>
        public static IList<BackupReport.Summary> GetReportSummary(ClientChannel clientChannel)
        {
            return Report.GetSummary(clientChannel);
        }

        #endregion Backup and Restore Report methods

        /// <summary>
        /// Returns the backup state.
        /// </summary>
        /// <param name="clientChannel">transport object.</param>
        /// <returns>State.</returns>
        public static State GetState(ClientChannel clientChannel)
        {
            return State.Get(clientChannel);
        }

        /// <summary>
        /// Returns the summary of the backup report.
        /// </summary>
        public static IdentifyReport GetIdentifyReport(ClientChannel clientChannel)
        {
            return IdentifyReport.Get(clientChannel);
        }

        /// <summary>
        /// Starts a backup, using the specified <see cref="BackupStartOptions" />.
        /// </summary>
        /// <param name="clientChannel">The client channel to use.</param>
        /// <param name="options">Various options for backup.</param>
        public static void Start(ClientChannel clientChannel, BackupStartOptions options)
        {
            // Arguments are checked before the server version is read, so a null channel fails
            // with ArgumentNullException rather than a null dereference.
            if (clientChannel == null)
                throw new ArgumentNullException("clientChannel");
            if (options == null)
                throw new ArgumentNullException("options");
            // A null, empty or whitespace-only path is rejected up front, before any request is
            // built.
            if (string.IsNullOrWhiteSpace(options.Path))
                throw new ArgumentException("BackupStartOptions.Path must be specified");

            // The version is read once and reused later for the archive-set check when
            // ExcludeFutureArchives is true.
            var serverVersion = clientChannel.ServerVersion;
            Version minServerVersion;
            // SupportWindowsSecurity reports the required minimum through its out parameter, and
            // the thrown exception carries that minimum for the caller.
            if (!serverVersion.SupportWindowsSecurity(out minServerVersion))
            {
                throw new PIVersionNotSupportedException(
                    string.Format("Backup operations are not supported on pre-{0} servers.  The server you are operating against is {1}.",
                        minServerVersion, serverVersion),
                    minServerVersion);
            }

            using (var request = new VariantTable())
            {
                request.Add("mode", "start");
                request.Add("path", options.Path);
                // "-arcdir" is sent with a null value, the same form the "-excludeFuture" switch
                // uses further down.
                request.Add("-arcdir", null);

                // When BackupType is null, no "-type" entry is sent, and none of the type-specific
                // option checks run.
                if (options.BackupType != null)
                {
                    var backupType = options.BackupType.Value;
                    // Each accepted type maps to an upper-case "-type" string. Copy is the only
                    // listed type that skips ThrowIfExcludingFutureArchivesOrComponents, so among
                    // explicit types only Copy may combine with ExcludeFutureArchives or
                    // ExcludeComponents.
                    switch (backupType)
                    {
                        case BackupType.Unknown:
                        case BackupType.Legacy:
                            // Unknown and Legacy are valid enum values but cannot start a backup.
                            throw new ArgumentException("BackupStartOptions.BackupType must not be Unknown or Legacy",
                                "BackupType");
                        case BackupType.Full:
                            options.ThrowIfExcludingFutureArchivesOrComponents(backupType);
                            // Full additionally forbids IncludeComponents, while Incremental and
                            // Differential allow it.
                            if (options.IncludeComponents != null)
                            {
                                throw new ArgumentException(
                                    "BackupStartOptions.IncludeComponentNames cannot be used when doing a full backup",
                                    "IncludeComponents");
                            }
                            request.Add("-type", "FULL");
                            break;
                        case BackupType.Incremental:
                            options.ThrowIfExcludingFutureArchivesOrComponents(backupType);
                            request.Add("-type", "INCREMENTAL");
                            break;
                        case BackupType.Differential:
                            options.ThrowIfExcludingFutureArchivesOrComponents(backupType);
                            request.Add("-type", "DIFFERENTIAL");
                            break;
                        case BackupType.Copy:
                            request.Add("-type", "COPY");
                            break;
                    }
                }
                
                if (options.NumberOfArchives != null)
                    request.Add("-numarch", options.NumberOfArchives.Value);

                // The cutoff is sent as a PI time string, not as a DateTime value.
                if (options.CutoffDate != null)
                    request.Add("-cutoff", options.CutoffDate.Value.ToPITimeString());

                // Component names and archive indexes are merged into one "-component" list, names
                // first. For example, IncludeComponents {"a"} and ArchiveIndexes {0, 3} yield
                // ["a", "0", "3"].
                List<string> components = null;
                if (options.IncludeComponents != null)
                {
                    // Copying into a new List means the AddRange below never touches the caller's
                    // collection.
                    components = new List<string>(options.IncludeComponents);
                }

                if (options.ArchiveIndexes != null)
                {
                    if (components == null)
                    {
                        components = new List<string>();
                    }
                    components.AddRange(options.ArchiveIndexes.Select(item => item.ToString()));
                }

                // The entry is sent whenever either source was non-null, so an empty but non-null
                // collection still produces an empty "-component" list.
                if (components != null)
                {
                    request.Add("-component", components);
                }

                if (options.ExcludeComponents != null)
                    request.Add("-exclude", options.ExcludeComponents.ToList());

                // Only a true value adds the switch; false and null both send nothing.
                if (options.ExcludeFutureArchives != null)
                {
                    if (options.ExcludeFutureArchives.Value)
                    {
                        // The archive-set version gate applies only when future archives are being
                        // excluded, so older servers still accept every other option.
                        if (!serverVersion.SupportArchiveSets(out minServerVersion))
                        {
                            throw new PIVersionNotSupportedException(
                                string.Format("Backup operations with archive sets are not supported on pre-{0} servers.  The server you are operating against is {1}.",
                                    minServerVersion, serverVersion),
                                minServerVersion);
                        }
                        request.Add("-excludeFuture", null);
                    }
                }

                // The handle is created after the request is complete and is disposed when the
                // command finishes.
                using (var h = new OperationHandle(clientChannel, PIObjectType.User, true))
                {
                    IVariantTable response;
                    ServiceOperationFactory.Operations.BackupCommand(h, request, out response);
                    response.Dispose();
                    // Failures are not returned from BackupCommand; they are read from h.Error
                    // after the response is disposed and rethrown.
                    if (h.Error != null)
                        throw h.Error;
                }
            }
        }

        /// <summary>
        /// Aborts an in-process backup
        /// </summary>
        /// <param name="clientChannel">The client channel to use.</param>
        public static void Abort(ClientChannel clientChannel)
        {
            // Abort sends only the "abort" mode with no options, after the same Windows-security
            // version gate that Start uses.
            if (clientChannel == null)
                throw new ArgumentNullException("clientChannel");

            Version minServerVersion;
            if (!clientChannel.ServerVersion.SupportWindowsSecurity(out minServerVersion))
            {
                throw new PIVersionNotSupportedException(
                    string.Format("Backup operations are not supported on pre-{0} servers.  The server you are operating against is {1}.",
                        minServerVersion, clientChannel.ServerVersion),
                    minServerVersion);
            }


            // Two using declarations stack here, so the handle is disposed before the request
            // table.
            using (var request = new VariantTable())
            using (var h = new OperationHandle(clientChannel, PIObjectType.User, true))
            {
                request.Add("mode", "abort");
                IVariantTable response;
                ServiceOperationFactory.Operations.BackupCommand(h, request, out response);
                response.Dispose();
                if (h.Error != null)
                    throw h.Error;
            }
        }

        /// <summary>
        /// Create a Restore File.
        /// </summary>
        /// <param name="clientChannel">The client channel to use.</param>
        /// <param name="outputDirectory">Top-level Directory for Restore File</param>
        /// <param name="newArchiveDirectory">The directory to restore the Archives.</param>
        /// <param name="numberOfArchives">The number of Archives in the backup.</param>
        public static void CreateRestoreFile(ClientChannel clientChannel, string outputDirectory, string newArchiveDirectory, int numberOfArchives)
        {
            // numberOfArchives is passed through without any range check.
            if (clientChannel == null)
                throw new ArgumentNullException("clientChannel");
            // Both directories must be non-null, but empty strings are not rejected here.
            if (outputDirectory == null)
                throw new ArgumentNullException("outputDirectory");
            if (newArchiveDirectory == null)
                throw new ArgumentNullException("newArchiveDirectory");

            Version minServerVersion;
            // This overload needs only Windows-security support, so it can also serve servers
            // without archive sets.
            if (!clientChannel.ServerVersion.SupportWindowsSecurity(out minServerVersion))
            {
                throw new PIVersionNotSupportedException(
                    string.Format("Backup operations are not supported on pre-{0} servers.  The server you are operating against is {1}.",
                        minServerVersion, clientChannel.ServerVersion),
                    minServerVersion);
            }

            using (var request = new VariantTable())
            using (var h = new OperationHandle(clientChannel, PIObjectType.User, true))
            {
                request.Add("mode", "crf");
                request.Add("-output", outputDirectory);
                // The payload shape depends on the server. An archive-set server gets
                // "-excludeFuture" and a one-element directory list, and an older server gets the
                // directory as a plain string. The call also overwrites minServerVersion, which is
                // not read afterwards.
                if (clientChannel.ServerVersion.SupportArchiveSets(out minServerVersion))
                {
                    request.Add("-excludeFuture", null);
                    request.Add("-newarcdir", new List<string> { newArchiveDirectory });
                }
                else
                {
                    request.Add("-newarcdir", newArchiveDirectory);
                }
                // "-numarch" is added last in both branches.
                request.Add("-numarch", numberOfArchives);
                IVariantTable response;
                ServiceOperationFactory.Operations.BackupCommand(h, request, out response);
                response.Dispose();
                if (h.Error != null)
                    throw h.Error;
            }
        }

        /// <summary>
        /// Create a Restore File.
        /// </summary>
        /// <param name="clientChannel">The client channel to use.</param>
        /// <param name="outputDirectory">Top-level Directory for Restore File</param>
        /// <param name="newArchiveSetDirectories">The directories to restore the backed up archives to.</param>
        /// <param name="numberOfArchives">The number of Archives in the primary archive set in the backup.</param>
        public static void CreateRestoreFile(ClientChannel clientChannel, string outputDirectory, IEnumerable<string> newArchiveSetDirectories, int numberOfArchives)
        {
            // Only a null collection is rejected; an empty sequence of directories is sent as an
            // empty list.
            if (clientChannel == null)
                throw new ArgumentNullException("clientChannel");
            if (outputDirectory == null)
                throw new ArgumentNullException("outputDirectory");
            if (newArchiveSetDirectories == null)
                throw new ArgumentNullException("newArchiveSetDirectories");

            Version minServerVersion;
            // Unlike the single-directory overload, this one has no fallback for servers without
            // archive sets and throws instead.
            if (!clientChannel.ServerVersion.SupportArchiveSets(out minServerVersion))
            {
                throw new PIVersionNotSupportedException(
                    string.Format("Backup archive set operations are not supported on pre-{0} servers.  The server you are operating against is {1}.",
                        minServerVersion, clientChannel.ServerVersion),
                    minServerVersion);
            }

            using (var request = new VariantTable())
            using (var h = new OperationHandle(clientChannel, PIObjectType.User, true))
            {
                request.Add("mode", "crf");
                request.Add("-output", outputDirectory);
                // The sequence is materialized once with ToList, preserving the caller's order.
                request.Add("-newarcdir", newArchiveSetDirectories.ToList());
                request.Add("-numarch", numberOfArchives);
                IVariantTable response;
                ServiceOperationFactory.Operations.BackupCommand(h, request, out response);
                response.Dispose();
                if (h.Error != null)
                    throw h.Error;
            }
        }

        /// <summary>
        /// Converts a loosely typed value to a nullable date. Non-DateTime values, including null,
        /// and the BeginningOfPiTime sentinel all become null. For example, a boxed int gives null,
        /// and any other DateTime is returned unchanged.
        /// </summary>
        internal static DateTime? ParseDateTime(object dateTime)
        {
            if (dateTime is DateTime && (DateTime)dateTime != PIConstants.BeginningOfPiTime)
                return (DateTime)dateTime;
            
            return null;
        }

        /// <summary>
        /// Throws only when the server lacks backup RPC support and its version is not the default
        /// value, so a default version always passes this check.
        /// </summary>
        internal static void MinimumServerVersionCheck(ClientChannel channel)
        {
            Version minServerVersion;
            if (!channel.ServerVersion.SupportBackupRPC(out minServerVersion) && !channel.ServerVersion.IsDefault())
                throw new PIVersionNotSupportedException(
                    $"Backup operations are note supported on pre-{minServerVersion} servers.  The server you are operating against is {channel.ServerVersion}.",
                    minServerVersion);
        }
    }
}
