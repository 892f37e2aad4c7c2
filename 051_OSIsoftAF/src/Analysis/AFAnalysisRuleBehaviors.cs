using System;

namespace OSIsoft.AF.Analysis;

/// <summary>
/// Flags; an analysis rule can declare several behaviors at once.
/// </summary>
[Flags]
public enum AFAnalysisRuleBehaviors
{
    None = 0x00,
    SupportsRunningCase = 0x01,
    SupportsStatePassing = 0x02,
    OutputCorrectAfterSkipping = 0x04,
    SupportsRecoveringState = 0x08,
}
