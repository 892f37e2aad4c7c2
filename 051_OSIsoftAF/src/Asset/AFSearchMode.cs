using System.ComponentModel;

namespace OSIsoft.AF.Asset;

/// <summary>
/// None is 0; the other members choose how time ranges are matched.
/// </summary>
[TypeConverter(typeof(AFEnumConverter))]
public enum AFSearchMode
{
    None,
    StartInclusive,
    EndInclusive,
    Inclusive,
    Overlapped,
    InProgress,
    /// <summary>
    /// Frames whose start time lies in the window, the window being given from the start time
    /// backward (callers that resolve an AFEventFrameSearchMode into a window use it).
    /// </summary>
    BackwardFromStartTime,
    /// <summary>
    /// Frames whose start time lies in the window, given from the start time forward.
    /// </summary>
    ForwardFromStartTime,
    /// <summary>
    /// Frames whose end time lies in the window, given from the end time forward.
    /// </summary>
    ForwardFromEndTime,
    /// <summary>
    /// The plain event frame query over a window: frames active in it, as Overlapped.
    /// </summary>
    EventFrameQuery,
}
