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
    /// An attribute whose values the rule reads itself (over its input ranges): resolved and
    /// handed over as <see cref="Data"/>, the attribute's AFData.
    /// </summary>
    Value = 8,
    /// <summary>
    /// The rule's configuration input that the editor maps to a data reference; never resolved.
    /// </summary>
    DataReference = 9,
    /// <summary>
    /// The values of the attributes a search path (with wildcards) matches, read as
    /// <see cref="MultipleValues"/>.
    /// </summary>
    AttributeAndStaticValues = MultipleValues,
    /// <summary>
    /// The current value of an attribute, read as <see cref="SingleValue"/>.
    /// </summary>
    Snapshot = SingleValue,
}
