using System;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using System.ServiceModel;
using System.Linq;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Data;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.Search;
using OSIsoft.AF.EventFrame;

namespace OSIsoft.AF.Analysis
{
    /// <summary>
    /// Represents an analysis object. An analysis object can be reused
    /// in any element where it is valid. It is based on an
    /// <see cref="AFAnalysisTemplate"/>.
    /// </summary>
    /// <remarks>
    /// This class supports the use of the following optional data source
    /// field(s) during searches: Template.
    /// </remarks>
    /// <filterpriority>2</filterpriority>
#pragma warning disable 612
    public partial class AFAnalysis : AFObject, IAFTransactable, IAFChangedEvent, IAFSecurable, IAFTargetedObject,
        IAFNamedObject, IAFObjectDescription, IAFCategories, IComparable<AFAnalysis>, IAFTrace
    {
        #region Private & Internal Methods

        internal static AFObject FindAnalysesInCollection(
            ref AFPathToken pathToken,
            AFObject relativeFrom,
            bool handlePathInName,
            bool returnFoundItems,
            out IList<AFObject> foundItems)
        {
            AFObject foundItem = null;

            if (relativeFrom == null || relativeFrom.MyDatabase == null)
            {
                foundItems = null;
                return foundItem;
            }

            AFDatabase database = relativeFrom.MyDatabase;
            IList<AFAnalysis> items = null;

            // Name-or-ID tokens take the single-item lookup; filter tokens search within the
            // element's Analyses or, for other containers, across the database.
            if (!pathToken.IsNameOrID)
            {
                AFElement element = relativeFrom as AFElement;
                if (element != null)
                {
                    // No need to do a direct database search.
                    items = element.Analyses;
                    // On an element every filter, including the first, is applied to the element's
                    // own collection.
                    int numberOfFilters = pathToken.Filters.Count;
                    for (int pathIdx = 0; pathIdx < pathToken.Filters.Count; pathIdx++)
                    {
                        AFPathFilter filter = pathToken.Filters[pathIdx];
                        items = FindAnalysesInCollection(
                                    database,      // Just in case - we expect this to get used
                                    items,
                                    ref pathToken,
                                    filter,
                                    returnFoundItems);
                    }

                    return AFCollection<AFAnalysis>.AddFoundItems(items, returnFoundItems, out foundItems);
                }

                // do a search for the analysis itself and then refine the criteria - it had to
                // be user specified in this case since there is no default container.
                AFPathFilter firstFilter = pathToken.Filters[0];
                var tokens = new List<AFSearchTokenBase>(4)
                    {
                        new AFSearchFilterToken(
                              AFSearchFilter.Sandbox, true.ToString(), AFSearchOperator.Equal
                        ),
                        new AFSearchFilterToken(
                              AFSearchFilter.SortField, AFSortField.Name.ToString(), AFSearchOperator.Equal
                        ),
                        new AFSearchFilterToken(
                              AFSearchFilter.SortOrder, pathToken.SortOrder.ToString(), AFSearchOperator.Equal
                        )
                    };

                switch (firstFilter.Type)
                {
                    case AFPathFilterType.Name:
                        tokens.Add(new AFSearchFilterToken(
                              AFSearchFilter.Name, firstFilter.Expression, AFSearchOperator.Equal
                        ));
                        break;
                    case AFPathFilterType.Index:
                        // An index filter has no name to match, so an empty name is searched and
                        // the index is applied to the results below.
                        tokens.Add(new AFSearchFilterToken(
                              AFSearchFilter.Name, string.Empty, AFSearchOperator.Equal
                        ));
                        break;
                    case AFPathFilterType.Description:
                        tokens.Add(new AFSearchFilterToken(
                              AFSearchFilter.Description, firstFilter.Expression, AFSearchOperator.Equal
                        ));
                        break;
                    case AFPathFilterType.Category:
                        // An unknown category or template means nothing can match, so null is
                        // returned without searching.
                        AFCategory category = database.AnalysisCategories[firstFilter.Expression];
                        if (category == null)
                        {
                            // Category specified not defined
                            foundItems = null;
                            return null;
                        }
                        tokens.Add(new AFSearchFilterToken(
                              AFSearchFilter.Category, category.Name, AFSearchOperator.Equal
                        ));
                        break;
                    case AFPathFilterType.Template:
                        AFAnalysisTemplate template = database.AnalysisTemplates[firstFilter.Expression];
                        if (template == null)
                        {
                            // Template specified not defined
                            foundItems = null;
                            return null;
                        }
                        tokens.Add(new AFSearchFilterToken(
                              AFSearchFilter.Template, template.GetPath(database), AFSearchOperator.Equal
                        ));
                        break;

                    default:
                        throw new NotSupportedException(AFSupport.FormatString(
                                Properties.Resources.ERR_UNSUPPORTED_PATH_FILTER,
                                firstFilter.Type, AFIdentity.Analysis
                            ));
                };
                using (AFAnalysisSearch search = new AFAnalysisSearch(database, string.Empty, tokens))
                {
                    // The search results are cached for ten minutes on the server.
                    search.CacheTimeout = TimeSpan.FromMinutes(10);
                    items = new List<AFAnalysis>();
                    // The page size is capped at the filter's search count, and the loop stops
                    // once that many analyses are collected.
                    foreach (AFAnalysis item in search.FindObjects(0, false, Math.Min(firstFilter.SearchCount, AFGlobalSettings.CollectionPageSize)))
                    {
                        items.Add(item);
                        if (items.Count >= firstFilter.SearchCount)
                            break;
                    }
                }

                if (items == null)
                {
                    foundItems = null;
                    return null;
                }

                // Handle any index
                if (firstFilter.HasIndex)
                    items = AFCollection<AFAnalysis>.DefaultFindItemsInCollection(items, ref pathToken, firstFilter.Index);
            }
            else
            {
                foundItems = null;
                AFAnalysis item = FindAnalysisInCollection(ref pathToken, relativeFrom, handlePathInName);
                if (returnFoundItems)
                    AFCollection.AddFoundItem(item, ref foundItems);
                return item;
            }

            // Filter 0 was already used to build the search, so refinement starts at the second
            // filter.
            for (int pathIdx = 1; pathIdx < pathToken.Filters.Count; pathIdx++)
            {
                AFPathFilter filter = pathToken.Filters[pathIdx];
                items = FindAnalysesInCollection(
                            database,      // Just in case - we expect this to get used
                            items,
                            ref pathToken,
                            filter,
                            returnFoundItems);
            }

            return AFCollection<AFAnalysis>.AddFoundItems(items, returnFoundItems, out foundItems);
        }

        private static IList<AFAnalysis> FindAnalysesInCollection(AFDatabase database,
            IList<AFAnalysis> items,
            ref AFPathToken pathToken,
            AFPathFilter filter,
            bool returnFoundItems)
        {
            switch (filter.Type)
            {
                case AFPathFilterType.Description:
                    return filter.AddFoundItems(items, ref pathToken, returnFoundItems, (i) =>
                    {
                        return AFSupport.StringCompare(i.Description, filter.Expression, true);
                    });

                case AFPathFilterType.Template:
                    // An empty template filter matches only analyses without a template.
                    if (string.IsNullOrEmpty(filter.Expression))
                    {
                        return filter.AddFoundItems(items, ref pathToken, returnFoundItems, (i) =>
                                {
                                    return i.Template == null;
                                });
                    }

                    AFAnalysisTemplate template = database.AnalysisTemplates[filter.Expression];
                    if (template != null)
                    {
                        // compare object IDs
                        return filter.AddFoundItems(items, ref pathToken, returnFoundItems, (i) =>
                           {
                               return template.Equals(i.Template);
                           });
                    }
                    else
                    {
                        // A named template that does not exist yields an empty result, not an
                        // error.
                        return ArrayHelper<AFAnalysis>.Empty;  // No match for this path
                    }

                case AFPathFilterType.Category:
                    // An empty category filter matches only analyses with no categories.
                    if (string.IsNullOrEmpty(filter.Expression))
                    {
                        return filter.AddFoundItems(items, ref pathToken, returnFoundItems, (i) =>
                               {
                                   return string.IsNullOrEmpty(i.CategoriesString);
                               });
                    }
                    AFCategory category = database.AnalysisCategories[filter.Expression];
                    if (category == null)
                    {
                        // No match for this filter
                        return ArrayHelper<AFAnalysis>.Empty;
                    }

                    // compare category matching names
                    string catName = AFCategory.GetCategoryMatchName(category.Name);
                    return filter.AddFoundItems(items, ref pathToken, returnFoundItems, (i) =>
                           {
                               return AFCategory.IsMatch(catName, i.CategoriesString, false);
                           });

                default:
                    return AFCollection<AFAnalysis>.DefaultFindItemsInCollection(
                                        AFIdentity.Analysis,
                                        items,
                                        ref pathToken,
                                        filter,
                                        returnFoundItems);
            }
        }

        internal AFAnalysisTemplate GetTemplate(bool inLoad, bool skipLoadHeader = false)
        {
            if (!inLoad && !skipLoadHeader)
            {
                LoadHeader(true);
            }

            return AFAnalysisTemplate.GetTemplate(this, ref _templateOrID, inLoad);
        }

        /// <summary>
        /// Gets the ID of the template, without causing a load in the analysis header (worth caching this).
        /// </summary>
        internal Guid TemplateID
        {
            get
            {
                object templateOrID = _templateOrID;
                // The field holds either a Guid or a loaded template; either form yields the ID
                // without loading the header. Example: a stored Guid is returned as is; null gives
                // Guid.Empty.
                return (templateOrID is Guid) ? (Guid)templateOrID :
                       (templateOrID as AFAnalysisTemplate)?.ID ?? Guid.Empty;
            }
            set
            {
                // Guid.Empty clears the field; a new ID replaces a loaded template, but the same
                // ID keeps the loaded object.
                if (value == Guid.Empty)
                {
                    _templateOrID = null;
                }
                else if (TemplateID != value)
                {
                    _templateOrID = value;
                }
            }
        }

        /// <summary>
        /// Gets the ID of the notification, without causing a load in the analysis header (worth caching this).
        /// </summary>
        internal Guid NotificationID
        {
            get
            {
                object id = _notificationOrID;
                return (id is Guid) ? (Guid)id :
                       (id as AFNotification)?.ID ?? Guid.Empty;
            }
            set
            {
                if (value == Guid.Empty)
                {
                    _notificationOrID = null;
                }
                else if (NotificationID != value)
                {
                    _notificationOrID = value;
                }
            }
        }

        internal AFNotification GetNotification(bool inLoad)
        {
            if (!inLoad)
            {
                LoadHeader(true);
            }

            AFNotification notification = _notificationOrID as AFNotification;
            // A deleted notification is turned back into its ID so it is looked up again rather
            // than returned.
            if (!inLoad && notification != null && notification.IsDeleted)
            {
                _notificationOrID = notification.ID;
                notification = null;
            }

            if (notification == null && _notificationOrID is Guid)
            {
                // avoid the Notification search if loading the template or the analysis ID is empty
                Guid id = (Guid)_notificationOrID;
                // An empty ID skips the lookup; the found notification, even null, replaces the
                // stored ID.
                if (id != Guid.Empty)
                {
                    notification = OSIsoft.AF.Notification.AFNotification.FindNotification(PISystem, id, AFVersion.GetQueryDate(this));
                    _notificationOrID = notification;
                }
            }

            return notification;
        }

        /// <summary>
        /// Gets the ID of the case template, without causing a load in the analysis header (worth caching this).
        /// </summary>
        private Guid CaseTemplateID
        {
            get
            {
                object templateOrID = _caseTemplateOrID;
                return (templateOrID is Guid) ? (Guid)templateOrID :
                       (templateOrID as AFElementTemplate)?.ID ?? Guid.Empty;
            }
            set
            {
                if (value == Guid.Empty)
                {
                    _caseTemplateOrID = null;
                }
                else if (CaseTemplateID != value)
                {
                    _caseTemplateOrID = value;
                }
            }
        }

        internal AFElementTemplate GetCaseTemplate(bool inLoad)
        {
            if (!inLoad)
            {
                // If we're loading, then we can assume (hope) that the server has
                // given us everything in the file load record, so there's nothing
                // missing. Otherwise we need to get the header so that we can get
                // the CaseTemplate, which in some cases may not be part of the raw
                // analysis record but is known by the AFAnalysisTemplate.
                LoadHeader(true);
            }

            // With no local case template the template's case template is used.
            if (CaseTemplateID == Guid.Empty)
            {
                AFAnalysisTemplate template = GetTemplate(inLoad,false);
                if (template != null)
                {
                    return template.GetCaseTemplate(inLoad);
                }
            }

            // Since we've passed the raw CaseTemplateID to GetTemplate,
            // this function now also behaves like GetTemplate and
            // does not do any callbacks.

            return AFElementTemplate.GetTemplate(this, ref _caseTemplateOrID, inLoad);
        }

        internal AFAnalysisTemplate CreateAnalysisTemplateInternal(string name, out bool isRefreshed, bool applyChanges)
        {
            isRefreshed = false;
            // An analysis that already has a template is returned unchanged and isRefreshed stays
            // false.
            if (Template != null)
                return Template;

            if (Database == null)
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_CANNOT_CREATE_TEMPLATE, this.FriendlyName(true, false)));

