namespace OSIsoft.PIDataServices.DataAccess
{
    /// <summary>
    /// Trace set property codes read by the merge and interval checks; the values are the
    /// <see cref="PropertyType"/> codes.
    /// </summary>
    public enum DataAccessProperties
    {
        StartTime = PropertyType.StartTime,

        EndTime = PropertyType.EndTime,

        /// <summary>
        /// The number of intervals (events) the query asked for at most.
        /// </summary>
        TotalMaxInterval = PropertyType.Interval,

        MergeType = PropertyType.MergeType
    }
}
