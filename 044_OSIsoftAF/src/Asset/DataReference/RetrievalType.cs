using System;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Used in point attribute config strings.
    /// </summary>
    public enum RetrievalType
    {
        /// <summary>
        /// Only used in a TimeRangeOverride pt attribute configuration, indicating the string form of the uniqueID is being specified instead of TimeWeighted.
        /// </summary>
        None = 0,
        /// <summary>
        /// A PIPointDR TimeMethod holds these values. PartitionByTimeMethod groups attributes by
        /// them, and ConvertRetrievalTypeToAFRetrievalMode turns each group key into a list-call
        /// mode. Automatic attributes alone never trigger a partition. ListGetValue also reads a
        /// mode of 0 (None) as "use each attribute's own TimeMethod".
        /// </summary>
        AtOrBefore = 1,
        AtOrAfter = 2,
        /// <summary>
        /// ListGetValue reads an Interpolated group with InterpolatedValue unless the time is
        /// AFTime.MaxValue.
        /// </summary>
        Interpolated = 3,
        /// <summary>
        /// When specifying a timestamp, it is not always possible to guarantee a precise time match between PI timestamps and .NET DateTime timestamps. Retrieval type exact will succeed only if the timestamp specified can be converted to the PI timestamp exactly.
        /// </summary>
        ExactTime = 4,
        /// <summary>
        /// Retrieves by the mode appropriate for the attribute/tag type
        /// 
        /// --- Tag/Point Timestamp Behaviors ---
        /// 0xxx = Event Weighted
        /// 00xx = Event Weighted
        /// 01xx = Event Weighted Exclude Earliest Event
        /// 10xx = Event Weighted Exclude Most Recent Event
        /// 11xx = Event Weighted Include Both Ends
        /// 
        /// x0xx = Time Weighted
        /// x1xx = Continuous
        /// 
        /// xx00 = Discrete
        /// xx1x = Stepwise
        /// 
        /// Note: Stepwise is no longer supported
        /// 
        /// --- Attribute Timestamp Behaviors ---
        /// 
        /// For Time Range & TimeRangeOverridden Attributes:
        ///  Automatic - Minimum
        ///  Minimum   - Minimum
        ///  Maximum   - Maximum
        ///  Total     - Total
        ///  Average   - TimeWeighted
        ///  StdDev    - TimeWeighted
        ///  Range     - Range
        ///  T/O       - Whatever the xattribute is.  We will NOT "time range" a time parameter.
        /// 
        /// For Interpolated Attributes:
        ///  Always interpolated.
        /// 
        /// For Snapshot Attributes:
        ///  Mode doesn't matter since there is only one actual sample.
        /// 
        /// For RecordedValue Attributes:
        ///  Automatic - TimeWeighted
        ///  Minimum   - TimeWeighted
        ///  Maximum   - TimeWeighted
        ///  Total     - TimeWeighted
        ///  Average   - TimeWeighted
        ///  StdDev    - TimeWeighted
        ///  Range     - TimeWeighted OR Range
        /// </summary>
        Automatic = 5,
        Before = 6,
        After = 7,
        NotSupported = 8,

        /// <summary>
        /// Used in ListData to determine when to use the PIPoint recorded value call.
        /// </summary>
        TimeRange = 9,
        /// <summary>
        /// Only used in a TimeRangeOverride pt attribute configuration, indicating the string form of the uniqueID is being specified instead of StartTime/EndTime/TimeRange.
        /// </summary>
        TimeRangeOverride = 10,
    }
}
