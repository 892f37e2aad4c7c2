namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Enum for Job types
    /// </summary>
    internal enum ANJobTypeEnum
    {
        /// <summary>
        /// Backfill job. This option is included but not supported on PI System Explorer client.
        /// </summary>
        Backfill = 0,

        /// <summary>
        /// Recalculate job
        /// </summary>
        Recalculate = 1,
    }
}
