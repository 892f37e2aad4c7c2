/*
 * Combines security checks on an AF object and converts their outcome for WPF validation. Each Can
 * method checks write access to the owning database first and returns that result unchanged if it
 * fails. The rule or template check therefore runs only after database access has been granted.
 */
using System.Windows.Controls;

namespace OSIsoft.PINotifications.UI
{
    internal static class ANSecurityValidatorExtensions
    {
        public static ANValidationResult CanWriteDatabaseAndNotificationRules(this IANSecurityValidator securityValidator, object afObject)
        {
            var result = securityValidator.CanWriteOwningDatabase(afObject);
            if (!result.HasPermission)
            {
                return result;
            }
            return securityValidator.CanWriteNotificationRules(afObject);
        }

        public static ANValidationResult CanWriteDatabaseAndNotificationRuleTemplates(this IANSecurityValidator securityValidator, object afObject)
        {
            var result = securityValidator.CanWriteOwningDatabase(afObject);
            if (!result.HasPermission)
            {
                return result;
            }
            return securityValidator.CanWriteNotificationRuleTemplates(afObject);
        }

        /// <summary>
        /// Maps a granted result to ValidResult, and a denied one to an invalid result whose error
        /// content is the localized reason.
        /// </summary>
        public static ValidationResult ToValidationResult(this ANValidationResult validationResult)
        {
            if (validationResult.HasPermission)
            {
                return ValidationResult.ValidResult;
            }
            return new ValidationResult(false, validationResult.LocalizedReason);
        }
    }
}
