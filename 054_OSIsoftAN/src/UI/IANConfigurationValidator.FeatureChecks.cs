/*
 * Feature checks against a database or a PI system. The Supports... methods that take a database
 * return ANValidationResult, while the others return plain bools. SupportsAnalyses alone also
 * takes UI resources, and the last two take an IANPISystem instead of a database.
 */
namespace OSIsoft.AN.UI
{
    internal interface IANConfigurationValidator
    {
        ANValidationResult SupportsAnalyses(IANDatabaseInfo database, IAnalysisUIResources resources);

        ANValidationResult SupportsOutputTimeOverride(IANDatabase database);

        ANValidationResult SupportsTemplateCreateEnabled(IANDatabase database);

        ANValidationResult SupportsAutoRecalculation(IANDatabase database);

        bool AnalysisServiceSupportsAutoRecaculation(IANDatabase database);

        bool AnalysisServiceSupportsOutputTimeOverride(IANDatabase database);

        bool AnalysisServiceSupportsOutputTimeOverrideFromVariable(IANDatabase database);

        bool SupportsNewSearch(IANDatabase database);

        bool SupportsNotificationServiceStatusCalls(IANPISystem piSystem);

        bool MustCheckDatabasePermissions(IANPISystem piSystem);
    }
}