            AFAnalysisTemplate template = new AFAnalysisTemplate(name);

            // Copy properties
            AFElement parent = Target as AFElement;
            template.Description = this.Description;
            template.CaseTemplate = this.CaseTemplate;
            // The template is added to the database before categories and rules are copied, so the
            // copies happen on a template that already belongs to the database.
            Database.AnalysisTemplates.Add(template);
            foreach (AFCategory cat in this.Categories)
            {
                template.Categories.Add(cat);
            }
            // Categories, output time, extended properties and the analysis rule plug-in move to
            // the template and are cleared here, so after the switch they are inherited rather
            // than duplicated.
            Categories.Clear();
            if (AnalysisRule != null)
            {
                template.AnalysisRulePlugIn = AnalysisRulePlugIn;
                // Configuration and variable mappings are resolved against the current target
                // first, so the template receives concrete strings.
                AnalysisRule.ResolveConfiguration(Target as AFObject);
                template.AnalysisRule.ConfigString = AnalysisRule.ConfigString;
                AnalysisRule.VariableMap.RefreshMappings(Target as AFObject);
                template.AnalysisRule.VariableMapping = AnalysisRule.VariableMapping;
                CopyAnalysisRules(AnalysisRule.AnalysisRules, template.AnalysisRule.AnalysisRules);
            }
            if (OutputTime != null)
            {
                template.OutputTime = OutputTime;
                OutputTime = null;
            }

