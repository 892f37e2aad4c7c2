namespace OSIsoft.AF.Analysis;

/// <summary>
/// Role of an attribute variable in an analysis.
/// </summary>
public enum AFAttributeVariableType
{
    Input,
    OptionalInput,
    Output,
    Intermediate,

    /// <summary>An input that must be resolved: the same value as <see cref="Input"/>.</summary>
    RequiredInput = Input,
}
