namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Defines the backup events recorded on the server.
    /// </summary>
    public enum BackupEvent
    {
        /// <summary>
        /// Not a valid value
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Names must stay single words that match the server's event text, since State parses only
        /// the first word with Enum.TryParse.
        /// </summary>
        PrepareBackup = 1,
        PrepareSnapshot = 2,
        Freeze = 3,
        Thaw = 4,
        PostSnapshot = 5,
        PreRestore = 6,
        PrepareBackupPending = 7,
        Abort = 8,
        BackupComplete = 9,
        BackupShutdown = 10,
        PostRestore = 11,
        Identify = 12,
        Query = 13,
        HeartBeat = 14,
        UtilityCommand = 15
    }
}
