/*
 * Internal two-value mode; TargetOnly is 0 and so the default value.
 */
namespace OSIsoft.AF.Analysis;

internal enum AFAnalysisRuleTargetLoadMode
{
    TargetOnly,
    Children,
}