            if (_extendedProperties != null)
            {
                // copy extended properties
                foreach (AFExtendedProperty extendedProperty in _extendedProperties)
                {
                    template.ExtendedProperties[extendedProperty.Name] = extendedProperty.Value;
                }
                _extendedProperties = null;
            }

            if (this.TimeRule != null)
            {
                template.TimeRulePlugIn = TimeRulePlugIn;
                this.TimeRule.RefreshConfiguration();
                template.TimeRule.ConfigString = this.TimeRule.ConfigString;
            }
            if (parent != null)
            {
                parent.InitializeCreatedAnalysisTemplate(template, this);
            }
            // The plug-in must be cleared before Template is set; with a template assigned the
            // analysis rule is defined only by the template.
            AnalysisRulePlugIn = null;
            Template = template;
            // Changes are applied once after the template link and again after the rule refresh,
            // so both stages are saved when applyChanges is set.
            if (applyChanges)
            {
                if (AFTransactable != null)
                {
                    ((IAFTransactable)this).ApplyChanges();
                }
            }

            // Refresh the variable mapping
            AFElementTemplate templ = template.Target;
            if (templ != null)
            {
                // Rules are refreshed and reset to the template only when the template's target
                // element template has attribute templates; isRefreshed reports whether that
                // happened.
                if (templ.AttributeTemplates != null && templ.AttributeTemplates.Count > 0)
                {
                    RefreshTemplateRules(true);
                    isRefreshed = true;
                }
            }

