/*
 * Subscription editor contract for one notification rule: a tree of subscriber nodes with a
 * selected node, commands to delete subscriptions and to add or edit formats, edit permission with
 * its reason, and methods to add a subscription from a contact template or remove the selected
 * one.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;
using OSIsoft.AF;
using OSIsoft.AF.Notification;
using OSIsoft.PINotifications.Formatting;
using OSIsoft.PINotifications.DuckTypes;

namespace OSIsoft.PINotifications.UI
{
    interface ISubscriptionsViewModel
    {
        ICommand DeleteSubscriptionCommand { get; }
        ICommand AddNewFormatCommand { get; }
        ICommand EditSelectedFormatCommand { get; }

        INotificationRule Notification { get; }
        ITreeNodeViewModel SelectedNotificationRuleSubscriber { get; set; }
        ObservableCollection<ITreeNodeViewModel> SubscriptionsNodes { get; }
        bool CanEdit { get; }
        string CannotEditReason { get; }

        void AddSubscription(AFNotificationContactTemplate notificationContactTemplate);
        void RemoveSelectedSubscription();
    }
}
