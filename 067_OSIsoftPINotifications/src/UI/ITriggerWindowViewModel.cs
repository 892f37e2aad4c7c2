using NotificationsTriggerCriteriaUC;
using OSIsoft.AF.Notification;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Trigger window view model interface
    /// </summary>
    public interface ITriggerWindowViewModel
    {
        /// <summary>
        /// gets the trigger criteria View Model
        /// </summary>
        TriggerCriteriaViewModel TriggerCriteriaViewModel { get; }

        /// <summary>
        /// gets the trigger options container view model
        /// </summary>
        TriggerOptionsContainerViewModel TriggerOptionsContainerViewModel { get; }
    }
}
