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
}
