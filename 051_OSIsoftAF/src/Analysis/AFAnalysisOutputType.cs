namespace OSIsoft.AF.Analysis;

/// <summary>
/// EventFrame = 6 matches AFAnalysisInputType.EventFrame.
/// </summary>
public enum AFAnalysisOutputType
{
    None = 0,
    SingleValue = 1,
    EventFrame = 6,
    ScheduleEvaluation = 7,
    /// <summary>
    /// The output is written to an attribute (the same number as AFAnalysisInputType.Attribute).
    /// </summary>
    Attribute = 2,
    /// <summary>
    /// The output is a value of any type, kept as it is.
    /// </summary>
    Value = 8,
    /// <summary>
    /// The analysis writes values (events) rather than event frames.
    /// </summary>
    Events = 9,
    Scalar = SingleValue,
    Single = SingleValue,
    EventFrames = EventFrame,
}
