using System;
using OSIsoft.AF;
using OSIsoft.AN.Notification;
using OSIsoft.PINotifications.Client;
using OSIsoft.PINotifications.UI.Compatibility;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// What the notification views share while the explorer shows one database: the PI system and database, the
    /// event aggregator, the notifications service client, the global formats and the permission checks. The host
    /// (007's property pages) sets Database and Target as the explorer's selection moves.
    /// </summary>
    public class PISystemExplorerContext : IPISystemExplorerContext
    {
        private AFDatabase _database;
        private IANDatabase _databaseViewModel;
        private IPINotificationsWCFClientManager _wcfClient;
        private IMessageFormatManager _globalMessageFormatManager;
        private IANSecurityValidator _securityValidator;

        public PISystemExplorerContext()
        {
            EventAggregator = new EventAggregator();
            // The service status checker (NotificationServiceStatus) reports here what it found last.
            EventAggregator.Subscribe<UpdatedServiceStatusInfo>(message => LastStatusInfo = message.Info, ThreadOption.Default, ReferenceStrength.Strong);
        }

        public event EventHandler PISystemChanged;

        public event EventHandler DatabaseChanged;

        public PISystem PISystem
        {
            get { return _database == null ? null : _database.PISystem; }
        }

        /// <summary>
        /// The database shown; changing it to one of another PI system also starts over with that system's
        /// service client and global formats.
        /// </summary>
        public AFDatabase Database
        {
            get { return _database; }
            set
            {
                if (ReferenceEquals(_database, value))
                {
                    return;
                }
                PISystem oldSystem = PISystem;
                _database = value;
                _databaseViewModel = null;
                if (!ReferenceEquals(oldSystem, PISystem))
                {
                    _wcfClient = null;
                    _globalMessageFormatManager = null;
                    PISystemChanged?.Invoke(this, EventArgs.Empty);
                }
                DatabaseChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        IANDatabase IPISystemExplorerContext.Database
        {
            get
            {
                if (_databaseViewModel == null && _database != null)
                {
                    _databaseViewModel = new ANDatabase(this, _database);
                }
                return _databaseViewModel;
            }
        }

        public bool CoresightServer { get; set; }

        public ServiceStatusInformation LastStatusInfo { get; private set; }

        public INotificationRule SelectedNotification { get; set; }

        public IEventAggregator EventAggregator { get; private set; }

        public IMessageFormatManager GlobalMessageFormatManager
        {
            get
            {
                if (_globalMessageFormatManager == null && PISystem != null)
                {
                    _globalMessageFormatManager = new MessageFormatManager(new GlobalMessageFormatContext(PISystem));
                }
                return _globalMessageFormatManager;
            }
        }

        public ITarget Target { get; set; }

        /// <summary>
        /// The client of the PI system's notifications service (its address comes from the PI system's configuration).
        /// </summary>
        public IPINotificationsWCFClientManager WCFClient
        {
            get
            {
                if (_wcfClient == null && PISystem != null)
                {
                    _wcfClient = new PINotificationsWCFClientManager(new PINotificationsConfigurationStore(PISystem));
                }
                return _wcfClient;
            }
        }

        public IBackwardsCompatibilityAdapter CompatibilityAdapter
        {
            get { return Version295Adapter.Instance; }
        }

        public IANSecurityValidator SecurityValidator
        {
            get
            {
                return _securityValidator ?? (_securityValidator = new ANSecurityValidator(CompatibilityAdapter.CheckOnlyObjectLevelPermissionSupported));
            }
        }
    }
}
