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
    /// <summary>
    /// The rule only writes its outputs and keeps no results of its own.
    /// </summary>
    WriteOutputsOnly = 0x40,
    /// <summary>
    /// The rule gives no result for each trigger.
    /// </summary>
    NoResultsPerTrigger = 0x80,
    /// <summary>
    /// The rule's results cannot be modified with force.
    /// </summary>
    NoModifyResultsWithForce = 0x100,
    /// <summary>
    /// The rule aggregates the values of many attributes (a rollup over a search).
    /// </summary>
    Aggregatable = 0x400,
    /// <summary>
    /// The rule's outputs may be written to attributes that are also written by others.
    /// </summary>
    WritableOutputs = 0x800,
    /// <summary>
    /// The rule sets the timestamps of its outputs itself.
    /// </summary>
    UserDefinedOutputTimestamp = 0x1000,
    /// <summary>
    /// The rule reads its inputs itself.
    /// </summary>
    UserDefinedInputRetrieval = 0x2000,
}
