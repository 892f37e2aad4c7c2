using OSIsoft.AF.Notification;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Trigger token view model object
    /// </summary>
    public interface ITriggerTokenViewModel
    {
        /// <summary>
        /// the input operator
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// the recieve type
        /// </summary>
        string Value { get; }

        /// <summary>
        /// summary type
        /// </summary>
        string Operator { get; }

        /// <summary>
        /// Determine if the trigger token view model is valid
        /// </summary>
        bool IsValid { get; }
    }
}
