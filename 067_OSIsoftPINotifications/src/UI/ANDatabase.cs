/*
 * Wraps an AF database for the notifications UI. It exposes the database's PI system, rule
 * categories and validators, and creates or wraps notification rules and rule templates.
 * GetNotificationRulesForTarget picks one of two private search classes, depending on whether the
 * target is an element or an element template. Each search object serves as both the search
 * criteria and the rule factory of a NotificationRulesViewModel: it finds the existing rules and
 * creates new ones through this database's create methods. Write checks run the configuration
 * validator first and the security validator second. The class also lists event-frame templates
 * and element categories as view models.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Notification;
using OSIsoft.AF.UI;
using NLog;
using NLog.Fluent;

namespace OSIsoft.PINotifications.UI
{
    internal class ANDatabase : AFNamedObjectWrapper<AFDatabase>, IANDatabase
    {
        /// <summary>
        /// One static logger serves every instance, including the nested search classes, which log
        /// through it directly.
        /// </summary>
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Built once in the constructor around the database's own PISystem, so all callers of
        /// PISystem share one wrapper and its lazily filled plug-in dictionaries.
        /// </summary>
        private readonly ANPISystem _piSystem;
        private readonly IPISystemExplorerContext _pseContext;
        /// <summary>
        /// Stays null until NotificationRuleCategories is first read.
        /// </summary>
        private ANCategoriesViewModel _notificationRuleCategories;

        public ANDatabase(IPISystemExplorerContext pseContext, AFDatabase database)
            : base(database)
        {
            _pseContext = pseContext;
            _piSystem = new ANPISystem(database.PISystem);

            // The security validator comes from the explorer context, so the write checks in both
            // search classes use the context's validator unless the property is replaced later.
            this.SecurityValidator = pseContext.SecurityValidator;
            // The search classes call SupportsNotifications on this validator before any security
            // check, and a denial here ends the check early.
            this.ConfigurationValidator = new ANConfigurationValidator();
        }

        #region IANDatabase Members

        public IANPISystem PISystem
        {
            get { return _piSystem; }
        }

        public Guid ID
        {
            get { return AFObject.ID; }
        }

        public bool IsConfigDatabase
        {
            // Compares object references, so this is true only when the wrapped AFDatabase is the
            // same instance the PI system reports as its configuration database.
            get { return AFObject == AFObject.PISystem.Databases.ConfigurationDatabase; }
        }

        public IANCategories NotificationRuleCategories
        {
            get 
            {
                // The view model is built on first read and reused afterwards, so every later read
                // returns the same instance over AFObject.NotificationRuleCategories.
                if (_notificationRuleCategories == null)
                {
                    _notificationRuleCategories = new ANCategoriesViewModel(AFObject.NotificationRuleCategories, AFObject);
                }
                return _notificationRuleCategories; 
            }
        }

        public IPlugInNavigation PlugInNavigator
        {
            get;
            set;
        }

        public IANSecurityValidator SecurityValidator
        {
            get;
            set;
        }
        
        public IANConfigurationValidator ConfigurationValidator
        {
            get;
            set;
        }

        /// <summary>
        /// Only this assembly can set the flag, and it stays false until something does.
        /// </summary>
        public bool AnalysisTabIsInstalled
        {
            get;
            internal set;
        }

        public INotificationRule CreateNotificationRule(AFElement element)
        {
            // The rule is named from the localized base name with "*" appended and is attached to
            // the given element.
            AFNotificationRule notificationRule = new AFNotificationRule(LocalizedResources.N_NotificationRule + "*", null, element);
            // This log line is written before the rule is saved, whereas the template path below
            // logs only after ApplyChanges.
            _Logger.Info("Created Notification Rule '{0}' on element '{1}'", notificationRule.Name, element.Name);
            // The status is set to Disabled before ApplyChanges, so a new rule is persisted
            // disabled and the caller gets back a wrapper around an already-saved rule.
            notificationRule.SetStatus(AFStatus.Disabled);
            notificationRule.ApplyChanges();
            return new NotificationRule(_pseContext, this, notificationRule);
        }

        public INotificationRule CreateNotificationRuleTemplate(AFElementTemplate elementTemplate)
        {
            AFNotificationRuleTemplate notificationRuleTemplate = new AFNotificationRuleTemplate(LocalizedResources.N_NotificationRuleTemplate + "*", elementTemplate, true);
            notificationRuleTemplate.ApplyChanges();
            _Logger.Info("Created Notification Rule Template '{0}' on element '{1}'", notificationRuleTemplate.Name, elementTemplate.Name);
            // Passing false and null marks a freshly created template as targeting its own element
            // template, with no inherited-target message.
            return new NotificationRuleTemplate(_pseContext, this, notificationRuleTemplate, false, null);
        }

        public INotificationRule GetNotificationRuleTemplate(AFNotificationRuleTemplate template)
        {
            // Wraps an existing template the same way as a new one, always as if it targets its
            // own element template, unlike the search below, which computes that flag.
            return new NotificationRuleTemplate(_pseContext, this, template, false, null);
        }

        /// <summary>
        /// Search criteria and rule factory scoped to a single element; the element is both the
        /// search context and the target of newly created rules.
        /// </summary>
        private class NotificationRulesTargetingElementSearch : INotificationRuleSearchCriteria, INotificationRuleFactory
        {
            private readonly ANDatabase _databaseViewModel;
            private readonly AFElement _element;

            public NotificationRulesTargetingElementSearch(ANDatabase databaseViewModel, AFElement element)
            {
                if (databaseViewModel == null)
                {
                    throw new ArgumentNullException("databaseViewModel");
                }
                if (element == null)
                {
                    throw new ArgumentNullException("element");
                }

                _databaseViewModel = databaseViewModel;
                _element = element;
            }

            #region INotificationRuleSearchCriteria Members

            public object SearchContext
            {
                get { return _element; }
            }

            public AFIdentity NotificationRuleIdentity
            {
                get { return AFIdentity.NotificationRule; }
            }

            public IEnumerable<INotificationRule> FindNotificationRules()
            {
                // An element without notifications returns an empty sequence at once, skipping the
                // refresh and load calls.
                if (!_element.HasNotifications)
                {
                    return Enumerable.Empty<NotificationRule>();
                }

                AFNotificationRules notificationRules = _element.NotificationRules;

                // The collection is refreshed and its rules loaded together before they are
                // wrapped, so the list reflects the server's current rules.
                notificationRules.Refresh();
                AFNotificationRule.LoadNotificationRules(notificationRules);

                // Deleted rules are dropped, and ToList materializes the wrappers so the logged
                // count matches the returned list.
                List<NotificationRule> rules = notificationRules
                    .Where(nr => !nr.IsDeleted)
                    .Select(nr => new NotificationRule(_databaseViewModel._pseContext, _databaseViewModel, nr)).ToList();
                _Logger.Trace("Found {0} notification rules on element '{1}'", rules.Count, _element.Name);
                return rules;
            }

            #endregion

            #region INotificationRuleFactory Members

            public INotificationRule CreateNotificationRule()
            {
                // Delegates to the database, so rules created here are also saved in the Disabled
                // state.
                return _databaseViewModel.CreateNotificationRule(_element);
            }

            #endregion

            /// <summary>
            /// Order matters: configuration support is checked first; only if it grants permission
            /// does the security validator decide, using either an object-level check or a
            /// database-plus-rules check.
            /// </summary>
            public ANValidationResult CanWriteAndNotificationRulesCollection()
            {
                ANValidationResult validationResult = this._databaseViewModel.ConfigurationValidator.SupportsNotifications(this._databaseViewModel, new NotificationUIResources());
                if (!validationResult.HasPermission)
                {
                    return validationResult;
                }
                // When the compatibility adapter reports that only object-level permissions can be
                // checked, just the notification rules are checked instead of the database and the
                // rules together.
                if (this._databaseViewModel._pseContext.CompatibilityAdapter.CheckOnlyObjectLevelPermissionSupported)
                {
                    return this._databaseViewModel.SecurityValidator.CanWriteNotificationRules(this._databaseViewModel.AFObject);
                }
                return this._databaseViewModel.SecurityValidator.CanWriteDatabaseAndNotificationRules(this._databaseViewModel.AFObject);
            }
        }

        /// <summary>
        /// Template counterpart of the element search, scoped to one element template; it yields
        /// and creates notification rule templates.
        /// </summary>
        private class NotificationRuleTemplatesTargetingElementTemplateSearch : INotificationRuleSearchCriteria, INotificationRuleFactory
        {
            private readonly ANDatabase _databaseViewModel;
            private readonly AFElementTemplate _elementTemplate;

            public NotificationRuleTemplatesTargetingElementTemplateSearch(ANDatabase databaseViewModel, AFElementTemplate elementTemplate)
            {
                if (databaseViewModel == null)
                {
                    throw new ArgumentNullException("databaseViewModel");
                }
                if (elementTemplate == null)
                {
                    throw new ArgumentNullException("elementTemplate");
                }

                _databaseViewModel = databaseViewModel;
                _elementTemplate = elementTemplate;
            }

            #region INotificationRuleSearchCriteria Members

            public object SearchContext
            {
                get { return _elementTemplate; }
            }

            public AFIdentity NotificationRuleIdentity
            {
                get { return AFIdentity.NotificationRuleTemplate; }
            }

            public IEnumerable<INotificationRule> FindNotificationRules()
            {
                // The returned collection can hold templates whose Target is a different element
                // template; the loop below detects these.
                AFNamedCollectionList<AFNotificationRuleTemplate> templates = _elementTemplate.GetAllNotificationRuleTemplates();
                AFNotificationRuleTemplate.LoadNotificationRuleTemplates(templates);

                List<NotificationRuleTemplate> notificationRuleTemplates = new List<NotificationRuleTemplate>(templates.Count);
                // The list's capacity counts deleted templates too, but those are skipped; the
                // rest come out sorted by name.
                foreach (AFNotificationRuleTemplate ruleTemplate in templates.Where(tm => !tm.IsDeleted).OrderBy(tm => tm.Name))
                {
                    // True when the template's target is some other element template, in which
                    // case the wrapper gets the flag and the localized message about targeting a
                    // base element template.
                    bool isTargetingBaseElementTemplate = ruleTemplate.Target != _elementTemplate;

                    NotificationRuleTemplate notificationRuleTemplate = new NotificationRuleTemplate(_databaseViewModel._pseContext, _databaseViewModel, ruleTemplate, isTargetingBaseElementTemplate, isTargetingBaseElementTemplate ? LocalizedResources.P_NotificationTemplateTargetsBaseElementTemplate : null)
                    { IsTargetingBaseElementTemplate = isTargetingBaseElementTemplate };
                    notificationRuleTemplates.Add(notificationRuleTemplate);
                }

                _Logger.Trace("Found {0} notification rule templates on element template '{1}'", notificationRuleTemplates.Count, _elementTemplate.Name);
                return notificationRuleTemplates;
            }

            #endregion

            #region INotificationRuleFactory Members

            public INotificationRule CreateNotificationRule()
            {
                return _databaseViewModel.CreateNotificationRuleTemplate(_elementTemplate);
            }

            #endregion

            public ANValidationResult CanWriteAndNotificationRulesCollection()
            {
                // Same three-step check as the element search, but with template UI resources and
                // the template-specific permission methods.
                ANValidationResult validationResult = this._databaseViewModel.ConfigurationValidator.SupportsNotifications(this._databaseViewModel, new NotificationTemplateUIResources());
                if (!validationResult.HasPermission)
                {
                    return validationResult;
                }
                if (this._databaseViewModel._pseContext.CompatibilityAdapter.CheckOnlyObjectLevelPermissionSupported)
                {
                    return this._databaseViewModel.SecurityValidator.CanWriteNotificationRuleTemplates(this._databaseViewModel.AFObject);
                }
                return this._databaseViewModel.SecurityValidator.CanWriteDatabaseAndNotificationRuleTemplates(this._databaseViewModel.AFObject);
            }
        }

        #endregion

        /// <summary>
        /// Only AFElement and AFElementTemplate targets are handled, and any other AFObject returns
        /// null; each branch passes one search object as both criteria and factory.
        /// </summary>
        public NotificationRulesViewModel GetNotificationRulesForTarget(AFObject target)
        {
            if (target is AFElement)
            {
                NotificationRulesTargetingElementSearch search = new NotificationRulesTargetingElementSearch(this, target as AFElement);
                return new NotificationRulesViewModel(this._pseContext, search, search);
            }

            if (target is AFElementTemplate)
            {
                NotificationRuleTemplatesTargetingElementTemplateSearch search = new NotificationRuleTemplatesTargetingElementTemplateSearch(this, target as AFElementTemplate);
                return new NotificationRulesViewModel(this._pseContext, search, search);
            }

            return null;
        }

        public IReadOnlyList<EventFrameViewModel> GetEventFrameTemplates()
        {
            // Uses NLog's fluent builder; the message is emitted only by Write().
            _Logger.Trace().Message("Getting all event frames in {0}", Name).Write();

            List<EventFrameViewModel> eventFrames = new List<EventFrameViewModel>();

            // FilterBy keeps only the element templates whose instance type is AFEventFrame, and
            // each one is turned into a view model by the factory.
            foreach (var tmpl in AFObject.ElementTemplates.FilterBy(typeof(AFEventFrame)))
            {
                var evtFrameVM = ViewModelFactory.CreateEventFrameTemplate(tmpl);
                eventFrames.Add(evtFrameVM);
            }

            return eventFrames;
        }

        public EventFrameViewModel GetEventFrameTemplate(string templateName)
        {
            _Logger.Trace().Message("Getting event frame {0} in {1}", templateName, Name).Write();

            // A name lookup that returns null when absent; the instance-type check also returns
            // null for a plain element template of that name.
            var tmpl = this.AFObject.ElementTemplates[templateName];
            if (tmpl != null && tmpl.InstanceType == typeof(AFEventFrame))
            {
                return ViewModelFactory.CreateEventFrameTemplate(tmpl);
            }

            return null;
        }

        public IReadOnlyList<CategoryViewModel> GetElementCategories()
        {
            _Logger.Trace().Message("Getting all categories in {0}", Name).Write();

            List<CategoryViewModel> categories = new List<CategoryViewModel>();

            // Only the category name is copied into each view model.
            foreach (var afcat in AFObject.ElementCategories)
            {
                CategoryViewModel cat = new CategoryViewModel()
                {
                    Name = afcat.Name
                };
                categories.Add(cat);
            }

            return categories;
        }
    }
}
