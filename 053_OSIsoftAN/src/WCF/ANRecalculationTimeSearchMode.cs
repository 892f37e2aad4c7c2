namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// The different modes for how times are found
    /// </summary>
    internal enum ANRecalculationTimeSearchMode
    {
        /// <summary>
        /// Users want to use the start time defined in the time ranges as the recalculation starting time
        /// </summary>
        None = 0,

        /// <summary>
        /// Users want to use the snapshot value timestamps to search forward in time from the starting time in the time ranges
        /// </summary>
        Forward,

        /// <summary>
        /// Users want to use the snapshot value timestamps to search backward in time from the starting time in the time ranges
        /// </summary>
        Backward,
        /// <summary>
        /// Users want the widest range the data of the inputs allows
        /// </summary>
        MaximalRange,
    }
}
