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
}
