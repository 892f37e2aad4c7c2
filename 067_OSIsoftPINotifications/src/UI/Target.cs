/*
 * Wraps an AF element or element template as a target view model that exposes its name, id, path
 * and attributes, reads attribute values, lists and creates analyses, and navigates to the
 * element's template. The constructor registers with WeakEventManagerForAFChanges, so AF changes
 * to the target reach ReceiveWeakEvent and are republished through the event aggregator as
 * ObjectChanged events. Most members try the AFElement case first and then the AFElementTemplate
 * case, because the two kinds hold analyses and attributes in different collections. For
 * templates, analysis listing also walks the base template chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using NLog;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;
using OSIsoft.AF.UI;
using OSIsoft.PINotifications.Internal;


namespace OSIsoft.PINotifications.UI {
	public sealed class Target : ITarget, IWeakEventListener {
		public Target(IPISystemExplorerContext pseContext, AFObject target) {
			if (pseContext == null)
				throw new ArgumentNullException(nameof(pseContext));
			if (target == null)
				throw new ArgumentNullException(nameof(target));
			// Only these two identities are accepted, which is what the element and template
			// branches below rely on.
			if (target.Identity != AFIdentity.Element && target.Identity != AFIdentity.ElementTemplate)
				throw new ArgumentException("Target must be an element or element template.", nameof(target));
			
			// The database is kept so that Path can be computed relative to it.
			_database = pseContext.Database;
			_target = target;
			IsTemplate = target.Identity == AFIdentity.ElementTemplate;
			IsElmentContentFullPathSupported = pseContext.CompatibilityAdapter.ElementContentFullPathSupported;

			_eventAggregator = pseContext.EventAggregator;
			// After this registration, changes to the target arrive in ReceiveWeakEvent.
			WeakEventManagerForAFChanges.AddListenerAFObject(_target, this);
		}

		public string Name => ((IAFNamedObject)_target).Name;

		public Guid Id => _target.ID;

		/// <summary>
		/// A deleted target yields an empty path, and GetPath is not called.
		/// </summary>
		public string Path => _target.IsDeleted ? string.Empty : _target.GetPath(_database.AFObject);

		public bool IsTemplate { get; }

		public bool IsElmentContentFullPathSupported { get; }

		/// <summary>
		/// Not cached: each read runs FindAnalyses again, refreshing and reloading the analysis
		/// collections.
		/// </summary>
		public IEnumerable<IAnalysisViewModel> Analyses => FindAnalyses();

		public IReadOnlyList<AttributeViewModel> GetAttributes() {
			var element = _target as AFElement;
			if (element != null)
				return ViewModelFactory.GetAttributes(element);

			var elementTemplate = _target as AFElementTemplate;
			if (elementTemplate != null)
				return ViewModelFactory.GetAttributeTemplates(elementTemplate);

			// Shared empty list for any other target type.
			return EmptyAttributes;
		}

		public object GetAttributeValue(AttributeViewModel attribute) {
			// Stays null when the attribute is null or when the target has no value for it.
			object attributeValue = null;
			if (attribute != null) {
				var element = _target as AFElement;
				if (element != null) {
					// The element's current AFValue is unwrapped, and a null AFValue gives null.
					attributeValue = element.Attributes[attribute.Name].GetValue()?.Value;
				} else {
					var elementTemplate = _target as AFElementTemplate;
					// Template attribute values are read with a null argument, because there is no
					// element to evaluate them against.
					attributeValue = elementTemplate?.AttributeTemplates[attribute.Name].GetValue(null);
				}
			}
			return attributeValue;
		}

		bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e) {
			var args = e as AFChangedEventArgs;
			if (args != null) {
				// Notify whenever a target object is changed. Although in general the ISE will receive more specific
				// events from a corresponding client, a target may not always have a client in the same time. For
				// example, if an element is created, this target view model may be notified on the server by the
				// WeakEventManager before the corresponding client element is created.
				_eventAggregator.RaiseEventAsync(new ObjectChanged {
					Id = _target.ID,
					Action = args.Action,
					IsSubObjectChanged = args.IsSubObjectEvent
				});
			}
			// Returns true for every event, including events that are not AFChangedEventArgs and
			// raise nothing.
			return true;
		}

		public IAnalysisViewModel CreateAnalysis(string name, Guid analysisRulePluginId, string description = null) {
			var element = _target as AFElement;
			if (element != null) {
				_Logger.Info("Creating analysis name:{0} arplugin:{1} desc:{2}", name, analysisRulePluginId, description);
				var analysis = element.Analyses.Add(name);
				_Logger.Info("Created analysis {0} {1}", analysis.Name, analysis.ID);

				// A new element analysis starts disabled; the template branch below sets no
				// status.
				analysis.SetStatus(AFStatus.Disabled);
				analysis.AnalysisRulePlugIn = element.PISystem.AnalysisRulePlugIns[analysisRulePluginId];
				// Both branches use the Natural time rule, with the rule plugin looked up by the
				// given id.
				analysis.TimeRulePlugIn = _target.PISystem.TimeRulePlugIns[TimeRuleIDs.Natural];
				analysis.Description = description;

				return new AnalysisViewModel(analysis.Name, analysis.AnalysisRule);
			}
			var elementTemplate = _target as AFElementTemplate;
			if (elementTemplate != null) {
				_Logger.Info("Creating analysis template name:{0} arplugin:{1} desc:{2}", name, analysisRulePluginId, description);
				var analysisTemplate = elementTemplate.AnalysisTemplates.Add(name);
				_Logger.Info("Created analysis template {0} {1}", analysisTemplate.Name, analysisTemplate.ID);

				analysisTemplate.AnalysisRulePlugIn = elementTemplate.PISystem.AnalysisRulePlugIns[analysisRulePluginId];
				analysisTemplate.TimeRulePlugIn = _target.PISystem.TimeRulePlugIns[TimeRuleIDs.Natural];
				analysisTemplate.Description = description;

				return new AnalysisViewModel(analysisTemplate.Name, analysisTemplate.AnalysisRule);
			}

			// Null for any target that is neither an element nor a template.
			return null;
		}

		public void NavigateToTemplate(IPlugInNavigation plugInNavigator, AFObject notificationRuleTemplate) {
			// Templates have no template to navigate to.
			if (IsTemplate)
				return;

			if (plugInNavigator != null) {
				plugInNavigator.SetCurrentPlugIn(LocalizedResources.N_Library);
				// Because IsTemplate is false, the target is an element, so the cast holds; the
				// rule template travels as user data to BrowserSelectionCompleted.
				plugInNavigator.SetCurrentBrowserSelection(((AFElement)_target).Template, BrowserSelectionCompleted, notificationRuleTemplate);
			}
		}

		/// <summary>
		/// Runs once the library selection completes: it switches tabs, then calls NavigateTo on
		/// the tab control through dynamic dispatch. User data that is not an
		/// AFNotificationRuleTemplate is passed as null.
		/// </summary>
		private static void BrowserSelectionCompleted(IPlugInNavigation plugInNavigation, object userData) {
			plugInNavigation.SetCurrentPlugInTab(LocalizedResources.N_NotificationRuleTemplates);
			dynamic notificationRuleTemplatesTab = plugInNavigation.GetCurrentPlugInTabControl();
			var notificationRuleTemplate = userData as AFNotificationRuleTemplate;
			notificationRuleTemplatesTab.NavigateTo(notificationRuleTemplate);
		}

		private IEnumerable<IAnalysisViewModel> FindAnalyses() {
			var element = _target as AFElement;
			if (element != null) {
				var analysesCollection = element.Analyses;
				// The collection is refreshed and bulk loaded before filtering, so the filter
				// reads the loaded analyses.
				analysesCollection.Refresh();
				AFAnalysis.LoadAnalyses(analysesCollection);
				// Keeps analyses that are neither deleted nor carry a notification, ordered by
				// name.
				return analysesCollection
					.Where(afAnalysis => !afAnalysis.IsDeleted &&
										 !afAnalysis.HasNotification)
					    .OrderBy(analysis => analysis.Name)
					    .Select(a => new AnalysisViewModel(a.Name, a.AnalysisRule)).ToList();
			}

			var template = _target as AFElementTemplate;
			if (template != null) {
				var analysisTemplatesCollection = new List<AFAnalysisTemplate>();

				// For example, template T whose base is B, whose base is A, gives the set {T, B,
				// A}, so inherited analysis templates are listed too.
				var baseTemplates = new HashSet<AFElementTemplate> { template };
				for (var baseTemplate = template.BaseTemplate; baseTemplate != null; baseTemplate = baseTemplate.BaseTemplate) {
					baseTemplates.Add(baseTemplate);
				}
				foreach (var baseTemplate in baseTemplates) {
					baseTemplate.AnalysisTemplates.Refresh();
					analysisTemplatesCollection.AddRange(baseTemplate.AnalysisTemplates);
				}

				// All gathered templates are loaded in one call before the same deleted and
				// notification filter is applied.
				AFAnalysisTemplate.LoadAnalysisTemplates(analysisTemplatesCollection);
				return analysisTemplatesCollection
					.Where(afAnalysisTemplate => !afAnalysisTemplate.IsDeleted &&
												!afAnalysisTemplate.HasNotificationTemplate)
						.OrderBy(afAnalysisTemplate => afAnalysisTemplate.Name)
						.Select(at => new AnalysisViewModel(at.Name, at.AnalysisRule)).ToList();
			}
			return null;
		}

		private AFObject _target;

		private IANDatabase _database;

		private IEventAggregator _eventAggregator;

		private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

		private static readonly IReadOnlyList<AttributeViewModel> EmptyAttributes = new AttributeViewModel[0];
	}
}
