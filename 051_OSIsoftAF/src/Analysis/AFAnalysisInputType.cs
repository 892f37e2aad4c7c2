using System;

namespace OSIsoft.AF.Analysis;

/// <summary>
/// Values are numbered explicitly and 6 is shared with AFAnalysisOutputType.EventFrame.
/// </summary>
public enum AFAnalysisInputType
{
    None = 0,
    SingleValue = 1,
    Attribute = 2,
    Target = 3,
    MultipleValues = 4,
    Data = 5,
    EventFrame = 6,
    /// <summary>
    /// The input is the values of a list of attributes (the same number as AFAnalysisOutputType.Value).
    /// </summary>
    Value = 8,
}
