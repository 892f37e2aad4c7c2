using OSIsoft.AF;
using OSIsoft.AF.Search;

namespace OSIsoft.PINotifications.UI
{
    using OSIsoft.AF;
    using OSIsoft.AF.Search;

    /// <summary>
    /// Notification Rule Factory interface
    /// </summary>
    public interface INotificationRuleFactory
    {
        /// <summary>
        /// Creates a notification rule
        /// </summary>
        /// <returns>A new (unsaved) notification rule with defaults values.  This method does not set the REquired
        /// properties of name or target.</returns>
        INotificationRule CreateNotificationRule();

        /// <summary>
        /// Determines if the current user can create a notification rule.
        /// </summary>
        /// <returns>A ANValidationResult is returned indicating either ok or the issues.</returns>
        ANValidationResult CanWriteAndNotificationRulesCollection();
    }
}
