/*
 * Extension methods that chain the database and analysis write checks into one ANValidationResult,
 * and turn such a result into a WPF ValidationResult for binding validation.
 */
using System.Windows.Controls;

namespace OSIsoft.AN.UI
{
    internal static class ANSecurityValidatorExtensions
    {
        /// <summary>
        /// The owning database is checked first and its failure is returned unchanged, so the
        /// analyses check runs only when the database is writable.
        /// </summary>
        public static ANValidationResult CanWriteDatabaseAndAnalyses(this IANSecurityValidator securityValidator, object afObject)
        {
            ANValidationResult validationResult = securityValidator.CanWriteOwningDatabase(afObject);
            if (!validationResult.HasPermission)
            {
                return validationResult;
            }
            return securityValidator.CanWriteAnalyses(afObject);
        }

        /// <summary>
        /// Same order as above, with analysis templates in place of analyses.
        /// </summary>
        public static ANValidationResult CanWriteDatabaseAndAnalysisTemplates(this IANSecurityValidator securityValidator, object afObject)
        {
            ANValidationResult validationResult = securityValidator.CanWriteOwningDatabase(afObject);
            if (!validationResult.HasPermission)
            {
                return validationResult;
            }
            return securityValidator.CanWriteAnalysisTemplates(afObject);
        }

        public static ValidationResult ToValidationResult(this ANValidationResult validationResult)
        {
            if (validationResult.HasPermission)
            {
                return System.Windows.Controls.ValidationResult.ValidResult;
            }
            // A failure carries the localized reason as its error content; the invariant-culture
            // reason is not used here.
            return new ValidationResult(false, validationResult.LocalizedReason);
        }
    }
}
