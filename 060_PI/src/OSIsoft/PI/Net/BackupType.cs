namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The order of the members sets their integer values, so adding or reordering members changes
    /// what stored or sent values mean.
    /// </summary>
    public enum BackupType
    {
        /// <summary>
        /// type wasn't given.
        /// </summary>
        Unknown,

        /// <summary>
        /// Backup type that is a full backup.
        /// </summary>
        Full,

        /// <summary>
        /// Backup type that is an incremental backup.
        /// </summary>
        Incremental,

        /// <summary>
        /// Backup type that is a differential backup.
        /// </summary>
        Differential,

        /// <summary>
        /// Backup type that is a copy backup.
        /// </summary>
        Copy,

        /// <summary>
        /// Legacy backup type (created differently than other backup types)
        /// </summary>
        Legacy,
    }
}
