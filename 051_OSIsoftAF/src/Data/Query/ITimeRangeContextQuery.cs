namespace OSIsoft.AF.Data.Query
{
    internal interface ITimeRangeContextQuery
    {
        /// <summary>
        /// The time range that queries of this kind are evaluated over.
        /// </summary>
        OSIsoft.AF.Time.AFTimeRange TimeRange { get; }
    }
}
