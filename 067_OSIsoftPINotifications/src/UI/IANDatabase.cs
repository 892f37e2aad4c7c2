using System.Collections.Generic;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;

namespace OSIsoft.PINotifications.UI
{
    using System.Collections.Generic;

    using OSIsoft.AF;
    using OSIsoft.AF.Asset;
    using OSIsoft.AF.Notification;
    using OSIsoft.AF.Search;
    using OSIsoft.AF.UI;

    /// <summary>
    /// UI Database interface
    /// </summary>
    public interface IANDatabase : IANObject, IANDatabaseInfo
    {
        /// <summary>
        /// Get the Notification Rule Categories
        /// </summary>
        IANCategories NotificationRuleCategories { get; }

        /// <summary>
        /// Get / Set the plugin navigator
        /// </summary>
        IPlugInNavigation PlugInNavigator { get; set; }

        /// <summary>
        /// Create a new notification rule object
        /// </summary>
        /// <param name="element">target element</param>
        /// <returns>Notification rule</returns>
        INotificationRule CreateNotificationRule(AFElement element);

        /// <summary>
        /// Create a new notification rule template object
        /// </summary>
        /// <param name="elementTemplate">target element template</param>
        /// <returns>Notification rule</returns>
        INotificationRule CreateNotificationRuleTemplate(AFElementTemplate elementTemplate);

        /// <summary>
        /// Return notification rules for a target.
        /// </summary>
        /// <param name="target">AF target</param>
        /// <returns>A collection of notification rules</returns>       
        NotificationRulesViewModel GetNotificationRulesForTarget(AFObject target);

        /// <summary>
        /// Gets available event frame templates
        /// </summary>
        /// <returns>Avalible templates</returns>
        IReadOnlyList<EventFrameViewModel> GetEventFrameTemplates();

        /// <summary>
        /// Gets available event frame categories
        /// </summary>
        /// <returns>Available categories</returns>
        IReadOnlyList<CategoryViewModel> GetElementCategories();
    }
}
