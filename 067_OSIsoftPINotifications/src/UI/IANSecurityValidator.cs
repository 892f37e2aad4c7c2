using System;
// ReSharper disable once RedundantUsingDirective

namespace OSIsoft.PINotifications.UI
{
    using System;

    using OSIsoft.AF;

    /// <summary>
    /// The UI security validator interface
    /// </summary>
    public interface IANSecurityValidator
    {
        /// <summary>
        /// Validates if can write formats.
        /// </summary>
        /// <param name="afObject">The AF Object.</param>
        /// <returns>ANValidationResult</returns>
        ANValidationResult CanWriteOwningDatabase(object afObject);

        /// <summary>
        /// Validates if can write analysis categories for either a notification rule or template.
        /// </summary>
        /// <param name="afObject">The notification rule.</param>
        /// <returns>ANValidationResult</returns>
        ANValidationResult CanWriteCategories(object afObject);

        /// <summary>
        /// Validates if Notification Rule can be written.
        /// </summary>
        /// <param name="afObject">The notification rule.</param>
        /// <returns>ANValidationResult</returns>
        ANValidationResult CanWriteNotificationRules(object afObject);

        /// <summary>
        /// Validates if Notification Rule Template can be written.
        /// </summary>
        /// <param name="afObject">The notification rule.</param>
        /// <returns>ANValidationResult</returns>
        ANValidationResult CanWriteNotificationRuleTemplates(object afObject);

        /// <summary>
        /// Validates if AFobject can be edited. This method can be used  for AFAnalyses and AFNotifcationRules.
        /// </summary>
        /// <typeparam name="T">The AFObject type</typeparam>
        /// <param name="afObject">The AF Object.</param>
        /// <returns>ANValidationResult</returns>
        ANValidationResult CanEditDatabaseObject<T>(T afObject) where T : AFObject, IAFTransactable, IAFNamedObject;

        /// <summary>
        /// Validates if AFobject can be deleted. This method can be used for AFAnalyses and AFNotifcationRules.
        /// </summary>
        /// <typeparam name="T">The AFObject type</typeparam>
        /// <param name="afObject">The AF Object.</param>
        /// <returns>ANValidationResult</returns>
        ANValidationResult CanDeleteDatabaseObject<T>(T afObject) where T : AFObject, IAFSecurable, IAFTransactable, IAFNamedObject;

        /// <summary>
        /// Validates if the UI can create a notification rule or analysis instance for a given target.
        /// </summary>
        /// <typeparam name="T">The AFObject type</typeparam>
        /// <param name="afObject">The AF Object.</param>
        /// <returns>ANValidationResult</returns>
        ANValidationResult CanEdit<T>(T afObject) where T : AFObject, IAFTransactable, IAFNamedObject;

        /// <summary>
        /// Validates if audit trails can be viewed.
        /// </summary>
        /// <param name="piSystem">The AF PISystem.</param>
        /// <returns>ANValidationResult</returns>
        ANValidationResult CanViewAuditTrail(PISystem piSystem);
    }
}
