using System;

namespace OSIsoft.AF.Asset;

/// <summary>
/// Flags for the methods a data reference supports; the values are spread out rather than
/// consecutive.
/// </summary>
[Flags]
public enum AFDataReferenceMethod
{
    None = 0x0000,
    GetValue = 0x0001,
    SetValue = 0x0002,
    GetValues = 0x0004,
    /// <summary>Reads the recorded values of its source (a PI point's archive).</summary>
    Recorded = 0x0008,
    /// <summary>Reads the snapshot (current value) of its source.</summary>
    Snapshot = 0x0010,
    /// <summary>Has input attributes it computes its value from (<see cref="AFDataReference.GetInputs"/>).</summary>
    GetInputs = 0x0020,
    /// <summary>Reads a single recorded value at a time with a retrieval mode.</summary>
    RecordedValue = 0x0040,
    /// <summary>Answers a value read in any time context (moment, range or none) the same way.</summary>
    GenericGetValue = 0x0080,
    /// <summary>Keeps the history of values written to the attribute.</summary>
    AddAttributeHistory = 0x0100,
    ZeroAndSpan = 0x0200,
    CreateConfig = 0x0400,
    /// <summary>The configuration changed and only logging of reads is wanted until it is saved.</summary>
    LogOnly = 0x0800,
    MultipleAttributes = 0x2000,
}
