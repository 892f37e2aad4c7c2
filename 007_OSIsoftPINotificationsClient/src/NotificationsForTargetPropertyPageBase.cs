using NLog;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;
using OSIsoft.PINotifications.UI;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace OSIsoft.PINotifications.Client
{
    public abstract class NotificationsForTargetPropertyPageBase : AFPropertyPage
    {
        #region Fields

        private readonly Logger _logger;
        private readonly PISystemExplorerContext _pseContext = new PISystemExplorerContext();
        private readonly NotificationsForTargetView _notificationsForTargetView = new NotificationsForTargetView();
        private readonly List<ToolStripItem> _pageAdditionButtons = new List<ToolStripItem>();
        private readonly ElementHost _elementHost = new ElementHost();
        private NotificationsForTargetViewModel _notificationsForTargetViewModel;
        private DialogHelper _dialogHelper;
        private NotificationServiceStatus _statusChecker;
        private ANDatabase _databaseViewModel;
        private IPlugInNavigation _plugInNavigation;
        private bool _refreshedWhenNotVisible;

        #endregion Fields

        #region Constructors

        internal NotificationsForTargetPropertyPageBase(IANConfigurationValidator operationValidator)
        {
            _logger = LogManager.GetLogger(GetType().FullName);
            // Registered before any notification types load, so dependent assemblies can be
            // resolved from that directory.
            AssemblyLoader.Register(CommonFilePaths.Version285DirectoryPath);

            // Must run before the view is hosted so it publishes and receives events through the
            // same aggregator as the context.
            EventAggregatorManager.SetEventAggregator(_notificationsForTargetView, _pseContext.EventAggregator);

            ConfigurationValidator = operationValidator;

            _elementHost.Dock = DockStyle.Fill;
            Controls.Add(_elementHost);

            _dialogHelper = new DialogHelper(_pseContext);
            _statusChecker = new NotificationServiceStatus(_pseContext);
        }

        /// <summary>
        /// The parameter-less constructor used to construct the Notifications plugin
        /// Either AFPropertyPage.AFObject or AFPropertyPage.ElementTemplateInstance
        /// should be explicitly set to not null after constructing
        /// </summary>
        protected NotificationsForTargetPropertyPageBase() : this(new ANConfigurationValidator())
        {
        }

        #endregion Constructors

        #region Overridden Properties

        public override object AFObject
        {
            get => base.AFObject;
            set
            {
                _logger.Trace("Setting AFObject = {0}", value == null ? "<null>" : value.ToString());
                
                // Unsubscribes from the previous object first so an old target cannot trigger
                // refreshes after selection moves on.
                if (base.AFObject is IAFChangedEvent entity)
                {
                    entity.Changed -= AFObject_Changed;
                }

                base.AFObject = value;

                // Refresh runs before subscribing, so the new object's change events only fire
                // once the view model matches it.
                RefreshInternal();

                if (base.AFObject is IAFChangedEvent entity2)
                {
                    entity2.Changed += AFObject_Changed;
                }
            }
        }

        /// <summary>
        /// This property will contain all the toolstrip buttons that we may want our property page to display
        /// </summary>
        public override List<ToolStripItem> PageAdditionToolStripItems => _pageAdditionButtons;

        /// <summary>
        /// Indicates whether anything in the property page has changed, and therefore the user may want to save these changes.
        /// Since this property page is dynamic and is not based on individual PI objects, this property does not make sense. Thus it
        /// will always be false.
        /// </summary>
        public override bool IsDirty => false;

        #endregion Overridden Properties

        #region Properties

        internal IANConfigurationValidator ConfigurationValidator { get; set; }

        internal NotificationsForTargetViewModel NotificationsForTargetViewModel => _notificationsForTargetViewModel;

        internal abstract INotificationUIResources Resources { get; }

        #endregion Properties

        #region Public methods

        /// <summary>
        /// Refreshes the base first so RefreshInternal sees the updated AFObject state.
        /// </summary>
        public override void Refresh()
        {
            _logger.Trace("Refresh");

            base.Refresh();
            RefreshInternal();
        }

        public override bool Save()
        {
            _logger.Trace("Save");

            if (_notificationsForTargetViewModel != null)
            {
                // Pending rule edits are pushed into AF before the base save commits the database
                // changes.
                _notificationsForTargetViewModel.NotificationsViewModel.WriteChangesToAF();
            }

            return base.Save();
        }

        #endregion Public methods

        #region Overridden methods

        protected override void OnVisibleChanged(EventArgs e)
        {
            _logger.Trace("OnVisibleChanged");

            base.OnVisibleChanged(e);

            // Forces a reload only when no refresh happened since the page was hidden, avoiding a
            // second load right after a new view model was built.
            if (Visible)
            {
                // Refresh the view if we haven't done it since last being not visible
                RefreshInternal(!_refreshedWhenNotVisible);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            _logger.Trace("OnLoad");

            base.OnLoad(e);
            // Marks the initial load as already refreshed so the first time the page becomes
            // visible does not force a reload.
            _refreshedWhenNotVisible = true;
        }

        /// <summary>
        /// Left empty so the base class does not lock the hosted WPF controls; editing rights come
        /// from the configuration validator instead.
        /// </summary>
        protected override void OnUpdateSecurity(Control.ControlCollection controls, bool bLocked)
        {
        }

        protected override bool RefreshAllObjects()
        {
            // This will update the options
            var retVal = base.RefreshAllObjects();
            RefreshInternal();
            return retVal;
        }

        protected override void OnParentChanged(EventArgs e)
        {
            _logger.Trace("OnParentChanged");

            base.OnParentChanged(e);

            // Null when the top-level form does not implement IPlugInNavigation; the analysis-tab
            // check then stays false.
            _plugInNavigation = base.FindTopLevelForm(this) as IPlugInNavigation;
            // Runs on every parent change, including the first attachment.
            _statusChecker.Start();
        }

        #endregion Overridden methods

        #region Private methods

        private static bool IsDeleted(object afObject) => afObject is AFObject afBase && afBase.IsDeleted;

        /// <summary>
        /// Watch for any changes (ie, Save commands) to the target element.
        /// Refresh the list of notifications if there change.
        /// </summary>
        private void AFObject_Changed(object sender, AFChangedEventArgs e)
        {
            // Only writes (saves) trigger a refresh; other change actions are ignored.
            if (e.Action == AFChangeAction.Write)
            {
                RefreshInternal();
            }
        }

        /// <summary>
        ///  Refresh our controls that monitor the targeted element. This includes:
        ///  * The view model
        ///  * The command bar
        ///  * The WPF plugin view
        /// </summary>
        private void RefreshInternal(bool reloadExistingViewModel = false)
        {
            // Determine the context to be used
            var database = GetDatabase(AFObject);

            if (database != null)
            {
                _pseContext.Database = database;
                
                // Database view model is rebuilt only when the database identity changes, so
                // switching targets within one database reuses it.
                if (_databaseViewModel == null || (_databaseViewModel != null && _databaseViewModel.ID != database.ID))
                {
                    _logger.Debug("Creating new database view model for {0}", database.Name);

                    var plugInNavigator = false;

                    // 150394 - If analysis tab is installed we should allow more editing of analysis and analysis templates
                    // 162082 - Other plugin may not implement other overloads of GetCurrentViewTabs, plugInNavigator should be left false.
                    if (_plugInNavigation != null)
                    {
                        // Detects whether analysis tabs are present, which enables wider editing
                        // of analyses from the notification views.
                        _plugInNavigation.GetCurrentViewTabs(out var viewTabs);
                        if (viewTabs.ContainsKey(LocalizedResources.N_Analyses) || viewTabs.ContainsKey(LocalizedResources.N_AnalysisTemplates))
                            plugInNavigator = true;
                    }

                    _databaseViewModel = new ANDatabase(_pseContext, database)
                    {
                        AnalysisTabIsInstalled = plugInNavigator,
                        PlugInNavigator = _plugInNavigation
                    };
                }
            }

            var isNewViewModel = false;

            // The AFPropertyPage base class resets Visible to true when selection the tree.
            // Reset our vars
            _refreshedWhenNotVisible = false;

            var TargetAFObject = AFObject as AFObject;

            // True means there is nothing to show: no AF object, or one that has been deleted.
            var childOfDatabase = TargetAFObject == null || IsDeleted(AFObject);

            // We need to check for something beyond just deleted. Targets can also be moved (remembered by whether the changed event was raised) and database should never NULL).
            if (!childOfDatabase && _databaseViewModel != null)
            {
                // We need to create a new view model. This can happen due to:
                // A. Deletion.
                // B. Selection changed between elements within the same window.
                if (_notificationsForTargetViewModel == null || _notificationsForTargetViewModel.NotificationsViewModel.SearchCriteria.SearchContext != AFObject)
                {
                    _logger.Debug("Creating new notifications view model");

                    Guid? targetId = null;
                    // Only elements pass an ID to the status checker; templates and other targets
                    // pass null.
                    if (TargetAFObject is AFElement)
                        targetId = TargetAFObject.ID;

                    // Target is replaced only when the ID differs, so a new view model for the
                    // same object keeps the existing Target.
                    if (_pseContext.Target?.Id != TargetAFObject.ID)
                    {
                        _pseContext.Target = new Target(_pseContext, TargetAFObject);
                    }
                    var notificationsRules = _databaseViewModel.GetNotificationRulesForTarget(TargetAFObject);
                    _statusChecker.SetCurrentElement(targetId);

                    // Decides whether creation is offered; if not, the overlay shows the localized
                    // reason.
                    var operationResult = ConfigurationValidator.SupportsNotifications(_databaseViewModel, Resources);

                    var overlay = new ANOverlayViewModel(notificationsRules.NotificationRules, Resources)
                    {
                        CreateNotificationCommand = notificationsRules.CreateNotificationCommand,
                        IsCreationSupported = operationResult.HasPermission,
                        NoCreationReason = operationResult.LocalizedReason,
                    };
                    _notificationsForTargetViewModel = new NotificationsForTargetViewModel(_pseContext, notificationsRules, overlay);
                    isNewViewModel = true;

                    // Reset this var: yes view will eventually become visible
                    _refreshedWhenNotVisible = !Visible;
                }
            }
            else if (childOfDatabase)
            {
                // Null our view model of no target OR if target has been deleted
                _notificationsForTargetViewModel = null;
            }

            if (_notificationsForTargetViewModel != null)
            {
                // If we just created a new view model the RefreshInternal, don't proceed since we already have the most recent data.
                var forceRefresh = reloadExistingViewModel && !isNewViewModel;

                _notificationsForTargetViewModel.NotificationsViewModel.Reload(forceRefresh);

                _notificationsForTargetView.ViewModel = _notificationsForTargetViewModel;
                _elementHost.Child = _notificationsForTargetView;
            }
            else
                _elementHost.Child = null;
        }

        #endregion
    }
}
