using System.Diagnostics.CodeAnalysis;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AN.UI;

namespace OSIsoft.AN.Client
{
    /// <summary>
    /// Combines the configuration and security checks for creating analyses and templates.
    /// </summary>
    internal static class ValidationHelper
    {
        /// <summary>
        /// Determines whether is analysis creation currently supported for the specified source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="objectIdentifier">The object identifier.</param>
        /// <param name="configurationValidator">The supported configuration validator.</param>
        /// <param name="securityValidator">The validator of security.</param>
        /// <returns>Whether is analysis creation currently supported for the specified source.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "Security validator supports nulls.")]
        public static ANValidationResult CanCreateAnalyses(object source, IANObjectIdentifier objectIdentifier, IANConfigurationValidator configurationValidator, IANSecurityValidator securityValidator)
        {
            IANDatabaseInfo database = objectIdentifier.GetDatabaseInfo(source);
            // Configuration support is checked first; a failure is returned without any security
            // check. The resources pick the wording of the reason.
            ANValidationResult supportedResult = configurationValidator.SupportsAnalyses(database, new AnalysisUIResources());
            if (!supportedResult.HasPermission)
            {
                return supportedResult;
            }

            // Reached only when the configuration supports analyses.
            return securityValidator.CanWriteDatabaseAndAnalyses(source);
        }

        /// <summary>
        /// Determines whether is analysis-template creation currently supported for the specified source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="objectIdentifier">The object identifier.</param>
        /// <param name="operationValidator">The supported configuration validator.</param>
        /// <param name="securityValidator">The validator of security.</param>
        /// <returns>Whether is analysis creation currently supported for the specified source.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "Security validator supports nulls.")]
        public static ANValidationResult CanCreateAnalysisTemplates(object source, IANObjectIdentifier objectIdentifier, IANConfigurationValidator operationValidator, IANSecurityValidator securityValidator)
        {
            IANDatabaseInfo database = objectIdentifier.GetDatabaseInfo(source);
            // Same order as for analyses, using template wording.
            ANValidationResult supportedResult = operationValidator.SupportsAnalyses(database, new AnalysisTemplateUIResources());
            if (!supportedResult.HasPermission)
            {
                return supportedResult;
            }

            // Reached only when the configuration supports analyses.
            return securityValidator.CanWriteDatabaseAndAnalysisTemplates(source);
        }
    }
}
