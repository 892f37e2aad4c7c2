/*
 * Holds what rule and template view models share, while subclasses map the abstract members onto
 * their own AF object. It builds the pane view models (subscriptions, trigger window, formats,
 * message) lazily and keeps them. It derives read-only state, delete permission and reasons from
 * the subclass's CanWrite, and works out an effective status from the configured status plus
 * runtime status messages. The run and stop commands set the status and write it to AF
 * immediately. Reload discards the format-based view models so they are rebuilt on next use.
 */
using System;
using System.Windows.Input;
using System.Windows.Media;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Notification;
using OSIsoft.AN.UI.WPF;
using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// What a notification rule (NotificationRule) and a notification rule template (NotificationRuleTemplate) show
    /// alike: the view models of their panes, status, security and the run/stop commands. The AF object's own
    /// members are read and written by the two subclasses.
    /// </summary>
    public abstract class NotificationRuleBase : ViewModelBase, INotificationRule, IRunStopNotificationsCommands
    {
        /// <summary>
        /// Only pseContext and afObject are checked for null; database may be null, in which case
        /// Database returns null.
        /// </summary>
        private readonly IPISystemExplorerContext _pseContext;
        private readonly IANDatabase _database;
        private readonly AFObject _afObject;
        private SubscriptionsAndContactsViewModel _subscriptionsAndContacts;
        private TriggerWindowViewModel _triggerWindow;
        private MessageViewModel _messageViewModel;
        private IMessageFormatManager _formatManager;
        /// <summary>
        /// Last runtime status received for this object's ID; it stays null until
        /// HandleRuntimeStatus receives a matching message.
        /// </summary>
        private RuntimeStatus _runtimeStatus;

        protected NotificationRuleBase(IPISystemExplorerContext pseContext, IANDatabase database, AFObject afObject)
        {
            if (pseContext == null)
                throw new ArgumentNullException(nameof(pseContext));
            if (afObject == null)
                throw new ArgumentNullException(nameof(afObject));
            _pseContext = pseContext;
            _database = database;
            _afObject = afObject;
            if (pseContext.EventAggregator != null)
            {
                // The subscription is weak, so the event aggregator alone does not keep this view
                // model alive.
                pseContext.EventAggregator.Subscribe<UpdatedRuntimeStatus>(HandleRuntimeStatus, ThreadOption.Default, ReferenceStrength.Weak);
            }
        }

        public event EventHandler Deleted;

        protected IPISystemExplorerContext PSEContext => _pseContext;

        public AFObject AFObject => _afObject;

        public abstract string Name { get; set; }

        public abstract string Description { get; set; }

        public abstract string TriggerCriteria { get; set; }

        public abstract AFStatus Status { get; set; }

        public abstract TimeSpan ResendInterval { get; set; }

        public abstract bool CreateEnabled { get; set; }

        public abstract TimeSpan NonrepetitionInterval { get; set; }

        public abstract AFMultiTriggerEventOption MultiTriggerOption { get; set; }

        public abstract AFNotificationRuleSubscribers Subscriptions { get; }

        public abstract string CategoriesString { get; }

        public abstract bool IsFromTemplate { get; }

        public abstract INotificationRule Template { get; }

        public abstract bool IsTemplate { get; }

        /// <summary>
        /// Set by NotificationRuleTemplate for templates of a base element template; it makes
        /// IsReadOnly true and CanDelete false whatever the permissions are.
        /// </summary>
        public bool IsTargetingBaseElementTemplate { get; set; }

        public abstract string TargetName { get; }

        public abstract string TargetPath { get; }

        public abstract bool IsCheckedOutToMe { get; }

        protected abstract AFCheckOutInfo CheckOutInfo { get; }

        protected abstract bool IsNewObject { get; }

        protected abstract IMessageFormatContext CreateFormatContext();

        protected abstract ANValidationResult CanWrite();

        protected abstract void DeleteAFObject();

        public abstract void WriteChangesToAF();

        public abstract void CheckIn();

        protected abstract void Refresh();

        public Guid ID => _afObject.ID;

        public IANDatabase Database => _database;

        /// <summary>
        /// CanWrite runs again on every read, so permission changes show without a reload.
        /// </summary>
        public bool IsReadOnly => !CanWrite().HasPermission || IsTargetingBaseElementTemplate;

        public virtual string ReadOnlyReason
        {
            get
            {
                ANValidationResult result = CanWrite();
                // Only a missing permission gives a reason; read-only state caused by
                // IsTargetingBaseElementTemplate gives an empty string here.
                return result.HasPermission ? string.Empty : result.LocalizedReason;
            }
        }

        public ANEffectiveRuntimeStatus EffectiveStatus
        {
            get
            {
                if (IsNewObject)
                    return ANEffectiveRuntimeStatus.New;
                // The service's runtime status of an enabled rule tells more than its configured status.
                ANEffectiveRuntimeStatus runtime;
                // Runtime status is parsed ignoring case, so "enabled" becomes
                // ANEffectiveRuntimeStatus.Enabled. A string that names no value, or a rule that
                // is not enabled, falls back to the switch on the configured status.
                if (Status == AFStatus.Enabled && _runtimeStatus != null && Enum.TryParse(_runtimeStatus.Status, true, out runtime))
                    return runtime;
                switch (Status)
                {
                    case AFStatus.Enabled: return ANEffectiveRuntimeStatus.Enabled;
                    case AFStatus.Disabled: return ANEffectiveRuntimeStatus.Disabled;
                    case AFStatus.Error: return ANEffectiveRuntimeStatus.Error;
                    case AFStatus.NotReady: return ANEffectiveRuntimeStatus.NotReady;
                    case AFStatus.None: return ANEffectiveRuntimeStatus.None;
                    default: return ANEffectiveRuntimeStatus.Unknown;
                }
            }
        }

        public string EffectiveStatusString
        {
            get
            {
                // For a disabled rule the key is "N_ANEffectiveRuntimeStatus_Disabled"; if the
                // resource is missing, the enum name is shown instead.
                return LocalizedResources.ResourceManager.GetString("N_ANEffectiveRuntimeStatus_" + EffectiveStatus, LocalizedResources.Culture)
                    ?? EffectiveStatus.ToString();
            }
        }

        public string CheckedOutTooltip
        {
            get
            {
                AFCheckOutInfo info = CheckOutInfo;
                // Empty when the object is not checked out.
                return info == null ? string.Empty : string.Format(LocalizedResources.P_CheckedOutTo, info.UserName);
            }
        }

        /// <summary>
        /// Always null.
        /// </summary>
        public ImageSource CheckedOutIcon => null;

        public bool CanDelete => !IsTargetingBaseElementTemplate && CanWrite().HasPermission;

        public string CannotDeleteReason => CanDelete ? string.Empty : ReadOnlyReason;

        public SubscriptionsAndContactsViewModel SubscriptionsAndContactsViewModel
        {
            // The subscriptions, trigger window, format manager and message view models are each
            // made on first read and then reused; only the format manager and message view model
            // are dropped by Reload.
            get { return _subscriptionsAndContacts ?? (_subscriptionsAndContacts = new SubscriptionsAndContactsViewModel(_pseContext)); }
        }

        public TriggerWindowViewModel TriggerWindowViewModel
        {
            get { return _triggerWindow ?? (_triggerWindow = new TriggerWindowViewModel(_pseContext, this)); }
        }

        public IRunStopNotificationsCommands RunStopNotificationsCommands => this;

        public ICommand RunNotifications
        {
            // A new command is made on each read. Run can execute only when the object is writable
            // and not already enabled; Stop can execute only when it is writable and enabled.
            get { return new DelegateCommand(o => SetStatusAndWrite(AFStatus.Enabled), o => !IsReadOnly && Status != AFStatus.Enabled); }
        }

        public ICommand StopNotifications
        {
            get { return new DelegateCommand(o => SetStatusAndWrite(AFStatus.Disabled), o => !IsReadOnly && Status == AFStatus.Enabled); }
        }

        public IMessageFormatManager MessageFormatManager
        {
            // The context comes from the subclass, which fixes the format manager's read-only
            // state at the time it is created.
            get { return _formatManager ?? (_formatManager = new MessageFormatManager(CreateFormatContext())); }
        }

        public MessageViewModel MessageViewModel
        {
            // The message view model shares the format manager above, so both see the same format
            // view models.
            get { return _messageViewModel ?? (_messageViewModel = new MessageViewModel(MessageFormatManager)); }
        }

        public EventFrameViewModel EffectiveEventFrameViewModel { get; set; }

        public EventFrameViewModel SuggestedEventFrameViewModel { get; set; }

        public void Delete()
        {
            DeleteAFObject();
            // Deleted is raised only after DeleteAFObject returns; if the AF delete throws,
            // listeners are not told.
            Deleted?.Invoke(this, EventArgs.Empty);
        }

        public void Reload(bool getServerChanges)
        {
            if (getServerChanges)
            {
                Refresh();
            }
            // Dropping these makes the next read build a fresh format context, with the current
            // read-only state, and a fresh message view model; any unsaved format edits held by
            // the old ones are discarded.
            _formatManager = null;
            _messageViewModel = null;
            // Every bound property may have changed.
            OnPropertyChanged(string.Empty);
        }

        public string GetPath()
        {
            return _afObject.GetPath();
        }

        public string GetPath(IANObject relativeTo)
        {
            // A null relativeTo passes null to GetPath.
            return _afObject.GetPath(relativeTo == null ? null : relativeTo.AFObject);
        }

        public override string ToString()
        {
            return Name;
        }

        private void SetStatusAndWrite(AFStatus status)
        {
            Status = status;
            // The status is applied to AF at once, along with any other pending edits on the
            // object.
            WriteChangesToAF();
            OnPropertyChanged(nameof(Status));
            // EffectiveStatus and its string depend on Status, so their bindings are refreshed
            // too.
            OnPropertyChanged(nameof(EffectiveStatus));
            OnPropertyChanged(nameof(EffectiveStatusString));
        }

        private void HandleRuntimeStatus(UpdatedRuntimeStatus message)
        {
            RuntimeStatus status;
            // Messages with no status map, or with no entry for this object's ID, are ignored and
            // leave the last runtime status in place.
            if (message.Statuses != null && message.Statuses.TryGetValue(ID, out status))
            {
                _runtimeStatus = status;
                OnPropertyChanged(nameof(EffectiveStatus));
                OnPropertyChanged(nameof(EffectiveStatusString));
            }
        }
    }
}
