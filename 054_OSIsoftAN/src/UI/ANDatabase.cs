/*
 * Wraps one AF database for the analysis UI and hands out view models, searches and new analyses
 * bound to it. The constructor collects the permitted time-rule and analysis-rule plug-ins in a
 * fixed order, ties a configuration provider to the WCF client, listens for service connection
 * changes and primes a change cookie. Creation methods add analyses or analysis templates with
 * default rule plug-ins. Two nested search classes give an element or element template its own
 * analysis list. Added and removed analyses are tracked through one shared cookie and two pending
 * lists, which the two change-query methods drain separately.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI;
using OSIsoft.AN.Service;
using OSIsoft.AN.Telemetry;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.UI
{
    internal class ANDatabase : AFNamedObjectWrapper<AFDatabase>, IANDatabase
    {
        /// <summary>
        /// Array order sets the order of SupportedTimeRulePlugIns; an id the PI System lacks is
        /// skipped, so the list can hold fewer than two entries.
        /// </summary>
        internal static readonly Guid[] OrderedPermittedTimeRuleIds =
        {
            OSIsoft.AN.Constants.TimeRuleIDs.Natural,
            OSIsoft.AN.Constants.TimeRuleIDs.Periodic
        };

        /// <summary>
        /// Same rule as the time rules: entries keep this order, and any of the four ids not found
        /// among the PI System's analysis rule plug-ins is left out.
        /// </summary>
        internal static readonly Guid[] OrderedPermittedAnalysisRuleIds =
        {
            OSIsoft.AN.Constants.AnalysisRuleIDs.PerformanceEquation,
            OSIsoft.AN.Constants.AnalysisRuleIDs.Rollup,
            OSIsoft.AN.Constants.AnalysisRuleIDs.EventFrame,
            OSIsoft.AN.Constants.AnalysisRuleIDs.AnalysisSQC
        };

        /// <summary>
        /// One editor cache per database wrapper, handed out unchanged by the
        /// AnalysisRuleEditorCache property.
        /// </summary>
        private readonly AnalysisRuleEditorCache _analysisRuleEditorCache = new AnalysisRuleEditorCache();
        /// <summary>
        /// Filled once by the constructor and never changed afterwards in this class.
        /// </summary>
        private readonly ICollection<AFPlugInViewModel> _supportedAnalysisRules;
        private readonly ICollection<AFPlugInViewModel> _supportedTimeRules;
        private readonly ANPISystem _piSystem;
        /// <summary>
        /// Created once and returned by ViewCache, so every caller shares the same cache instance.
        /// </summary>
        private readonly ANViewCache _viewCache = new ANViewCache(); 
        /// <summary>
        /// Passed to every ANAnalysesViewModel built by GetAnalysesForTarget, so all those view
        /// models share one clipboard.
        /// </summary>
        private readonly ANClipboardService _clipboard = new ANClipboardService();


        /// <summary>
        /// serviceStatus must not be null, because its event is subscribed without a check; client
        /// may be null, in which case the configuration provider's callback yields null.
        /// </summary>
        public ANDatabase(AFDatabase database, IANAnalysisServiceStatus serviceStatus, IANClientToManagerWCFContract client):base(database)
        {
            _piSystem = new ANPISystem(database.PISystem);
            _supportedTimeRules = new ANObservableCollection<AFPlugInViewModel>(false);

            // Example: if the Periodic plug-in is not installed, the lookup returns null and the
            // list ends up holding only the Natural time rule.
            foreach (var id in OrderedPermittedTimeRuleIds)
            {
                AFPlugIn pi = AFObject.PISystem.TimeRulePlugIns[id];
                if (pi!=null)
                    _supportedTimeRules.Add(new AFPlugInViewModel(pi));
            }

            _supportedAnalysisRules = new ANObservableCollection<AFPlugInViewModel>(false);
            foreach (var id in OrderedPermittedAnalysisRuleIds)
            {
                AFPlugIn pi = AFObject.PISystem.AnalysisRulePlugIns[id];
                if (pi  != null)
                    _supportedAnalysisRules.Add(new AFPlugInViewModel(pi));
            }
            // Scans images for every analysis rule plug-in on the PI System, not only the four
            // permitted ones.
            AnalysisTypeImageList.ScanForPluginImages(AFObject.PISystem.AnalysisRulePlugIns);

            ClientToManagerClient = client;

            // The callback reads ClientToManagerClient each time it runs, so it uses whatever
            // client the property holds at that moment.
            ServiceConfigurationProvider = new ANServiceConfigurationProvider(
                () =>
                {
                    return ClientToManagerClient?.GetServiceConfiguration();
                });

            ServiceStatus = serviceStatus;
            // The handler only raises property-changed notices for the two connection properties
            // below; they read ServiceStatus live on each access.
            ServiceStatus.ServiceConnectionStatusUpdated += ServiceStatus_ServiceConnectionStatusChanged;
            
            SecurityValidator = new ANSecurityValidator();
            ConfigurationValidator = new ANConfigurationValidator();

            ANLocalTelemetryService.CreateOrUpdateServiceHost();

            // Starting from a null cookie and keeping only the returned cookie means later calls
            // to UpdateAddedRemovedAnalysesInfo report only changes made after this wrapper was
            // built; the changes returned here are discarded.
            _databaseSearchCookie = null;
            AFObject.FindChangedItems(AFIdentity.Analysis, false, int.MaxValue, _databaseSearchCookie, out _databaseSearchCookie);
        }

        public IANPISystem PISystem { get { return _piSystem; } }
        public Guid ID { get { return AFObject.ID; } }

        public bool IsConfigDatabase
        {
            // Reference comparison: true only when this wrapper holds the same object as the PI
            // System's configuration database.
            get { return AFObject == AFObject.PISystem.Databases.ConfigurationDatabase; }
        }

        public AFPlugIn DefaultAnalysisRulePlugIn
        {
            // Looked up by name rather than by id; CreateAnalysis and CreateAnalysisTemplate fall
            // back to this when given no plug-in.
            get { return AFObject.PISystem.AnalysisRulePlugIns["PerformanceEquation"]; }
        }

        public AFPlugIn AnalysisnDataReferencePlugIn
        {
            get { return AFObject.PISystem.DataReferencePlugIns[OSIsoft.AN.Constants.DataReferenceIDs.Analysis]; }
        }

        public ICollection<AFPlugInViewModel> SupportedAnalysisRulePlugIns
        {
            get { return _supportedAnalysisRules;}
        }

        public AFPlugIn DefaultTimeRulePlugin
        {
            // Looked up by name; every analysis and analysis template created here gets this time
            // rule.
            get { return AFObject.PISystem.TimeRulePlugIns["Natural"]; }
        }

        public ICollection<AFPlugInViewModel> SupportedTimeRulePlugIns
        {
            get { return _supportedTimeRules; }
        }

        public ANViewCache ViewCache
        {
            get { return _viewCache; }
        }

        public AnalysisRuleEditorCache AnalysisRuleEditorCache
        {
            get{ return _analysisRuleEditorCache; }
        }
        public IANClientToManagerWCFContract ClientToManagerClient
        {
            get; private set;
        }

        public IANServiceConfigurationProvider ServiceConfigurationProvider
        {
            get; internal set;
        }

        public IANAnalysisServiceStatus ServiceStatus
        {
            get; private set;
        }

        public IANCategories AnalysisCategories
        {
            get
            {
                // Built on first access and reused for later reads.
                if (_analysisCategories == null)
                {
                    _analysisCategories = new ANCategoriesViewModel(AFObject.AnalysisCategories, AFObject);
                }

                return _analysisCategories;
            }
        }

        private ANCategoriesViewModel _analysisCategories = null;

        public IANSecurityValidator SecurityValidator { get; set; }

        public IANConfigurationValidator ConfigurationValidator { get; set; }

        public IPlugInNavigation PlugInNavigator { get; set; }

        public bool NotificationsIsEnabled { get; set; }

        /// <summary>
        /// Read through ServiceStatus on every access; nothing is cached here.
        /// </summary>
        public bool IsConnectedToService => ServiceStatus.ServiceConnectionStatus.IsConnected;

        public DateTime ServiceStatusSince => ServiceStatus.ServiceConnectionStatus.StatusSince;

        /// <summary>
        /// Refreshes the database, then picks a search by which AF template type T can receive.
        /// Example: T = object matches the analysis-template branch first, because object is
        /// assignable from AFAnalysisTemplate. A null database or a T matching neither branch
        /// yields an empty list.
        /// </summary>
        public static IEnumerable<T> GetTemplates<T>(AFDatabase database)
        {
            if (database != null)
            {
                database.Refresh();
                AFSearchFilterToken name = new AFSearchFilterToken(AFSearchFilter.Wildcard, "true");

                if (typeof (T).IsAssignableFrom(typeof (AFAnalysisTemplate)))
                {
                    using (var search = new AFAnalysisTemplateSearch(database, "AnalysisTemplates", new[] {name}))
                        return (IEnumerable<T>)(object)search.FindObjects(0, false, int.MaxValue);
                }
                else if (typeof (T).IsAssignableFrom(typeof(AFNotificationRuleTemplate)))
                {
                    using (var search = new AFNotificationRuleTemplateSearch(database, "NotificationRuleTemplates",new []{name}))
                        return (IEnumerable<T>)(object)search.FindObjects(0, false, int.MaxValue);
                }
            }
            return new List<T>();
        }

        /// <summary>
        /// Same type dispatch as GetTemplates, but returns the database's analysis or
        /// notification-rule category collection; a null database or an unmatched T gives an empty
        /// list.
        /// </summary>
        public static IEnumerable<AFCategory> GetCategories<T>(AFDatabase database)
        {
            if (database != null)
            {
                database.Refresh();
                if (typeof(T).IsAssignableFrom(typeof(AFAnalysis)))
                {
                    return database.AnalysisCategories.AsEnumerable();
                }
                else if (typeof(T).IsAssignableFrom(typeof(AFNotificationRule)))
                {
                    return database.NotificationRuleCategories.AsEnumerable();
                }
            }
            return new List<AFCategory>();
        }

        /// <summary>
        /// An element from another database throws ArgumentException. A null plug-in falls back to
        /// DefaultAnalysisRulePlugIn. The new analysis gets the default name, the Natural time rule
        /// and Disabled status before it is wrapped in ANAnalysis.
        /// </summary>
        public IANAnalysisConfigurable CreateAnalysis(AFElement element, AFPlugIn analysisRulePlugIn)
        {
            if (element != null && element.Database != AFObject)
                throw new ArgumentException("analysis cannot target an element outside this database");

            if (analysisRulePlugIn == null)
                analysisRulePlugIn = DefaultAnalysisRulePlugIn;
            
            AFAnalysis analysis = element.Analyses.Add(LocalizedResources.N_DefaultAnalysisName);
            analysis.AnalysisRulePlugIn = analysisRulePlugIn;
            analysis.TimeRulePlugIn = DefaultTimeRulePlugin;
            analysis.Status = AFStatus.Disabled;

            return new ANAnalysis(this, analysis);
        }

        /// <summary>
        /// Rejects an element template from another database, defaults a null plug-in to
        /// PerformanceEquation, targets the new template at elementTemplate and applies the changes
        /// before wrapping it.
        /// </summary>
        public IANAnalysisConfigurable CreateAnalysisTemplate(AFElementTemplate elementTemplate, AFPlugIn analysisRulePlugIn)
        {
            if (elementTemplate != null && elementTemplate.Database != AFObject)
                throw new ArgumentException("analysis template cannot target an element template outside this database");

            if (analysisRulePlugIn == null)
                analysisRulePlugIn = DefaultAnalysisRulePlugIn;

            AFAnalysisTemplate analysisTemplate = elementTemplate.Database.AnalysisTemplates.Add(LocalizedResources.N_DefaultAnalysisTemplateName);
            analysisTemplate.Target = elementTemplate;
            analysisTemplate.AnalysisRulePlugIn = analysisRulePlugIn;
            analysisTemplate.TimeRulePlugIn = DefaultTimeRulePlugin;
            analysisTemplate.ApplyChanges();

            return new ANAnalysisTemplate(this, analysisTemplate);
        }

        /// <summary>
        /// Wraps the template directly, without checking which database it belongs to.
        /// </summary>
        public IANAnalysisViewable GetAnalysisTemplate(AFAnalysisTemplate template)
        {
            return new ANAnalysisTemplate(this, template);
        }

        /// <summary>
        /// The "*" name token matches every analysis in this database. Targets are bulk-loaded in
        /// one call before wrapping, and ToArray builds all the wrappers at once, so the result is
        /// fixed when returned.
        /// </summary>
        public IEnumerable<IANAnalysisViewable> GetAnalyses()
        {
            var tokens = AFSearchTokenBuilder
                .Create()
                .AddNameToken("*")
                .GetTokens();

            var criteria = new ANSearchCriteria(ANSearchItemType.Analysis, AFObject.PISystem.ID, AFObject.ID, 0, 0, tokens,0,int.MaxValue);
            var response = ANUniversalFinder.FindItems<AFAnalysis>(criteria, CancellationToken.None, AFObject);
            AFAnalysis.LoadTargets(response.Items.ToList(), false);

            var results = response.Items.Select(a => new ANAnalysis(this, a)).ToArray();
            return results;
        }

        /// <summary>
        /// Each searcher serves as both the search criteria and the factory of the view model.
        /// Targets other than an element or element template return null.
        /// </summary>
        public ANAnalysesViewModel GetAnalysesForTarget(AFObject target)
        {
            if (target as AFElement != null)
            {
                var searcher = new AnalysesTargetingElementSearch(this, target as AFElement);
                return new ANAnalysesViewModel(searcher, searcher, _clipboard);
            }
            if (target as AFElementTemplate != null)
            {
                var searcher = new AnalysisTemplatesTargetingElementTemplateSearch(this, target as AFElementTemplate);
                return new ANAnalysesViewModel(searcher, searcher, _clipboard);
            }
            return null;
        }

        public IEnumerable<IANAnalysisViewable> GetAddedViewableAnalyses(CancellationToken token = new CancellationToken())
        {
            token.ThrowIfCancellationRequested();

            // Advances the change cookie and appends to both the added and the removed pending
            // lists. Any removals fetched here are left for GetRemovedAnalysesUniqueIDs to pick
            // up.
            UpdateAddedRemovedAnalysesInfo();

            // Additions left over by an earlier call that was cancelled after the cookie had
            // advanced are still pending, so a cancelled call hands its changes on to the next
            // call. Those changes would not be returned by FindChangedItems a second time.
            token.ThrowIfCancellationRequested();

            //Get all the added analyses (exclude the ones associated with notifications)
            List<IANAnalysisViewable> analysesViewModel = new List<IANAnalysisViewable>();
            // Loads only when something is pending; otherwise no refresh or server load takes
            // place.
            if (_currentAddedAnalysesInfo.Count > 0)
            {
                AFObject.Refresh();
                // Analyses that have a notification and model analyses are filtered out after
                // loading, so the result can be shorter than the pending list.
                List<AFAnalysis> analyses = AFAnalysis.LoadAnalyses(AFObject.PISystem, _currentAddedAnalysesInfo.Select(s => s.ID).ToArray(), null).Where(a => !a.HasNotification && !(a is AFModelAnalysis)).ToList();
                analysesViewModel.AddRange(analyses.Select(x => new ANAnalysisViewable(this, x)));

                // A cancel here leaves the pending list intact, so the next call loads the same
                // entries again rather than losing them.
                token.ThrowIfCancellationRequested();
                _currentAddedAnalysesInfo.Clear();
            }
            return analysesViewModel;
        }

        public IEnumerable<Guid> GetRemovedAnalysesUniqueIDs(CancellationToken token = new CancellationToken())
        {
            token.ThrowIfCancellationRequested();

            UpdateAddedRemovedAnalysesInfo();

            // Mirrors GetAddedViewableAnalyses: removals stashed by a cancelled call or fetched
            // by a recent add check stay pending, so a cancelled call loses none of them.
            token.ThrowIfCancellationRequested();

            //Get all the removed analyses ids 
            List<Guid> analysesUniqueIDs = new List<Guid>();
            if (_currentRemovedAnalysesInfo.Count > 0)
            {
                // Only the unique IDs are returned; no analyses are loaded for removals.
                AFObject.Refresh();
                analysesUniqueIDs.AddRange(_currentRemovedAnalysesInfo.Select(s => s.ID));

                // As in the added path, cancelling before Clear keeps the removals pending for the
                // next call.
                token.ThrowIfCancellationRequested();
                _currentRemovedAnalysesInfo.Clear();
            }
            return analysesUniqueIDs;
        }

        /// <summary>
        /// Serves one element: lists its own analyses, creates new ones on it and checks write
        /// permission. Both constructor arguments are required and throw ArgumentNullException when
        /// null.
        /// </summary>
        private class AnalysesTargetingElementSearch : IANAnalysisSearchCriteria, IANAnalysisFactory 
        {
            private readonly ANDatabase _databaseViewModel;
            private readonly AFElement _element;

            public AnalysesTargetingElementSearch(ANDatabase databaseViewModel, AFElement element)
            {
                if (databaseViewModel == null)
                    throw new ArgumentNullException("databaseViewModel");
                if (element == null)
                    throw new ArgumentNullException("element");

                _databaseViewModel = databaseViewModel;
                _element = element;
            }

            public object SearchContext => _element;

            public AFIdentity AnalysisIdentity => AFIdentity.Analysis;

            public IEnumerable<IANAnalysisConfigurable> FindAnalyses()
            {
                var sw = new Stopwatch();
                sw.Start();
                // Refreshes the element's analysis collection and bulk-loads it, then drops
                // deleted analyses and those with a notification and sorts the rest by name. The
                // traced count is the collection size before filtering.
                var analyses = _element.Analyses;
                analyses.Refresh();
                AFAnalysis.LoadAnalyses(analyses);
                var result = analyses.Where(afAnalysis => !afAnalysis.IsDeleted && !afAnalysis.HasNotification).OrderBy(analysis => analysis.Name).ToList();
                ANTrace.TraceDetail("# of analyses returned: {0} ({1} ms).", analyses.Count, sw.ElapsedMilliseconds);
                //#836268 performing Linq on AFAnalyses. We convert the AFAnalyses to List so that LINQ will be processed before converting to ANAnalysis
                return result.Select(afAnalysis => new ANAnalysis(_databaseViewModel, afAnalysis));
            }

            /// <summary>
            /// Records the user action first, then delegates to the outer CreateAnalysis with a
            /// null plug-in, so the default rule is used.
            /// </summary>
            public IANAnalysisConfigurable CreateAnalysis(UITelemetry.ActionSource source)
            {
                ANTelemetryTrace.TraceUserActionData(UITelemetry.Action.CreateAnalysis, source);
                return _databaseViewModel.CreateAnalysis(_element, null);
            }

            /// <summary>
            /// Uses an as-cast, so an object that is not an AFAnalysis reaches ANAnalysis as null.
            /// </summary>
            public IANAnalysisConfigurable GetANAnalysis(AFObject analysis)
            {
                return new ANAnalysis(_databaseViewModel, analysis as AFAnalysis);
            }

            /// <summary>
            /// Configuration support is checked first and its result is returned if permission is
            /// denied. After that, the configuration validator decides whether the database's write
            /// permission must be checked along with the analyses or only the analyses.
            /// </summary>
            public ANValidationResult CanWriteDatabaseAndAnalysesCollection()
            {
                ANValidationResult supportsAnalyses = _databaseViewModel.ConfigurationValidator.SupportsAnalyses(_databaseViewModel, new AnalysisUIResources());

                if (!supportsAnalyses.HasPermission)
                {
                    return supportsAnalyses;
                }

                if (_databaseViewModel.ConfigurationValidator.MustCheckDatabasePermissions(_databaseViewModel.PISystem))
                {
                    return _databaseViewModel.SecurityValidator.CanWriteDatabaseAndAnalyses(_databaseViewModel.AFObject);
                }

                return _databaseViewModel.SecurityValidator.CanWriteAnalyses(_databaseViewModel.AFObject);
            }
        }
        
        /// <summary>
        /// Serves one element template. It lists the analysis templates that target it or any of
        /// its base templates, and it creates new templates on it.
        /// </summary>
        private class AnalysisTemplatesTargetingElementTemplateSearch : IANAnalysisSearchCriteria, IANAnalysisFactory
        {
            private readonly ANDatabase _databaseViewModel;
            private readonly AFElementTemplate _elementTemplate;

            public AnalysisTemplatesTargetingElementTemplateSearch(ANDatabase databaseViewModel, AFElementTemplate elementTemplate)
            {
                if (databaseViewModel == null)
                    throw new ArgumentNullException("databaseViewModel");
                if (elementTemplate == null)
                    throw new ArgumentNullException("elementTemplate");

                _databaseViewModel = databaseViewModel;
                _elementTemplate = elementTemplate;
            }

            public object SearchContext => _elementTemplate;

            public AFIdentity AnalysisIdentity => AFIdentity.AnalysisTemplate;

            public IEnumerable<IANAnalysisConfigurable> FindAnalyses()
            {
                var sw = new Stopwatch();
                sw.Start();
                // Fetches every analysis template in the database, sorted by name; filtering by
                // target happens afterwards in memory.
                var analysisTemplates = AFAnalysisTemplate.FindAnalysisTemplates(_elementTemplate.Database, null, AFSearchField.Name, AFSortField.Name, AFSortOrder.Ascending, int.MaxValue);
                // Collects the template and its whole base chain. Example: C derived from B,
                // derived from A, gives {C, B, A}, so templates targeting A also appear for C.
                var validTargets = new HashSet<AFElementTemplate> { _elementTemplate };
                AFElementTemplate baseTemplate = _elementTemplate.BaseTemplate;
                while (baseTemplate != null)
                {
                    validTargets.Add(baseTemplate);
                    baseTemplate = baseTemplate.BaseTemplate;
                }
                sw.Stop();
                sw.Restart();
                //#836268 performing Linq on AFAnalysisTemplates. We convert the AFAnalysisTemplates to List so that LINQ will be processed before converting to ANAnalysisTemplate
                var result = analysisTemplates.Where(afAnalysisTemplate => validTargets.Contains(afAnalysisTemplate.Target)).Where(afAnalysisTemplate => !afAnalysisTemplate.HasNotificationTemplate).ToList();
                sw.Stop();
                // Templates targeting this exact element template are wrapped normally; those
                // targeting a base template are marked IsTargetingBaseElement and carry the
                // base-template message.
                return result
                    .Select(at => at.Target == _elementTemplate
                        ? new ANAnalysisTemplate(_databaseViewModel, at)
                        : new ANAnalysisTemplate(_databaseViewModel, at, true, LocalizedResources.AnalysisTemplateTargetsBaseElementTemplate) { IsTargetingBaseElement = true })
                    .Cast<IANAnalysisConfigurable>();
            }

            public IANAnalysisConfigurable CreateAnalysis(UITelemetry.ActionSource source)
            {
                // Logs telemetry as creating an analysis template, then delegates with a null
                // plug-in so the default rule applies.
                ANTelemetryTrace.TraceUserActionData(UITelemetry.Action.CreateAnalysisTemplate, source);
                return _databaseViewModel.CreateAnalysisTemplate(_elementTemplate, null);
            }

            public IANAnalysisConfigurable GetANAnalysis(AFObject analysisTemplate)
            {
                return new ANAnalysisTemplate(_databaseViewModel, analysisTemplate as AFAnalysisTemplate);
            }

            /// <summary>
            /// Same three-step check as the element search, with analysis-template resources and
            /// the template write checks.
            /// </summary>
            public ANValidationResult CanWriteDatabaseAndAnalysesCollection()
            {
                ANValidationResult supportsAnalysisTemplates = _databaseViewModel.ConfigurationValidator.SupportsAnalyses(_databaseViewModel, new AnalysisTemplateUIResources());

                if (!supportsAnalysisTemplates.HasPermission)
                {
                    return supportsAnalysisTemplates;
                }

                if (_databaseViewModel.ConfigurationValidator.MustCheckDatabasePermissions(_databaseViewModel.PISystem))
                {
                    return _databaseViewModel.SecurityValidator.CanWriteDatabaseAndAnalysisTemplates(_databaseViewModel.AFObject);
                }

                return _databaseViewModel.SecurityValidator.CanWriteAnalysisTemplates(_databaseViewModel.AFObject);
            }
        }
        
        /// <summary>
        /// Pending additions and removals shared by both change-query methods. Each method clears
        /// only its own list, and only after it finishes without cancellation.
        /// </summary>
        private List<AFChangeInfo> _currentAddedAnalysesInfo = new List<AFChangeInfo>();
        private List<AFChangeInfo> _currentRemovedAnalysesInfo = new List<AFChangeInfo>();

        /// <summary>
        /// Primed by the constructor and advanced by each UpdateAddedRemovedAnalysesInfo call; a
        /// change is reported by FindChangedItems only once per cookie step.
        /// </summary>
        private object _databaseSearchCookie;

        /// <summary>
        /// Each call reads the changes made since the last cookie and advances the cookie. New
        /// entries are appended to both lists, so entries fetched earlier stay until a caller
        /// clears them.
        /// </summary>
        private void UpdateAddedRemovedAnalysesInfo()
        {
            // The out parameter overwrites the cookie in place, so calling this method from either
            // query method also consumes the changes the other query method would have seen. They
            // survive only because both lists receive them.
            IList<AFChangeInfo> changeInfo = AFObject.FindChangedItems(AFIdentity.Analysis, true, int.MaxValue,
                _databaseSearchCookie, out _databaseSearchCookie);

            _currentAddedAnalysesInfo.AddRange(changeInfo.Where(w => w.Action == AFChangeInfoAction.Added));
            _currentRemovedAnalysesInfo.AddRange(changeInfo.Where(w => w.Action == AFChangeInfoAction.Removed));
        }

        private void ServiceStatus_ServiceConnectionStatusChanged(object sender,
            ANServiceConnectionStatusUpdatedEventArgs e)
        {
            // Names must match the property names exactly for bound views to re-read them.
            OnPropertyChanged("IsConnectedToService");
            OnPropertyChanged("ServiceStatusSince");
        }

        /// <summary>
        /// Each member is disposed only if present and, for the client and the provider, only if it
        /// implements IDisposable.
        /// </summary>
        public void Dispose()
        {
            (ClientToManagerClient as IDisposable)?.Dispose();
            ServiceStatus?.Dispose();
            (ServiceConfigurationProvider as IDisposable)?.Dispose();
        }
    }
}
