namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Used only in Analysis to determine how to interpret TimeContext for a dependent time series.
    /// </summary>
    public enum CaseRetrievalType
    { 
        /// <summary>
        /// Retrieves by the mode appropriate for the attribute/tag type
        /// </summary>
        Automatic = 0,
        /// <summary>
        /// Specifies that the configured start time should be replaced with the calling case's start time. (PI expression reference STARTTIME)
        /// </summary>
        StartTime = 1,
        /// <summary>
        /// Specifies that the configured end time should be replaced with the calling case's end time. (PI expression reference ENDTIME)
        /// </summary>
        EndTime = 2,
        /// <summary>
        /// Specifies that the configured time range should be replaced with the entire case range.
        /// </summary>
        TimeRange = 3,
    }
}
