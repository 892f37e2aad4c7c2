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
    /// A value written to the mapped attribute, as <see cref="SingleValue"/>.
    /// </summary>
    Value = SingleValue,
    /// <summary>
    /// The analysis writes values (events) rather than event frames.
    /// </summary>
    Events = 9,
    Scalar = SingleValue,
    Single = SingleValue,
    EventFrames = EventFrame,
    AFValue = SingleValue,
}
