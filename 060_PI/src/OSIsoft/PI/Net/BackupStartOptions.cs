using System;
using System.Collections.Generic;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// manages the configuration for PI Server start options.
    /// </summary>
    public class BackupStartOptions
    {
        /// <summary>
        /// The path is not checked here; Backup.Start rejects a null or whitespace path when the
        /// backup is started.
        /// </summary>
        public BackupStartOptions(string path)
        {
            Path = path;
        }

        /// <summary>
        /// Gets or sets the output path
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Gets or sets the number of Archives to backup
        /// </summary>
        public int? NumberOfArchives { get; set; }

        /// <summary>
        /// Gets or sets the cutoff date.
        /// </summary>
        /// <remarks>
        /// The cutoff date specifies the latest time for the created backup.
        /// </remarks>
        public DateTime? CutoffDate { get; set; }

        /// <summary>
        /// Gets or sets the archive indexes
        /// </summary>
        public IEnumerable<int> ArchiveIndexes { get; set; }

        /// <summary>
        /// Gets or sets the components to include
        /// </summary>
        public IEnumerable<string> IncludeComponents { get; set; }

        /// <summary>
        /// Gets or sets the components to exclude
        /// </summary>
        public IEnumerable<string> ExcludeComponents { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if the future archives should be excluded
        /// only valid for backups that are not full, differential, or incremental.
        /// </summary>
        public bool? ExcludeFutureArchives { get; set; }

        /// <summary>
        /// The type of backup.
        /// </summary>
        public BackupType? BackupType { get; set; }

        /// <summary>
        /// Shared by the Full, Incremental and Differential paths in Backup.Start; the backup type
        /// is used only in the error text.
        /// </summary>
        internal void ThrowIfExcludingFutureArchivesOrComponents(BackupType backupType)
        {
            // A null ExcludeFutureArchives counts as false, so only an explicit true is rejected.
            if (ExcludeFutureArchives.GetValueOrDefault())
            {
                throw new ArgumentException(
                        string.Format("BackupStartOptions.ExcludeFutureArchives cannot be true when doing a {0} backup",
                                      backupType),
                        "ExcludeFutureArchives");
            }
            // Any non-null ExcludeComponents is rejected, including an empty sequence.
            if (ExcludeComponents != null)
            {
                throw new ArgumentException(
                        string.Format("BackupStartOptions.ExcludeComponentNames cannot be used when doing a {0} backup",
                                      backupType),
                        "ExcludeComponents");
            }
        }
    }
}
