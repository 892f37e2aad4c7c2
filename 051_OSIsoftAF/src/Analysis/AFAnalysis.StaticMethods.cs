using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Search;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.AccessControl;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace OSIsoft.AF.Analysis
{
    /// <summary>
    /// <b>AFAnalysis</b> is a read-write object.
    /// </summary>
    public partial class AFAnalysis : AFObject, IAFTransactable, IAFChangedEvent, IAFSecurable, AF.Support.IAFTargetedObject, IAFNamedObject, IAFObjectDescription, IAFCategories, IComparable<AFAnalysis>, IAFTrace
    {
        #region Properties

        /// <summary>
        /// The name of the object under which it is saved.
        /// </summary>
        public string Name
        {
            [DebuggerStepThrough]
            get { return MyName; }
            set { MyName = value; }
        }

        /// <summary>
        /// Published object Name
        /// </summary>
        internal override string MyName
        {
            [DebuggerStepThrough]
            get
            {
                LoadHeader(false);
                // An analysis auto-created from a template always reports its template's name. The
                // stored name is used only when no template is found.
                if (!this.IsDeleted && this.AutoCreated)
                {
                    var anaTemplate = this.GetTemplate(true, false);
                    if (anaTemplate != null)
                    {
                        // If the object was auto-created (from a template) its Name 
                        // must be the same as the Template Name.
                        return anaTemplate.Name;
                    }
                }
                return base.MyName;
            }
            set
            {
                if (MyName != value)
                {
                    // The name of an auto-created analysis is defined by its template, so renaming
                    // it is refused while a template is set.
                    if (AutoCreated && this.Template != null)
                    {
                        throw new InvalidOperationException(
                          AFSupport.FormatString(Properties.Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE,
                                                 "Name", this.FriendlyName(true))
                          );
                    }
                    base.MyName = value;
                }
            }
        }

        /// <summary>
        /// The description of the analysis.
        /// </summary>
        public string Description
        {
            [DebuggerStepThrough]
            get
            {
                LoadHeader(true);
                return NonNullString(_description);
            }
            set
            {
                if (this.Description != value)
                {
                    ValidateDescription(value);

                    // The event batch wraps the check-out and the change so that events raised by
                    // both are delivered together in the finally block.
                    bool raiseInitializedEvent = InitEventItems();
                    try
                    {
                        // The analysis is checked out automatically before the field is changed,
                        // so an edit is never applied without a check-out.
                        AutoCheckOut(null, false, true, true, true);

                        _description = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseInitializedEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="T:OSIsoft.AF.Analysis.AFAnalysis">analysis</see>'s parent database.
        /// </summary>
        public AFDatabase Database
        {
            [DebuggerStepThrough]
            get { return MyDatabase; }
        }

        /// <summary>
        /// A flag to indicate that the object was auto-created and customized for the target.
        /// </summary>
        public bool AutoCreated
        {
            get;
            // This must be internal since its backing Xml does not have a setter property.
            internal set;
        }

        /// <summary>
        /// A value indicating whether the analysis is based on a template. 
        /// If the member is True, the analysis uses the Template assigned to 
        /// that object; if False, it does not. Setting the member to True 
        /// performs no action.
        /// </summary>
        public bool HasTemplate
        {
            get
            {
                LoadHeader(true);
                return _templateOrID != null;
            }
        }

        /// <summary>
        /// The object's <see cref="T:OSIsoft.AF.Analysis.AFAnalysisTemplate">analysis template</see>. Can be set to <b>null</b> to remove the associated <see cref="T:OSIsoft.AF.Analysis.AFAnalysisTemplate">analysis template</see>.
        /// </summary>
        public AFAnalysisTemplate Template
        {
            [DebuggerStepThrough]
            get { return GetTemplate(false, false); }
            set
            {
                if (Template != value)
                {
                    AFObject.VerifyDatabaseParameter(XML_TEMPLATE_COL, this.Database, value, false);

                    bool raiseInitializedEvent = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);

                        // If no template existed before then assume that the template categories
                        // ones to be removed.
                        if (_templateOrID == null)
                            this.Categories.RemoveTemplateItems(true);

                        if (value == null)
                        {
                            _templateOrID = null;
                        }
                        else
                        {
                            // If not added to a database, add it to the template's database just so we can
                            // refer to the analysis later on for adding categories that may be defined in template.
                            if (IsNew && this.Database == null && value.Database != null)
                                value.Database.AddNewObject(null as AFCollection, this);

                            _templateOrID = value;
                        }

                        // If the time rule is defined by the analysis template then the current time rule
                        // must be cleared. It will be initialized from the template.
                        if (IsTimeRuleDefinedByTemplate)
                        {
                            _timeRule = null;
                            _timeRuleAdditionalInfo = null;
                            _timeRuleRawAdditionalInfo = null;
                        }

                        // It is assumed that the new analysis rule definition will come from the template.
                        _analysisRule = null;

                        // Initialization must run after the template field, time rule and analysis
                        // rule have been reset.
                        InitializeFromTemplate(value, null);

                        AddChangedEvent(AFChangeAction.Refresh);
                    }
                    finally
                    {
                        RaiseEventItems(raiseInitializedEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Returns whether a notification is associated with the object.
        /// </summary>
        public bool HasNotification
        {
            get
            {
                LoadHeader(true);
                return NotificationID != Guid.Empty;
            }
        }

        /// <summary>
        /// The <see cref="T:OSIsoft.AF.Notification.AFNotification">notification</see> instance associated with this analyis; when <b>null</b>, the analysis has no notifications.
        /// </summary>
        public AFNotification Notification
        {
            [DebuggerStepThrough]
            get { return GetNotification(false); }
            // This setter is used only while loading. It records no change and does no check-out.
            internal set
            {
                // This internal set property is set from the loading code and therefore does
                // no tracking and should not be made public.

                _notificationOrID = value;
                if (value != null)
                {
                    if (IsNew && this.Database == null && value.Database != null)
                        value.Database.AddNewObject(null as AFCollection, this);
                    // The notification is given this analysis's target, so both point at the same
                    // object.
                    value.SetTarget(_targetOrID as AFObject, TargetID, TargetType);
                }
            }
        }

        /// <summary>
        /// The <see cref="T:OSIsoft.Asset.AFElementTemplate">element template</see> for the <see cref="T:OSIsoft.Asset.AFCase">case</see> 
        /// elements created by this analysis.
        /// </summary>
        public AFElementTemplate CaseTemplate
        {
            [DebuggerStepThrough]
            get { return GetCaseTemplate(false); }
            set
            {
                if (CaseTemplate != value)
                {
                    AFObject.VerifyDatabaseParameter(XML_CASETEMPLATE_COL, this.Database, value, false);

                    // A case template must create AFCase instances and must not be a base-only
                    // template. Both checks run before any check-out.
                    if (value != null && value.InstanceType != typeof(AFCase))
                    {
                        throw new ArgumentException(
                          AFSupport.FormatString(Properties.Resources.ERR_INVALID_TEMPLATE_INSTANCETYPE,
                                                 value.FriendlyName(true), typeof(AFCase), value.InstanceType),
                          XML_CASETEMPLATE_COL);
                    }

                    if ((value != null) && (value.BaseTemplateOnly))
                    {
                        throw new ArgumentException(
                          AFSupport.FormatString(Properties.Resources.ERR_OBJECT_FROM_BASE_TEMPLATE_ONLY, value.Name, Name), "value");
                    }

                    bool raiseInitializedEvent = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);

                        if (value == null)
                        {
                            _caseTemplateOrID = null;
                        }
                        else
                        {
                            // If not added to a database, add it to the case template's database just so we can
                            // refer to the analysis later on for adding cases.
                            if (IsNew && this.Database == null && value.Database != null)
                                value.Database.AddNewObject(null as AFCollection, this);

                            _caseTemplateOrID = value;
                        }
                    }
                    finally
                    {
                        RaiseEventItems(raiseInitializedEvent);
                    }
                }
            }
        }

        #endregion Properties

        #region IAFTargetedObject

        bool AF.Support.IAFTargetedObject.IsDeleted
        {
            get { return IsDeleted; }
            set { IsDeleted = value; }
        }

        bool AF.Support.IAFTargetedObject.SupportsAutoCreated()
        {
            return SupportsAutoCreated();
        }

        bool AF.Support.IAFTargetedObject.GetHasLinkedObject(bool inLoad)
        {
            // A linked object exists only when the template has a notification template. An
            // analysis without a template reports false.
            return GetTemplate(inLoad, false)?.GetHasNotificationTemplate(inLoad) ?? false;
        }

        #endregion IAFTargetedObject

        #region Methods

        #region Static Methods

        /// <summary>
        /// Returns a collection of checked-out analyses that correspond to the passed analyses identifiers.
        /// </summary>
        /// <param name="system">The PI system to contact. Must not be <b>null</b>.</param>
        /// <param name="ids">An array of analyses identifiers to load.</param>
        /// <param name="queryDate">
        /// Only analyses that exist on or after this <paramref name="queryDate">date</paramref> will be returned. 
        /// Must not be <b>null</b> or <see cref="AFTimeSpan"> AFTimeSpan.Empty </see> in version <=1.1.0.7079. Starting in version 
        /// 1.1.0.7080, this argument accepts an input of <b>null</b> or <see cref="AFTimeSpan"> AFTimeSpan.Empty </see>, in which case 
        /// <see cref="AFTime"> AFTime.MaxValue </see> will be used as its value. In the same version, starting October 2010 release (version 1.3.3.25), 
        /// we will also accept relative time.
        /// </param>
        /// <returns>A (possibly empty) collection of checked-out analyses.</returns>
        public static AFNamedCollectionList<AFAnalysis> CheckOutAnalyses(PISystem system, IList<Guid> ids, object queryDate = null)
        {
            AFObject.CheckNullOrDeleted(nameof(system), system);

            // Null or empty IDs yield an empty collection without contacting the server.
            if (ids == null || ids.Count == 0)
            {
                return new AFNamedCollectionList<AFAnalysis>(AFIdentity.Analysis, system);
            }

            bool raiseInitializedEvent = system.InitEventItems();
            try
            {
                // Servers below compatibility number 210000000 have no bulk check-out. Each
                // analysis is then found and checked out one at a time, and any failure aborts the
                // whole call.
                if (system.ServerCompatibilityNumber < 210000000)
                {
                    // Old server - Use backward-compatible method

                    var analyses = AFAnalysis.FindAnalyses(system, ids.ToArray(), queryDate);

                    // Backward-compatible multi-thread checkout call (not streaming). This should check out
                    // all objects in collection or throw an error, if any fails to check out.
                    foreach (AFAnalysis analysis in analyses)
                    {
                        analysis.CheckOut();

                        // If another thread is was checking out the same object at the same time, this thread
                        // was not a part of that (batched) transaction and needs to trigger the setup of the
                        // DirtyEvent handler.
                        if (!(analysis.CheckOutInfo?.IsCheckedOutThisSession ?? true))
                            analysis.AFTransactable?.UpdateCheckOutInfoThisThread(false);
                    }

                    return analyses;
                }
                else
                {
                    // New server - Use bulk call
                    dcAnalysis[] results;
                    using (var proxy = system.GetProxy(false))
                    {
                        // On newer servers one call returns the data with check-out applied. The
                        // returned collection is built with NoAutoCheckOutUserDefined so the
                        // objects are not checked out a second time.
                        results = proxy.GetAnalyses(ids.ToArray(), true);
                    }

                    AFTime dateTime = AFTime.ResolveQueryDate(queryDate);
                    var analyses = new AFNamedCollectionList<AFAnalysis>(
                        AFIdentity.Analysis,
                        AFCollectionType.NoAutoCheckOutUserDefined,
                        system,
                        (IdcObjectData[])results,
                        dateTime);
                    AFCache.SponsorCreated(analyses);

                    return analyses;
                }
            }
            finally
            {
                system.RaiseEventItems(raiseInitializedEvent);
            }
        }

        /// <summary>
        /// Deletes the indicated analyses from the associated database.
        /// </summary>
        /// <param name="system">The PI system containing the objects to delete. Must not be <b>null</b>.</param>
        /// <param name="ids">An array of the unique identifiers for the objects. This array can be empty, but must not be <b>null</b>.</param>
        public static void DeleteAnalyses(PISystem system, IList<Guid> ids)
        {
            AFObject.CheckNullOrDeleted(nameof(system), system);

            // Unlike the doc comment says, null IDs are tolerated here and treated the same as an
            // empty list.
            if (ids == null || ids.Count == 0)
            {
                return;
            }

            bool raiseInitializedEvent = system.InitEventItems();
            try
            {
                if (system.ServerCompatibilityNumber < 210000000)
                {
                    // Old server - Use backward-compatible method

                    var objects = FindAnalyses(system, ids.ToArray(), null);
                    var transactables = new List<IAFTransactable>(objects.Count);
                    foreach (var o in objects)
                    {
                        // An analysis checked out by someone else has that check-out undone before
                        // it is deleted. A null CheckOutInfo is treated as checked out to me.
                        if (!(o.CheckOutInfo?.IsCheckedOutToMe ?? true))
                            o.UndoCheckOut(true);

                        o.Delete();
                        transactables.Add(o);
                    }
                    // All deletions are checked in together in one call.
                    system.CheckIn(transactables);
                }
                else
                {
                    // New server - Use bulk call
                    using (AFSerialProxy proxy = system.GetProxy(false))
                    {
                        proxy.DeleteAnalyses(ids.ToArray());
                    }

                    // Calling CheckIn() would be wrong since the server is already updated and the old CheckIn call
                    // would perform a new server call. Unfortunately, DeleteItem() itself does not raise the needed
                    // event.
                    foreach (Guid id in ids)
                    {
                        // The third argument is passed as true, so the lookup is meant to find
                        // only objects that are already cached locally. Analyses that are not
                        // cached need no local cleanup.
                        var analysis = system.Manager.Analyses.FindObject(id, System.Guid.Empty, true);
                        // A null or already-deleted analysis is skipped.
                        if (!(analysis?.IsDeleted ?? true))
                        {
                            // The deleted item is detached from its notification if it has one,
                            // otherwise from its target, and falls back to the database.
                            var parentObject = analysis.GetNotification(true)
                                ?? analysis.GetTarget(true) as AFObject;
                            analysis.AFTransactable.AddChangedEvent(AFChangeAction.Delete, parentObject?.ID ?? System.Guid.Empty);
                            analysis.DeleteItem(parentObject ?? analysis.Database, false, true, true, false);
                        }
                    }
                }
            }
            finally
            {
                system.RaiseEventItems(raiseInitializedEvent);
            }
        }

        /// <summary>
        /// Search for an analysis by id.
        /// </summary>
        /// <param name="system">The PI system to search. Must not be <b>null</b>.</param>
        /// <param name="id">The unique ID of the analysis to search for.</param>
        /// <returns>Returns null if analysis is not found or if it is deleted. Otherwise the analysis is returned.</returns>
        public static AFAnalysis FindAnalysis(PISystem system, Guid id)
        {
            return FindAnalysis(system, id, AFTime.MaxValue);
        }

        /// <summary>
        /// Search for an analysis by id.
        /// </summary>
        /// <param name="system">The PI system to search. Must not be <b>null</b>.</param>
        /// <param name="id">The unique ID of the analysis to search for.</param>
        /// <param name="queryDate">
        /// Only analyses that exist on or after this <paramref name="queryDate">date</paramref> will be returned. 
        /// Must not be <b>null</b> or <see cref="AFTimeSpan"> AFTimeSpan.Empty </see> in version <=1.1.0.7079. Starting in version 
        /// 1.1.0.7080, this argument accepts an input of <b>null</b> or <see cref="AFTimeSpan"> AFTimeSpan.Empty </see>, in which case 
        /// <see cref="AFTime"> AFTime.MaxValue </see> will be used as its value. In the same version, starting October 2010 release (version 1.3.3.25), 
        /// we will also accept relative time.
        /// </param>
        /// <returns>Returns null if analysis is not found or if it is deleted. Otherwise the analysis is returned.</returns>
        public static AFAnalysis FindAnalysis(PISystem system, Guid id, object queryDate)
        {
            AFObject.CheckNullOrDeleted(nameof(system), system);

            AFTime dateTime = AFTime.ResolveQueryDate(queryDate);

            // The local cache is checked first. The server is called only when nothing is cached
            // at that query date.
            AFAnalysis analysis = system.Manager.Analyses.FindObject(dateTime, id, true);
            if (analysis == null)
            {
                dcAnalysis dcAnalysis;
                using (var proxy = system.GetProxy(false))
                {
                    dcAnalysis = proxy.GetAnalysis(id, null, false, out bool _);
                }

                if (dcAnalysis != null)
                {
                    // A null database parameter defaults to the PISystem
                    analysis = Create(system, null, null, dcAnalysis, dcAnalysis.Header, dateTime);
                    AFCache.SponsorCreated(analysis);
                }
            }
            // A cached analysis that is marked deleted is reported as not found.
            if (analysis != null && !analysis.IsDeleted)
            {
                return analysis;
            }
            return null;
        }

        /// <summary>
        /// Search for analyses by id.
        /// </summary>
        /// <param name="system">The PI system to search. Must not be <b>null</b>.</param>
        /// <param name="ids">An array of IDs of the analyses to search for.</param>
        /// <param name="queryDate">
        /// Only analyses that exist on or after this <paramref name="queryDate">date</paramref> will be returned. 
        /// Must not be <b>null</b> or <see cref="AFTimeSpan"> AFTimeSpan.Empty </see> in version <=1.1.0.7079. Starting in version 
        /// 1.1.0.7080, this argument accepts an input of <b>null</b> or <see cref="AFTimeSpan"> AFTimeSpan.Empty </see>, in which case 
        /// <see cref="AFTime"> AFTime.MaxValue </see> will be used as its value. In the same version, starting October 2010 release (version 1.3.3.25), 
        /// we will also accept relative time.
        /// </param>
        /// <returns>An empty collection will be returned if none are found.</returns>
        public static AFNamedCollectionList<AFAnalysis> FindAnalyses(PISystem system, Guid[] ids, object queryDate = null)
        {
            AFObject.CheckNullOrDeleted(nameof(system), system);

            AFNamedCollectionList<AFAnalysis> list = new AFNamedCollectionList<AFAnalysis>(AFIdentity.Analysis, system);
            // Null or empty IDs return an empty list without a server call.
            if (ids == null || ids.Length == 0) return list;

            AFTime dateTime = AFTime.ResolveQueryDate(queryDate);

            // Create a search set of Hashset of identifiers where each identifier is unique.  This helps
            // if an identifier exists more than once in the passed IDs array.
            HashSet<Guid> searchSet = null;

            foreach (Guid id in ids)
            {
                AFAnalysis analysis = system.Manager.Analyses.FindObject(dateTime, id, true);
                // Cached analyses are used directly. Only the cache misses are collected for a
                // single header request to the server.
                if (analysis == null)
                    LazyCollection.Get(ref searchSet).Add(id);
                else if (!analysis.IsDeleted)
                    list.Add(analysis);
            }

            if (!LazyCollection.IsNullOrEmpty(searchSet))
            {
                Guid[] efficientSearchSet = searchSet.ToArray();

                dcAnalysisHeader[] headers;
                using (var proxy = system.GetProxy(false))
                {
                    headers = proxy.GetAnalysisHeaders(efficientSearchSet);
                }

                if (headers != null)
                {
                    foreach (dcAnalysisHeader ah in headers)
                    {
                        // Headers with an empty ID, and IDs that were already removed (duplicate
                        // headers), are skipped. Removing the ID from the set means each analysis
                        // is added to the list at most once.
                        if ((ah?.ID ?? Guid.Empty) != Guid.Empty &&
                            searchSet.Remove(ah.ID))
                        {
                            // The cache is checked again because another thread may have created
                            // the object after the first lookup.
                            AFAnalysis analysis = system.Manager.Analyses.FindObject(dateTime, ah.ID, true);
                            if (analysis == null)
                            {
                                analysis = Create(system, null, null, null, ah, dateTime);
                            }
                            if (analysis != null && !analysis.IsDeleted)
                            {
                                list.Add(analysis);
                            }
                        }
                    }
                }
            }

            AFCache.SponsorCreated(list);
            return list;
        }

        /// <summary>
        /// Get the group ids that have all analyses.
        /// </summary>
        public static IList<short> FindAnalysisGroupIDs(PISystem system)
        {
            AFObject.CheckNullOrDeleted(nameof(system), system);

            using (var proxy = system.GetProxy(false))
            {
                return proxy.FindAnalysisGroupIDs(system);
            }
        }

        /// <summary>
        /// Loads any unloaded <paramref name="analyses">analysis</paramref> references at the specified transaction date. 
        /// References are the analysis templates referenced by analyses. References must be loaded for objects that 
        /// claim to "HasTemplate" and are updated automatically when accessing the Template property. If it is known 
        /// that the analysis reference will be accessed, it is worthwhile to bulk load all the analysis template 
        /// references in the collection of analyses.
        /// </summary>
        /// <param name="analyses">The properties for the analysis being refreshed are used to determine the PI system to use and the transaction date.</param>
        /// <exception cref="T:System.ArgumentNullException">Thrown for NULL <paramref name="analyses">analysis</paramref>.</exception>
        /// <exception cref="T:System.ArgumentException">Thrown when the collection contains an object that is not owned by the PISystem. The exception will contain the InnerException AFValueIsAlreadyMappedException.</exception>
        public static void LoadAnalyses(IList<AFAnalysis> analyses)
        {
            if (analyses == null || analyses.Count == 0)
            {
                return;
            }

            AFAnalysis firstAnalysis = analyses[0];
            if (firstAnalysis == null)
            {
                // Only the first element is null-checked, because it supplies the system and query
                // date for the whole batch. Later null entries are skipped.
                throw new ArgumentNullException($"{nameof(analyses)}[0]");
            }
            if (firstAnalysis.Database == null)
            {
                throw new ArgumentException(
                  AFSupport.FormatString(Properties.Resources.ERR_MUST_ADD_TO_COLLECTION,
                                         firstAnalysis.FriendlyName(true)), nameof(analyses));
            }

            PISystem piSystem = firstAnalysis.PISystem;
            AFObject.CheckNullOrDeleted("system", piSystem);

            AFTime queryDate = AFVersion.GetQueryDate(firstAnalysis);

            Dictionary<Guid, AFAnalysis> loadAnalyses = new Dictionary<Guid, AFAnalysis>(analyses.Count);
            HashSet<Guid> loadAnalysisRequiredTemplates = new HashSet<Guid>();
            bool supportsPlugInsInHeader = AFAnalysis.SupportsPlugInsInHeader(piSystem);

            // Populate sets containing the identifiers for the analyses 
            // and any templates we will need to load.
            foreach (AFAnalysis analysis in analyses)
            {
                if (analysis != null)
                {
                    AFObject.VerifySystemParameter(nameof(analyses), piSystem, analysis, true);
                    // Analyses that still need loading are fetched whole. For analyses that are
                    // already loaded, only their templates are preloaded.
                    if (analysis.NeedsToLoad(supportsPlugInsInHeader))
                    {
                        loadAnalyses[analysis.ID] = analysis;
                    }
                    else if (analysis.TemplateID != Guid.Empty)
                    {
                        loadAnalysisRequiredTemplates.Add(analysis.TemplateID);
                    }
                }
            }

            // Load the templates so we don't end up going to the server
            // multiple times later on.
            if (loadAnalysisRequiredTemplates.Count > 0)
            {
                // Templates are loaded in bulk before the analyses so that later Template access
                // does not make one server call per analysis.
                AFAnalysisTemplate.LoadAnalysisTemplates(piSystem, loadAnalysisRequiredTemplates.ToArray(), queryDate);
            }

            // Now load the analyses that need loading
            if (loadAnalyses.Count > 0)
            {
                LoadReferencedObjects(piSystem, loadAnalyses.Keys, queryDate, null, null, null, null);
            }
        }

        /// <summary>
        /// Loads analysis with unloaded properties at the specified transaction 
        /// date. Missing and incomplete analyses are stubbed and added to the 
        /// returned collection.
        /// </summary>
        /// <param name="system">The PI system to contact. Must not be <b>null</b>.</param>
        /// <param name="ids">An array of analysis identifiers to load. Unlike other calls, this parameter can be <b>null</b>.</param>
        /// <param name="queryDate">
        /// Only analyses that exist on or after this <paramref name="queryDate">date</paramref> will be returned. 
        /// Must not be <b>null</b> or <see cref="AFTimeSpan"> AFTimeSpan.Empty </see> in version <=1.1.0.7079. Starting in version 
        /// 1.1.0.7080, this argument accepts an input of <b>null</b> or <see cref="AFTimeSpan"> AFTimeSpan.Empty </see>, in which case 
        /// <see cref="AFTime"> AFTime.MaxValue </see> will be used as its value. In the same version, starting October 2010 release (version 1.3.3.25), 
        /// we will also accept relative time.
        /// </param>
        /// <returns>A (possibly empty) collection of loaded analyses. For ids that do not correspond to a valid analysis, <b>null</b> is returned.</returns>
        public static AFNamedCollectionList<AFAnalysis> LoadAnalyses(PISystem system, Guid[] ids, object queryDate)
        {
            AFObject.CheckNullOrDeleted(nameof(system), system);

            // The result keeps one slot per input ID, in input order. Slots for IDs that do not
            // resolve, or that repeat an earlier ID, stay null.
            List<AFAnalysis> analyses = new List<AFAnalysis>(new AFAnalysis[ids?.Length ?? 0]);
            if ((ids?.Length ?? 0) > 0)
            {
                List<Guid> loadAnalyses = new List<Guid>(ids.Length);
                List<Guid> loadAnalysisRequiredTemplates = new List<Guid>(ids.Length);

                AFTime dateTime = AFTime.ResolveQueryDate(queryDate);

                // Create a HashSet of identifiers where each identifier is unique.  This helps
                // if an identifier exists more than once in the passed IDs array.
                HashSet<Guid> searchSet = new HashSet<Guid>();

                bool supportsPlugInsInHeader = AFAnalysis.SupportsPlugInsInHeader(system);

                // Populate sets containing the identifiers for the analyses 
                // and any templates we will need to load.
                for (int i=0; i < ids.Length; i++)
                {
                    Guid id = ids[i];
                    // A repeated ID is skipped, so only its first position receives the analysis.
                    if (searchSet.Contains(id))
                        continue;

                    AFAnalysis analysis = system.Manager.Analyses.FindObject(dateTime, id, true);
                    // A cache miss is treated like a stub that needs loading. For example, IDs {A,
                    // B, A} with only B cached and loaded give a fetch list of {A}, and the result
                    // slots are [A, B, null].
                    if (analysis?.NeedsToLoad(supportsPlugInsInHeader) ?? true)
                    {
                        loadAnalyses.Add(id);
                    }
                    else if (!analysis.IsDeleted)
                    {
                        analyses[i] = analysis;
                        if (analysis.TemplateID != Guid.Empty && !loadAnalysisRequiredTemplates.Contains(analysis.TemplateID))
                        {
                            loadAnalysisRequiredTemplates.Add(analysis.TemplateID);
                        }
                    }
                    searchSet.Add(id);
                }
                // Load the templates so we don't end up going to the server
                // multiple times later on.
                if (loadAnalysisRequiredTemplates.Count > 0)
                {
                    AFAnalysisTemplate.LoadAnalysisTemplates(system, loadAnalysisRequiredTemplates.ToArray(), dateTime);
                }

                // Now load the analyses that need loading
                if (loadAnalyses.Count > 0)
                {
                    // The list of analyses is passed in so the loader can fill the result slots
                    // for the fetched IDs.
                    LoadReferencedObjects(system, loadAnalyses, dateTime, null, null, null, analyses);
                }
                AFCache.SponsorCreated(analyses);
            }

            return new AFNamedCollectionList<AFAnalysis>(AFIdentity.Analysis,
                                                         AFCollectionType.NoAutoCheckOutUserDefined,
                                                         analyses, null);
        }

        /// <summary>
        /// Loads any unloaded <paramref name="analyses">analysis</paramref> targets. Targets must be loaded for objects
        /// that have a target.
        /// </summary>
        /// <param name="analyses">A collection of analyses to be loaded. The properties for the analyses being refreshed are used to determine the database and the transaction date.</param>
        /// <param name="fullLoad">Specifies whether to do a full load or to load stub objects only.</param>
        /// <returns>A collection containing unique AFDataReference plug-in instances to be configured.</returns>
        /// <exception cref="T:System.ArgumentNullException">Thrown for NULL <paramref name="analyses">analysis</paramref> collection.</exception>
        /// <exception cref="T:System.ArgumentException">Thrown when the collection contains an object that is not owned by the PISystem. The exception will contain the InnerException AFValueIsAlreadyMappedException.</exception>
        public static IList<object> LoadTargets(IList<AFAnalysis> analyses, bool fullLoad)
        {
            if (analyses == null || analyses.Count == 0)
            {
                return new List<object>();
            }

            AFAnalysis firstAnalysis = analyses[0];
            if (firstAnalysis == null)
            {
                throw new ArgumentNullException($"{nameof(analyses)}[0]");
            }
            if (firstAnalysis.Database == null)
            {
                throw new ArgumentException(
                  AFSupport.FormatString(Properties.Resources.ERR_MUST_ADD_TO_COLLECTION,
                                         firstAnalysis.FriendlyName(true)), nameof(analyses));
            }

            PISystem piSystem = firstAnalysis.PISystem;
            AFObject.CheckNullOrDeleted("system", piSystem);

            AFTime queryDate = AFVersion.GetQueryDate(firstAnalysis);

            List<object> plugInsToConfigure = new List<object>(analyses.Count);
            Dictionary<Guid, AFElement> elementsToLoad = new Dictionary<Guid, AFElement>(analyses.Count);

            // Go through all the analyses. If target is an element or a model then add it to the
            // element collection for loading later, otherwise load it now.
            foreach (AFAnalysis analysis in analyses)
            {
                if (analysis != null && !analysis.IsDeleted)
                {
                    AFObject.VerifySystemParameter(nameof(analyses), piSystem, analysis, true);

                    AFIdentity targetIdentity = analysis.TargetType;
                    // Build a list of all elements we need to load
                    if (targetIdentity == AFIdentity.Element || targetIdentity == AFIdentity.Model)
                    {
                        elementsToLoad[analysis.TargetID] = null;
                    }
                    else
                    {
                        // This could be a PI Point, a table or just an AFObject
                        // if we have failed to load the target for some reason.
                        plugInsToConfigure.Add(analysis.LoadTarget(fullLoad, true));
                    }
                }
            }

            // Now load all the elements we encountered
            if (elementsToLoad.Count > 0)
            {
                AFNamedCollectionList<AFElement> loadedElements = null;
                // A full load fetches complete elements. Otherwise only element headers are
                // fetched, as stubs.
                if (fullLoad)
                {
                    Guid[] ids = new Guid[elementsToLoad.Count];
                    elementsToLoad.Keys.CopyTo(ids, 0);
                    loadedElements = AFElement.LoadElements(piSystem, ids, queryDate);
                    foreach (AFElement le in loadedElements)
                    {
                        plugInsToConfigure.Add(le);
                    }
                }
                else
                {
                    Guid[] ids = new Guid[elementsToLoad.Count];
                    elementsToLoad.Keys.CopyTo(ids, 0);
                    AFElement[] stubLoadedElements = AFElement.RemoteLoadElementHeaders(piSystem, ids, queryDate);
                    plugInsToConfigure.AddRange(stubLoadedElements);
                    loadedElements = new AFNamedCollectionList<AFElement>(AFIdentity.Element);
                    foreach (AFElement le in stubLoadedElements)
                    {
                        loadedElements.Add(le);
                    }
                }

                // Load the immediate parent of each element
                AFElement.LoadParents(loadedElements, 25, false);

                // Update the analyses to the loaded elements.
                foreach (AFAnalysis analysis in analyses)
                {
                    if (analysis != null && !analysis.IsDeleted)
                    {
                        analysis.LoadTarget(fullLoad, true);
                    }
                }
            }

            AFCache.SponsorCreated(plugInsToConfigure);
            return plugInsToConfigure;
        }

        /// <summary>
        /// Used to get the count of analyses for each status.
        /// </summary>
        public static IList<KeyValuePair<AFStatus, int>> GetCounts(AFDatabase database)
        {
            AFObject.CheckNullOrDeleted(nameof(database), database);

            List<KeyValuePair<AFStatus, int>> results = new List<KeyValuePair<AFStatus, int>>();

            PISystem system = database.PISystem;

            // Counts by status need a server compatibility number of at least 2700000.
            if (system.ServerCompatibilityNumber < 2700000)
            {
                throw new NotSupportedException(
                    AFSupport.FormatString(Properties.Resources.ERR_GETCOUNTS_BYSTATUS_NOTSUPPORTED, system));
            }

            bool raiseInitializedEvent = database.InitEventItems();
            try
            {
                dcCount[] counts;
                using (var proxy = system.GetProxy(false))
                {
                    counts = proxy.GetAnalysesCounts(database, AFIdentity.Database);
                }

                if (counts != null)
                {
                    foreach (dcCount count in counts)
                    {
                        // The server's numeric status is cast straight to AFStatus.
                        results.Add(new KeyValuePair<AFStatus, int>((AFStatus)count.Status, count.Count));
                    }
                }
            }
            finally
            {
                database.RaiseEventItems(raiseInitializedEvent);
            }
            return results;
        }

        /// <summary>
        /// Used to get the count of analyses for each category or analyses template.
        /// </summary>
        /// <typeparam name="T">Must be AFAnalysisTemplate or AFCategory.</typeparam>
        public static IList<KeyValuePair<T, int>> GetCounts<T>(AFDatabase database) where T : AFObject
        {
            AFObject.CheckNullOrDeleted(nameof(database), database);

            // Determine the identity based on the passed type T
            PISystem system = database.PISystem;
            Type type = typeof(T);
            AFIdentity targetIdentity;
            // Only AFAnalysisTemplate and AFCategory are accepted as T. They map to the identities
            // the server counts by.
            if (type == typeof(AFAnalysisTemplate))
            {
                targetIdentity = AFIdentity.AnalysisTemplate;
            }
            else if (type == typeof(AFCategory))
            {
                targetIdentity = AFIdentity.CategoryAnalysis;
            }
            else
            {
                throw new NotSupportedException(
                    AFSupport.FormatString(Properties.Resources.ERR_GETCOUNTS_FILTERED_NOTSUPPORTED, system, type));
            }

            // With this targetIdentity, check the server version to ensure it is supported.
            if (system.ServerCompatibilityNumber < 2700000)
            {
                throw new NotSupportedException(
                    AFSupport.FormatString(Properties.Resources.ERR_GETCOUNTS_FILTERED_NOTSUPPORTED, system, targetIdentity));
            }

            bool raiseInitializedEvent = database.InitEventItems();
            try
            {
                dcCount[] counts;
                using (var proxy = system.GetProxy(false))
                {
                    counts = proxy.GetAnalysesCounts(database, targetIdentity);
                }

                // Now convert from the returned dcCount[] which is the target identity's ID to the
                // object with a count
                List<KeyValuePair<T, int>> results = new List<KeyValuePair<T, int>>();
                if (counts != null)
                {
                    foreach (dcCount count in counts)
                    {
                        T obj = default(T);
                        // An empty ID is kept with a null key. This count has no template or
                        // category.
                        if (count.ID != Guid.Empty)
                        {
                            switch (targetIdentity)
                            {
                                case AFIdentity.AnalysisTemplate:
                                    obj = AFAnalysisTemplate.FindAnalysisTemplate(system, count.ID) as T;
                                    break;
                                case AFIdentity.CategoryAnalysis:
                                    obj = AFCategory.FindCategory(system, count.ID) as T;
                                    break;
                            }
                            // A count whose template or category can no longer be found, or is
                            // deleted, is dropped from the results.
                            if (obj == null || obj.IsDeleted)
                                continue;
                        }

                        results.Add(new KeyValuePair<T, int>(obj, count.Count));
                    }
                }

                return results;
            }
            finally
            {
                database.RaiseEventItems(raiseInitializedEvent);
            }
        }

        /// <summary>
        /// Bulk load the status for analyses.
        /// </summary>
        /// <param name="analyses">The analyses to load status.</param>
        public static void GetStatus(IList<AFAnalysis> analyses)
        {
            if (analyses == null || analyses.Count == 0)
            {
                return;
            }

            // Only the first element is checked for null and for having a database. Its PISystem
            // becomes the system every other non-null entry must belong to.
            AFAnalysis firstAnalysis = analyses[0];
            if (firstAnalysis == null)
            {
                throw new ArgumentNullException($"{nameof(analyses)}[0]");
            }
            if (firstAnalysis.Database == null)
            {
                throw new ArgumentException(
                    AFSupport.FormatString(Properties.Resources.ERR_MUST_ADD_TO_COLLECTION,
                        firstAnalysis.FriendlyName(true)), nameof(analyses));
            }
            PISystem piSystem = firstAnalysis.PISystem;
            AFObject.CheckNullOrDeleted("system", piSystem);

            // Events raised while statuses are applied are held on the system's event queue and
            // released in the finally block, even if the server call throws.
            bool raiseInitializedEvent = piSystem.EventQueue.InitEventItems();
            try
            {
                List<Guid> ids = new List<Guid>(analyses.Count);
                // Null, new and deleted analyses are left out of the request. The update loop
                // below skips the same set so that positions in the returned array stay aligned.
                foreach (AFAnalysis analysis in analyses)
                {
                    if (analysis != null)
                    {
                        AFObject.VerifySystemParameter(nameof(analyses), piSystem, analysis, true);
                        if (!analysis.IsNew && !analysis.IsDeleted)
                        {
                            ids.Add(analysis.ID);
                        }
                    }
                }

                // Get the value
                byte[] stats;
                // The proxy comes from the first analysis, not from piSystem, and is disposed as
                // soon as the statuses are read.
                using (var proxy = firstAnalysis.GetProxy(false))
                {
                    stats = proxy.GetStatuses(AFIdentity.Analysis, ids.ToArray());
                }

                // Now update the objects
                if (stats != null)
                {
                    int index = 0;
                    foreach (AFAnalysis analysis in analyses)
                    {
                        if (analysis != null && !analysis.IsNew && !analysis.IsDeleted)
                        {
                            // The server's status array is matched by position, not by ID, so this
                            // loop must skip exactly the analyses the ID-collection loop skipped
                            // (null, new, deleted) and visit the rest in the same order. A shorter
                            // array stops the update instead of reading past its end.
                            if (index >= stats.Length) break;
                            // Each status comes back as one byte, cast directly to AFStatus.
                            AFStatus status = (AFStatus)stats[index++];
                            // The value-changed event is queued only when the status actually
                            // differs, so listeners do not see no-op updates.
                            if (analysis._status != status)
                            {
                                analysis._status = status;
                                analysis.AddValueChangedEvent();
                            }
                        }
                    }
                }
            }
            finally
            {
                piSystem.EventQueue.RaiseEventItems(raiseInitializedEvent);
            }
        }

        /// <summary>
        /// Bulk set the status for analyses.
        /// </summary>
        /// <param name="analyses">The analyses to be set the status for. If the analysis is checked out by another user then, an exception will be thrown.</param>
        /// <param name="status">The status to set.</param>
        public static void SetStatus(IList<AFAnalysis> analyses, AFStatus status)
        {
            if (analyses == null || analyses.Count == 0)
            {
                return; 
            }

            PISystem system = null;
            Dictionary<PISystem, List<AFAnalysis>> groupsPerSystem = new Dictionary<PISystem, List<AFAnalysis>>();
            Dictionary<Guid, bool> raiseInitializedEvents = new Dictionary<Guid, bool>();

            foreach (AFAnalysis analysis in analyses)
            {
                // Null analyses and analyses with no PISystem are ignored. All other entries must
                // not be deleted.
                if (analysis?.PISystem != null)
                {
                    AFObject.CheckNullOrDeleted(nameof(analyses), analysis);
                    // Analyses may come from several PI systems. Each system gets its own group
                    // and its own event batch, opened the first time that system is seen.
                    if (system == null || system != analysis.PISystem)
                    {
                        system = analysis.PISystem;
                        if (!groupsPerSystem.ContainsKey(system))
                        {
                            groupsPerSystem.Add(system, new List<AFAnalysis>());
                            // The init result is keyed by system ID so that each system's queue
                            // can be released with its own flag after its server call.
                            raiseInitializedEvents.Add(system.ID, system.EventQueue.InitEventItems());
                        }
                    }
                    // Analyses that already have the target status are neither permission-checked
                    // nor sent to the server.
                    if (analysis._status != status)
                    {
                        // New analyses are not yet on the server, so only existing ones need a
                        // write-permission check before they are grouped.
                        if (!analysis.IsNew)
                            analysis.CheckWritePermission();

                        groupsPerSystem[system].Add(analysis);
                    }
                }
            }

            // A group with no changes still has its event batch released. If RemoteSetStatus
            // throws, the batches for this and any later systems are not raised.
            foreach (KeyValuePair<PISystem, List<AFAnalysis>> systemGroup in groupsPerSystem)
            {
                if (systemGroup.Value.Count > 0)
                    RemoteSetStatus(systemGroup.Key, status, systemGroup.Value);
                systemGroup.Key.EventQueue.RaiseEventItems(raiseInitializedEvents[systemGroup.Key.ID]);
            }
        }

        /// <summary>
        /// Sets given status on the active analyses below the filter object.
        /// </summary>
        /// <param name="database">The database containing the analyses.</param>
        /// <param name="filter">Only accepts null, AFCategory from a template, AFAnalysisTemplate, AFCategory or no category, sentinel. Using this filter will set the status recursively on analyses below the filter object.</param>
        /// <param name="newStatus">The status to set.</param>
        /// <param name="oldStatus">The old status of the analyses to change the status for. If not provided, or equal to None, then all analyses satisfying the filter object will have their status changed.</param>
        public static void SetStatus(AFDatabase database, AFObject filter, AFStatus newStatus, AFStatus oldStatus = AFStatus.None)
        {
            AFObject.CheckNullOrDeleted(nameof(database), database);
            AFObject.VerifyDatabaseParameter(nameof(filter), database, filter, false);

            // When the new and old status are equal, no analysis could change, so the call returns
            // before any version check or server call.
            if (newStatus == oldStatus)
            {
                return;
            }

            PISystem system = database.PISystem;

            // Filtered status setting needs a server compatibility number of at least 2700000.
            // Older servers are rejected before the filter is checked.
            if (system.ServerCompatibilityNumber < 2700000)
            {
                throw new NotSupportedException(
                    AFSupport.FormatString(Properties.Resources.ERR_SETSTATUS_FILTERED_NOTSUPPORTED, system, (filter == null) ? "<null>" : filter.FriendlyName(true)));
            }

            // Check the filter type to determine what is supported...
            if (filter == null)
            {
                // A null filter means the whole database. It is turned into the database object so
                // that the Database branch of the local update below applies.
                filter = database;
            }
            else
            {
                switch (filter.Identity)
                {
                    case AFIdentity.AnalysisTemplate:
                    case AFIdentity.CategoryAnalysis:
                        break;
                    case AFIdentity.CategoryElement:
                        // An element category is only accepted when it is the "no category"
                        // sentinel (NoneID). Any real element category is rejected.
                        if (filter.ID != dcServerCommon.NoneID)
                        {
                            throw new NotSupportedException(
                                AFSupport.FormatString(Properties.Resources.ERR_SETSTATUS_FILTERED_NOTSUPPORTED, system, filter.FriendlyName(true)));
                        }
                        break;
                    default:
                        throw new NotSupportedException(
                            AFSupport.FormatString(Properties.Resources.ERR_SETSTATUS_FILTERED_NOTSUPPORTED, system, filter.FriendlyName(true)));
                }
            }

            bool raiseInitializedEvent = database.InitEventItems();
            try
            {
                DateTime modifyDate;
                // The change is sent through the primary proxy for edit operations. The server's
                // modify date is returned and stamped onto the matching local objects.
                using (var proxy = system.GetPrimaryProxyForEditOperation(nameof(SetStatus)))
                {
                    proxy.SetStatusOn(database, filter, newStatus, oldStatus, out modifyDate);
                }

                // The server has already applied the change, so only new-in-sandbox analyses in
                // this database are updated locally to mirror the filter. The database refresh
                // afterwards picks up the rest.
                var analyses = system.Manager.Analyses.FindNewInSandboxObjects(database, true);
                if (analyses != null)
                {
                    switch (filter.Identity)
                    {
                        case AFIdentity.Database:
                            foreach (AFAnalysis analysis in analyses)
                            {
                                if (analysis != null)
                                {
                                    // An oldStatus of None means the current status is not
                                    // compared and every matching analysis is changed.
                                    if (oldStatus == AFStatus.None || analysis.Status == oldStatus)
                                    {
                                        analysis._status = newStatus;
                                        analysis.AFTransactable.ModifyDate = (AFTime)modifyDate;
                                    }
                                }
                            }
                            break;
                        case AFIdentity.AnalysisTemplate:
                            {
                                AFAnalysisTemplate analysisTemplate = filter as AFAnalysisTemplate;
                                // The NoneID sentinel template selects analyses that have no
                                // template. It is mapped to null so that Object.Equals matches
                                // analyses whose Template is null.
                                if (filter.ID == dcServerCommon.NoneID)
                                    analysisTemplate = null;
                                foreach (AFAnalysis analysis in analyses)
                                {
                                    if (analysis != null && Object.Equals(analysisTemplate, analysis.Template))
                                    {
                                        if (oldStatus == AFStatus.None || analysis.Status == oldStatus)
                                        {
                                            analysis._status = newStatus;
                                            analysis.AFTransactable.ModifyDate = (AFTime)modifyDate;
                                        }
                                    }
                                }
                            }
                            break;
                        case AFIdentity.CategoryAnalysis:
                        case AFIdentity.CategoryElement:
                            {
                                AFCategory analysesCategory = filter as AFCategory;
                                // The NoneID sentinel category selects analyses with no categories
                                // at all. Any other category matches analyses whose category list
                                // contains it.
                                bool noneCategory = filter.ID == dcServerCommon.NoneID;
                                foreach (AFAnalysis analysis in analyses)
                                {
                                    if (analysis != null)
                                    {
                                        if ((noneCategory && analysis.Categories.Count == 0) ||
                                            (!noneCategory && analysis.Categories.Contains(analysesCategory)))
                                        {
                                            if (oldStatus == AFStatus.None || analysis.Status == oldStatus)
                                            {
                                                analysis._status = newStatus;
                                                analysis.AFTransactable.ModifyDate = (AFTime)modifyDate;
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }

                database.RefreshDatabase(false, true, true);
            }
            finally
            {
                database.RaiseEventItems(raiseInitializedEvent);
            }
        }

        #endregion
        #endregion
    }
}
