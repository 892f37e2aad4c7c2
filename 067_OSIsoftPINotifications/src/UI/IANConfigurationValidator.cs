using System.Windows.Forms;

namespace OSIsoft.PINotifications.UI
{
    using OSIsoft.AF;
    using OSIsoft.AF.Asset;
    using OSIsoft.AF.Notification;
    using OSIsoft.AF.Search;

    /// <summary>
    /// The interface validator interface
    /// </summary>
    interface IANConfigurationValidator
    {
        /// <summary>
        /// Determines if the configuration supports notifications.
        /// </summary>
        /// <param name="database">IAN database.</param>
        /// <param name="resources">Message resource.</param>
        /// <returns>ANValidationResult indicating support or message of failure</returns>
        ANValidationResult SupportsNotifications(IANDatabaseInfo database, INotificationUIResources resources);
    }
}
