namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Defines normally occurring conditions that might occur with the PI Data Archive
    /// which could affect normal operation.
    /// </summary>
    public enum DataArchiveIncidentType : ushort
    {
        /// <summary>
        /// An undefined incident of an unspecified nature.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Archiving is off.
        /// </summary>
        ArchivingOff = 1,

        /// <summary>
        /// The data archive is corrupt.
        /// </summary>
        CorruptArchive = 2,

        /// <summary>
        /// A gap in the data archive due to lost data.
        /// </summary>
        DataLossArchiveGap = 3,

        /// <summary>
        /// A gap in the read-only data archive due to lost data.
        /// </summary>
        DataLossReadOnlyArchive = 4,

        /// <summary>
        /// The snapshot queue is unrecoverable.
        /// </summary>
        UnrecoverableSnapshotQueue = 5,

        /// <summary>
        /// A backup failed to complete.
        /// </summary>
        BackupFailure = 192,
    }
}
