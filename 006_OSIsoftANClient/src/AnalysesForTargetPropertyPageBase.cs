/*
 * Shows the analyses attached to the current AF target in a Windows Forms property page that hosts
 * a WPF view through an ElementHost. Setting AFObject, Refresh, RefreshAllObjects, becoming
 * visible and Changed events from the target all end in RefreshInternal. RefreshInternal builds a
 * database view model, with its service connection and status, whenever the target's database
 * changes. It builds a fresh analyses view model whenever the target itself changes, then reloads
 * that model and swaps the hosted view. The page also serves as the analysis factory and navigator
 * that the tree-view logic reaches through the current plug-in tab, and raises item selection when
 * the view model's selected analysis changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;
using OSIsoft.AN.Client;
using OSIsoft.AN.Service;
using OSIsoft.AN.UI;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Client
{
    public abstract partial class AnalysesForTargetPropertyPageBase : AFPropertyPage, IANAnalysisFactory, IANAnalysisConfigurationNavigator
    {
        /// <summary>
        /// Created at most once, in OnParentChanged, and only when the top-level form implements
        /// IPlugInNavigation; disposed together with the page.
        /// </summary>
        private AnalysisAttributeContextMenuAddIn _attributeAddInLogic;
        /// <summary>
        /// Stays null until OnParentChanged finds a navigating host form; RefreshInternal also uses
        /// it to decide whether notifications are enabled for a new database view model.
        /// </summary>
        private IPlugInNavigation _plugInNavigation;
        /// <summary>
        /// When true, the next OnVisibleChanged refresh passes reloadExistingViewModel false, so it
        /// does not ask the server for changes. OnLoad sets it, each RefreshInternal first clears
        /// it, and it is set again when a target view model is built while the page is hidden.
        /// </summary>
        private bool _refreshedWhenNotVisible;
        /// <summary>
        /// Template of the current element target, compared in AFObject_Changed so that an Edit
        /// triggers a reload only when the element's template has changed.
        /// </summary>
        private AFElementTemplate _elemTemplate;

        /// <summary>
        /// Each subclass supplies this; it feeds both the configuration check that decides whether
        /// creation is allowed and the overlay view model.
        /// </summary>
        internal abstract IAnalysisUIResources Resources { get; }

        /// <summary>
        /// The default constructor uses the concrete validators, while the internal overload
        /// accepts substitutes.
        /// </summary>
        protected AnalysesForTargetPropertyPageBase()
            : this(new ANSecurityValidator(), new ANConfigurationValidator())
        { }

        /// <summary>
        /// The validators are kept for RefreshInternal, which hands them to each new database view
        /// model; the element host fills the whole page.
        /// </summary>
        internal AnalysesForTargetPropertyPageBase(IANSecurityValidator securityValidator, IANConfigurationValidator operationValidator)
        {
            SecurityValidator = securityValidator;
            ConfigurationValidator = operationValidator;

            _elementHost.Dock = DockStyle.Fill;
            Controls.Add(_elementHost);
        }

        #region Properties

        public override object AFObject
        {
            get { return base.AFObject; }
            set
            {
                // The page unsubscribes from the previous target before replacing it, so the old
                // object's changes no longer trigger refreshes. It subscribes to the new target
                // only after RefreshInternal has run for it.
                if (base.AFObject is IAFChangedEvent)
                {
                    (base.AFObject as IAFChangedEvent).Changed -= AFObject_Changed;
                }

                base.AFObject = value;
                RefreshInternal();

                if (base.AFObject is IAFChangedEvent)
                {
                    (base.AFObject as IAFChangedEvent).Changed += AFObject_Changed;
                }
            }
        }

        public override object AFSelection
        {
            // Null when there is no view model or no selected analysis; otherwise it is the AF
            // object behind the selected analysis.
            get { return AnalysesForTargetViewModel?.AnalysesViewModel?.SelectedAnalysis?.AFObject; }
        }

        private readonly ElementHost _elementHost = new ElementHost();
        /// <summary>
        /// The page adds no toolbar buttons of its own; the list stays empty.
        /// </summary>
        private List<ToolStripItem> _pageAdditionButtons = new List<ToolStripItem>();

        public override List<ToolStripItem> PageAdditionToolStripItems => _pageAdditionButtons;

        /// <summary>
        /// Always false, although Save still writes pending view-model changes to AF.
        /// </summary>
        public override bool IsDirty => false;

        internal IANSecurityValidator SecurityValidator { get; set; }

        internal IANConfigurationValidator ConfigurationValidator { get; set; }

        internal ANAnalysesForTargetViewModel AnalysesForTargetViewModel { get; private set; }

        internal ANDatabase DatabaseViewModel { get; private set; }
        #endregion

        #region Methods

        public override void Refresh()
        {
            base.Refresh();
            RefreshInternal();
        }

        public override bool Save()
        {
            // Pending analysis edits are written through the view model before the base save runs;
            // when there is no view model, only the base save happens.
            AnalysesForTargetViewModel?.AnalysesViewModel.WriteChangesToAF();
            return base.Save();
        }

        IANAnalysisConfigurable IANAnalysisFactory.CreateAnalysis(UITelemetry.ActionSource source)
        {
            return CreateAnalysis(source);
        }

        /// <summary>
        /// Wraps an AFAnalysis or an AFAnalysisTemplate in a view object bound to the current
        /// DatabaseViewModel; any other object yields null.
        /// </summary>
        IANAnalysisConfigurable IANAnalysisFactory.GetANAnalysis(AFObject analysis)
        {
            if (analysis is AFAnalysis)
            {
                return new ANAnalysis(DatabaseViewModel, analysis as AFAnalysis);
            }
            if (analysis is AFAnalysisTemplate)
            {
                return new ANAnalysisTemplate(DatabaseViewModel, analysis as AFAnalysisTemplate, false);
            }

            return null;
        }

        /// <summary>
        /// Only items that are IANAnalysisViewable are selected, and nothing happens while no view
        /// model exists.
        /// </summary>
        void IANAnalysisConfigurationNavigator.NavigateTo(IANSelectable item)
        {
            IANAnalysisViewable viewable;
            if ((viewable = item as IANAnalysisViewable) != null)
            {
                if (AnalysesForTargetViewModel != null)
                {
                    AnalysesForTargetViewModel.AnalysesViewModel.SelectAnalysis(viewable);
                }
            }
        }

        #endregion

        /// <inheritdoc />
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            if (Visible)
            {
                // Refreshing on show reloads server changes for an unchanged target, unless the
                // last refresh already happened while the page was hidden or right after load.
                RefreshInternal(!_refreshedWhenNotVisible);
            }
        }

        /// <inheritdoc />
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Marks the page so that the first time it becomes visible after loading, the refresh
            // does not request server changes.
            _refreshedWhenNotVisible = true;
        }

        protected override void OnUpdateSecurity(Control.ControlCollection controls, bool bLocked)
        {
            // Analyses page is always read only, since there's nothing you could edit from AF Client about the collection maintained inside the service.
        }

        protected override bool RefreshAllObjects()
        {
            // The base result is returned only after the page's own view models have been
            // refreshed.
            bool retVal = base.RefreshAllObjects();
            RefreshInternal();
            return retVal;
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);

            // The guard keeps later parent changes from creating a second add-in once one exists.
            if (_attributeAddInLogic == null)
            {
                // The cast yields null when the top-level form does not implement
                // IPlugInNavigation; in that case, no add-in is created.
                _plugInNavigation = this.FindTopLevelForm(Parent) as IPlugInNavigation;

                if (_plugInNavigation != null)
                {
                    _attributeAddInLogic = new AnalysisAttributeContextMenuAddIn(_plugInNavigation, this.AdditionIdentity);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // After the base disposal, the page disposes the database view model and the add-in it
            // owns, but only when disposing explicitly.
            base.Dispose(disposing);

            if (disposing)
            {
                DatabaseViewModel?.Dispose();
                _attributeAddInLogic?.Dispose();
            }
        }

        /// <summary>
        /// Creates a service client from the global configuration store of the database's PI
        /// system, plus a status object tied to that client. Authentication starts asynchronously
        /// and may prompt for credentials with titles formatted with the host, so the tuple is
        /// returned before authentication has finished.
        /// </summary>
        private static Tuple<ANWCFClientToManager, ANAnalysisServiceStatus> GetServiceConnection(AFDatabase database)
        {
            ANWCFClientToManager serviceConnection = new ANWCFClientToManager(new ANGlobalConfigurationStore(database.PISystem));
            ANAnalysisServiceStatus serviceStatus = new ANAnalysisServiceStatus(serviceConnection);

            // authenticate silently, prompt user if needed
            serviceConnection.AuthenticateAsync(host =>
                                                    ANPromptForCredentials.PromptCredential(host,
                                                                                            string.Format(LocalizedResources.AnalysisServicePromptTitle, host),
                                                                                            string.Format(LocalizedResources.AnalysisServicePromptDescription, host)))
                .ContinueWith(authenticated =>
                              {
                                  if (authenticated.IsCompleted)
                                  {
                                      if (authenticated.Result != null)
                                      {
                                          // A true result asks the status object for an update, a
                                          // false result shows an authentication error, and a null
                                          // result does nothing.
                                          if (authenticated.Result == true)
                                          {
                                              serviceStatus.RequestUpdate(System.Threading.CancellationToken.None);
                                          }
                                          else
                                          {
                                              ANMessageBoxWrapper.ShowError(LocalizedResources.AnalysisServiceAuthenticationFailedDescription, LocalizedResources.AuthenticationFailedTitle);
                                          }
                                      }
                                  }
                              });

            return new Tuple<ANWCFClientToManager, ANAnalysisServiceStatus>(serviceConnection, serviceStatus);
        }

        /// <summary>
        /// Returns true when the host's current view has a tab named after either localized
        /// notifications string; returns false when there is no navigation.
        /// </summary>
        private static bool IsNotificationsTabInstalled(IPlugInNavigation plugInNavigation)
        {
            if (plugInNavigation != null)
            {
                Dictionary<string, object> tabs;
                plugInNavigation.GetCurrentViewTabs(out tabs);

                if (tabs.ContainsKey(LocalizedResources.N_Notifications) || tabs.ContainsKey(LocalizedResources.N_NotificationTemplates))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only elements and element templates can report deletion; any other object is treated as
        /// not deleted.
        /// </summary>
        private static bool IsDeleted(object afObject)
        {
            if (afObject is AFBaseElement)
            {
                return (afObject as AFBaseElement).IsDeleted;
            }
            if (afObject is AFElementTemplate)
            {
                return (afObject as AFElementTemplate).IsDeleted;
            }

            return false;
        }

        /// <summary>
        /// A Refresh action rebuilds everything as needed. An Edit matters only when the target is
        /// an element whose template differs from the remembered one. In that case the page reloads
        /// with server changes and selects the sender's first analysis; it passes null when the
        /// sender is not an AFElement or has no analyses.
        /// </summary>
        private void AFObject_Changed(object sender, AFChangedEventArgs e)
        {
            if (e.Action == AFChangeAction.Refresh)
            {
                RefreshInternal();
            }
            else if (e.Action == AFChangeAction.Edit)
            {
                var afObjSelectedNode = AFObject as AFBaseElement;

                if ((afObjSelectedNode != null) && (_elemTemplate != afObjSelectedNode.Template))
                {
                    _elemTemplate = afObjSelectedNode.Template;

                    // Because the target is unchanged, changedTarget stays false, so this reload
                    // requests server changes.
                    RefreshInternal(reloadExistingViewModel: true);

                    ANAnalysesViewModel viewModel = AnalysesForTargetViewModel.AnalysesViewModel;
                    viewModel.SelectAnalysis(((object)(sender as AFElement)?.Analyses?.FirstOrDefault()) as IANAnalysisViewable);
                }

            }
        }

        /// <summary>
        /// Example: moving from element A to element B in the same database keeps the
        /// DatabaseViewModel, because the IDs match. It builds a new analyses view model, because
        /// the search context differs, and the reload then skips server changes. Calling with true
        /// for the same target reloads with server changes instead.
        /// </summary>
        private void RefreshInternal(bool reloadExistingViewModel = false)
        {
            // look at the current target, determine whether we need a new ViewModel for database, to allow read and updates
            var afDatabase = GetDatabase(AFObject);
            if (afDatabase != null)
            {
                // A new database view model is built only when none exists or the target lives in
                // a database with another ID, and the old one is disposed first. When no database
                // is found, the existing model stays.
                if ((DatabaseViewModel == null) || ((DatabaseViewModel != null) && (DatabaseViewModel.ID != afDatabase.ID)))
                {
                    DatabaseViewModel?.Dispose();

                    var connectionAndStatus = GetServiceConnection(afDatabase);
                    bool isNotificationERPInstalled = IsNotificationsTabInstalled(_plugInNavigation);
                    bool isNotificationSupportedInPiSystem = ANNotificationHelper.SupportsNotificationRules(afDatabase.PISystem);
                    // Notifications are enabled only when the host shows a notifications tab and
                    // the PI system supports notification rules.
                    bool isNotificationsEnabled = isNotificationERPInstalled && isNotificationSupportedInPiSystem;

                    DatabaseViewModel = new ANDatabase(afDatabase,
                                                       connectionAndStatus.Item2,
                                                       connectionAndStatus.Item1)
                                        {
                                            SecurityValidator = SecurityValidator,
                                            ConfigurationValidator = ConfigurationValidator,
                                            PlugInNavigator = _plugInNavigation,
                                            NotificationsIsEnabled = isNotificationsEnabled
                                        };
                }
            }

            bool changedTarget = false;

            _refreshedWhenNotVisible = false;
            // then, obtain an analyses-for-target view model that will query and show only the analyses for this target
            bool isObjectDeleted = (AFObject == null) || IsDeleted(AFObject);
            if ((isObjectDeleted == false) && DatabaseViewModel != null)
            {
                // The target view model is rebuilt when none exists or when its search context is
                // no longer the current AFObject.
                if ((AnalysesForTargetViewModel == null) || (AnalysesForTargetViewModel.AnalysesViewModel.SearchCriteria.SearchContext != AFObject))
                {
                    // Analysis-state listeners on the shared service status are cleared before the
                    // new target's analyses are queried.
                    DatabaseViewModel.ServiceStatus.RemoveAllAnalysisStateListeners();
                    var analysesViewModel = DatabaseViewModel.GetAnalysesForTarget(AFObject as AFObject);

                    // also determine whether it's permitted to create analyses for the target because the underlying analysis service is
                    // supported by the AF client
                    ANValidationResult createAnalysisValidationResult = ConfigurationValidator.SupportsAnalyses(DatabaseViewModel, Resources);
                    // The overlay receives the analyses collection, the paste and create commands,
                    // and whether creation is supported, with the localized reason when it is not.
                    ANOverlayViewModel overlayViewModel =
                        new ANOverlayViewModel(analysesViewModel.Analyses, Resources)
                        {
                            PasteAnalysisCommand = analysesViewModel.PasteAnalysisCommand,
                                CreateAnalysisCommand = analysesViewModel.CreateAnalysisCommand,
                                IsCreationSupported = createAnalysisValidationResult.HasPermission,
                                NoCreationReason = createAnalysisValidationResult.LocalizedReason
                        };

                    // The handler is detached from the replaced view model so that it can no
                    // longer raise selection events for this page.
                    if (AnalysesForTargetViewModel != null)
                    {
                        AnalysesForTargetViewModel.PropertyChanged -= AnalysesForTargetViewModel_PropertyChanged;
                    }

                    AnalysesForTargetViewModel = new ANAnalysesForTargetViewModel(DatabaseViewModel.ServiceStatus, analysesViewModel, overlayViewModel);
                    AnalysesForTargetViewModel.PropertyChanged += AnalysesForTargetViewModel_PropertyChanged;

                    changedTarget = true;
                    // Building while hidden sets the flag, so the later show does not reload again
                    // with server changes.
                    _refreshedWhenNotVisible = !Visible;

                    // Null when the target is not an element, such as an element template.
                    _elemTemplate = (AFObject as AFBaseElement)?.Template;
                }
            }
            else if (isObjectDeleted)
            {
                // A deleted or missing target drops the view model and clears the state listeners,
                // and the host is emptied below. If the target exists but there is no
                // DatabaseViewModel, the current view model is kept.
                if (AnalysesForTargetViewModel != null)
                {
                    AnalysesForTargetViewModel.PropertyChanged -= AnalysesForTargetViewModel_PropertyChanged;
                }

                AnalysesForTargetViewModel = null;

                if (DatabaseViewModel != null)
                {
                    DatabaseViewModel.ServiceStatus.RemoveAllAnalysisStateListeners();
                }
            }

            // Server changes are fetched only when the caller asked for a reload and the target
            // did not change in this call.
            if (AnalysesForTargetViewModel != null)
            {
                // update the view model to show all analyses that are on the target
                AnalysesForTargetViewModel.AnalysesViewModel.Reload(getServerChanges: reloadExistingViewModel && (changedTarget == false));

                // The view for this view model comes from the database view model's cache, and the
                // database is pushed into it as a dependency property.
                ANContentControlLocator<object, System.Windows.Controls.UserControl> viewCache = DatabaseViewModel.ViewCache;
                System.Windows.Controls.UserControl view = viewCache.GetViewForViewModel(AnalysesForTargetViewModel);
                if (view != null)
                {
                    // update the view with the collected database and model 
                    view.SetValue(ANDependencyProperty.DatabaseProperty, DatabaseViewModel);
                }
                // The cached view replaces the host's child even when the lookup returned null.
                _elementHost.Child = view;
            }
            else
            {
                _elementHost.Child = null;
            }
        }

        /// <summary>
        /// Forwards changes of the view model's SelectedAnalysis property as an item-selection
        /// event that carries the current AFSelection.
        /// </summary>
        private void AnalysesForTargetViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e?.PropertyName == "SelectedAnalysis")
            {
                this.OnItemSelected(new SelectionChangeEventArgs(AFSelection));
            }
        }

        /// <summary>
        /// The page first brings its own tab to the front and then delegates creation; it returns
        /// null when no view model exists.
        /// </summary>
        private IANAnalysisConfigurable CreateAnalysis(UITelemetry.ActionSource source)
        {
            SelectContainingTab();

            return AnalysesForTargetViewModel?.AnalysesViewModel.CreateAnalysis(source);
        }
    }
}
