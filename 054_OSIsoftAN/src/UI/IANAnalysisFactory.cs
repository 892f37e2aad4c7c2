/*
 * Creates configurable analyses tagged with a telemetry action source, wraps existing AF objects,
 * and checks write access.
 */
using OSIsoft.AF;

namespace OSIsoft.AN.UI
{
    internal interface IANAnalysisFactory
    {
        IANAnalysisConfigurable CreateAnalysis(UITelemetry.ActionSource source);

        IANAnalysisConfigurable GetANAnalysis(AFObject analysis);

        ANValidationResult CanWriteDatabaseAndAnalysesCollection();
    }
}
