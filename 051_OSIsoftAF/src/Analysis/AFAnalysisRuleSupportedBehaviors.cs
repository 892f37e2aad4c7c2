using System;

namespace OSIsoft.AF.Analysis;

/// <summary>
/// The behaviors an analysis rule reports through <see cref="AFAnalysisRule.SupportedBehaviors"/>,
/// read as flags; the shared members have the values of <see cref="AFAnalysisRuleBehaviors"/>, so a
/// cast from it keeps them.
/// </summary>
[Flags]
public enum AFAnalysisRuleSupportedBehaviors
{
    None = AFAnalysisRuleBehaviors.None,
    SupportsRunningCase = AFAnalysisRuleBehaviors.SupportsRunningCase,
    SupportsStatePassing = AFAnalysisRuleBehaviors.SupportsStatePassing,
    OutputCorrectAfterSkipping = AFAnalysisRuleBehaviors.OutputCorrectAfterSkipping,
    SupportsRecoveringState = AFAnalysisRuleBehaviors.SupportsRecoveringState,
    /// <summary>
    /// The rule produces its results from events that arrive on their own schedule.
    /// </summary>
    AsynchronousEvent = 0x10,
    /// <summary>
    /// The rule can check a configuration before it is saved.
    /// </summary>
    SupportsConfigurationValidation = 0x20,
    /// <summary>
    /// The rule defines variables that an editor shows and reloads with its configuration.
    /// </summary>
    DefineVariables = 0x200,
}
