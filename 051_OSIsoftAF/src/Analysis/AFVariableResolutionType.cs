/*
 * Internal outcome codes for resolving a variable; Unknown is zero, so an unset field reads
 * Unknown.
 */
namespace OSIsoft.AF.Analysis;

internal enum AFVariableResolutionType
{
    Unknown,
    ResolutionSuppressed,
    NoMappingConfigurationFound,
    VariableMappingByID,
    VariableMappingByPath,
    ExplicitlyProvidedVariableMapping,
    ExplicitlyProvidedItem,
    MappingNotSupportedByVariableType,
    ExceptionEncountered,
}
