namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Defines the Backup Report File states.
    /// </summary>
    public enum BackupFileReport
    {
        /// <summary>
        /// Not a valid value
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The file was backed up.
        /// </summary>
        BackedUp,

        /// <summary>
        /// The file was skipped.
        /// </summary>
        Skipped,

        /// <summary>
        /// The file failed to back up.
        /// </summary>
        Failed,

    }

    /// <summary>
    /// Defines the types of backup.
    /// </summary>
    public enum BackupType
    {
        /// <summary>
        /// Not a valid value
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The four unnamed backup kinds keep implicit values 1 to 4, so inserting a member shifts
        /// Full and every later value.
        /// </summary>
        Legacy,

        Copy,

        Incremental,

        Differential,

        /// <summary>
        /// Perform a full backup.
        /// </summary>
        Full
    }
}
