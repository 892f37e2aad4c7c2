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
    // The behaviors below are those of rules run through the state API (DefineVariables, Initialize,
    // Run(IAFAnalysisRuleState)); a rule declaring any of them therefore supports state passing.
    /// <summary>
    /// The rule only writes its outputs and keeps no results of its own.
    /// </summary>
    WriteOutputsOnly = SupportsStatePassing | 0x40,
    /// <summary>
    /// The rule gives no result for each trigger.
    /// </summary>
    NoResultsPerTrigger = SupportsStatePassing | 0x80,
    /// <summary>
    /// The rule's results cannot be modified with force.
    /// </summary>
    NoModifyResultsWithForce = SupportsStatePassing | 0x100,
    /// <summary>
    /// The rule aggregates the values of many attributes (a rollup over a search).
    /// </summary>
    Aggregatable = SupportsStatePassing | 0x400,
    /// <summary>
    /// The rule's outputs may be written to attributes that are also written by others.
    /// </summary>
    WritableOutputs = SupportsStatePassing | 0x800,
    /// <summary>
    /// The rule sets the timestamps of its outputs itself.
    /// </summary>
    UserDefinedOutputTimestamp = SupportsStatePassing | 0x1000,
    /// <summary>
    /// The rule reads its inputs itself.
    /// </summary>
    UserDefinedInputRetrieval = SupportsStatePassing | 0x2000,
}