            if (applyChanges)
            {
                if (AFTransactable != null)
                {
                    ((IAFTransactable)this).ApplyChanges();
                }
            }

            return template;
        }

        private void CopyAnalysisRules(AFAnalysisRules fromList, AFAnalysisRules toList)
        {
            foreach (AFAnalysisRule analysisRule in fromList)
            {
                // Copies the rule tree depth first: each child rule is added under its new parent
                // before its own children are copied.
                AFAnalysisRule newRule = toList.Add(analysisRule.PlugIn);
                analysisRule.ResolveConfiguration(Target as AFObject);
                newRule.ConfigString = analysisRule.ConfigString;
                analysisRule.VariableMap.RefreshMappings(Target as AFObject);
                newRule.VariableMapping = analysisRule.VariableMapping;
                CopyAnalysisRules(analysisRule.AnalysisRules, newRule.AnalysisRules);
            }
        }

        /// <summary>
        /// Get called before the object is added to the AFCollection.
        /// Verify if the object has a valid name in its new parent collection.
        /// </summary>
        /// <param name="newName">The value said child object name is set to.</param>
        protected override void ValidateNameInParentCollection(string newName)
        {
            ValidateName<AFAnalysis>(ParentCollection<AFAnalyses>(),
                newName, "name");
        }

        /// <summary>
        /// Change the name of this item.
        /// </summary>
        /// <param name="oldName">The Object's old name (not the length of the queue, but an actual changed name).</param>
        /// <param name="newName">The Object's new name.</param>
        /// <param name="force">Force the value to be updated in the caller of this method</param>
        /// <param name="inLoad">Is being called while in a update caused by calling Load()? </param>
        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
        {
            // Database names are updated only when its Analyses are loaded, so renaming never
            // forces that collection to load.
            if (Database != null && Database.IsAnalysesLoaded)
            {
                // If databse is an generic proxy and the analyses collection is not loaded, do not
                // load it here. When the object itself is saved, the proxy can ignore name caching
                // if Analyses collection is not loaded (essentially, the collection(s) need to be
                // loaded in order for AFSDK to detect object name change).
                Database.Analyses.ChangeItemName(this, newName);
            }
            AFAnalyses collection = ParentCollection<AFAnalyses>();
            if (collection != null)
            {
                collection.ChangeItemName(this, newName);
            }
        }

        /// <summary>
        /// Add this item to its parent AFCollection.
        /// </summary>
        /// <param name="parentCollection">The collection that this item will belong to.</param>
        internal override bool AddToCollection(AFCollection parentCollection)
        {
            ExpandAndValidateName<AFAnalysis>(parentCollection, Name, true);

            return base.AddToCollection(parentCollection);
        }

        internal override void DeleteItem(AFObject parent, bool raiseParentEvent,
            bool inLoad, bool fullDelete, bool setDirty)
        {

            base.DeleteItem(parent, raiseParentEvent, inLoad, fullDelete, setDirty);
            // A parent that is a notification means the analysis is contained, and the element's
            // collection is changed directly.
            bool isContained = parent is AFNotification;
            AFElement target = GetTarget(true) as AFElement;
            if (target != null)
            {
                // If we're the last item that belonged to the Analyses collection, setting this to false
                // will actually cause the collection to be removed from the element and marked for updates
                // in the SF layer, saving the needless call to force the removal of the collection next
                // time the element is added, updated and removed. However, in the case where the element
                // is added with an Analysis in the colleciton and then has the Analysis removed and then
                // deleted, the element needs to update in the SF to remove the (now empty) collection that
                // was part of the Add request.

                if (!inLoad && (IsNew || isContained))
                {
                    target.RemoveAnalysis(this, !isContained);
                }
                else if (target.IsAnalysesLoaded)
                {
                    target.CheckForEmptyAnalyses();
                }
            }
        }

        internal void AssignTarget(object newTarget, bool addToAnalyses = false)
        {
            object oldTarget = Target;
            if (!object.Equals(oldTarget, newTarget))
            {
                VerifyDatabaseParameter(XML_TARGET_COL, Database, newTarget as AFObject, false);

                // Raise event queue if target is already set to notify parent element update
                bool raiseQueue = InitEventItems();

                try
                {
                    // Mark analysis as dirty so new SaveState will be called at ApplyChanges()
                    AutoCheckOut(null, false, true, true, true);

                    SetTarget(newTarget, oldTarget, addToAnalyses);
                }
                finally
                {
                    RaiseEventItems(raiseQueue);
                }
            }
        }

        internal void DetachFromTemplate()
        {
            if (!this.HasTemplate)
            {
                return;
            }
            AFAnalysisTemplate template = this.Template;
            if (template != null)
            {
                // The flag is taken before _templateOrID is cleared; once the template link is
                // gone, IsTimeRuleDefinedByTemplate no longer sees the template.
                bool preserveTimeRule = !IsTimeRuleDefinedByTemplate;
                // Under the bar reset using template
                _templateOrID = null;
                // Copy all the properties but name
                AnalysisRulePlugIn = template.AnalysisRulePlugIn;
                AnalysisRuleConfigString = template.AnalysisRuleConfigString;
                AnalysisRuleVariableMapping = template.AnalysisRuleVariableMapping;
                if (!preserveTimeRule)
                {
                    TimeRulePlugIn = template.TimeRulePlugIn;
                    TimeRuleConfigString = template.TimeRuleConfigString;
                    TimeRuleAdditionalInfo = template.TimeRuleAdditionalInfo;
                }
                // A group ID set locally is kept; only an unset one is inherited.
                if (!_groupID.HasValue)
                {
                    this.GroupID = template.GroupID;
                }
                
                // Create sub collections if needed.
                CreateSubCollections();

                // Copy categories.
                if (_categories != null)
                {
                    var cats = template.Categories;
                    if (cats != null)
                    {
                        foreach (var cat in cats)
                        {
                            _categories.Add(cat);
                        }
                    }
                }
            }
        }

        internal AFCase LastCase
        {
            get 
            { 
                // A deleted last case is reported as null but stays in the field.
                if (_lastCase != null && _lastCase.IsDeleted)
                {
                    return null;
                }
                else
                {
                    return _lastCase; 
                }
            }
            set
            {
                _lastCase = value;
            }
        }

        internal void RefreshTemplateRules(bool resetToTemplate)
        {
            if (Template != null)
            {
                if (Template.Target != null)
                {
                    if (Template.AnalysisRule != null)
                    {
                        Template.AnalysisRule.RefreshConfigurationAndVariableMapping();
                    }
                    if (Template.TimeRule != null)
                    {
                        Template.TimeRule.RefreshConfiguration();
                    }
                    if (resetToTemplate)
                    {
                        this.ResetToTemplate();
                    }
                }
            }
        }

        internal void SetLastCase(AFCase item, AFTime oldTime, AFTime newTime)
        {
            // Temporary cases are never tracked as the last case.
            if (item.IsTemporary)
            {
                // Temporary cases are not indexed.
                return;
            }

            // Update LastCase if required.
            if (LastCase != null)
            {
                if (item.Equals(LastCase))
                {
                    // When the last case moves earlier, the previous case takes over only if it
                    // still starts after the new time; otherwise the last case is cleared.
                    if (oldTime > newTime)
                    {
                        if (item.PreviousCase != null && item.PreviousCase.StartTime > newTime)
                        {
                            LastCase = item.PreviousCase;
                        }
                        else
                        {
                            LastCase = null;
                        }
                    }
                }
                else if (newTime > LastCase.StartTime)
                {
                    LastCase = item;
                }
            }
        }

        private bool NeedsToLoad(bool supportsPlugInsInHeader)
        {
            if (IsLoaded)
            {
                return false;
            }
            if (!supportsPlugInsInHeader)
            {
                return true;
            }
            // Without a template nothing can be inherited, so the full record must be loaded.
            if (_templateOrID == null)
            {
                return true;
            }
            // An overridden time rule holds local data that a header-only load cannot supply, so a
            // full load is needed.
            if (_timeRuleOverridden == true)
            {
                return true;
            }

            return false;
        }

        private void LoadPlugInInfo()
        {
            if (SupportsPlugInsInHeader(PISystem))
            {
                // Just the most basic header
                LoadHeader(true);
            }
            else
            {
                // Not available try to load it the hard way
                Load();
            }
        }

        private bool IsTimeRuleDefined
        {
            [DebuggerStepThrough]
            get
            {
                return (this.TimeRulePlugInID != Guid.Empty);
            }
        }

        private Guid TimeRuleRawPlugInID
        {
            get
            {
                lock (AFTransactable)
                {
                    if (_timeRulePlugInOrID != null)
                    {
                        if (_timeRulePlugInOrID is Guid)
                        {
                            return (Guid)_timeRulePlugInOrID;
                        }

                        // A plug-in object is reported as a raw local ID only when the time rule
                        // is overridden or no template exists; otherwise it counts as inherited
                        // and Guid.Empty is returned.
                        if (_timeRuleOverridden || _templateOrID == null)
                        {
                            AFPlugIn plugIn = _timeRulePlugInOrID as AFPlugIn;
                            if (plugIn != null)
                                return plugIn.ID;
                        }
                    }
                }
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Gets the ID of the TimeRulePlugIn, without causing a load in the analysis.
        /// </summary>
        internal Guid TimeRulePlugInID
        {
            get
            {
                lock (AFTransactable)
                {
                    if (_timeRulePlugInOrID != null)
                    {
                        if (_timeRulePlugInOrID is Guid)
                        {
                            return (Guid)_timeRulePlugInOrID;
                        }

                        AFPlugIn plugIn = _timeRulePlugInOrID as AFPlugIn;
                        if (plugIn != null)
                            return plugIn.ID;
                    }

                    if (Template != null)
                    {
                        return Template.TimeRulePlugInID;
                    }
                }

                return Guid.Empty;
            }
            set
            {
                // An empty ID clears the override as well as the plug-in, so the getters fall back
                // to the template again.
                if (value == Guid.Empty)
                {
                    _timeRuleOverridden = false; // Just clears the plug-in and config
                    _timeRulePlugInOrID = null;
                }
                else if (TimeRuleRawPlugInID != value)
                {
                    _timeRuleOverridden = true; // This forces config and info to be defined
                    _timeRulePlugInOrID = value;
                }
            }
        }

        internal string TimeRuleRawConfigString
        {
            [DebuggerStepThrough]
            get { return _timeRuleConfigString; }
        }

        /// <summary>
        /// A mechanism to get/set the time rule config string.
        /// This is for internal use only. Do not change interfaces.
        /// Otherwise marshaling complexities occur.
        /// Please use UpdateConfig method.
        /// </summary>
        /// <see cref="UpdateConfig"/>
        internal string TimeRuleConfigString
        {
            get
            {
                if (_timeRuleConfigString == null)
                {
                    AFAnalysisTemplate template = Template;
                    if (!_timeRuleOverridden && template != null && !template.IsDeleted)
                    {
                        // Only use template properties if they're relevant
                        return template.TimeRuleConfigString;
                    }
                }
                return _timeRuleConfigString;
            }
            set
            {
                if (value == null)
                {
                    // A null config reverts to the template's config only when the local plug-in
                    // ID equals the template's; otherwise null is stored as the local value.
                    if (TimeRuleRawPlugInID == ((Template != null) ? Template.TimeRulePlugInID : Guid.Empty))
                    {
                        // If new config value is null and the PlugIn is the same as the
                        // template, then reset the config string to remove the local override
                        value = (Template != null) ? Template.TimeRuleConfigString : null;
                    }
                }
                else if (TimeRuleRawPlugInID == Guid.Empty)
                {
                    // Config and plug-in are defined as a pair, so a local config that differs
                    // from both the current and the template value forces the plug-in, merge flag
                    // and raw additional info to be copied from the template into local fields.
                    if ((Template != null ? Template.TimeRulePlugInID : Guid.Empty) != Guid.Empty)
                    {
                        // Looks like PlugIn is empty, so it uses the template, but it is
                        // going to change at least one of two fields that are supposed
                        // to be defined in pairs, so we have to define both for the sake
                        // of consistency.
                        if (!StringComparer.Ordinal.Equals(_timeRuleConfigString, value) &&
                             !StringComparer.Ordinal.Equals(value, Template.TimeRuleConfigString))
                        {
                            // New value properly overrides the template, so we need
                            // to copy everything in the template to locally define
                            // the PlugIn and the AdditionalInfo
                            TimeRulePlugInID = Template.TimeRulePlugInID;
                            _timeRuleMergeDuplicatedItems = Template.TimeRuleMergeDuplicatedItems;
                            this._timeRuleRawAdditionalInfo = Template.TimeRuleRawAdditionalInfo;
                            // Clearing the deserialized cache makes the next read of
                            // TimeRuleAdditionalInfo deserialize again from the copied raw bytes.
                            _timeRuleAdditionalInfo = null;
                        }
                    }
                }
                _timeRuleConfigString = value;
            }
        }

        internal bool TimeRuleMergeDuplicatedItems
        {
            get
            {
                if (!_timeRuleOverridden && Template != null && !Template.IsDeleted)
                {
                    // Only use template properties if they're relevant
                    return Template.TimeRuleMergeDuplicatedItems;
                }
                return _timeRuleMergeDuplicatedItems;
            }
            set
            {
                // Changing only the merge flag while the template still governs would leave the
                // other time-rule fields inherited, so all of them are copied locally first and
                // the rule is marked overridden through TimeRulePlugInID.
                if (!_timeRuleOverridden && Template != null && !Template.IsDeleted && Template.TimeRulePlugInID != Guid.Empty)
                {
                    if (value != Template.TimeRuleMergeDuplicatedItems)
                    {
                        // Changing one template property so need to override all
                        TimeRulePlugInID = Template.TimeRulePlugInID;
                        _timeRuleConfigString = Template.TimeRuleConfigString;
                        this._timeRuleRawAdditionalInfo = Template.TimeRuleRawAdditionalInfo;
                        _timeRuleAdditionalInfo = null;
                    }
                }
                _timeRuleMergeDuplicatedItems = value;
            }
        }

        internal object TimeRuleAdditionalInfo
        {
            get
            {
                if (!_timeRuleOverridden && Template != null && !Template.IsDeleted)
                {
                    // Only use template properties if they're relevant
                    return Template.TimeRuleAdditionalInfo;
                }
                else if (_timeRuleAdditionalInfo == null && _timeRuleRawAdditionalInfo != null)
                {
                    _timeRuleAdditionalInfo = AFSerialize.BinaryValueDeserialize(_timeRuleRawAdditionalInfo, PISystem.SystemProvider);
                }
                return _timeRuleAdditionalInfo;
            }
            set
            {
                if (value == null)
                {
                    _timeRuleRawAdditionalInfo = null;
                }
                else if (AFSerialize.IsValueSerializable(value) == true)
                {
                    // Same pairing rule as the merge flag: a differing value copies the plug-in,
                    // config and merge flag from the template so the time rule becomes fully
                    // local.
                    if (!_timeRuleOverridden && Template != null && !Template.IsDeleted && Template.TimeRulePlugInID != Guid.Empty)
                    {
                        // This is a reference comparison on object, so an equal but distinct value
                        // still counts as a change and triggers the local override.
                        if (value != Template.TimeRuleAdditionalInfo)
                        {
                            // Changing one template property so need to override all
                            TimeRulePlugInID = Template.TimeRulePlugInID;
                            _timeRuleConfigString = Template.TimeRuleConfigString;
                            _timeRuleMergeDuplicatedItems = Template.TimeRuleMergeDuplicatedItems;
                        }
                    }
                    _timeRuleRawAdditionalInfo = AFSerialize.BinaryValueSerialize(value);
                }
                else
                {
                    // A value that cannot be serialized is kept only in memory; the raw field is
                    // cleared, so the value is not stored in serialized form.
                    _timeRuleRawAdditionalInfo = null;
                }

                _timeRuleAdditionalInfo = value;
            }
        }

        private bool IsAnalysisRuleDefined
        {
            [DebuggerStepThrough]
            get
            {
                return (AnalysisRulePlugInID != Guid.Empty);
            }
        }

        private Guid AnalysisRuleRawPlugInID
        {
            get
            {
                lock (AFTransactable)
                {
                    if (_analysisRulePlugInOrID != null)
                    {
                        if (_analysisRulePlugInOrID is Guid)
                        {
                            return (Guid)_analysisRulePlugInOrID;
                        }

                        // Local objects have the full record locally
                        if (_templateOrID == null)
                        {
                            AFPlugIn plugIn = _analysisRulePlugInOrID as AFPlugIn;
                            if (plugIn != null)
                                return plugIn.ID;
                        }
                    }
                }
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Gets the ID of the AnalysisRulePlugIn but an Analysis Object will not
        /// get loaded if it's not already available.
        /// </summary>
        internal Guid AnalysisRulePlugInID
        {
            get
            {
                // The template always wins: a local plug-in value is ignored while a template is
                // set.
                if (Template != null)
                {
                    return Template.AnalysisRulePlugInID;
                }

                object plugInOrID = _analysisRulePlugInOrID;
                if (plugInOrID != null)
                {
                    if (plugInOrID is Guid)
                    {
                        return (Guid)plugInOrID;
                    }

                    AFPlugIn plugIn = plugInOrID as AFPlugIn;
                    if (plugIn != null)
                        return plugIn.ID;
                }

                return Guid.Empty;
            }
            set
            {
                if (value == Guid.Empty)
                {
                    _analysisRulePlugInOrID = null;     // Just clears the plug-in and config
                }
                else if (AnalysisRuleRawPlugInID != value)
                {
                    _analysisRulePlugInOrID = value;    // This forces config to be defined
                }
            }
        }

        /// <summary>
        /// A mechanism to get/set the analysis rule config string.
        /// This is for internal use only. Do not change interfaces.
        /// Otherwise marshaling complexities occur.
        /// Please use UpdateConfig method.
        /// </summary>
        /// <see cref="UpdateConfig"/>
        internal string AnalysisRuleConfigString
        {
            get
            {
                if (_analysisRuleConfigString == null)
                {
                    AFAnalysisTemplate template = Template;
                    if (template != null && !template.IsDeleted)
                    {
                        return template.AnalysisRuleConfigString;
                    }
                }
                return _analysisRuleConfigString;
            }
            set
            {
                // The config is owned by the template while one is set; a local override is
                // refused with an exception.
                if (Template != null)
                {
                    throw new InvalidOperationException(AFSupport.FormatString(
                        Properties.Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE,
                        "ConfigString", FriendlyName(true, false)));
                }
                _analysisRuleConfigString = value;
            }
        }

        internal string AnalysisRuleVariableMapping
        {
            [DebuggerStepThrough]
            get { return _analysisRuleVariableMapping; }
            set { _analysisRuleVariableMapping = value; }
        }

        internal bool AnalysisRuleHasChildren
        {
            get
            {
                if (_analysisRule != null)
                {
                    _analysisRuleHasChildren = _analysisRule.HasChildren;
                }
                // The template's value takes precedence over the loaded rule's value, and the
                // result is cached in the raw field for later reads.
                AFAnalysisTemplate template = GetTemplate(true, false);
                if (template != null)
                {
                    _analysisRuleHasChildren = template.AnalysisRuleHasChildren;
                }
                return _analysisRuleHasChildren;
            }
        }

        internal bool RawAnalysisRuleHasChildren
        {
            get { return _analysisRuleHasChildren; }
            set { _analysisRuleHasChildren = value; }
        }

        internal AFExtendedProperty FindExtendedPropertyByID(Guid id)
        {
            Load();
            return _extendedProperties?[id];
        }

        /// <summary>
        /// Returns the <see cref="AFExtendedProperty"/> by name.
        /// This forces the full load of the <see cref="AFAnalysis"/> with
        /// all the attribute and category information. 
        /// </summary>
        /// <param name="name">The name of the extended property.</param>
        /// <returns>Found <see cref="AFExtendedProperty"/></returns>
        internal AFExtendedProperty FindExtendedPropertyByName(string name)
        {
            Load();
            return _extendedProperties?[name];
        }

        /// <summary>
        /// Returns a dictionary indicating which columns exist, and what 
        /// their CSV heading name is.
        /// </summary>
        private static StringDictionary CsvColumnDictionary
        {
            get
            {
                // Built lazily without a lock, so concurrent first reads may each build the
                // dictionary; the contents are always the same.
                if (_csvColNameDictionary == null)
                {
                    _csvColNameDictionary = new StringDictionary();

                    _csvColNameDictionary["Description"] = "Description";
                    _csvColNameDictionary[XML_OUTPUTTIME_COL] = CSV_OUTPUTTIME_COL;
                    _csvColNameDictionary[XML_GROUPID_COL] = CSV_GROUPID_COL;
                    _csvColNameDictionary[XML_STATUS_COL] = CSV_STATUS_COL;
                    _csvColNameDictionary["Priority"] = CSV_PRIORITY_COL;

                    _csvColNameDictionary[XML_MAXQUEUESIZE_COL] = CSV_MAXQUEUESIZE_COL;
                    _csvColNameDictionary["AnalysisRule"] = "AnalysisRule";
                    _csvColNameDictionary[XML_ANALYSISRULECONFIG_V1_COL] = "AnalysisRuleConfigString";
                    _csvColNameDictionary["VariableMapping"] = "AnalysisRuleVariableMapping";

                    _csvColNameDictionary["TimeRule"] = "TimeRule";
                    _csvColNameDictionary[XML_TIMERULECONFIG_V1_COL] = "TimeRuleConfigString";


                    _csvColNameDictionary[CSV_CREATIONDATE_COL] = CSV_CREATIONDATE_COL;
                    _csvColNameDictionary[CSV_MODIFYDATE_COL] = CSV_MODIFYDATE_COL;
                }

                return _csvColNameDictionary;

            }
        }

        internal static string AdjustImportPathForAnalysis(AFIdentity targetIdentity, string originalPath)
        {
            // Nothing to do here.
            string path = originalPath;
            if (string.IsNullOrEmpty(originalPath))
                return path;

            // A path with no backslash, or one only at position 0, has no container and is
            // returned as it is.
            int index = originalPath.LastIndexOf('\\');

            // Nothing to do here.
            if (index <= 0)
                return path;

            // We know we have two components.
            string container = originalPath.Substring(0, index);
            string name = originalPath.Substring(index + 1);

            // Adds the template and analysis template wrappers when missing, so the prefix checks
            // keep already wrapped parts from being wrapped twice.
            if (targetIdentity == AFIdentity.ElementTemplate)
            {
                if (!container.StartsWith("ElementTemplates[", StringComparison.OrdinalIgnoreCase))
                {
                    container = AFSupport.FormatString(Properties.NonTranslatable.FMT_TEMPLATE_PATH, container, "");
                }
                if (!name.StartsWith("AnalysisTemplates[", StringComparison.OrdinalIgnoreCase))
                {
                    name = AFSupport.FormatString(Properties.NonTranslatable.FMT_ANALYSISTEMPLATE_PATH, name);
                }
            }
            else if (targetIdentity == AFIdentity.Element)
            {
                if (!name.StartsWith("Analyses[", StringComparison.OrdinalIgnoreCase))
                {
                    name = AFSupport.FormatString(Properties.NonTranslatable.FMT_ANALYSIS_PATH, name);
                }
            }
            // The container and name are rejoined with a single backslash; other identities only
            // rejoin them unchanged.
            path = container + "\\" + name;

            return path;
        }
#endregion Private & Internal Methods
    }
}
