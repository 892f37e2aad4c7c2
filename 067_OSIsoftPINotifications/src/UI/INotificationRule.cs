using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Time;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Which runtime status to display.
    /// </summary>
    public enum ANEffectiveRuntimeStatus
    {
        /// <summary>unknown</summary>
        Unknown,

        /// <summary>service is running</summary>
        Running,

        /// <summary>enabled but not running</summary>
        Enabled,

        /// <summary>currently stopping</summary>
        Stopping,

        /// <summary>currently starting</summary>
        Starting,

        /// <summary>disabled</summary>
        Disabled,

        /// <summary>stopped</summary>
        Stopped,

        /// <summary>error state</summary>
        Error,

        /// <summary>service has no service attached</summary>
        None,

        /// <summary>service status is not ready</summary>
        NotReady,

        /// <summary>new notification rule</summary>
        New,
    }

    /// <summary>
    /// UI interface to the notification rule
    /// </summary>
    public interface INotificationRule : IANObject, IAFNamedObject, INotifyPropertyChanged, IANTransactableObject
    {
        /// <summary>
        /// occurs when the the object is deleted
        /// </summary>
        event EventHandler Deleted;

        /// <summary>
        /// Name of the rule
        /// </summary>
        new string Name { get; set; } // new necessary b/c set is needed

        /// <summary>
        /// Description of the rule
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Trigger critera
        /// </summary>
        string TriggerCriteria { get; set; }

        /// <summary>
        /// indicates if the notification rule is read-only
        /// </summary>
        bool IsReadOnly { get; }

        /// <summary>
        /// gets the read-only reason string
        /// </summary>
        string ReadOnlyReason { get; }
        
        /// <summary>
        /// Status.
        /// </summary>
        AFStatus Status { get; set; }

        /// <summary>
        /// Get the effective runtime status.
        /// </summary>
        ANEffectiveRuntimeStatus EffectiveStatus { get; }

        /// <summary>
        /// Get the effective string for runtime status.
        /// </summary>
        string EffectiveStatusString { get; }

        /// <summary>
        /// ID
        /// </summary>
        Guid ID { get; }

        /// <summary>
        /// AF Database
        /// </summary>
        IANDatabase Database { get; }

        /// <summary>
        /// gets a value indicating if this analysis is coming from a template
        /// </summary>
        bool IsFromTemplate { get; }

        /// <summary>
        /// gets a value for whether or not this notification rule is targeting the element's template
        /// </summary>
        bool IsTargetingBaseElementTemplate { get; }

        /// <summary>
        /// gets a reference to the template that this rule is based on if it is a rule instance
        /// </summary>
        INotificationRule Template { get; }

        /// <summary>
        /// gets a value indicating if this rule is a template
        /// </summary>
        bool IsTemplate { get; }

        /// <summary>
        /// get the comma separated category string
        /// </summary>
        string CategoriesString { get; }

        /// <summary>
        /// Tool tip for displaying if the notification rule is checked out
        /// </summary>
        string CheckedOutTooltip { get; }

        /// <summary>
        /// Icon for displaying if the notification rule is checked out
        /// </summary>
        ImageSource CheckedOutIcon { get; }

        /// <summary>
        /// Can this notification rule be deleted
        /// </summary>
        bool CanDelete { get; }

        /// <summary>
        /// The reason cannot delete
        /// </summary>
        string CannotDeleteReason { get; }

        /// <summary>
        /// name of the target element or template
        /// </summary>
        string TargetName { get; }

        /// <summary>
        /// The name of the element
        /// </summary>
        string TargetPath { get; }

        /// <summary>
        /// Resend interval for this notification rule.
        /// </summary>
        TimeSpan ResendInterval { get; set; }

        /// <summary>
        /// Automatically create enabled
        /// </summary>
        bool CreateEnabled { get; set; }

        /// <summary>
        /// Nonrepetition
        /// </summary>
        TimeSpan NonrepetitionInterval { get; set; }

        /// <summary>
        /// Gets the MultiTriggerOption for this notification rule.
        /// </summary>
        AFMultiTriggerEventOption MultiTriggerOption { get; set; }

        /// <summary>
        /// Subscriptions of this notification rule
        /// </summary>
        AFNotificationRuleSubscribers Subscriptions { get; }

        /// <summary>
        /// view model for the scheduling tab
        /// </summary>
        SubscriptionsAndContactsViewModel SubscriptionsAndContactsViewModel { get; }

        /// <summary>
        /// scheduling coordinator - its just easier to drive some of the Trigger tab interaction from here IMHO
        /// </summary>
        TriggerWindowViewModel TriggerWindowViewModel { get; }

        /// <summary>
        /// Property holding the start/stop commands.
        /// </summary>
        IRunStopNotificationsCommands RunStopNotificationsCommands { get; }

        /// <summary>
        /// Property just to share the configuration settings for sending message.
        /// </summary>
        MessageViewModel MessageViewModel { get; }

        /// <summary>
        /// Get the format manager for the notifcation rule.
        /// </summary>
        IMessageFormatManager MessageFormatManager { get; }

        /// <summary>
        /// Get the trigger event frame viewmodel
        /// </summary>
        EventFrameViewModel EffectiveEventFrameViewModel { get; set; }

        /// <summary>
        /// Get the trigger event frame viewmodel
        /// </summary>
        EventFrameViewModel SuggestedEventFrameViewModel { get; set; }

        /// <summary>
        /// Delete the object.
        /// </summary>
        void Delete();

        /// <summary>
        /// Write the changes to the AF Database
        /// </summary>
        void WriteChangesToAF();

        /// <summary>
        /// Reload the object and revert back to original AF Target.
        /// </summary>
        /// <param name="getServerChanges">detects if its ok to reload changes from server if checked out to the current state.</param>
        void Reload(bool getServerChanges);
    }
}
