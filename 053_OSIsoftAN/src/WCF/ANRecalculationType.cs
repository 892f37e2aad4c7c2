namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// The different types for recalculation
    /// </summary>
    internal enum ANRecalculationType
    {
        /// <summary>
        /// Indicates that the recalculation type is unknown
        /// </summary>
        Unknown,

        /// <summary>
        /// Indicates that the recalculation is an automatic backfilling recalculation invoked by recalculation policy of an analysis
        /// </summary>
        AutoBackfill,

        /// <summary>
        /// Indicates that the recalculation is a manual backfilling recalculation invoked by AF SDK
        /// </summary>
        Manual,

        /// <summary>
        /// Indicates that the recalculation is an automatic recalculation of an analysis invoked after an analysis edit.
        /// </summary>
        AutoRecalculation,
    }
}
