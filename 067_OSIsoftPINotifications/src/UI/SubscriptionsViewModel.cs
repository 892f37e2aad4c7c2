/*
 * Shows the subscriptions of the notification rule that is selected in the PI System Explorer
 * context as a list of subscriber nodes, and keeps that list in step with the rule's own
 * Subscriptions collection. Adding or removing a subscriber changes the rule first and then the
 * node list. Failures are logged and shown in an error dialog rather than thrown. Commands built
 * in the constructor handle unsubscribing, opening a message format for editing through an event
 * aggregator message, and making columns visible in per-object user settings.
 */
using NLog.Fluent;
using OSIsoft.AF.Notification;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using OSIsoft.AN.UI.WPF;
using OSIsoft.AN;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// ViewModel of PE Notification Subscriptions
    /// </summary>
    public class SubscriptionsViewModel : ViewModelBase, ISubscriptionsViewModel
    {
        /// <summary>
        /// Shared by all instances and written to only from the catch blocks of the add and remove
        /// methods.
        /// </summary>
        private static readonly NLog.Logger _Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Supplies the selected notification and the event aggregator; set once and never
        /// replaced.
        /// </summary>
        private IPISystemExplorerContext _pseContext; //PE State
        /// <summary>
        /// Read from the context once in the constructor, so a later change of selection in the
        /// context does not change which rule this instance edits.
        /// </summary>
        private INotificationRule _notification;
        /// <summary>
        /// Holds one node per subscription of the rule; the add and remove methods update it
        /// together with the rule.
        /// </summary>
        private ObservableCollection<ITreeNodeViewModel> _subscriptionNodes;
        private ITreeNodeViewModel _selectedNotificationContact;
        /// <summary>
        /// Assigned only when the selected notification has an underlying AF object; otherwise it
        /// stays null.
        /// </summary>
        private ANVisibleColumnsUserSettings _columnSettings;

        /// <summary>
        /// Constructor for SubscriptionsViewModel.
        /// </summary>
        /// <param name="pseContext"></param>
        public SubscriptionsViewModel(IPISystemExplorerContext pseContext)
        {
            if (pseContext == null)
                throw new ArgumentNullException(nameof(pseContext));

            _pseContext = pseContext;

            _notification = pseContext.SelectedNotification; // This is not NotificationRuleTemplate
            // Each existing subscription is wrapped in a NotificationSubscriberItemViewModel that
            // shares this context, in the order of the rule's Subscriptions.
            _subscriptionNodes = new ObservableCollection<ITreeNodeViewModel>(_notification.Subscriptions.Select(c => new NotificationSubscriberItemViewModel(c, _pseContext)));

            if (pseContext.SelectedNotification != null && ((IANObject)pseContext.SelectedNotification).AFObject != null)
            {
                // The settings are keyed by the identity of the underlying AF object, so the
                // visible columns are remembered for each notification object.
                _columnSettings = new ANVisibleColumnsUserSettings(((IANObject)pseContext.SelectedNotification).AFObject.Identity);
            }

            // The command can run only when the selection is a top-level subscriber node;
            // NewValidationResult then decides, with a reason when editing is blocked. Listing
            // SelectedNotificationRuleSubscriber in propertiesToUpdateOn makes the enabled state
            // refresh whenever the selection changes.
            this.DeleteSubscriptionCommand = new ANCommand(
                displayName: LocalizedResources.N_Unsubscribe,
                executionAction: (unused) => { RemoveSelectedSubscription(); },
                canExecute: (unused) => { return SelectedNotificationRuleSubscriber != null && (SelectedNotificationRuleSubscriber as NotificationSubscriberItemViewModel).IsTopLevel ? NewValidationResult() : ANCommand.InvalidResult; },
                objectToObserve: this,
                propertiesToUpdateOn: new string[] { nameof(this.SelectedNotificationRuleSubscriber) });

            // Changes nothing locally: it raises EditSelectedFormat with the format and the rule
            // ID for whichever listener opens the editor, and does nothing when the rule has no
            // message view model.
            this.EditSelectedFormatCommand = new DelegateCommand<MessageFormatViewModel>((MessageFormatViewModel parameter) =>
            {
                if (this.Notification.MessageViewModel != null)
                {
                    _pseContext.EventAggregator.RaiseEvent<EditSelectedFormat>(new EditSelectedFormat()
                    {
                        SelectedFormat = parameter,
                        OwnerNotificationRuleId = _notification.ID
                    });
                }
            });

            // Creates a format for the subscriber's delivery channel, selects it on that
            // subscriber and raises the same edit event as EditSelectedFormatCommand. The command
            // reports itself runnable when the parameter is null or when the subscriber's CanEdit
            // is true.
            this.AddNewFormatCommand = new DelegateCommand<NotificationSubscriberItemViewModel>(
                (NotificationSubscriberItemViewModel subscriberVm) => 
                {
                    if (this.Notification.MessageViewModel != null)
                    {
                        Guid? deliveryChannelPluginId = subscriberVm.NotificationContactInfo.DeliveryChannelPluginId;
                        // A contact with no delivery channel plug-in ID gets no new format and no
                        // event.
                        if (deliveryChannelPluginId.HasValue)
                        {
                            MessageFormatViewModel newFormat = this.Notification.MessageViewModel.NewFormat(deliveryChannelPluginId.Value, subscriberVm.NotificationSubscriberObject);
                            subscriberVm.SelectedFormat = newFormat;
                            _pseContext.EventAggregator.RaiseEvent<EditSelectedFormat>(new EditSelectedFormat()
                            {
                                SelectedFormat = newFormat,
                                OwnerNotificationRuleId = _notification.ID
                            });
                        }
                    }
                },
                (NotificationSubscriberItemViewModel subscriberVm) => subscriberVm == null || subscriberVm.CanEdit);

            ShowAllColumnsCommand = new DelegateCommand((object _) =>
            {
                // The keys are copied with ToList before the loop, so the loop does not enumerate
                // the dictionary it is writing to. Every key that starts with "Subscriptions" is
                // set to visible; other keys keep their values.
                foreach (string key in VisibleColumnsDictionary.Keys.Where(key => key.StartsWith("Subscriptions")).ToList())
                {
                    VisibleColumnsDictionary[key] = true;
                }
            });
        }

        /// <summary>
        /// DeleteSubscription Command
        /// </summary>
        public ICommand DeleteSubscriptionCommand { get; private set; }

        /// <summary>
        /// For editing the selected format tab.
        /// </summary>
        public ICommand EditSelectedFormatCommand { get; private set; }

        /// <summary>
        /// For adding new a new message format tab.
        /// </summary>
        public ICommand AddNewFormatCommand { get; private set; }

        /// <summary>
        /// For Showing all columns
        /// </summary>
        public ICommand ShowAllColumnsCommand { get; private set; }

        /// <summary>
        /// Provides text on # subscriptions
        /// </summary>
        public string SubscriptionsCountText
        {
            get
            {
                // The count comes from the rule's Subscriptions, not from the node list; only the
                // format string differs between template and non-template rules.
                if (_notification.IsTemplate)
                    return string.Format(LocalizedResources.N_SubscriptionsCountTextTemplate, _notification.Subscriptions.Count);
                else
                    return string.Format(LocalizedResources.N_SubscriptionsCountText, _notification.Subscriptions.Count);
            }
        }

        /// <summary>
        /// If notification can be edited, false for non-template mode
        /// </summary>
        public bool CanEdit
        {
            get
            {
                return !this.Notification.IsReadOnly;
            }
        }

        /// <summary>
        /// Reason why notification cannot be edited. Currently only used if in non-template mode
        /// </summary>
        public string CannotEditReason
        {
            get
            {
                return this.Notification.ReadOnlyReason;
            }
        }

        /// <summary>
        /// Notification
        /// </summary>
        public INotificationRule Notification
        {
            get
            {
                return _notification;
            }
        }

        /// <summary>
        /// Setting this raises a property change, which makes DeleteSubscriptionCommand re-evaluate
        /// whether it can run.
        /// </summary>
        public ITreeNodeViewModel SelectedNotificationRuleSubscriber
        {
            get
            {
                return _selectedNotificationContact;
            }
            set
            {
                SetAndRaise(ref _selectedNotificationContact, value);
            }
        }

        public bool CanEditSelectedNotificationRuleSubscriber
        {
            get
            {
                // Casts the selection without a check; it is reached from NewValidationResult,
                // which runs only after the delete command has confirmed that a top-level
                // subscriber node is selected.
                return ((NotificationSubscriberItemViewModel) (SelectedNotificationRuleSubscriber)).CanEdit;
            }
        }

        /// <summary>
        /// A way to manage Viewmodel subscriberNodes
        /// </summary>
        public ObservableCollection<ITreeNodeViewModel> SubscriptionsNodes
        {
            get
            {
                return _subscriptionNodes;
            }
        }

        public ObservableDictionary<string, bool> VisibleColumnsDictionary
        {
            get
            {
                // This is the same dictionary that ShowAllColumnsCommand writes to, so bindings on
                // it see those changes.
                return this._columnSettings.Settings;
            }
        }

        /// <summary>
        /// Add notification contact template as a subscription
        /// </summary>
        /// <param name="notificationContactTemplate">notification contact template to add as subscriber</param>
        public void AddSubscription(AFNotificationContactTemplate notificationContactTemplate)
        {
            try
            {
                // Duplicates are detected by name against the node list, not the rule, using exact
                // string equality. For example, an existing node named "Ops" blocks another
                // template named "Ops", but not one named "ops".
                bool exists = this.SubscriptionsNodes.Select(node => node.Name).Contains(notificationContactTemplate.Name);
                if (!exists)
                {
                    // The rule is changed first, and the node wraps the subscriber object that Add
                    // returns; if Add throws, no node is added.
                    var notificationRuleSubscriber = this._notification.Subscriptions.Add(notificationContactTemplate);
                    this.SubscriptionsNodes.Add(new NotificationSubscriberItemViewModel(notificationRuleSubscriber, this._pseContext));
                }
                else
                {
                    ANDrawingHelper.DisplayErrorMessage(null, null, null, LocalizedResources.E_ContactAlreadyExists);
                }
            }
            catch (Exception ex)
            {
                _Logger.Error().Message("Could not add nct {0} to subscriptions", notificationContactTemplate).Exception(ex).Write();
                ANDrawingHelper.DisplayErrorMessage(null, LocalizedResources.E_UnableToAddSubscription, null, ex);
            }
        }

        /// <summary>
        /// Turns a virtual contact template into a real internal one and subscribes it. The new
        /// name is the virtual name with "*" appended, so "Ops" becomes "Ops*". The delivery
        /// channel plug-in is looked up by ID in the contact's PI System. The contact is applied
        /// and the template checked in before AddSubscription runs its duplicate-name check.
        /// </summary>
        public void AddInternalSubscription(VirtualNotificationContactTemplateViewModel virtualNotificationContactTemplate)
        {
            try
            {
                var contact = virtualNotificationContactTemplate.Contact;

                var namedContactTemplate = new AFNotificationContactTemplate(contact, virtualNotificationContactTemplate.Name + "*");

                namedContactTemplate.IsInternal = true;
                // Sets the contact type to the enum's default value.
                namedContactTemplate.ContactType = default(AFNotificationContactType);
                namedContactTemplate.DeliveryChannelPlugIn = contact.PISystem.DeliveryChannelPlugIns[virtualNotificationContactTemplate.DeliveryChannelId];

                // The contact's changes are applied before the new template is checked in.
                contact.ApplyChanges();
                namedContactTemplate.CheckIn();

                this.AddSubscription(namedContactTemplate);
            }
            catch (Exception ex)
            {
                _Logger.Error().Message("Could not add virtual notification contact template: {0}", virtualNotificationContactTemplate.Name).Exception(ex).Write();
                ANDrawingHelper.DisplayErrorMessage(null, LocalizedResources.E_UnableToAddInternalSubscription, null, ex);
            }
        }

        /// <summary>
        /// Remove selected subscription
        /// </summary>
        public void RemoveSelectedSubscription()
        {
            // Read before the try block so that the catch block can log the subscriber's name; the
            // cast expects the selection to be a NotificationSubscriberItemViewModel.
            AFNotificationRuleSubscriber notificationSubscriberObject = ((NotificationSubscriberItemViewModel)SelectedNotificationRuleSubscriber).NotificationSubscriberObject;
            try
            {
                // The rule is changed before the node list; if removal from the rule throws, the
                // node stays visible and the error is shown.
                this._notification.Subscriptions.Remove(notificationSubscriberObject);
                this.SubscriptionsNodes.Remove(this.SelectedNotificationRuleSubscriber);
            }
            catch (Exception e)
            {
                _Logger.Error().Message("Could not remove subscription contact template: {0}", notificationSubscriberObject.Name).Exception(e).Write();
                ANDrawingHelper.DisplayErrorMessage(null, null, null, e);
            }
        }

        /// <summary>
        /// Rule-level read-only is tested first and reported with the rule's own reason. Only after
        /// that is subscriber-level editability tested. In both failing cases the first argument is
        /// the false flag that was just tested.
        /// </summary>
        private ValidationResult NewValidationResult()
        {
            if (!this.CanEdit)
            {
                return new ValidationResult(this.CanEdit, this.CannotEditReason);
            }
            else if (!this.CanEditSelectedNotificationRuleSubscriber)
            {
                // Subscriber node was created from template.
                return new ValidationResult(this.CanEditSelectedNotificationRuleSubscriber, LocalizedResources.N_CreatedFromTemplate);
            }
            else
            {
                return ValidationResult.ValidResult;
            }
        }
    }
}
