/*
 * Models a template that elements, models, transfers, event frames, cases and notifications are
 * built from, and keeps it in step with the server. UpdateHeaderImplementation copies header
 * fields into private fields, and GetChanges writes them back. Categories, attribute templates,
 * ports, extended properties and analysis and notification rule templates are child collections
 * loaded on demand, under a lock on _transactable. Setters follow one order: validate,
 * InitEventItems, AutoCheckOut, assign, then RaiseEventItems in a finally. Many members walk the
 * BaseTemplate chain with a visited set or a step limit, and the nearest same-named item wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AF.Asset {
	/// <summary>
	/// Instances sort by Name through the explicit IComparable implementation further down,
	/// case-insensitively in the current culture, and a null comparand sorts before any template.
	/// </summary>
	[SerializableAttribute()]
	public class AFElementTemplate : AFObject, IAFTransactable, IAFChangedEvent, IAFSecurable, IAFNamedObject, IAFObjectDescription, IAFCategories, System.IComparable<OSIsoft.AF.Asset.AFElementTemplate> {
		internal bool SupportsNotificationRule() {
			// Callers gate notification rule template work on this: adding rule templates to
			// check-ins, deriving HasNotifications, comparing auto-created templates and
			// exporting. Without the feature, GetHasNotifications instead derives notifications
			// from notification templates linked to analysis templates.
			return OSIsoft.AF.PISystem.CheckFeatureSupported(this, PISystemFeatures.NotificationRule, false);
		}
		/// <summary>
		/// Reloads this template from the server by ID and name, optionally checking it out. A null
		/// reply is treated as deletion on the server: the object is flagged deleted, dropped from
		/// the system cache, given a Delete change event, and true is returned. Otherwise the
		/// result of UpdateData reports whether anything changed.
		/// </summary>
		internal override bool RemoteUpdateData(bool checkOut, bool raiseEvents, bool inLoad, out bool alreadyCheckedOut) {
			OSIsoft.AF.Service.dcElementTemplate data;
			using (OSIsoft.AF.Support.AFSerialProxy proxy = this.GetProxy(false)) {
				// The proxy is disposed right after the call, so the connection is not held while
				// the reply is applied. alreadyCheckedOut reaches the caller through the out
				// parameter.
				data = proxy.GetElementTemplate(this.ID, this.GetMyName(), checkOut, out alreadyCheckedOut);
			}
			if (data != null) {
				// Only a fresh check-out, not one the server reports as already existing,
				// refreshes the auto-created analysis template named in the header (see
				// UpdateCheckOutInfo).
				if (checkOut && !alreadyCheckedOut)
					UpdateCheckOutInfo(this.PISystem, data.Header);
				// raiseEvents and inLoad pass straight through, so a silent load also keeps the
				// collection reloads inside UpdateData silent.
				return UpdateData(data, data.Header, raiseEvents, inLoad);
			} else {
				if (OSIsoft.AF.Diagnostics.AFETWTrace.IsCacheVerboseEnabled)
					OSIsoft.AF.Diagnostics.AFETWTrace.Write(OSIsoft.AF.Properties.NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, new object[] {this});
				// The deleted flag is set before the cache removal and the Delete change event, so
				// both act on an object already marked deleted.
				this.IsDeleted = true;
				this.PISystem.Manager.ElementTemplates.RemoveObject(this, true);
				this.AddChangedEvent(AFChangeAction.Delete);
				return true;
			}
		}
		/// <summary>
		/// Adds to changesList the objects this template depends on, so they travel with a check-in
		/// or apply. These are categories, each port's allowed categories and template, the
		/// categories of nested attribute templates, the base template and loaded analysis and
		/// notification rule templates. In CheckIn mode it also adds elements holding objects
		/// auto-created from this template's or its ancestors' targeted templates. Inside each
		/// collection, GetLoadedObjectsEnumerator visits only objects already in memory.
		/// </summary>
		internal override void RemoteAddReferencedObjects(OSIsoft.AF.Support.AFProcessChangesList changesList) {
			base.RemoteAddReferencedObjects(changesList);
			System.Collections.Generic.IEnumerator<AFCategory> catEnum = this.Categories.GetLoadedObjectsEnumerator();
			while (catEnum.MoveNext())
				changesList.AddReferenceIfNew(catEnum.Current);
			// The _ports field is tested rather than Ports, whose getter would load the template
			// and create an empty port collection for a template that has none.
			if (this._ports != null) {
				System.Collections.Generic.IEnumerator<OSIsoft.AF.Modeling.AFPort> portEnum = this.Ports.GetLoadedObjectsEnumerator();
				while (portEnum.MoveNext()) {
					OSIsoft.AF.Modeling.AFPort port = portEnum.Current;
					catEnum = port.AllowedElementCategories.GetLoadedObjectsEnumerator();
					while (catEnum.MoveNext())
						changesList.AddReferenceIfNew(catEnum.Current);
					// A port may allow this same template; skipping it keeps the template from
					// listing itself among its own references.
					if (!this.Equals((AFObject)port.AllowedElementTemplate))
						changesList.AddReferenceIfNew(port.AllowedElementTemplate);
				}
			}
			this.RemoteAddAttributeCategories(changesList, this.AttributeTemplates);
			changesList.AddReferenceIfNew(this.BaseTemplate);
			// Analysis templates are visited only when the collection is already loaded, so this
			// never triggers the search or database scan of LoadAnalysisTemplates. In CheckIn mode
			// each one also pulls in the elements holding objects auto-created from it.
			if (this._analysisTemplates != null && this._analysisTemplates.IsLoaded) {
				System.Collections.Generic.IEnumerator<OSIsoft.AF.Analysis.AFAnalysisTemplate> analEnum = this._analysisTemplates.GetLoadedObjectsEnumerator();
				while (analEnum.MoveNext()) {
					OSIsoft.AF.Analysis.AFAnalysisTemplate analTemplate = analEnum.Current;
					changesList.AddReference(analTemplate, true, false);
					if (changesList.Mode == OSIsoft.AF.Support.AFProcessChangesList.ProcessMode.CheckIn)
						this.Database.AddElementsWithAutoCreatedObjects(changesList, analTemplate);
				}
			}
			// Read once and reused by the notification block below and by the ancestor loop.
			bool supportsNotifications = this.SupportsNotificationRule();
			// Same as the analysis block, but skipped as well when the system lacks notification
			// rules.
			if ((supportsNotifications && this._notificationRuleTemplates != null) && this._notificationRuleTemplates.IsLoaded) {
				System.Collections.Generic.IEnumerator<OSIsoft.AF.Notification.AFNotificationRuleTemplate> notiEnum = this._notificationRuleTemplates.GetLoadedObjectsEnumerator();
				while (notiEnum.MoveNext()) {
					OSIsoft.AF.Notification.AFNotificationRuleTemplate notiTemplate = notiEnum.Current;
					changesList.AddReference(notiTemplate, true, false);
					if (changesList.Mode == OSIsoft.AF.Support.AFProcessChangesList.ProcessMode.CheckIn)
						this.Database.AddElementsWithAutoCreatedObjects(changesList, notiTemplate);
				}
			}
			// Add any elements which have auto-created analysis or notification for this template
			if (changesList.Mode == OSIsoft.AF.Support.AFProcessChangesList.ProcessMode.CheckIn) {
				// Walks every ancestor through BaseTemplate. Unlike the blocks above,
				// AnalysisTemplates and NotificationRuleTemplates here are the loading properties,
				// so an ancestor's collections may be fetched from the server before its targeted
				// templates are passed on.
				for (OSIsoft.AF.Asset.AFElementTemplate baseTemplate = this.BaseTemplate; baseTemplate != null; baseTemplate = baseTemplate.BaseTemplate) {
					foreach (OSIsoft.AF.Analysis.AFAnalysisTemplate analTemplate in baseTemplate.AnalysisTemplates)
						this.Database.AddElementsWithAutoCreatedObjects(changesList, analTemplate);
					if (supportsNotifications) {
						foreach (OSIsoft.AF.Notification.AFNotificationRuleTemplate notiTemplate in baseTemplate.NotificationRuleTemplates)
							this.Database.AddElementsWithAutoCreatedObjects(changesList, notiTemplate);
					}
				}
			}
			// Applies only while the template is new in the sandbox and attached to a database.
			// Each returned object is added with the same flags used for the targeted templates
			// above.
			if (this.AFTransactable.IsNewInSandbox && this.Database != null) {
				// Find any deleted objects referenced as targets that may prevent the check-in of this new template
				System.Collections.Generic.IList<AFObject> deletedTargets = this.Database.FindDeletedReferencedObjects(this);
				if (deletedTargets != null)
					foreach (AFObject target in deletedTargets) 
						changesList.AddReference(target, true, false);
			}
		}
		/// <summary>
		/// Checks in this single template. A deleted template sends only its identity in the
		/// deletion array, while a live one sends a dcElementTemplate filled by GetChanges. Both go
		/// through RemoteCheckInElementTemplate with no processed-item set and no list of elements
		/// with auto-created analyses.
		/// </summary>
		internal override void RemoteCheckIn() {
			if (this.IsDeleted) {
				OSIsoft.AF.Service.dcObjectIdentity id = new OSIsoft.AF.Service.dcObjectIdentity(this);
				AFElementTemplate.RemoteCheckInElementTemplate(this.Database, null, null, new OSIsoft.AF.Service.dcObjectIdentity[] {id}, null);
			} else {
				OSIsoft.AF.Service.dcElementTemplate et = new OSIsoft.AF.Service.dcElementTemplate();
				// GetChanges casts the header to dcElementTemplateHeader while filling it, so the
				// header must exist, with this type, before the call.
				et.Header = new OSIsoft.AF.Service.dcElementTemplateHeader();
				this.GetChanges(et, et.Header);
				AFElementTemplate.RemoteCheckInElementTemplate(this.Database, null, new OSIsoft.AF.Service.dcElementTemplate[] {et}, null, null);	
			}
		}
		 /// <summary>
		 /// Depth-first walk of nested attribute templates: each loaded template's loaded
		 /// categories are added, then its children are visited, so categories at any depth reach
		 /// the change list.
		 /// </summary>
		 private void RemoteAddAttributeCategories(OSIsoft.AF.Support.AFProcessChangesList changesList, AFAttributeTemplates templates) {
			System.Collections.Generic.IEnumerator<AFAttributeTemplate> attrEnum = templates.GetLoadedObjectsEnumerator();
			while (attrEnum.MoveNext()) {
				AFAttributeTemplate attrTemplate = attrEnum.Current;
				System.Collections.Generic.IEnumerator<AFCategory> catEnum = attrTemplate.Categories.GetLoadedObjectsEnumerator();
				while (catEnum.MoveNext())
					changesList.AddReferenceIfNew(catEnum.Current);
				RemoteAddAttributeCategories(changesList, attrTemplate.AttributeTemplates);
			}
		}
		/// <summary>
		/// Saves changes and deletions without checking them in. The server returns revision
		/// numbers, pointsFreed and a modify date, which UpdateChangedObjects applies to the cached
		/// objects with its check-in flag false. The finally closes the refresh bookkeeping even if
		/// that update throws. A database-wide call passes false to FinishRefreshTransactableItems.
		/// </summary>
		internal static void RemoteApplyChangesElementTemplate(AFDatabase database, bool databaseCheckIn, OSIsoft.AF.Service.dcElementTemplate[] changes, OSIsoft.AF.Service.dcObjectIdentity[] deletedIdentities) {
			int[] revNumbers;
			long[] pointsFreed;
			DateTime modifyDate;
			using (OSIsoft.AF.Support.AFSerialProxy proxy = database.GetProxy(false)) {
				revNumbers = proxy.ApplyChangesElementTemplate(changes, deletedIdentities, out pointsFreed, out modifyDate);
			}
			OSIsoft.AF.PISystem system = database.PISystem;
			try {
				AFObject.UpdateChangedObjects(system, false, false, changes, deletedIdentities, revNumbers, pointsFreed, modifyDate);
			} finally {
				system.Manager.FinishRefreshTransactableItems(!databaseCheckIn, null);
			}
		}
		/// <summary>
		/// Check-in counterpart of the method above. The server also receives the IDs in
		/// elementsWithAutoCreatedAnalyses and reports whether analysis templates were involved,
		/// and that answer is handed to UpdateChangedObjects. Here FinishRefreshTransactableItems
		/// always receives true together with the caller's processedItems.
		/// </summary>
		internal static void RemoteCheckInElementTemplate(AFDatabase database, System.Collections.Generic.HashSet<Guid> processedItems, OSIsoft.AF.Service.dcElementTemplate[] changes, OSIsoft.AF.Service.dcObjectIdentity[] deletedIdentities, System.Guid[] elementsWithAutoCreatedAnalyses) {
			bool hasAnalysisTemplates;
			int[] revNumbers;
			long[] pointsFreed;
			DateTime modifyDate;
			using (OSIsoft.AF.Support.AFSerialProxy proxy = database.GetProxy(false)) {
				revNumbers = proxy.CheckInElementTemplate(changes, deletedIdentities, elementsWithAutoCreatedAnalyses, out hasAnalysisTemplates, out pointsFreed, out modifyDate);
			}
			OSIsoft.AF.PISystem system = database.PISystem;
			try {
				AFObject.UpdateChangedObjects(system, true, hasAnalysisTemplates, changes, deletedIdentities, revNumbers,
					pointsFreed, modifyDate);
			} finally {
				system.Manager.FinishRefreshTransactableItems(true, processedItems);
			}
		}
		/// <summary>
		/// After an element template is checked out, the auto-created analysis template its header
		/// names is refreshed from the server and marked checked out on this thread. Nothing
		/// happens when the header names no analysis template or it is not checked out to the
		/// current user. Nothing happens either when the server returns nothing or the cached copy
		/// is missing or dirty.
		/// </summary>
		private static void UpdateCheckOutInfo(OSIsoft.AF.PISystem system, OSIsoft.AF.Service.dcElementTemplateHeader header) {
			if (header != null && header.AnalysisTemplateID != System.Guid.Empty) {
				if (header.IsCheckedOutToMe) {
					OSIsoft.AF.Service.dcAnalysisTemplate data;
					using (OSIsoft.AF.Support.AFSerialProxy proxy = system.GetProxy(false)) {
						bool unused;
						// Read by ID with an empty name and without a check-out; the out flag is
						// not needed here.
						data = proxy.GetAnalysisTemplate(header.AnalysisTemplateID, string.Empty, false, out unused);
					}
					if (data != null) {
						// retrieve the analysis template from the cache.  It is valid to ask for it, even if it is not a sub-collection because of auto-created
						// analysis templates do belong to the element template collection.
						OSIsoft.AF.Analysis.AFAnalysisTemplate analTempl = system.Manager.AnalysisTemplates.FindObject(OSIsoft.AF.Time.AFTime.MaxValue, data.Header.ID, true);
						// A dirty cached copy is left alone so its unsaved local edits are not
						// replaced by server data.
						if (analTempl != null && !analTempl.IsDirty) {
							analTempl.UpdateData(data, data.Header, true, true);
							if (analTempl.AFTransactable != null)
								analTempl.AFTransactable.UpdateCheckOutInfoThisThread(true);
							analTempl.AddChangedEvent(AFChangeAction.CheckOut);
						}
					}    
				}
			}
		}
		/// <summary>
		/// Applies the action to this object, then to its ports, extended properties and attribute
		/// templates; a collection that is still null is skipped rather than created.
		/// </summary>
		internal override void UpdateObjectAndChildren(AFObject.UpdateObjectAction action, bool newValue = false) {
			base.UpdateObjectAndChildren(action, newValue);
			if (this._ports != null)
				this._ports.UpdateObjectAndChildren(action, newValue);
			if (this._extendedProperties != null)
				this._extendedProperties.UpdateObjectAndChildren(action, newValue);
			if (this._attributeTemplates != null)
				this._attributeTemplates.UpdateObjectAndChildren(action, newValue);
		}
		/// <summary>
		/// Writes this template's pending state into the transfer objects. Inside a reference
		/// collection, the base call builds only a dcGenericReference header and the
		/// template-specific fields are skipped. Otherwise the caller's header must be a
		/// dcElementTemplateHeader and is filled field by field.
		/// </summary>
		internal override void GetChanges(OSIsoft.AF.Service.IdcObjectData changes, OSIsoft.AF.Service.IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0) {
			var nheader = header;
			if (parentCollection != null && parentCollection.IsRefCollection)
				nheader = new OSIsoft.AF.Service.dcGenericReference();
			base.GetChanges(changes, nheader, parentCollection, idx);
			if (parentCollection == null || !parentCollection.IsRefCollection) {
				OSIsoft.AF.Service.dcElementTemplateHeader dcHeader = header as OSIsoft.AF.Service.dcElementTemplateHeader;
				dcHeader.DatabaseID = this.Database.ID;
				dcHeader.Description = this._description;
				// GetBaseTemplate(true) resolves the stored base without loading this template's
				// header first. A deleted base is sent as Guid.Empty, so no link to it is written.
				OSIsoft.AF.Asset.AFElementTemplate baseTemplate = GetBaseTemplate(true);
				dcHeader.BaseTemplateID = (baseTemplate == null || baseTemplate.IsDeleted) ? System.Guid.Empty : baseTemplate.ID;
				dcHeader.InstanceElementType = this._instanceType;
				dcHeader.AllowElementToExtend = this._allowElementToExtend;
				dcHeader.DefaultAttributeID = this._defaultAttributeID;
				dcHeader.DefaultInputPortID = this._defaultInputPortID;         
				dcHeader.DefaultOutputPortID = this._defaultOutputPortID;
				dcHeader.DefaultUndirectedPortID = this._defaultUndirectedPortID;
				dcHeader.NamingPattern = this._namingPattern;
				dcHeader.AFElementType = this._elementType;
				dcHeader.HasAnalyses = this._hasAnalyses;
				dcHeader.HasNotifications = this._hasNotifications;

				dcHeader.AFSeverity = this._severity;
				dcHeader.CanBeAcknowledged = this._canBeAcknowledged;				

				dcHeader.BaseTemplateOnly = this._baseTemplateOnly;

				// A deleted template sends only its header. For a live one, each existing child
				// collection appends into list properties of dcData, and only then are those lists
				// copied into the arrays the server reads. The four GetChanges calls must
				// therefore come before the ToArray lines.
				if (!this.IsDeleted) {
					OSIsoft.AF.Service.dcElementTemplate dcData = changes as OSIsoft.AF.Service.dcElementTemplate; 
					if (this._categories != null)
						this._categories.GetChanges(changes, header);
					if (this._extendedProperties != null)
						this._extendedProperties.GetChanges(changes, header);
					if (this._ports != null)
						this._ports.GetChanges(changes, header);
					if (this._attributeTemplates != null)
						this._attributeTemplates.GetChanges(changes, header);
					dcData.CategoriesElementTemplate = dcData.CategoriesElemenTemplatetList.ToArray();
					// The category string is rebuilt from the names the categories collection just
					// emitted and stored in _categoriesString, so the header sent and the local
					// cache carry the same string.
					this._categoriesString = AFCategory.BuildCategoryString(dcData.CategoriesStringList);
					dcHeader.CategoriesString = this._categoriesString;
					dcData.AttributeTemplates = dcData.AttributeTemplateList.ToArray();
					dcData.ExtendedProperties = dcData.ExtendedPropertyList.ToArray();
					dcData.Ports = dcData.PortList.ToArray();
				}
			}
		}
		/// <summary>
		/// Copies each field of a dcElementTemplateHeader that differs from the cached value and
		/// flags the result through SetBool, so the return also covers header changes beyond the
		/// base call's. Text fields are compared with AFSupport.StringCompare, the rest with !=.
		/// </summary>
		internal override bool UpdateHeaderImplementation(OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header) {
			bool rtn = base.UpdateHeaderImplementation(data, header);
			OSIsoft.AF.Service.dcElementTemplateHeader dcHeader = header as OSIsoft.AF.Service.dcElementTemplateHeader;
			if (dcHeader != null) {
				if (!AFSupport.StringCompare(this._description, dcHeader.Description, true)) {
					AFObject.SetBool(ref rtn);
					this._description = dcHeader.Description;
				}
				// BaseTemplateID stores the raw Guid; GetTemplate resolves it to a template object
				// later, when the base is first read.
				if (this.BaseTemplateID != dcHeader.BaseTemplateID) {
					AFObject.SetBool(ref rtn);
					this.BaseTemplateID = dcHeader.BaseTemplateID;
				}
				if (this._instanceType != dcHeader.InstanceElementType) {
					AFObject.SetBool(ref rtn);
					this._instanceType = dcHeader.InstanceElementType;
				}
				if (this._allowElementToExtend != dcHeader.AllowElementToExtend) {
					AFObject.SetBool(ref rtn);
					this._allowElementToExtend = dcHeader.AllowElementToExtend;
				}
				if (!AFSupport.StringCompare(this._categoriesString, dcHeader.CategoriesString, true)) {
					AFObject.SetBool(ref rtn);
					this._categoriesString = dcHeader.CategoriesString;
				}
				if (this._defaultAttributeID != dcHeader.DefaultAttributeID) {
					AFObject.SetBool(ref rtn);
					this._defaultAttributeID = dcHeader.DefaultAttributeID;
				}
				if (this._defaultInputPortID != dcHeader.DefaultInputPortID) {
					AFObject.SetBool(ref rtn);
					this._defaultInputPortID = dcHeader.DefaultInputPortID;
				}
				if (this._defaultOutputPortID != dcHeader.DefaultOutputPortID) {
					AFObject.SetBool(ref rtn);
					this._defaultOutputPortID = dcHeader.DefaultOutputPortID;
				}
				if (this._defaultUndirectedPortID != dcHeader.DefaultUndirectedPortID) {
					AFObject.SetBool(ref rtn);
					this._defaultUndirectedPortID = dcHeader.DefaultUndirectedPortID;
				}
				if (this._elementType != dcHeader.AFElementType) {
					AFObject.SetBool(ref rtn);
					this._elementType = dcHeader.AFElementType;
				}
				if (this._severity != dcHeader.AFSeverity) {
					AFObject.SetBool(ref rtn);
					this._severity = dcHeader.AFSeverity;
				}
				if (this._canBeAcknowledged != dcHeader.CanBeAcknowledged) {
					AFObject.SetBool(ref rtn);
					this._canBeAcknowledged = dcHeader.CanBeAcknowledged;
				}
				if (this._baseTemplateOnly != dcHeader.BaseTemplateOnly) {
					AFObject.SetBool(ref rtn);
					this._baseTemplateOnly = dcHeader.BaseTemplateOnly;
				}
				if (!AFSupport.StringCompare(this._namingPattern, dcHeader.NamingPattern, true)) {
					AFObject.SetBool(ref rtn);
					this._namingPattern = dcHeader.NamingPattern;
				}
				// HasAnalyses and HasNotifications are trusted from the header only when the
				// system supports them there. Otherwise both loaded flags are cleared, so the
				// getters work the answers out by loading collections.
				if (AFElement.SupportsHasAnalysesAndNotifications(this.PISystem)) {
					this._hasAnalysesLoaded = true;
					var hasAnalyses = dcHeader.HasAnalyses;
					// A local true survives a server false while an analysis template that is not
					// yet checked in exists. Example: the server copy has none, so the header says
					// false, but one was just added in the sandbox. _hasAnalyses is true and
					// HasNewAnalysisTemplate returns true, so the flag stays true.
					if (this._hasAnalyses && !hasAnalyses && this.HasNewAnalysisTemplate())
						hasAnalyses = true;
					if (this._hasAnalyses != hasAnalyses) {
						AFObject.SetBool(ref rtn);
						this._hasAnalyses = hasAnalyses;
					}
					this._hasNotificationsLoaded = true;
					var hasNotifications = dcHeader.HasNotifications;
					// For notifications, a new rule template still in the sandbox can likewise
					// raise the value taken from the header, provided notification rules are
					// supported.
					if (this.SupportsNotificationRule() && this._hasNotifications && this.HasNewNotificationTemplate())
						hasNotifications = true;
					if (this._hasNotifications != hasNotifications) {
						AFObject.SetBool(ref rtn);
						this._hasNotifications = dcHeader.HasNotifications;
					}
				} else {
					this._hasAnalysesLoaded = false;
					this._hasNotificationsLoaded = false;
				}
			}
			// Security and check-out info are refreshed even for a header that is not a
			// dcElementTemplateHeader; each as-cast yields null when the header lacks that
			// interface.
			this._security.UpdateSecurityInfo(header as OSIsoft.AF.Service.IdcSecurityHeader);
			this._transactable.UpdateCheckOutInfo(header as OSIsoft.AF.Service.IdcCheckOutInfoHeader);
			return rtn;
		}
		/// <summary>
		/// Loads full template data: the header through the base call, then categories, extended
		/// properties, ports and attribute templates, flagging whether anything changed. For the
		/// plain ElementTemplate identity the work is guarded by StartUpdateInProgress and skipped
		/// when that returns false. Every other identity always updates.
		/// </summary>
		internal override bool UpdateData(OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header, bool raiseEvents, bool inLoad) {
			bool rtn = false;
			bool updateStarted = false;
			bool alwaysUpdate = true;
			if (this.Identity == AFIdentity.ElementTemplate) {
				alwaysUpdate = false;
				updateStarted = this.AFTransactable.StartUpdateInProgress();
			}
			if (alwaysUpdate || updateStarted) {
				try {
					OSIsoft.AF.Service.dcElementTemplate dcData = data as OSIsoft.AF.Service.dcElementTemplate;
					rtn = base.UpdateData(data, header, raiseEvents, inLoad);
					// The categories and attribute template collections must exist before their
					// Load calls below; CreateSubCollections creates only the missing ones.
					this.CreateSubCollections();
					// The mode carries raiseEvents and inLoad into every Load, so child changes
					// follow the caller's event and load settings.
					AFCollectionMode mode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, raiseEvents, inLoad);
					if (this._categories.Load(data, (System.Collections.IEnumerable)dcData.CategoriesElementTemplate, mode))
						AFObject.SetBool(ref rtn);
					// Extended properties and ports are created only when they already exist or
					// the incoming data has at least one entry, so a template without them keeps
					// null collections. An existing collection is reloaded even when the data is
					// empty.
					if (this._extendedProperties != null || (dcData.ExtendedProperties != null && dcData.ExtendedProperties.Length != 0)) {
						if (this._extendedProperties == null)
							this._extendedProperties = new AFExtendedProperties(this);
						if (this._extendedProperties.Load(data, (System.Collections.IEnumerable)dcData.ExtendedProperties, mode))
							AFObject.SetBool(ref rtn);
					}
					if (this._ports != null || (dcData.Ports != null && dcData.Ports.Length != 0)) {
						this.CreatePortCollection();
						if (this._ports.Load(data, (System.Collections.IEnumerable)dcData.Ports, mode))
							AFObject.SetBool(ref rtn);
					}
					if (this._attributeTemplates.Load(data, (System.Collections.IEnumerable)dcData.AttributeTemplates, dcData.AttributeTemplateDict, System.Guid.Empty, mode))
						AFObject.SetBool(ref rtn);
				} finally {
					// FinishUpdateInProgress runs only when StartUpdateInProgress succeeded,
					// keeping the two paired even if a Load throws.
					if (updateStarted)
						this.AFTransactable.FinishUpdateInProgress();
				}
			}
			return rtn;
		}
		/// <summary>
		/// Makes an element's attributes match this template and its ancestors. tmplList records
		/// the templates already handled in this chain and stops a cycle. removeList starts as a
		/// copy of the element's attributes when extras are to go, and each attribute a template
		/// claims is struck from it. The recursive call for the base passes removeExtraItems false,
		/// so leftovers are removed once, after the whole chain has run.
		/// </summary>
		internal void CreateAttributes(bool removeExtraItems, System.Collections.Generic.List<OSIsoft.AF.Asset.AFElementTemplate> tmplList,
				System.Collections.Generic.List<AFAttribute> removeList, AFAttributes attributes, OSIsoft.AF.Service.IdcBaseElement data) {
			if (tmplList == null)
				tmplList = new System.Collections.Generic.List<OSIsoft.AF.Asset.AFElementTemplate>();
			tmplList.Add(this);
			// Computed once per level, before anything is added, so on an element with no
			// attributes the first template skips every lookup and simply adds.
			bool hasAttributes = attributes.GetCount() > 0;
			if (hasAttributes && removeExtraItems && removeList == null)
				removeList = new System.Collections.Generic.List<AFAttribute>(attributes);
			foreach (AFAttributeTemplate attrTemplate in this.AttributeTemplates) {
				OSIsoft.AF.Asset.AFElementTemplate attrElemTemplate = null;
				AFAttribute newAttr = null;
				if (hasAttributes) {
					// Looks up by name first, then by the ID derived from the element ID and the
					// attribute template ID. An attribute renamed on the element is still found
					// this way and gets the template's name back.
					newAttr = attributes[attrTemplate.Name];
					if (newAttr == null) {
						Guid id = OSIsoft.AF.Support.AFGuid.GenerateAttributeID(attributes.Element.ID, attrTemplate.ID);
						newAttr = attributes[id];
						if (newAttr != null)
							newAttr.SetMyName(attrTemplate.Name, false, false, true);
					}
				}
				if (newAttr != null) { 
					if (newAttr.Template != null)
					    attrElemTemplate = newAttr.Template.ElementTemplate;
				    // An attribute built from a template outside the chain handled so far, or from
				    // no template, is removed here and rebuilt below from this template.
				    if (attrElemTemplate == null || !tmplList.Contains(attrElemTemplate)) {
						attributes.RemoveTemplateItem(newAttr, true);
						if (removeList != null)
							removeList.Remove(newAttr);
						attrElemTemplate = null;
						newAttr = null;
					}
				}    
				// A missing attribute is added with its whole subtree. An existing one owned by
				// this template is kept, refreshed from data when data is given, and has its
				// children reconciled by UpdateSubAttributes.
				if (newAttr == null) {
					AFAttribute child = attributes.AddFromTemplate(attrTemplate, data);
					if (attrTemplate.AttributeTemplates.GetCount() > 0)
						this.CreateSubAttributes(attrTemplate.AttributeTemplates, child.Attributes, data);
				} else if (this.Equals((AFObject)attrElemTemplate)) {
					if (removeList != null)
						removeList.Remove(newAttr);
					if (data != null)
						newAttr.UpdateDataReferenceAndValueAndOverrides(data, false);
					this.UpdateSubAttributes(attrTemplate.AttributeTemplates, newAttr.Attributes, data);
				}
			}
			// The base receives the same tmplList and removeList; the Contains test stops at a
			// template already visited.
			if (this.BaseTemplate != null && !tmplList.Contains(this.BaseTemplate))
				this.BaseTemplate.CreateAttributes(false, tmplList, removeList, attributes, data);	
			// Leftovers are removed only if they came from a template; attributes added by hand
			// (Template null) stay on the element.
			if (removeExtraItems && removeList != null) {
			    foreach (AFAttribute attr in removeList) {
			    	if (attr.Template != null)
			    		attributes.RemoveTemplateItem(attr, true);
			    }
			}
		}
		/// <summary>
		/// Adds every child attribute template under a freshly created attribute, recursing
		/// depth-first through the whole subtree.
		/// </summary>
		private void CreateSubAttributes(AFAttributeTemplates templates, AFAttributes attributes, OSIsoft.AF.Service.IdcBaseElement data) {
		    if (templates.GetCount() > 0) {
				foreach (AFAttributeTemplate attrTemplate in templates) {
					AFAttribute child = attributes.AddFromTemplate(attrTemplate, data);
					if (attrTemplate.AttributeTemplates.GetCount() > 0)
						this.CreateSubAttributes(attrTemplate.AttributeTemplates, child.Attributes, data);					
				}
		    }
		}
		/// <summary>
		/// Reconciles the children of an existing attribute with the child templates. Every current
		/// child starts in a GUID dictionary, and each one a template keeps is taken out of it. A
		/// deleted child, or one built from a different template, is replaced. Whatever is still in
		/// the dictionary at the end is removed.
		/// </summary>
		private void UpdateSubAttributes(AFAttributeTemplates templates, AFAttributes attributes, OSIsoft.AF.Service.IdcBaseElement data) {
			AFCollection<AFAttribute>.AFGuidDictionary dictionary = new AFCollection<AFAttribute>.AFGuidDictionary(attributes, true);
			foreach (AFAttributeTemplate attrTemplate in templates) {
				AFAttribute attr = attributes.GetItemTyped(attrTemplate.Name, true, false, false);
				if (attr != null) {
					if (attr.IsDeleted || !attrTemplate.Equals((AFObject)attr.Template)) {
						attributes.RemoveTemplateItem(attr, true);
						// Also taken out of the dictionary here, so the final sweep does not try
						// to remove it a second time.
						dictionary.Remove(attr.ID);
						attr = null;
					}
				}
				if (attr == null) {
			        AFAttribute newAttr = attributes.AddFromTemplate(attrTemplate, data);
			        this.CreateSubAttributes(attrTemplate.AttributeTemplates, newAttr.Attributes, data);
				} else {
					if (data != null)
						attr.UpdateDataReferenceAndValueAndOverrides(data, false);
					this.UpdateSubAttributes(attrTemplate.AttributeTemplates, attr.Attributes, data);
					// Still exist, so remove from our tracking dictionary
					dictionary.Remove(attr.ID);
				}
			}
			if (dictionary.Count > 0) {
				foreach (AFAttribute attr in dictionary.Values)
					attributes.RemoveTemplateItem(attr, true);
			}
		}
		/// <summary>
		/// Port counterpart of CreateAttributes, with the same tmplList and removeList rules. Ports
		/// match by name, then by the template port's ID, and a match from a template outside the
		/// chain is replaced. At the end, only leftover ports that came from a template are
		/// removed, through RemoveItemInternal.
		/// </summary>
		internal void CreatePorts(bool removeExtraItems, System.Collections.Generic.List<OSIsoft.AF.Asset.AFElementTemplate> tmplList,
				System.Collections.Generic.List<OSIsoft.AF.Modeling.AFPort> removeList, OSIsoft.AF.Modeling.AFPorts ports) {
			if (tmplList == null)
				tmplList = new System.Collections.Generic.List<OSIsoft.AF.Asset.AFElementTemplate>();
			tmplList.Add(this);
			bool hasPorts = ports.Count > 0;
			if (hasPorts && removeExtraItems && removeList == null)
				removeList = new System.Collections.Generic.List<OSIsoft.AF.Modeling.AFPort>(ports);
			// The field is tested so a template without ports does not create an empty collection
			// through the Ports getter.
			if (this._ports != null) {
				foreach (OSIsoft.AF.Modeling.AFPort templatePort in this.Ports) {
					OSIsoft.AF.Modeling.AFPort prt = null;
					if (hasPorts) {
						prt = ports[templatePort.Name];
						if (prt == null) {
							prt = ports[templatePort.ID];
							if (prt != null)
								prt.SetMyName(templatePort.Name, false, false, true);
						}
					}
					if (prt != null && !tmplList.Contains(prt.ElementTemplate)) {
						ports.RemoveTemplateItem(prt, true);
						if (removeList != null)
							removeList.Remove(prt);
						prt = null;
					}
					if (prt == null)
						ports.Add(templatePort, true);
					else if (removeList != null)
						removeList.Remove(prt);
				}
			}
			if (this.BaseTemplate != null && !tmplList.Contains(this.BaseTemplate))
				this.BaseTemplate.CreatePorts(false, tmplList, removeList, ports);
			if (removeExtraItems && removeList != null) {
			    foreach (OSIsoft.AF.Modeling.AFPort port in removeList) {
			    	if (port.IsFromTemplate)
			    		ports.RemoveItemInternal(port, AFCollectionMode.Full | AFCollectionMode.InLoad);
			    }
			}
		}
		/// <summary>
		/// Category counterpart. Each category of this template and its ancestors is added when the
		/// element has no category of that name, and matched ones are struck from removeList.
		/// Unlike the attribute and port versions, every leftover in removeList goes to
		/// RemoveTemplateItem.
		/// </summary>
		internal void CreateCategories(bool removeExtraItems, System.Collections.Generic.List<OSIsoft.AF.Asset.AFElementTemplate> tmplList,
				System.Collections.Generic.List<AFCategory> removeList, AFCategories categories) {
			if (tmplList == null)
				tmplList = new System.Collections.Generic.List<OSIsoft.AF.Asset.AFElementTemplate>();
			tmplList.Add(this);
			bool hasCategories = categories.Count > 0;
			if ((hasCategories && removeList == null) && removeExtraItems)
				removeList = new System.Collections.Generic.List<AFCategory>(categories);
			foreach (AFCategory cat in this.Categories) {
				// When the element started with no categories, the name lookup is skipped and
				// every category is added.
				AFCategory catToFind = !hasCategories ? null : categories[cat.Name];
				if (catToFind == null)
					categories.Add(cat, true);
				else if (removeList != null)
					removeList.Remove(catToFind);
			}
			if (this.BaseTemplate != null && !tmplList.Contains(this.BaseTemplate))
				this.BaseTemplate.CreateCategories(false, tmplList, removeList, categories);
			if (removeExtraItems && removeList != null) {
			    foreach (AFCategory cat in removeList)
			        categories.RemoveTemplateItem(cat, true);
			}
		}
		/// <summary>
		/// Reports load state without triggering a load, unlike the AnalysisTemplates property.
		/// </summary>
		internal bool IsAnalysisTemplatesLoaded {
			get {
				return (this._analysisTemplates != null && this._analysisTemplates.IsLoaded);
			}
		}
		internal bool IsNotificationTemplatesLoaded {
			get {
				return (this._notificationRuleTemplates != null && this._notificationRuleTemplates.IsLoaded);
			}
		}
		/// <summary>
		/// True when a loaded, non-deleted analysis template is new in the sandbox. An unloaded
		/// collection gives false without being loaded.
		/// </summary>
		private bool HasNewAnalysisTemplate() {
			if (this.IsAnalysisTemplatesLoaded) {
				System.Collections.Generic.IEnumerator<OSIsoft.AF.Analysis.AFAnalysisTemplate> analEnum = this._analysisTemplates.GetLoadedObjectsEnumerator();
				while (analEnum.MoveNext()) {
					OSIsoft.AF.Analysis.AFAnalysisTemplate analTemplate = analEnum.Current;
					if (analTemplate != null && !analTemplate.IsDeleted && analTemplate.AFTransactable.IsNewInSandbox)
						return true;
				}
			}
			return false;
		}
		private bool HasNewNotificationTemplate() {
			if (this.IsNotificationTemplatesLoaded) {
				System.Collections.Generic.IEnumerator<OSIsoft.AF.Notification.AFNotificationRuleTemplate> notiEnum = this._notificationRuleTemplates.GetEnumerator(false, true);
				while (notiEnum.MoveNext()) {
					OSIsoft.AF.Notification.AFNotificationRuleTemplate notiTemplate = notiEnum.Current;
					if (notiTemplate != null && !notiTemplate.IsDeleted && notiTemplate.AFTransactable.IsNewInSandbox)
						return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Drops analysis templates flagged deleted, such as those DeleteAnalysisTemplate left in
		/// place, then rechecks whether any remain. Deleted entries are gathered first and removed
		/// after the enumeration ends rather than during it. With updateHasAnalyses, a remaining
		/// new-in-sandbox template sets _hasAnalyses.
		/// </summary>
		internal void ClearDeletedAnalysisTemplates(bool updateHasAnalyses = false) {
			// Locking _transactable serializes this with the load, add and remove paths, which
			// lock the same object.
			lock (this._transactable) {
				if (this.IsAnalysisTemplatesLoaded) {
					System.Collections.Generic.List<OSIsoft.AF.Analysis.AFAnalysisTemplate> removeList = new System.Collections.Generic.List<OSIsoft.AF.Analysis.AFAnalysisTemplate>();
					System.Collections.Generic.IEnumerator<OSIsoft.AF.Analysis.AFAnalysisTemplate> analEnum = this._analysisTemplates.GetLoadedObjectsEnumerator();
					while (analEnum.MoveNext()) {
						OSIsoft.AF.Analysis.AFAnalysisTemplate analTemplate = analEnum.Current;
						if (analTemplate != null) {
							if (analTemplate.IsDeleted)
								removeList.Add(analTemplate);
							else if (updateHasAnalyses && analTemplate.AFTransactable.IsNewInSandbox)
								this._hasAnalyses = true;
						}
					}
					foreach (OSIsoft.AF.Analysis.AFAnalysisTemplate analTemplate in removeList)
						this._analysisTemplates.RemoveOnlyInternal(analTemplate);
					// CheckForEmptyAnalysisTemplates can only clear the flag, so a true set above
					// is undone only when no live template remains.
					this.CheckForEmptyAnalysisTemplates();
				}
			}
		}
		internal void ClearDeletedNotificationTemplates(bool updateHasNotifications = false) {
			lock (this._transactable) {
				if (this.IsNotificationTemplatesLoaded) {
					System.Collections.Generic.List<OSIsoft.AF.Notification.AFNotificationRuleTemplate> removeList = new System.Collections.Generic.List<OSIsoft.AF.Notification.AFNotificationRuleTemplate>();
					System.Collections.Generic.IEnumerator<OSIsoft.AF.Notification.AFNotificationRuleTemplate> notiEnum = this._notificationRuleTemplates.GetEnumerator(false, true);
					while (notiEnum.MoveNext()) {
						OSIsoft.AF.Notification.AFNotificationRuleTemplate notiTemplate = notiEnum.Current;
						if (notiTemplate != null) {
							if (notiTemplate.IsDeleted)
								removeList.Add(notiTemplate);
							else if (updateHasNotifications && notiTemplate.AFTransactable.IsNewInSandbox)
								this._hasNotifications = true;
						}
					}
					foreach (OSIsoft.AF.Notification.AFNotificationRuleTemplate notiTemplate in removeList)
						this._notificationRuleTemplates.RemoveOnlyInternal(notiTemplate);
					this.CheckForEmptyNotificationRuleTemplates();
				}
			}
		}
		/// <summary>
		/// Attaches an analysis template and records that this template has analyses. For a
		/// template new in the sandbox the collection is loaded or created first. Otherwise the
		/// item is added only to an already loaded collection; a later load adds the database's
		/// modified objects itself (see LoadAnalysisTemplatesFromSearch).
		/// </summary>
		internal void AddAnalysisTemplate(OSIsoft.AF.Analysis.AFAnalysisTemplate analysisTemplate, bool addToAnalyses = true) {
			if (analysisTemplate != null) {
				lock (this._transactable) {
					if (addToAnalyses) {
						OSIsoft.AF.Analysis.AFAnalysisTemplates templates = null;
						if (this.AFTransactable.IsNewInSandbox) {
							if (this._analysisTemplates == null)
								this.LoadAnalysisTemplates();
							templates = this._analysisTemplates;
						} else {
							if (this._analysisTemplates != null && this._analysisTemplates.IsLoaded)
								templates = this._analysisTemplates;
						}
						if (templates != null) {
							AFCollectionMode mode = AFCollectionMode.Loaded;
							// A template that already exists on the server (not IsNew) is added
							// with InLoad as well, unlike a brand-new one.
							if (!analysisTemplate.IsNew)
								mode |= AFCollectionMode.InLoad;
							templates.AddItem(analysisTemplate, mode, null);
							analysisTemplate.MyParentCollection = templates;
						}
					}
					// Set even when the collection was not touched, so HasAnalyses reports true
					// without a load.
					this._hasAnalyses = true;
				}
				// Runs after the lock is released, and lets the manager update the objects
				// auto-created on this template's elements for the added analysis template.
				if (this.PISystem != null) 
					this.PISystem.Manager.UpdateAutoCreatedObjectsForElements(typeof(OSIsoft.AF.Analysis.AFAnalysis), analysisTemplate, null, this, null, true);
			}
		}
		internal void AddNotificationRuleTemplate(OSIsoft.AF.Notification.AFNotificationRuleTemplate notificationTemplate, bool addToNotifications = true) {
			if (notificationTemplate != null) {
				lock (this._transactable) {
					if (addToNotifications) {
						OSIsoft.AF.Notification.AFNotificationRuleTemplates templates = null;
						if (this.AFTransactable.IsNewInSandbox) {
							if (this._notificationRuleTemplates == null)
								this.LoadNotificationRuleTemplates();
							templates = this._notificationRuleTemplates;
						} else {
							if (this._notificationRuleTemplates != null && this._notificationRuleTemplates.IsLoaded)
								templates = this._notificationRuleTemplates;
						}
						if (templates != null) {
							// A new rule template not yet in any database is first registered as a
							// new object of this template's database through the collection.
							if (notificationTemplate.IsNew && notificationTemplate.Database == null && this.Database != null)
								this.Database.AddNewObject<OSIsoft.AF.Notification.AFNotificationRuleTemplate>(templates, notificationTemplate);
							AFCollectionMode mode = AFCollectionMode.Loaded;
							if (!notificationTemplate.IsNew)
								mode |= AFCollectionMode.InLoad;
							templates.AddItem(notificationTemplate, mode, null);
							notificationTemplate.MyParentCollection = templates;
						}
					}
					this._hasNotifications = true;
				}
				if (this.PISystem != null)
					this.PISystem.Manager.UpdateAutoCreatedObjectsForElements(typeof(OSIsoft.AF.Notification.AFNotificationRule), notificationTemplate, null, this, null, true);
			}
		}
		/// <summary>
		/// Detaches an analysis template. When the collection is loaded, a saved, checked-out
		/// template is marked deleted and left in place, while other templates are simply removed;
		/// removeOnly always removes. Unless newTarget is this template or one of its ancestors,
		/// the manager then updates elements. It replaces the removed template with a same-named
		/// one inherited from the base chain, if any.
		/// </summary>
		internal void RemoveAnalysisTemplate(OSIsoft.AF.Analysis.AFAnalysisTemplate template, AFElementTemplate newTarget = null, bool removeOnly = false) {
			if (template != null) {
				lock (this._transactable) {
					if (this._analysisTemplates != null && this._analysisTemplates.IsLoaded) {
						if (removeOnly || !AFElementTemplate.DeleteAnalysisTemplate(template))
							this._analysisTemplates.RemoveOnlyInternal(template);
						this.CheckForEmptyAnalysisTemplates();
					}
				}
				// If the template moves to a template this one derives from, this template still
				// inherits it, so its elements need no change.
				if (!this.IsTypeOf(newTarget)) {
					AFElementTemplate baseTemplate = this.GetBaseTemplate(true);
					// FindTargetedTemplatesByName returns the nearest same-named template up the
					// base chain; with no base template the replacement is null.
					OSIsoft.AF.Analysis.AFAnalysisTemplate autoCreatedTemplate = baseTemplate?.FindTargetedTemplatesByName<OSIsoft.AF.Analysis.AFAnalysisTemplate>(template.Name)[template.Name];
					this.PISystem?.Manager.UpdateAutoCreatedObjectsForElements(typeof(OSIsoft.AF.Analysis.AFAnalysis), autoCreatedTemplate, template, this, newTarget, true);
				}
			}
		}
		internal void RemoveNotificationRuleTemplate(OSIsoft.AF.Notification.AFNotificationRuleTemplate template, AFElementTemplate newTarget = null, bool removeOnly = false) {
			if (template != null) {
				lock (this._transactable) {
					if (this._notificationRuleTemplates != null && this._notificationRuleTemplates.IsLoaded) {
						if (removeOnly || !AFElementTemplate.DeleteNotificationTemplate(template))
							this._notificationRuleTemplates.RemoveOnlyInternal(template);
						this.CheckForEmptyNotificationRuleTemplates();
					}
				}
				if (!this.IsTypeOf(newTarget)) {
					AFElementTemplate baseTemplate = this.GetBaseTemplate(true);
					OSIsoft.AF.Notification.AFNotificationRuleTemplate autoCreatedTemplate = baseTemplate?.FindTargetedTemplatesByName<OSIsoft.AF.Notification.AFNotificationRuleTemplate>(template.Name)[template.Name];
					this.PISystem?.Manager.UpdateAutoCreatedObjectsForElements(typeof(OSIsoft.AF.Notification.AFNotificationRule), autoCreatedTemplate, template, this, newTarget, true);
				}
			}
		}
		/// <summary>
		/// Returns false for a template never saved or not checked out, telling the caller to
		/// remove it from the collection. Otherwise it marks the template deleted and dirty. The
		/// template then stays in the collection until ClearDeletedAnalysisTemplates runs after
		/// apply, check-in or undo.
		/// </summary>
		private static bool DeleteAnalysisTemplate(OSIsoft.AF.Analysis.AFAnalysisTemplate analysisTemplate) {
			if (analysisTemplate.IsNew || analysisTemplate.CheckOutInfo == null)
				return false;
			analysisTemplate.IsDeleted = true;
			analysisTemplate.SetDirty(null, false, true);
			return true;
		}
		private static bool DeleteNotificationTemplate(OSIsoft.AF.Notification.AFNotificationRuleTemplate template) {
			if (template.IsNew || template.CheckOutInfo == null)
				return false;
			template.IsDeleted = true;
			template.SetDirty(null, false, true);
			return true;
		}
		/// <summary>
		/// Clears _hasAnalyses when nothing live remains. GetCount with InLoad|Loaded counts
		/// without loading, and a nonzero count still means empty if every loaded entry is deleted.
		/// Without notification rules, notifications hang off analysis templates (see
		/// GetHasNotifications), so losing the last one also clears _hasNotifications.
		/// </summary>
		private void CheckForEmptyAnalysisTemplates() {
			AFCollectionMode mode = AFCollectionMode.InLoad | AFCollectionMode.Loaded;
			bool isEmpty = (this._analysisTemplates.GetCount(ref mode) == 0);
			if (!isEmpty) {
				isEmpty = true;
				System.Collections.Generic.IEnumerator<OSIsoft.AF.Analysis.AFAnalysisTemplate> analEnum = this._analysisTemplates.GetLoadedObjectsEnumerator();
				while (analEnum.MoveNext()) {
					OSIsoft.AF.Analysis.AFAnalysisTemplate analTemplate = analEnum.Current;
					if (analTemplate != null && !analTemplate.IsDeleted) {
						isEmpty = false;
						break;
					}
				}
			}
			if (isEmpty) {
				this._hasAnalyses = false;
				if (!this.SupportsNotificationRule())
					this._hasNotifications = false;
			}
		}
		private void CheckForEmptyNotificationRuleTemplates() {
			AFCollectionMode mode = AFCollectionMode.InLoad | AFCollectionMode.Loaded;
			bool isEmpty = (this._notificationRuleTemplates.GetCount(ref mode) == 0);
			if (!isEmpty) {
				isEmpty = true;
				System.Collections.Generic.IEnumerator<OSIsoft.AF.Notification.AFNotificationRuleTemplate> notiEnum = this._notificationRuleTemplates.GetEnumerator(false, true);
				while (notiEnum.MoveNext()) {
					OSIsoft.AF.Notification.AFNotificationRuleTemplate notiTemplate = notiEnum.Current;
					if (notiTemplate != null && !notiTemplate.IsDeleted) {
						isEmpty = false;
						break;
					}
				}
			}
			if (isEmpty)
				this._hasNotifications = false;
		}
		/// <summary>
		/// Settles _hasAnalyses: optionally loads the header, then loads analysis templates only
		/// while the flag is unsettled. A new template is settled at once, since the server holds
		/// nothing for it.
		/// </summary>
		private void LoadHasAnalyses(bool checkDeleted = true, bool loadHeader = true) {
			if (loadHeader)
				this.LoadHeader(checkDeleted);
			// If this object is new it doesn't have to be loaded. Saves a roundtrip to the server.
			if (this.IsNew)
				this._hasAnalysesLoaded = true;
			if (!this._hasAnalysesLoaded)
				this.LoadAnalysisTemplates();
		}
		/// <summary>
		/// Sets the flag from the loaded collection's count, or to false without a loaded
		/// collection; either way it is marked settled.
		/// </summary>
		private void UpdateHasAnalyses() {
			this._hasAnalysesLoaded = true;
			if (this._analysisTemplates != null && this._analysisTemplates.IsLoaded)
				this._hasAnalyses = (this._analysisTemplates.Count > 0);
			else
				this._hasAnalyses = false;
		}
		private void UpdateHasNotifications() {
			this._hasNotificationsLoaded = true;
			if (this._notificationRuleTemplates != null && this._notificationRuleTemplates.IsLoaded)
				this._hasNotifications = (this._notificationRuleTemplates.Count > 0);
			else
				this._hasNotifications = false;
		}
		/// <summary>
		/// Chooses the source by server feature: a server-side search when QuerySearchAnalysis is
		/// supported, otherwise a scan of the database's analysis templates.
		/// </summary>
		internal void LoadAnalysisTemplates() {
			if (OSIsoft.AF.PISystem.CheckFeatureSupported(this, PISystemFeatures.QuerySearchAnalysis, false))
				LoadAnalysisTemplatesFromSearch();
			else
				LoadAnalysisTemplatesFromDatabaseCollection();
		}
		/// <summary>
		/// Loads the analysis templates targeting this template through a server search on its path
		/// that includes sandbox items. The search is skipped for a new template, or when the flag
		/// is settled and false; Load then receives null headers. Modified templates the database
		/// holds for this template are added afterwards, so unsaved work appears. The flag is then
		/// set from the result if it was unsettled.
		/// </summary>
		internal void LoadAnalysisTemplatesFromSearch() {
			OSIsoft.AF.Service.dcAnalysisTemplateHeader[] headers = null;

			if ( this.IsNew == false ) {
				if (this._hasAnalyses || this._hasAnalysesLoaded == false) {
   					using (OSIsoft.AF.Search.AFAnalysisTemplateSearch c = new OSIsoft.AF.Search.AFAnalysisTemplateSearch(Database, string.Empty,
						new OSIsoft.AF.Search.AFSearchTokenBase[] {
							new OSIsoft.AF.Search.AFSearchFilterToken(OSIsoft.AF.Search.AFSearchFilter.Target, this.GetPath(),  OSIsoft.AF.Search.AFSearchOperator.Equal ),
							new OSIsoft.AF.Search.AFSearchFilterToken(OSIsoft.AF.Search.AFSearchFilter.Sandbox, Boolean.TrueString, OSIsoft.AF.Search.AFSearchOperator.Equal ) 
						} )) {
						headers = c.GetSearchHeaders<OSIsoft.AF.Service.dcAnalysisTemplateHeader>(0, 0);
					}
				}
			}
			bool raiseEvents = false;
			try {
				lock (this._transactable) {
					// InitEventItems runs under the lock and RaiseEventItems in the finally
					// outside it, so change events fire after the lock is released.
					raiseEvents = this.InitEventItems();
					if(this._analysisTemplates == null)
						this._analysisTemplates = new OSIsoft.AF.Analysis.AFAnalysisTemplates(AFCollectionType.ServerCollection | AFCollectionType.NoAutoCheckOut | AFCollectionType.SubCollection | AFCollectionType.AutoAddObjectManager, this);
					this._analysisTemplates.Load(0, 0, true, true, true, headers);
					if (this.Database != null) {
						AFObject[] unsavedObjs = this.Database.FindModifiedObjects(typeof(OSIsoft.AF.Analysis.AFAnalysisTemplate), this);
						if (unsavedObjs != null) {
							foreach (AFObject item in unsavedObjs)
								this._analysisTemplates.AddItemInternal((OSIsoft.AF.Analysis.AFAnalysisTemplate)item, AFCollectionMode.InLoad | AFCollectionMode.Loaded);
						}
					}
					if (!this._hasAnalysesLoaded)
						this.UpdateHasAnalyses();
				}
			} finally {
				this.RaiseEventItems(raiseEvents);
			}
		}
		/// <summary>
		/// Fallback for servers without analysis search. It builds the collection from the
		/// database's AnalysisTemplates, keeping those whose Target is this template. It does
		/// nothing when a collection exists and the flag says there are no analyses. A new
		/// collection is marked loaded before filling, and a template known to be empty returns
		/// right after that.
		/// </summary>
		internal void LoadAnalysisTemplatesFromDatabaseCollection() {
			if (this._hasAnalyses || this._analysisTemplates == null) {
				bool raiseEvents = false;
				try {
					lock (this._transactable) {
						bool createList = (this._analysisTemplates == null);
						if (createList) {
							this._analysisTemplates = new OSIsoft.AF.Analysis.AFAnalysisTemplates(AFCollectionType.ServerCollection | AFCollectionType.NoAutoCheckOut | AFCollectionType.SubCollection | AFCollectionType.AutoAddObjectManager, this);
							this._analysisTemplates.IsLoaded = true;
						}
						// This return is inside the try, so the finally still runs, with
						// raiseEvents still false.
						if (this._hasAnalysesLoaded && !this._hasAnalyses)
							return;
						// On a reload, protectiveDictionary holds the current entries. Example:
						// the collection holds A and B, and the database now targets A and C at
						// this template. C is added, A is struck from the dictionary, and the
						// leftover B is removed below.
						AFCollection<OSIsoft.AF.Analysis.AFAnalysisTemplate>.AFGuidDictionary protectiveDictionary = createList ? null : new AFCollection<OSIsoft.AF.Analysis.AFAnalysisTemplate>.AFGuidDictionary(this._analysisTemplates, true);
						raiseEvents = this.InitEventItems();
						if (this.Database != null) {
							AFCollectionMode mode = AFCollectionMode.InLoad | AFCollectionMode.Loaded;
							foreach (OSIsoft.AF.Analysis.AFAnalysisTemplate analTemplate in this.Database.AnalysisTemplates) {
								if (!analTemplate.IsDeleted && this.Equals((AFObject)analTemplate.Target)) {
									analTemplate.MyParentCollection = this._analysisTemplates;
									if (createList)
										this._analysisTemplates.AddItemInternal(analTemplate, mode);
									else if (!protectiveDictionary.ContainsKey(analTemplate.ID))
										this._analysisTemplates.AddItemInternal(analTemplate, mode);
									else
										protectiveDictionary.Remove(analTemplate.ID);// Don't remove multiple times, just once
								}
							}
						}
						// Entries that no longer target this template are dropped, and the empty
						// check runs again, which may clear _hasAnalyses.
						if (protectiveDictionary != null && protectiveDictionary.Count > 0) {
							foreach (OSIsoft.AF.Analysis.AFAnalysisTemplate analTemplate in protectiveDictionary.Values)
								this._analysisTemplates.RemoveOnlyInternal(analTemplate);
							this.CheckForEmptyAnalysisTemplates();
						}
						if (!this._hasAnalysesLoaded)
							this.UpdateHasAnalyses();
					}
				} finally {
					this.RaiseEventItems(raiseEvents);
				}
			}
		}
		/// <summary>
		/// Notification counterpart of LoadAnalysisTemplatesFromSearch, with the same skip rules,
		/// sandbox search, merge of unsaved objects and flag update; it has no database-scan
		/// fallback.
		/// </summary>
		internal void LoadNotificationRuleTemplates() {
			OSIsoft.AF.Service.dcNotificationRuleTemplateHeader[] headers = null;

			if ( this.IsNew == false ) {
				if (this._hasNotifications || this._hasNotificationsLoaded == false) {
					using (OSIsoft.AF.Search.AFNotificationRuleTemplateSearch c = new OSIsoft.AF.Search.AFNotificationRuleTemplateSearch(Database, string.Empty,
						new OSIsoft.AF.Search.AFSearchTokenBase[] {
							new OSIsoft.AF.Search.AFSearchFilterToken(OSIsoft.AF.Search.AFSearchFilter.Target, this.GetPath(),  OSIsoft.AF.Search.AFSearchOperator.Equal ),
							new OSIsoft.AF.Search.AFSearchFilterToken(OSIsoft.AF.Search.AFSearchFilter.Sandbox, Boolean.TrueString, OSIsoft.AF.Search.AFSearchOperator.Equal ) 
						} )) {
						headers = c.GetSearchHeaders<OSIsoft.AF.Service.dcNotificationRuleTemplateHeader>(0, int.MaxValue);
					}
				}
			}

			bool raiseEvents = false;
			try {
				lock (this._transactable) {
					raiseEvents = this.InitEventItems();
					if (this._notificationRuleTemplates == null)
						this._notificationRuleTemplates = new OSIsoft.AF.Notification.AFNotificationRuleTemplates(AFCollectionType.ServerCollection | AFCollectionType.NoAutoCheckOut | AFCollectionType.SubCollection | AFCollectionType.AutoAddObjectManager, this);
					this._notificationRuleTemplates.Load(0, 0, true, true, true, headers);
					if (this.Database != null) {
						AFObject[] unsavedObjs = this.Database.FindModifiedObjects(typeof(OSIsoft.AF.Notification.AFNotificationRuleTemplate), this);
						if (unsavedObjs != null) {
							foreach (AFObject item in unsavedObjs)
								this._notificationRuleTemplates.AddItemInternal((OSIsoft.AF.Notification.AFNotificationRuleTemplate)item, AFCollectionMode.InLoad | AFCollectionMode.Loaded);
						}
					}
					if (!this._hasNotificationsLoaded)
						this.UpdateHasNotifications();
				}
			} finally {
				this.RaiseEventItems(raiseEvents);
			}
		}
		/// <summary>
		/// Loads element templates by ID from the server in pages of
		/// AFGlobalSettings.CollectionPageSize and merges them into the cache. Unless refreshOnly
		/// is set, each page first pulls in related objects through
		/// LoadReferencedNotificationObjects. Results go to list when one is given, else to
		/// objList. A reply with an empty ID marks the cached template deleted.
		/// </summary>
		internal static void LoadReferencedObjects(OSIsoft.AF.PISystem system, System.Collections.Generic.ICollection<System.Guid> ids, OSIsoft.AF.Time.AFTime queryDate, System.Collections.Generic.List<AFObject> objList = null, AFNamedCollectionList<AFElementTemplate> list = null, bool refreshOnly = false) {
			if (ids != null && ids.Count > 0) {
				int totalCount = ids.Count;
				// Example, with a page size of 1000 taken for illustration: 2,500 IDs give pages
				// of 1000 and 1000, then a right-sized array of 500 on the last pass.
				Guid[] subIDs = new Guid[System.Math.Min(totalCount, AFGlobalSettings.CollectionPageSize)];
				var idEnum = ids.GetEnumerator();
				do {
					if (totalCount < subIDs.Length)
						subIDs = new Guid[totalCount];   // Allocate right-sized array for last iteration
					if (!AFSupport.GetNextIDChunck(idEnum, subIDs)) break;
					// totalCount counts the IDs still to fetch; the loop ends when it reaches zero
					// or GetNextIDChunck runs out.
					totalCount -= subIDs.Length;
					OSIsoft.AF.Service.dcElementTemplate[] tmpls;
					using (OSIsoft.AF.Support.AFSerialProxy proxy = system.GetProxy(false)) {
						tmpls = proxy.GetElementTemplates(subIDs, false);
					}
					if (tmpls != null && tmpls.Length > 0) {
						if (!refreshOnly) {
							// idLookup starts with this page's IDs, so loading related objects
							// does not request these templates again.
							var idLookup = new System.Collections.Generic.HashSet<Guid>();
							foreach (var id in subIDs) { idLookup.Add(id); }
							bool createList = false;
							if (objList == null) {
								createList = true;
								objList = new System.Collections.Generic.List<AFObject>();
							}
							AFElementTemplate.LoadReferencedNotificationObjects(system, tmpls, queryDate, objList, idLookup);
							// The created objects are sponsored here only when this call created
							// objList.
							if (createList && objList.Count > 0)
								OSIsoft.AF.Diagnostics.AFCache.SponsorCreated(objList);
						}
						AFDatabase prevDatabase = null;
						// Replies are paired with requests by position: tmpls[i] belongs to
						// subIDs[i].
						for (int i = 0; i < subIDs.Length; ++i) {
							if (i >= tmpls.Length)
								break;		// If server returned fewer items in list, stop the loop
							OSIsoft.AF.Service.dcElementTemplate dcItem = tmpls[i];
							Guid? itemId = dcItem?.Header?.ID;
							// A reply with no header or an empty ID means the server has no such
							// template: a cached live copy is flagged deleted, removed from the
							// cache and given a Delete change event.
							if ((itemId.HasValue ? itemId.GetValueOrDefault() : System.Guid.Empty) == System.Guid.Empty) {
								OSIsoft.AF.Asset.AFElementTemplate tmpl = system.Manager.ElementTemplates.FindObject(queryDate, subIDs[i], true);
								if (tmpl != null && !tmpl.IsDeleted) {
									if (OSIsoft.AF.Diagnostics.AFETWTrace.IsCacheVerboseEnabled)
										OSIsoft.AF.Diagnostics.AFETWTrace.Write(OSIsoft.AF.Properties.NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, new object[] {tmpl});
									tmpl.IsDeleted = true;
									system.Manager.ElementTemplates.RemoveObject(tmpl, true);
									tmpl.AddChangedEvent(AFChangeAction.Delete);
								} 
							} else {
								OSIsoft.AF.Service.dcElementTemplateHeader dcHeader = dcItem.Header;
								if (!refreshOnly) {
									// The database is looked up only when it differs from the
									// previous item's, so a run of templates from one database
									// loads its template and category collections once. A query
									// date before AFTime.MaxValue switches to the version of the
									// database at that date.
									if (prevDatabase == null || prevDatabase.ID != dcItem.Header.DatabaseID) {
										prevDatabase = system.Databases[dcHeader.DatabaseID];
										if (prevDatabase != null && queryDate < OSIsoft.AF.Time.AFTime.MaxValue)
											prevDatabase = prevDatabase.FindDatabase((object)queryDate, false);
										if (prevDatabase != null) {
											prevDatabase.ElementTemplates.LoadIfNeeded();
											prevDatabase.ElementCategories.LoadIfNeeded();
											prevDatabase.AttributeCategories.LoadIfNeeded();
										}
									}
								}
								OSIsoft.AF.Asset.AFElementTemplate item = system.Manager.ElementTemplates.FindObject(queryDate, dcHeader.ID, true);
								if (item != null) {
									// A cached template is updated in place; in refresh mode,
									// AfterRefresh(true) then refreshes its elements.
									item.AFTransactable.Load(dcItem);
									if (refreshOnly)
										item.AfterRefresh(true);
								} else {
									// Create returns null when reading the template raised a
									// SecurityException, because no database is passed here; such
									// items are skipped.
									item = AFElementTemplate.Create(system, null, null, dcItem, dcItem.Header, queryDate);
									if (item == null) {
										if (OSIsoft.AF.Diagnostics.AFETWTrace.IsCacheVerboseEnabled)
											OSIsoft.AF.Diagnostics.AFETWTrace.Write(OSIsoft.AF.Properties.NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, new object[] {item});
										continue;
									}
								}
								if (list != null)
									list.Add(item);
								else if (objList != null)
									objList.Add(item);
							}
						}
					}
				} while (totalCount > 0);
			}
		}
		/// <summary>
		/// Gathers what each fetched template refers to: its auto-created analysis template, that
		/// template's target, and the contact templates of its notification contacts. Analysis
		/// templates and targets already loaded go straight into objList, and the rest are
		/// collected as IDs for three batch loads at the end. idLookup is shared with the caller,
		/// so IDs already requested are skipped.
		/// </summary>
		private static void LoadReferencedNotificationObjects(OSIsoft.AF.PISystem system, OSIsoft.AF.Service.dcElementTemplate[] dcItems, OSIsoft.AF.Time.AFTime queryDate, System.Collections.Generic.List<AFObject> objList, System.Collections.Generic.HashSet<Guid> idLookup) {
			var analIds = new System.Collections.Generic.HashSet<Guid>();
			var analTarIds = new System.Collections.Generic.HashSet<Guid>();
			var notiIds = new System.Collections.Generic.HashSet<Guid>();
			foreach (var dcItem in dcItems) {
				if (dcItem == null || dcItem.Header == null || dcItem.Header.ID == System.Guid.Empty)
					continue;
				Guid id = dcItem.Header.AnalysisTemplateID;
				if (id != System.Guid.Empty && !idLookup.Contains(id)) {
					OSIsoft.AF.Analysis.AFAnalysisTemplate analTemplate = system.Manager.AnalysisTemplates.FindObject(queryDate, id, true);
					idLookup.Add(id);
					if (analTemplate == null || !analTemplate.IsLoaded)
						analIds.Add(id);
					else if (!analTemplate.IsDeleted)
						objList.Add(analTemplate);
					// A target can be read only from an analysis template already in the cache;
					// analTarIds is also handed to the analysis template loader below.
					if (analTemplate != null && !analTemplate.IsDeleted && analTemplate.TargetID != System.Guid.Empty && !idLookup.Contains(analTemplate.TargetID)) {
						AFElement elem = system.Manager.Elements.FindObject(queryDate, analTemplate.TargetID, true);
						idLookup.Add(analTemplate.TargetID);
						if (elem == null || !elem.IsLoaded)
							analTarIds.Add(analTemplate.TargetID);
						else if (!elem.IsDeleted)
							objList.Add(elem);
					}
				}
				if (dcItem.NotificationContacts != null) {
					foreach (var notiContact in dcItem.NotificationContacts) {
						id = notiContact.TemplateID;
						if (id == System.Guid.Empty || idLookup.Contains(id)) continue;
						OSIsoft.AF.Notification.AFNotificationContactTemplate notiTemplate = system.Manager.NotificationContactTemplates.FindObject(queryDate, id, true);
						if (notiTemplate == null || !notiTemplate.IsLoaded) {
							idLookup.Add(id);
							notiIds.Add(id);
						}
					}
				}
			}
			// The analysis template load runs before the target count is checked, with analTarIds
			// passed to it.
			if (analIds.Count > 0)
				OSIsoft.AF.Analysis.AFAnalysisTemplate.LoadReferencedObjects(system, analIds, queryDate, objList, idLookup, analTarIds, null, false);
			if (analTarIds.Count > 0)
				AFElementTemplate.LoadReferencedObjects(system, analTarIds, queryDate, objList, null, false);
			if (notiIds.Count > 0)
				OSIsoft.AF.Notification.AFNotificationContactTemplate.LoadReferencedObjects(system, notiIds, objList, null, null, null, false);
		}
		internal override OSIsoft.AF.Support.AFTransactable AFTransactable {
			get {
				return this._transactable;
			}
		}
		internal sealed override AFName StorageForName {
			get;
			set;
		}
		internal override bool StorageForIsDeleted {
			get;
			set;
		}
		internal override AFBasicSecurityRights StorageForBasicSecurityRights {
			get;
			set;
		}
		/// <summary>
		/// Fixed at construction; it sets the initial instance type and decides whether UpdateData
		/// is guarded by StartUpdateInProgress.
		/// </summary>
		internal override AFIdentity StorageForIdentity {
			get {
				return this._identity;
			}
		}
		/// <summary>
		/// The public constructors create a fresh ElementTemplate ID and chain to the four-argument
		/// constructor with inLoad false, which checks the new template out. The three-argument
		/// constructor then creates the categories and attribute template collections.
		/// </summary>
		public AFElementTemplate() : this("*") {
		}
		public AFElementTemplate(string name) : this(AFIdentity.ElementTemplate, OSIsoft.AF.Support.AFGuid.NewGuid(AFIdentity.ElementTemplate, null), name) {
		}
		internal AFElementTemplate(AFIdentity identity, System.Guid id, string name) : this(identity, id, name, false) {
			this.CreateSubCollections();
		}
		internal AFElementTemplate(AFIdentity identity, System.Guid id, string name, bool inLoad) : base(id) {
			this.StorageForName = AFName.Create<OSIsoft.AF.Asset.AFElementTemplate>(this, name, inLoad);
			this._identity = identity;
			this._transactable = new OSIsoft.AF.Support.AFTransactable(this);
			this._security = new AFSecurity(this);
			// A template built by user code is checked out immediately; one built while loading
			// from the server is not.
			if (!inLoad)
				this.CheckOut();
			this.InitializeInstanceType();
		}
		/// <summary>
		/// Factory for new templates inside a collection; the NotificationTemplate identity yields
		/// an AFNotificationTemplate. The object is offered to the system cache, and if the cache
		/// already holds that template, the cached one is returned instead. Otherwise a template
		/// not being loaded is checked out and given its collections, because the constructor used
		/// here does neither.
		/// </summary>
		internal static OSIsoft.AF.Asset.AFElementTemplate Create(AFIdentity identity, AFCollection parentCollection, System.Guid id, string name, bool inLoad) {
			OSIsoft.AF.Asset.AFElementTemplate et;
			if (identity == AFIdentity.NotificationTemplate) {
				et = new OSIsoft.AF.Notification.AFNotificationTemplate(parentCollection, id, name, inLoad);
			} else {
				et = new AFElementTemplate(identity, parentCollection, id, name, inLoad);
			}
			OSIsoft.AF.Asset.AFElementTemplate cachedElemTempl = (et.PISystem == null) ? null : et.PISystem.Manager.ElementTemplates.AddObject(et, true, true);
			if (cachedElemTempl != null)
				return cachedElemTempl;
			if (!inLoad) {
				et.CheckOut();	// We need to do a checkout because new element templates are not checked out automatically
				et.CreateSubCollections();
			}
			return et;
		}
		/// <summary>
		/// Collection constructor: builds the transactable in load mode when inLoad is set and
		/// leaves check-out and collection creation to Create.
		/// </summary>
		internal AFElementTemplate(AFIdentity identity, AFCollection parentCollection, System.Guid id, string name, bool inLoad) : base(parentCollection, id) {
			this.StorageForName = AFName.Create<OSIsoft.AF.Asset.AFElementTemplate>(this, name, inLoad);
			this._identity = identity;
			this._transactable = new OSIsoft.AF.Support.AFTransactable(this, inLoad, false);
			this._security = new AFSecurity(this);
			InitializeInstanceType();
		}
		/// <summary>
		/// Builds a template from server data. Without a typed header only the ID and name are
		/// known. A Notification instance type yields an AFNotificationTemplate, anything else a
		/// plain template. UpdateData applies full data and UpdateHeader a header alone, both
		/// without events. AddObjectOrUseExisting then lets a template already in the cache win
		/// over the new object.
		/// </summary>
		internal static AFElementTemplate Create(OSIsoft.AF.PISystem system, AFDatabase database,
				AFCollection parentCollection, OSIsoft.AF.Service.IdcObjectData data,
				OSIsoft.AF.Service.IdcObjectHeader header, OSIsoft.AF.Time.AFTime queryDate) {
			OSIsoft.AF.Service.dcElementTemplate dcData = data as OSIsoft.AF.Service.dcElementTemplate;
			OSIsoft.AF.Service.dcElementTemplateHeader dcHeader = header as OSIsoft.AF.Service.dcElementTemplateHeader;
			bool fullLoad = dcData != null;
			OSIsoft.AF.Asset.AFElementTemplate et = null;
			try {
				if (dcHeader == null) {
					et = new AFElementTemplate(AFIdentity.ElementTemplate, header.UniqueID, header.Name, true);
				} else if (dcHeader.InstanceElementType == OSIsoft.AF.Service.dcBaseElementType.Notification) {
					et = new OSIsoft.AF.Notification.AFNotificationTemplate(system, dcHeader, queryDate, fullLoad);
				} else {
					et = new AFElementTemplate(AFIdentity.ElementTemplate, system, dcHeader, queryDate, fullLoad);
				}
			} catch (System.Security.SecurityException) {
				if (database == null)
					return null;
				throw;
			}
			et.CreateSubCollections();
			if (et.MyDatabase == null)
				et.MyDatabase = database;
			if (parentCollection != null)
				et.MyParentCollection = parentCollection;
			if (fullLoad)
				et.UpdateData(data, header, false, true);
			else
				et.UpdateHeader(data, header);
			return system.Manager.ElementTemplates.AddObjectOrUseExisting(et);
		}
		/// <summary>
		/// Server-header constructor: the database is resolved from the header's DatabaseID at
		/// queryDate, and the transactable starts in load mode, with fullLoad saying whether full
		/// data follows.
		/// </summary>
		internal AFElementTemplate(AFIdentity identity, OSIsoft.AF.PISystem system, OSIsoft.AF.Service.dcElementTemplateHeader header, OSIsoft.AF.Time.AFTime queryDate, bool fullLoad) : base(header.ID) {
			this.StorageForName = AFName.Create(header.Name);
			this._identity = identity;
			SetMyDatabase(system, header.DatabaseID, queryDate);
			this._transactable = new OSIsoft.AF.Support.AFTransactable(this, true, fullLoad);
			this._security = new AFSecurity(this);
			InitializeInstanceType();
		}
		/// <summary>
		/// The default instance type depends only on the identity here; header and import data can
		/// change it later.
		/// </summary>
		private void InitializeInstanceType() {
			if (this.Identity == AFIdentity.NotificationTemplate)
				this._instanceType = OSIsoft.AF.Service.dcBaseElementType.Notification;
			else
				this._instanceType = OSIsoft.AF.Service.dcBaseElementType.Element;
		}
		/// <summary>
		/// Only categories and attribute templates are created eagerly; ports, extended properties
		/// and the targeted template collections stay null until needed. Existing collections are
		/// kept, so repeated calls are harmless.
		/// </summary>
		protected virtual void CreateSubCollections() {
			if(this._categories == null)
				this._categories = new AFCategories(AFCollectionType.RefSubCollection, this);
			if(this._attributeTemplates == null)
				this._attributeTemplates = new AFAttributeTemplates(AFCollectionType.SubCollection, this);
		}
		private void CreatePortCollection() {
			// Double-checked creation under the _transactable lock, so concurrent callers end up
			// sharing one collection.
			if (this._ports == null) {
				lock (this._transactable) {
					if(this._ports == null)
						this._ports = new OSIsoft.AF.Modeling.AFPorts(AFCollectionType.SubCollection, this);
				}
			}
		}	
		/// <summary>
		/// Subscriptions live on the transactable, which raises the events; adds and removes are
		/// also traced when ETW event tracing is on.
		/// </summary>
		public event System.EventHandler<AFChangedEventArgs> Changed {
			[System.Diagnostics.DebuggerStepThrough]
			add {
				this._transactable.Changed += value;
				if (OSIsoft.AF.Diagnostics.AFETWTrace.IsEventsEnabled)
					this._transactable.WriteAddChangedEventHandler(value);
			}
			[System.Diagnostics.DebuggerStepThrough]
			remove {
				this._transactable.Changed -= value;
				if (OSIsoft.AF.Diagnostics.AFETWTrace.IsEventsEnabled)
					this._transactable.WriteRemoveChangedEventHandler(value);
			}
		}
		bool IAFTransactable.IsSystemDefined {
			get {
				return this._transactable.IsSystemDefined;
			}
		}
		public bool IsNew {
			get {
				return this._transactable.IsNew;
			}
		}
		public bool IsDirty {
			get {
				return this._transactable.IsDirty;
			}
		}
		OSIsoft.AF.Time.AFTime IAFTransactable.CreationDate {
			get {
				return this._transactable.CreationDate;
			}
		}
		OSIsoft.AF.Time.AFTime IAFTransactable.ModifyDate {
			get {
				return this._transactable.ModifyDate;
			}
		}
		int IAFTransactable.RevisionNumber {
			get {
				return this._transactable.RevisionNumber;
			}
		}
		public AFCheckOutInfo CheckOutInfo {
			get {
				return this._transactable.CheckOutInfo;
			}
		}
		/// <summary>
		/// Check-in, check-out, undo, apply and refresh all forward to the shared transactable
		/// object.
		/// </summary>
		public void CheckIn() {
			this._transactable.CheckIn();
		}
		public bool CheckOut() {
			return this._transactable.CheckOut();
		}
		public void UndoCheckOut(bool force) {
			this._transactable.UndoCheckOut(force, null);
		}
		public void ApplyChanges() {
			this._transactable.ApplyChanges();
		}
		public void Refresh() {
			this._transactable.Refresh(false, false);
		}
		internal override void UpdateChangedItem(OSIsoft.AF.Support.AFProcessChangesList.ProcessMode mode, System.DateTime modifyDate) {
			// Taken before the base call clears the dirty state. Only edits to an existing
			// template trigger a refresh of its elements; a deleted one can no longer be read.
			bool wasDirty = (this.IsDirty && !this.IsNew && !this.IsDeleted);
			base.UpdateChangedItem(mode, modifyDate);
			if (this.PISystem != null && wasDirty)
				this.PISystem.Manager.RefreshElements(this);
		}
		/// <summary>
		/// After apply, analysis and notification rule templates left in place as deleted are
		/// dropped from their loaded collections.
		/// </summary>
		internal override void AfterApplyChanges(DateTime modifyDate) {
			base.AfterApplyChanges(modifyDate);
			this.ClearDeletedAnalysisTemplates(false);
			this.ClearDeletedNotificationTemplates(false);
		}
		internal override void AfterCheckIn(bool updateCheckedOutItems, DateTime modifyDate) {
			base.AfterCheckIn(updateCheckedOutItems, modifyDate);
			this.ClearDeletedAnalysisTemplates(false);
			this.ClearDeletedNotificationTemplates(false);
		}
		/// <summary>
		/// After undo, deleted analysis templates are dropped, and _hasAnalyses is raised again if
		/// a new-in-sandbox one remains. Elements are then refreshed from the template, with the
		/// refresh bookkeeping closed in a finally.
		/// </summary>
		internal override void AfterUndoCheckOut(bool databaseLevel, bool updateCheckedOutItems, bool force, object context) {
			base.AfterUndoCheckOut(databaseLevel, updateCheckedOutItems, force, context);
			this.ClearDeletedAnalysisTemplates(true);
			if (this.PISystem != null) {
				try {
					this.PISystem.Manager.RefreshElements(this);
				} finally {
					this.PISystem.Manager.FinishRefreshTransactableItems(!databaseLevel, null);
				}
			}
		}
		/// <summary>
		/// After a refresh that changed the template, its elements are refreshed. Then each loaded
		/// targeted collection gets SetLastCollUpdate when the template has none (flag false and
		/// count 0), and ResetLastCollUpdate otherwise.
		/// </summary>
		internal override void AfterRefresh(bool wasUpdated) {
			base.AfterRefresh(wasUpdated);
			if (wasUpdated && this.PISystem != null) {
				try {
					this.PISystem.Manager.RefreshElements(this);
				} finally {
					this.PISystem.Manager.FinishRefreshTransactableItems(true, null);
				}
			}
			if (this._analysisTemplates != null && this._analysisTemplates.IsLoaded) {
				if (!this._hasAnalyses && this._analysisTemplates.GetCount() == 0)
					this._analysisTemplates.SetLastCollUpdate();
				else
					this._analysisTemplates.ResetLastCollUpdate();
			}
			if (this._notificationRuleTemplates != null && this._notificationRuleTemplates.IsLoaded) {
				if (!this._hasNotifications && this._notificationRuleTemplates.GetCount() == 0)
					this._notificationRuleTemplates.SetLastCollUpdate();
				else
					this._notificationRuleTemplates.ResetLastCollUpdate();
			}
		}
		/// <summary>
		/// Resets the update marker of the object and of any loaded analysis and notification rule
		/// template collections, without loading unloaded ones.
		/// </summary>
		internal override void ResetLastUpdate() {
			base.ResetLastUpdate();
			if (this.IsAnalysisTemplatesLoaded)
				this._analysisTemplates.ResetLastCollUpdate();
			if (this.IsNotificationTemplatesLoaded)
				this._notificationRuleTemplates.ResetLastCollUpdate();
		}
		internal bool IsLoaded {
			get {
				return this._transactable.IsLoaded;
			}
		}
		/// <summary>
		/// On a full delete, when the server supports propagating target deletion, the manager
		/// deletes the objects targeting this template before the template itself is deleted.
		/// </summary>
		internal override void DeleteItem(AFObject parent, bool raiseParentEvent, bool inLoad, bool fullDelete, bool setDirty) {
			if (fullDelete && this.PISystem != null && this.PISystem.Supports(PISystemFeatures.EnablePropagationOfTargetDeletion)) {
				this.PISystem.Manager.DeleteTargets(this);
			}
			base.DeleteItem(parent, raiseParentEvent, inLoad, fullDelete, setDirty);
		}
		/// <summary>
		/// A new, never-saved template is removed through its parent AFElementTemplates collection.
		/// </summary>
		internal override void DeleteNewObject(AFCollectionMode mode) {
			base.DeleteNewObject<OSIsoft.AF.Asset.AFElementTemplate>(this.ParentCollection<AFElementTemplates>(), mode);
		}
		/// <summary>
		/// The ?. lets these run while _transactable is still unassigned; in every constructor,
		/// StorageForName is created before it.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		protected virtual void LoadHeader(bool checkDeleted) {
			this._transactable?.LoadHeader(checkDeleted);
		}
		[System.Diagnostics.DebuggerStepThrough]
		protected virtual void Load() {
			this._transactable?.Load();
		}
		/// <summary>
		/// Only the database's element template collection is marked for reload; removeReference
		/// and context are not used.
		/// </summary>
		internal override void ReloadParents(bool removeReference, object context) {
			this.Database?.ElementTemplates.ResetLastCollUpdate();
		}
		internal override AFSecurity AFSecurity {
			get {
				return this._security;
			}
		}
		internal override void LoadSecurity() {
			this.LoadHeader(true);
		}
		/// <summary>
		/// Loads the header first, because UpdateHeaderImplementation is what refreshes the
		/// security info.
		/// </summary>
		public AFSecurity Security {
			[System.Diagnostics.DebuggerStepThrough]
			get {
				this.LoadHeader(true);
				return this._security;
			}
		}
		/// <summary>
		/// Only the object-level item has security here; any other AFSecurityItem yields null.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public AFSecurity GetSecurity(AFSecurityItem securityItem) {
			if (securityItem != AFSecurityItem.Object)
				return null;
			return this.Security;
		}
		/// <summary>
		/// Example: 'pump' and 'Pump' compare equal; a null comparand gives 1, so null sorts first.
		/// </summary>
		int System.IComparable<OSIsoft.AF.Asset.AFElementTemplate>.CompareTo(AFElementTemplate other) {
			if (other == null)
				return 1;
			return string.Compare(this.Name, other.Name, System.StringComparison.CurrentCultureIgnoreCase);
		}
		/// <summary>
		/// Lazily built shared placeholder named 'None' with the fixed dcServerCommon.NoneID; later
		/// calls reuse the stored instance.
		/// </summary>
		public static OSIsoft.AF.Asset.AFElementTemplate None {
			get {
				if (OSIsoft.AF.Asset.AFElementTemplate._none == null) {
					OSIsoft.AF.Asset.AFElementTemplate._none = new OSIsoft.AF.Asset.AFElementTemplate("None");
					OSIsoft.AF.Asset.AFElementTemplate._none.ID = OSIsoft.AF.Service.dcServerCommon.NoneID;
				}
				return OSIsoft.AF.Asset.AFElementTemplate._none;
			}
		}
		/// <summary>
		/// Checks out templates by ID and returns them; null or empty IDs give an empty list. Below
		/// the compatibility threshold, each template is found and checked out one by one. One
		/// checked out outside this session then has its check-out info updated for this thread.
		/// Otherwise a single GetElementTemplates call, flag true, returns full data, built into a
		/// sponsored list at the resolved query date.
		/// </summary>
		public static AFNamedCollectionList<OSIsoft.AF.Asset.AFElementTemplate> CheckOutElementTemplates(OSIsoft.AF.PISystem system, System.Collections.Generic.IList<System.Guid> ids, object queryDate = null)
{
AFObject.CheckNullOrDeleted("system", system);
if (ids == null || ids.Count == 0)
return new AFNamedCollectionList<OSIsoft.AF.Asset.AFElementTemplate>(AFIdentity.ElementTemplate, system);
bool raiseEvents = system.InitEventItems();
try {
AFNamedCollectionList<AFElementTemplate> list;
if (system.ServerCompatibilityNumber < 210000000) {
list = OSIsoft.AF.Asset.AFElementTemplate.FindElementTemplates(system, ids.ToArray(), queryDate);
foreach (OSIsoft.AF.Asset.AFElementTemplate elemTemp in list) {
elemTemp.CheckOut();
if (elemTemp.CheckOutInfo != null && !elemTemp.CheckOutInfo.IsCheckedOutThisSession)
elemTemp.AFTransactable?.UpdateCheckOutInfoThisThread(false);
}
return list;
}
// Server 210 offers IsCheckedOutThisSession to allow us to stay away from partial load    
OSIsoft.AF.Service.dcElementTemplate[] data;
using (OSIsoft.AF.Support.AFSerialProxy proxy = system.GetProxy(false)) {
data = proxy.GetElementTemplates(ids.ToArray(), true);
}
OSIsoft.AF.Time.AFTime timeToUse= OSIsoft.AF.Time.AFTime.ResolveQueryDate(queryDate);
var templateFullLoadList = new AFNamedCollectionList<AFElementTemplate>(AFIdentity.ElementTemplate,
AFCollectionType.ServerCollection, system, data, timeToUse);
OSIsoft.AF.Diagnostics.AFCache.SponsorCreated(templateFullLoadList);
return templateFullLoadList;
} finally {
system.RaiseEventItems(raiseEvents);
}
}
		/// <summary>
		/// Deletes templates by ID. On older servers, any template checked out but not to the
		/// current user has that check-out forcibly undone. Each is removed from its database
		/// collection, and all are checked in together. On newer servers one DeleteElementTemplates
		/// call does the work. Each cached live template then gets a Delete event and a full local
		/// delete with setDirty false, leaving nothing to check in.
		/// </summary>
		public static void DeleteElementTemplates(OSIsoft.AF.PISystem system, System.Collections.Generic.IList<System.Guid> ids)
{
AFObject.CheckNullOrDeleted("system", system);
if (ids == null || ids.Count == 0)
return;
bool raiseEvents = system.InitEventItems();
try {
if (system.ServerCompatibilityNumber < 210000000) {   // Server 200, use legacy behavior
AFNamedCollectionList<AFElementTemplate> list = OSIsoft.AF.Asset.AFElementTemplate.FindElementTemplates(system, ids.ToArray());
System.Collections.Generic.List<IAFTransactable> transactables = new System.Collections.Generic.List<IAFTransactable>(list.Count);
foreach (OSIsoft.AF.Asset.AFElementTemplate elemTemp in list) {
if (elemTemp.CheckOutInfo != null && !elemTemp.CheckOutInfo.IsCheckedOutToMe)
elemTemp.UndoCheckOut(true);
if (elemTemp.Database != null)
elemTemp.Database.ElementTemplates.Remove(elemTemp);
transactables.Add(elemTemp);
}
system.CheckIn(transactables);
return;
}
// Server 210 offers new RPC method for Delete
using (OSIsoft.AF.Support.AFSerialProxy proxy = system.GetProxy(false)) {
proxy.DeleteElementTemplates(ids.ToArray());
}
foreach (Guid id in ids) {
AFElementTemplate elemTemp = system.Manager.ElementTemplates.FindObject(id, Guid.Empty, true);
if (elemTemp != null && !elemTemp.IsDeleted) {
elemTemp.AFTransactable.AddChangedEvent(AFChangeAction.Delete, Guid.Empty);
// DeleteItem with fullDelete true also runs DeleteTargets when the server supports it (see the
// override above).
elemTemp.DeleteItem(elemTemp.Database, false, true, true, false);
}
}
} finally {
system.RaiseEventItems(raiseEvents);
}
}
		/// <summary>
		/// AFTime.MaxValue as query date asks for the current version.
		/// </summary>
		public static OSIsoft.AF.Asset.AFElementTemplate FindElementTemplate(OSIsoft.AF.PISystem system, System.Guid id) {
			return AFElementTemplate.FindElementTemplate(system, id, (object)OSIsoft.AF.Time.AFTime.MaxValue); 
		}
		/// <summary>
		/// Cache first; on a miss, full data is fetched without check-out, built with Create and
		/// sponsored. An empty ID, an unknown ID or a deleted template all give null.
		/// </summary>
		public static OSIsoft.AF.Asset.AFElementTemplate FindElementTemplate(OSIsoft.AF.PISystem system, System.Guid id, object queryDate)
{
AFObject.CheckNullOrDeleted("system", system);
if (id == System.Guid.Empty)
return null;
OSIsoft.AF.Time.AFTime timeToUse= OSIsoft.AF.Time.AFTime.ResolveQueryDate(queryDate);
AFElementTemplate template = system.Manager.ElementTemplates.FindObject(timeToUse, id, true);
if (template == null) {
OSIsoft.AF.Service.dcElementTemplate data = null;
using (OSIsoft.AF.Support.AFSerialProxy proxy = system.GetProxy(false)) {
bool alreadyCheckedOut;
data = proxy.GetElementTemplate(id, null, false, out alreadyCheckedOut);
}
if(data != null){
template = AFElementTemplate.Create(system, null, null, data, data.Header, timeToUse);
OSIsoft.AF.Diagnostics.AFCache.SponsorCreated(template);
}
}

if (template == null || template.IsDeleted)
return null;
return template;
}
		/// <summary>
		/// Server-side search returning header-only templates; maxCount must be positive.
		/// </summary>
		public static AFNamedCollectionList<OSIsoft.AF.Asset.AFElementTemplate> FindElementTemplates(AFDatabase database, string query, AFSearchField field, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
{
AFObject.CheckNullOrDeleted("database", database);
if (maxCount <= 0)
throw new System.ArgumentOutOfRangeException("maxCount", maxCount, OSIsoft.AF.Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
OSIsoft.AF.Service.dcElementTemplateHeader[] headers;
using (OSIsoft.AF.Support.AFSerialProxy proxy = database.GetProxy(false)) {
headers = proxy.FindElementTemplates(database, null, query, field, sortField, sortOrder, maxCount);
}
return new AFNamedCollectionList<OSIsoft.AF.Asset.AFElementTemplate>(AFIdentity.ElementTemplate,
AFCollectionType.ServerCollection, database, headers);
}
		/// <summary>
		/// Finds templates by ID. Older servers fall back to LoadElementTemplates, which loads full
		/// data. Otherwise cached templates are used as they are, and every miss goes to the server
		/// in one GetElementTemplateHeaders call. Those results stay header-only until something
		/// loads them. Deleted templates are left out.
		/// </summary>
		public static AFNamedCollectionList<OSIsoft.AF.Asset.AFElementTemplate> FindElementTemplates(OSIsoft.AF.PISystem system, System.Guid[] ids, object queryDate = null)
{
AFObject.CheckNullOrDeleted("system", system);
if (system.ServerCompatibilityNumber < 2600000)
return OSIsoft.AF.Asset.AFElementTemplate.LoadElementTemplates(system, ids, queryDate);

var list = new AFNamedCollectionList<AFElementTemplate>(AFIdentity.ElementTemplate, system);
if (ids == null || ids.Length == 0)
return list;
OSIsoft.AF.Time.AFTime timeToUse= OSIsoft.AF.Time.AFTime.ResolveQueryDate(queryDate);
System.Collections.Generic.HashSet<Guid> filteredIDs = null;
foreach (Guid id in ids) {
OSIsoft.AF.Asset.AFElementTemplate tmpl = system.Manager.ElementTemplates.FindObject(timeToUse, id, true);
if (tmpl == null) 
(filteredIDs ?? (filteredIDs = new HashSet<Guid>())).Add(id);
else { 
if(!tmpl.IsDeleted)
list.Add(tmpl);
}
}
if (!OSIsoft.AF.Support.LazyCollection.IsNullOrEmpty(filteredIDs)) {
Guid[] readIDs = filteredIDs.ToArray();
OSIsoft.AF.Service.dcElementTemplateHeader[] tmpls;
using (OSIsoft.AF.Support.AFSerialProxy proxy = system.GetProxy(false)) {
tmpls = proxy.GetElementTemplateHeaders(readIDs);
}
if (tmpls != null) {
foreach (var tmpl in tmpls) {
// filteredIDs.Remove succeeds only for a requested ID not yet handled, so a repeated or
// unrequested reply is ignored.
if((tmpl?.ID ?? System.Guid.Empty) != System.Guid.Empty && filteredIDs.Remove(tmpl.ID)){
AFElementTemplate dbTmpl = system.Manager.ElementTemplates.FindObject(timeToUse, tmpl.ID, true);
if(dbTmpl==null)
dbTmpl = AFElementTemplate.Create(system, null, null, null, tmpl, timeToUse);
if (dbTmpl != null && !dbTmpl.IsDeleted)  
list.Add(dbTmpl);
}
}
}
}    
OSIsoft.AF.Diagnostics.AFCache.SponsorCreated(list);
return list;
}
		/// <summary>
		/// Loads full data for templates already in hand. The first item fixes the system and the
		/// query date and must belong to a database; every other non-null item must come from the
		/// same system. Only unloaded templates are requested, keyed by ID so duplicates collapse.
		/// LoadReferencedObjects then updates the cached objects in place.
		/// </summary>
		public static void LoadElementTemplates(System.Collections.Generic.IList<OSIsoft.AF.Asset.AFElementTemplate> elementTemplates)
{
    if (elementTemplates == null || elementTemplates.Count == 0)
        return;
    AFElementTemplate first = elementTemplates[0];
    if (first == null)
        throw new System.ArgumentNullException("elementTemplates[0]");
    if (first.Database == null)
        throw new System.ArgumentException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_MUST_ADD_TO_COLLECTION, first.FriendlyName(true, false)), "elementTemplates");
    OSIsoft.AF.PISystem system = first.PISystem;
    AFObject.CheckNullOrDeleted("system", system);
    OSIsoft.AF.Time.AFTime queryDate = OSIsoft.AF.Asset.AFVersion.GetQueryDate(first);
    System.Collections.Generic.Dictionary<Guid, AFElementTemplate> lookup = new System.Collections.Generic.Dictionary<Guid, AFElementTemplate>(elementTemplates.Count);
    foreach (AFElementTemplate tmpl in elementTemplates) {
        if (tmpl == null)
            continue;
        AFObject.VerifySystemParameter<OSIsoft.AF.Asset.AFElementTemplate>("elementTemplates", system, tmpl, true);
        // Prevent sponsoring an element template
        if (!tmpl.IsLoaded)
            lookup[tmpl.ID] = tmpl;
    }            
    if (lookup.Count > 0)
        OSIsoft.AF.Asset.AFElementTemplate.LoadReferencedObjects(system, lookup.Keys, queryDate, null, null, false);
}
		/// <summary>
		/// Returns templates by ID with full data. Cached, loaded ones are used directly. The rest,
		/// missing or cached but not fully loaded, go through one LoadReferencedObjects pass that
		/// appends to the list. Deleted templates are left out.
		/// </summary>
		public static AFNamedCollectionList<OSIsoft.AF.Asset.AFElementTemplate> LoadElementTemplates(OSIsoft.AF.PISystem system, System.Guid[] ids, object queryDate)
{
AFObject.CheckNullOrDeleted("system", system);
var list = new AFNamedCollectionList<AFElementTemplate>(AFIdentity.ElementTemplate, system); 
if (ids == null || ids.Length == 0)
return list;
System.Collections.Generic.Dictionary<Guid, AFElementTemplate> lookup = new System.Collections.Generic.Dictionary<Guid, AFElementTemplate>(ids.Length);
OSIsoft.AF.Time.AFTime queryDt =OSIsoft.AF.Time.AFTime.ResolveQueryDate(queryDate);
foreach (var id in ids) {
var elemTmpl = system.Manager.ElementTemplates.FindObject(queryDt, id, true);
// A missing template (null) also counts as not loaded; the dictionary only needs the key.
if (elemTmpl?.IsLoaded != true) 
lookup[id] = elemTmpl;
else if(!elemTmpl.IsDeleted) 
list.Add(elemTmpl);
}

if (lookup.Count > 0)
OSIsoft.AF.Asset.AFElementTemplate.LoadReferencedObjects(system, lookup.Keys, queryDt, null, list, false);
OSIsoft.AF.Diagnostics.AFCache.SponsorCreated(list);
return list;
}
		public new string Name {
			[System.Diagnostics.DebuggerStepThrough]
			get {
				return this.MyName;
			}
			set {
				this.MyName = value;
			}
		}
		/// <summary>
		/// Reading the name loads the header first, so a header-only template reports the name the
		/// server holds.
		/// </summary>
		internal override string MyName {
			[System.Diagnostics.DebuggerStepThrough]
			get {
				this.LoadHeader(false);
				return base.MyName;
			}
		}
		/// <summary>
		/// Unlike Description, the getter does not load the header. The setter validates the value
		/// against a 260-character limit, checks the template out and stores the value; an
		/// unchanged value does nothing.
		/// </summary>
		public string NamingPattern {
get {
return AFObject.NonNullString(this._namingPattern);
}
set {
if (this.NamingPattern != value) {
this.ValidateString(AFElementTemplate.XML_NAMINGPATTERN_COL, value, 260, true);
bool raiseEvents = this.InitEventItems();
try {
this.AutoCheckOut(null, false, true, true, true);
this._namingPattern = value;
} finally {
this.RaiseEventItems(raiseEvents);
}
}
}
		}
		public string Description {
[System.Diagnostics.DebuggerStepThrough]
get {
this.LoadHeader(true);
return AFObject.NonNullString(this._description);
}
set {
if (this.Description != value) {
this.ValidateDescription(value);
bool raiseEvents = this.InitEventItems();
try {
this.AutoCheckOut(null, false, true, true, true);
this._description = value;
} finally {
this.RaiseEventItems(raiseEvents);
}
}
}
		}
		public AFDatabase Database {
			[System.Diagnostics.DebuggerStepThrough]
			get {
				return this.MyDatabase;
			}
		}
		/// <summary>
		/// Changing the base requires the value to be in the same database. A new template adopts
		/// the base's instance and element types when incompatible; for an existing one,
		/// CheckInstanceType throws on a mismatch. A loop throws before anything changes. The
		/// template is then checked out and, if new and unattached, joined to the base's database.
		/// The manager updates objects auto-created on elements for the old and new base.
		/// </summary>
		public OSIsoft.AF.Asset.AFElementTemplate BaseTemplate {
[System.Diagnostics.DebuggerStepThrough]
get {
return this.GetBaseTemplate(false);
}
set {
if (this.BaseTemplate != value) {
AFObject.VerifyDatabaseParameter<OSIsoft.AF.Asset.AFElementTemplate>(AFElementTemplate.XML_BASETEMPLATE_COL, this.Database, value, false);
if(value != null){
if(this.AFTransactable.IsNew)
FixInstanceTypeFromProposedBaseTemplate(value);
else
value.CheckInstanceType(XML_BASETEMPLATE_COL, InstanceType);
}
bool raiseEvents = this.InitEventItems();
try {
if (value != null) {
System.Collections.Generic.List<OSIsoft.AF.Asset.AFElementTemplate> parentList = new System.Collections.Generic.List<OSIsoft.AF.Asset.AFElementTemplate>();
parentList.Add(this);
// Example: B's base is A, and A.BaseTemplate = B is attempted. parentList starts as [A] and the
// walk adds B. It then reaches A again through B's base, so ERR_CIRCULAR_REFERENCE is thrown.
for (OSIsoft.AF.Asset.AFElementTemplate parentTemplate = value; parentTemplate != null; parentTemplate = parentTemplate.BaseTemplate) {
if (parentList.Contains(parentTemplate))
throw new System.ArgumentException(OSIsoft.AF.Properties.Resources.ERR_CIRCULAR_REFERENCE);
parentList.Add(parentTemplate);
}
}
this.AutoCheckOut(null, false, true, true, true);
// Captured before the change, so the manager can compare the old and new base.
OSIsoft.AF.Asset.AFElementTemplate prevBase = this.BaseTemplate;
if (value == null) {
this._baseTemplateOrID = null;
} else {
if (this.IsNew && this.Database == null && value.Database != null)
value.Database.AddNewObject<OSIsoft.AF.Asset.AFElementTemplate>(value.Database.ElementTemplates, this);
this._baseTemplateOrID = value;
}
if (this.PISystem != null)
this.PISystem.Manager.UpdateAutoCreatedObjectsForElements(value, prevBase, this);
} finally {
RaiseEventItems(raiseEvents);
}
}
}
		}
		/// <summary>
		/// Changing the instance type is refused for notification templates in either direction.
		/// Transfer also sets the element type to Transfer and creates default ports. Every other
		/// accepted type moves a Transfer element type back to None, and a type matching no branch
		/// becomes Element.
		/// </summary>
		public System.Type InstanceType {
[System.Diagnostics.DebuggerStepThrough]
get {
return this.GetInstanceType(false);
}
set {
if (this.InstanceType != value) {
if (this._instanceType == OSIsoft.AF.Service.dcBaseElementType.Notification || value == typeof(OSIsoft.AF.Notification.AFNotification))
throw new System.InvalidOperationException(OSIsoft.AF.Properties.Resources.ERR_CANNOT_CHANGE_NOTIFICATION_INSTANCETYPE);
bool raiseEvents = this.InitEventItems();
try {
this.AutoCheckOut(null, false, true, true, true);
if (value == AFElementTemplate.ModelType) {
this._instanceType = OSIsoft.AF.Service.dcBaseElementType.Model;
if (this._elementType == AFElementType.Transfer)
this._elementType = AFElementType.None;
} else if (value == AFElementTemplate.TransferType) {
this._instanceType = OSIsoft.AF.Service.dcBaseElementType.Transfer;
this._elementType = AFElementType.Transfer;
this.CreateDefaultPorts();
} else if (value == AFElementTemplate.NotificationType) {
this._instanceType = OSIsoft.AF.Service.dcBaseElementType.Notification;
if (this._elementType == AFElementType.Transfer)
this._elementType = AFElementType.None;
} else if (value == AFElementTemplate.CaseType) {
this._instanceType = OSIsoft.AF.Service.dcBaseElementType.Case;
if (this._elementType == AFElementType.Transfer)
this._elementType = AFElementType.None;
} else if (value == AFElementTemplate.EventFrameType) {
this._instanceType = OSIsoft.AF.Service.dcBaseElementType.EventFrame;
if (this._elementType == AFElementType.Transfer)
this._elementType = AFElementType.None;
} else {
this._instanceType = OSIsoft.AF.Service.dcBaseElementType.Element;
if (this._elementType == AFElementType.Transfer)
this._elementType = AFElementType.None;
}
} finally {
this.RaiseEventItems(raiseEvents);
}
}
}
		}
		internal System.Type GetInstanceType(bool inLoad) {
if (!inLoad)
this.LoadHeader(true);
return AFElementTemplate.ConvertInstanceType(this._instanceType);
}
		/// <summary>
		/// For a saved template, the type is fixed once any element exists from it or from a
		/// derived template; the check asks for at most one element just to see whether any exist.
		/// Transfer forces the Transfer instance type, and the other listed types move a Transfer
		/// instance type back to Element. Unlisted values throw. Default ports are then created for
		/// the new type.
		/// </summary>
		public AFElementType Type {
[System.Diagnostics.DebuggerStepThrough]
get {
this.LoadHeader(true);
return this._elementType;
}
set {
if (this.Type != value) {
bool raiseEvents = this.InitEventItems();
try {
if (!this._transactable.IsNew) {
int unusedTotalCount;
AFNamedCollectionList<AFBaseElement> found = this.FindInstantiatedElements(true, AFSortField.Name, AFSortOrder.Ascending, 0, 1, out unusedTotalCount);
if (found != null && found.Count > 0)
throw new System.InvalidOperationException(OSIsoft.AF.Properties.Resources.ERR_CANNOT_CHANGE_ELEMENTTYPE);
}
switch (value) {
case AFElementType.Transfer:
this.AutoCheckOut(null, false, true, true, true);
this._elementType = value;
this._instanceType = OSIsoft.AF.Service.dcBaseElementType.Transfer;
break;
case AFElementType.Boundary:
case AFElementType.PIPoint:
case AFElementType.None:
case AFElementType.Other:
case AFElementType.Node:
case AFElementType.Measurement:
case AFElementType.Flow:
this.AutoCheckOut(null, false, true, true, true);
this._elementType = value;
if (this._instanceType == OSIsoft.AF.Service.dcBaseElementType.Transfer)
this._instanceType = OSIsoft.AF.Service.dcBaseElementType.Element;
break;
default:
throw new System.ArgumentException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_INVALID_ELEMENTTYPE, value), "Type");
}
this.CreateDefaultPorts();
} finally {
this.RaiseEventItems(raiseEvents);
}
}
}
		}
		/// <summary>
		/// Severity and CanBeAcknowledged can change only on event frame templates, after the
		/// server feature check in CheckEventFrameAcknowledgement.
		/// </summary>
		public OSIsoft.AF.EventFrame.AFSeverity Severity {
get {
this.LoadHeader(true);
return this._severity;
}
set {
if (this.Severity != value) {
this.CheckEventFrameAcknowledgement();
bool raiseEvents = this.InitEventItems();
try {
this.AutoCheckOut(null, false, true, true, true);
this._severity = value;
} finally {
this.RaiseEventItems(raiseEvents);
}
}
}
		}
		public bool CanBeAcknowledged {
get {
this.LoadHeader(true);
return this._canBeAcknowledged;
}
set {
if (this.CanBeAcknowledged != value) {
this.CheckEventFrameAcknowledgement();
bool raiseEvents = this.InitEventItems();
try {
this.AutoCheckOut(null, false, true, true, true);
this._canBeAcknowledged = value;
} finally {
this.RaiseEventItems(raiseEvents);
}
}
}
		}
		public bool AllowElementToExtend {
			[System.Diagnostics.DebuggerStepThrough]
			get {
				this.LoadHeader(true);
				return this._allowElementToExtend;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set {
				if (this.AllowElementToExtend != value) {
					bool raiseEvents = this.InitEventItems();
					try {
						this.AutoCheckOut(null, false, true, true, true);
						this._allowElementToExtend = value;
					} finally {
						this.RaiseEventItems(raiseEvents);
					}
				}
			}
		}
		public bool BaseTemplateOnly
{
[System.Diagnostics.DebuggerStepThrough]
get {
this.LoadHeader(true);
return this._baseTemplateOnly;
}
[System.Diagnostics.DebuggerStepThrough]
set {
// This check comes before the equality test, so even setting the current value throws on a
// notification template.
if (this.InstanceType == typeof(OSIsoft.AF.Notification.AFNotification)) {
throw new System.InvalidOperationException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_BASETEMPLATEONLY_NOT_SUPPORTED_FOR_AFNOTIFICATIONTEMPLATES));
}
if (this.BaseTemplateOnly != value) {
bool raiseEvents = this.InitEventItems();
try {
this.AutoCheckOut(null, false, true, true, true);
this._baseTemplateOnly = value;
} finally {
this.RaiseEventItems(raiseEvents);
}
}
}
}
		/// <summary>
		/// Stored as an ID and resolved against this template's own attribute templates, not
		/// inherited ones; FindDefaultAttribute walks the base chain. The setter rejects an
		/// attribute template that is not in this template's collection.
		/// </summary>
		public AFAttributeTemplate DefaultAttribute {
			get {
				this.LoadHeader(true);
				if(this._defaultAttributeID == System.Guid.Empty)
					return null;
				return this.AttributeTemplates[this._defaultAttributeID];		
			}
			set {
				if (this.DefaultAttribute != value) {
					AFObject.VerifyDatabaseParameter<AFAttributeTemplate>(AFElementTemplate.XML_DEFAULTATTRIBUTE_COL, this.Database, value, false);
					if (value != null && !this.AttributeTemplates.Contains(value))
						throw new System.InvalidOperationException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_DEFAULT_ATTRIBUTE_INVALID, value.FriendlyName(true, false), this.FriendlyName(true, false)));
					bool raiseEvents = this.InitEventItems();
					try {
						this.AutoCheckOut(null, false, true, true, true);
						if(value == null) 
							this._defaultAttributeID = System.Guid.Empty;
						else
							this._defaultAttributeID = value.ID;
					} finally {
						this.RaiseEventItems(raiseEvents);
					}
				}
			}
		}
		public OSIsoft.AF.Modeling.AFPort DefaultInputPort
		{
			get {
				this.LoadHeader(true);
				if (this._defaultInputPortID == System.Guid.Empty)
					return null;
				return this.Ports[this._defaultInputPortID];
			}
			set {
				if (this.DefaultInputPort != value) {
					AFObject.VerifyDatabaseParameter<OSIsoft.AF.Modeling.AFPort>(AFElementTemplate.XML_DEFAULTINPUTPORT_COL, this.Database, value, false);
					// A port of another direction is ignored without error and the default stays
					// as it was; the output and undirected setters below follow the same rule.
					if (value == null || value.Type == OSIsoft.AF.Modeling.AFPortType.Input) {
						bool raiseEvents = this.InitEventItems();
						try {
							this.AutoCheckOut(null, false, true, true, true);
							this._defaultInputPortID = (value != null) ? value.ID : System.Guid.Empty;
						} finally {
							this.RaiseEventItems(raiseEvents);
						}
					}
				}
			}
		}
		public OSIsoft.AF.Modeling.AFPort DefaultOutputPort
		{
			get {
				this.LoadHeader(true);
				if (this._defaultOutputPortID == System.Guid.Empty)
					return null;
				return this.Ports[this._defaultOutputPortID];
			}
			set {
				if (this.DefaultOutputPort != value) {
					AFObject.VerifyDatabaseParameter<OSIsoft.AF.Modeling.AFPort>(AFElementTemplate.XML_DEFAULTOUTPUTPORT_COL, this.Database, value, false);
					if (value == null || value.Type == OSIsoft.AF.Modeling.AFPortType.Output) {
						bool raiseEvents = this.InitEventItems();
						try {
							this.AutoCheckOut(null, false, true, true, true);
							this._defaultOutputPortID = (value != null) ? value.ID : System.Guid.Empty;
						} finally {
							this.RaiseEventItems(raiseEvents);
						}
					}
				}
			}
		}
		public OSIsoft.AF.Modeling.AFPort DefaultUndirectedPort {
			get {
				this.LoadHeader(true);
				if (this._defaultUndirectedPortID == System.Guid.Empty)
					return null;
				return this.Ports[this._defaultUndirectedPortID];
			}
			set {
				if (this.DefaultUndirectedPort != value) {
					AFObject.VerifyDatabaseParameter<OSIsoft.AF.Modeling.AFPort>(AFElementTemplate.XML_DEFAULTUNDIRECTEDPORT_COL, this.Database, value, false);
					if (value == null || value.Type == OSIsoft.AF.Modeling.AFPortType.Undirected) {
						bool raiseEvents = this.InitEventItems();
						try {
							this.AutoCheckOut(null, false, true, true, true);
							this._defaultUndirectedPortID = (value != null) ? value.ID : System.Guid.Empty;
						} finally {
							this.RaiseEventItems(raiseEvents);
						}
					}
				}
			}
		}
		 public bool HasAnalyses {
			[System.Diagnostics.DebuggerStepThrough]
			get {
				return this.GetHasAnalyses(null);
			}
			// LoadHasAnalyses runs first and the value then overwrites the flag; a true value also
			// marks the flag settled.
			internal set {
				this.LoadHasAnalyses(false, true);
				this._hasAnalyses = value;
				if (this._hasAnalyses)
					this._hasAnalysesLoaded = true;
			}
		}
		/// <summary>
		/// True if this template or any ancestor has analyses. circularCheck collects the IDs of
		/// templates already asked, and a base already in it stops the walk. Example: A's base is B
		/// and B's base is A. Asking A adds A and asks B, whose base A is in the set, so B answers
		/// with its own flag only.
		/// </summary>
		private bool GetHasAnalyses(System.Collections.Generic.HashSet<Guid> circularCheck) {
			this.LoadHeader(true);
			this.LoadHasAnalyses(true, false);
			var rtn = this._hasAnalyses;
			if (!rtn && this.BaseTemplate != null) {
				bool createHashSet = (circularCheck == null);
				if (circularCheck == null)
					circularCheck = new HashSet<Guid>();
				if (createHashSet || !circularCheck.Contains(this.BaseTemplate.ID)) {
					circularCheck.Add(this.ID);
					rtn = this.BaseTemplate.GetHasAnalyses(circularCheck);
				}
			}
			return rtn;
		}
		 /// <summary>
		 /// With notification rules the answer comes from rule templates, otherwise from
		 /// notification templates linked to this template's analysis templates. The internal
		 /// setter loads the header and stores the value without settling it.
		 /// </summary>
		 public bool HasNotifications {
			[System.Diagnostics.DebuggerStepThrough]
			get {
				if (this.SupportsNotificationRule())
					return this.GetHasNotificationRules(null);
				else
					return this.GetHasNotifications(null);
			}
			internal set {
				this.LoadHeader(false);
				this._hasNotifications = value;
			}
		}
		/// <summary>
		/// Legacy answer: true when a notification template in the database points at one of this
		/// template's analysis templates. It checks each analysis template against every template
		/// in the database, then caches the flag. A false result asks the base chain with the same
		/// cycle guard as GetHasAnalyses.
		/// </summary>
		private bool GetHasNotifications(System.Collections.Generic.HashSet<Guid> circularCheck) {
			this.LoadHeader(true);
			if (!this._hasNotificationsLoaded) {
				this._hasNotificationsLoaded = true;
				AFDatabase db = this.Database;
				if (db != null) {
					foreach (OSIsoft.AF.Analysis.AFAnalysisTemplate analTemplate in this.AnalysisTemplates) {
						foreach (OSIsoft.AF.Asset.AFElementTemplate elemTemplate in db.ElementTemplates) {
							OSIsoft.AF.Notification.AFNotificationTemplate notiTemplate = elemTemplate as OSIsoft.AF.Notification.AFNotificationTemplate;
							if (notiTemplate != null && analTemplate.Equals((AFObject)notiTemplate.AnalysisTemplate)) {
								this._hasNotifications = true;
								return true;
							}
						}
					}
				}
				this._hasNotifications = false;
			}
			var rtn = this._hasNotifications;
			if (!rtn && this.BaseTemplate != null) {
				bool createHashSet = (circularCheck == null);
				if (circularCheck == null)
					circularCheck = new HashSet<Guid>();
				if (createHashSet || !circularCheck.Contains(this.BaseTemplate.ID)) {
					circularCheck.Add(this.ID);
					rtn = this.BaseTemplate.GetHasNotifications(circularCheck);
				}
			}
			return rtn;
		}
		/// <summary>
		/// Settles the flag from NotificationRuleTemplates, which loads that collection on first
		/// use, and falls back to the base chain when the flag is false.
		/// </summary>
		private bool GetHasNotificationRules(System.Collections.Generic.HashSet<System.Guid> circularCheck = null) {
			this.LoadHeader(true);
			if (!this._hasNotificationsLoaded) {
				this._hasNotificationsLoaded = true;
				if (this.NotificationRuleTemplates.Count > 0) {
					this._hasNotifications = true;
					return true;
				}
				this._hasNotifications = false;
			}
			var rtn = this._hasNotifications;
			if (!rtn && this.BaseTemplate != null) {
				bool createHashSet = (circularCheck == null);
				if (circularCheck == null)
					circularCheck = new HashSet<Guid>();
				if (createHashSet || !circularCheck.Contains(this.BaseTemplate.ID)) {
					circularCheck.Add(this.ID);
					rtn = this.BaseTemplate.GetHasNotificationRules(circularCheck);
				}
			}
			return rtn;
		}
		/// <summary>
		/// Loads the template, then creates the dictionary lazily under the lock with a second null
		/// check, so concurrent readers share one instance.
		/// </summary>
		public System.Collections.Generic.IDictionary<System.String, System.Object> ExtendedProperties {
			[System.Diagnostics.DebuggerStepThrough]
			get {
				this.Load();
				if (this._extendedProperties == null) {
					lock (this._transactable) {
						if (this._extendedProperties == null)
							this._extendedProperties = new AFExtendedProperties(this);
					}
				}
				return this._extendedProperties;
			}
		}
		/// <summary>
		/// Before a full load the cached header string is returned; once loaded, the string is
		/// rebuilt from the Categories collection, so unsaved category edits show.
		/// </summary>
		public string CategoriesString {
			get {
				this.LoadHeader(true);
				if (!this.AFTransactable.IsLoaded)
					return AFObject.NonNullString(this._categoriesString);
				return AFCategory.BuildCategoryString(this.Categories);
			}
		}
		public AFCategories Categories {
			[System.Diagnostics.DebuggerStepThrough]
			get {
				this.Load();
				return this._categories;
			}
		}
		public AFAttributeTemplates AttributeTemplates {
			[System.Diagnostics.DebuggerStepThrough]
			get {
				return this.GetAttributeTemplates(false);
			}
		}
		/// <summary>
		/// Loads the template and creates an empty port collection if it has none, so callers never
		/// get null.
		/// </summary>
		public OSIsoft.AF.Modeling.AFPorts Ports {
			[System.Diagnostics.DebuggerStepThrough]
			get {
				this.Load();
				if (this._ports == null)
					this.CreatePortCollection();
				return this._ports;
			}
		}
		/// <summary>
		/// Needs a database; a template not yet added to one throws.
		/// </summary>
		public AFNamedCollectionList<AFReferenceType> ParentReferenceTypes {
			get {
				if (this.Database == null) 
					throw new System.InvalidOperationException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_MUST_ADD_TO_COLLECTION, FriendlyName(true, false)));
				return this.Database.ParentReferenceTypes(this.ID);
			}
		}
		/// <summary>
		/// Loaded on first read under the lock with a second null check; change events from the
		/// load are raised after the lock is released.
		/// </summary>
		public OSIsoft.AF.Analysis.AFAnalysisTemplates AnalysisTemplates
		{
			get{
				if (this._analysisTemplates == null) {
					bool raiseEvents = false;
					try {
						lock (this._transactable) {
							raiseEvents = this.InitEventItems();
							if (this._analysisTemplates == null)
								this.LoadAnalysisTemplates();
						}
					} finally {
						this.RaiseEventItems(raiseEvents);
					}
				}
				return this._analysisTemplates;
			}
		}
		public OSIsoft.AF.Notification.AFNotificationRuleTemplates NotificationRuleTemplates {
			get {
				if (this._notificationRuleTemplates == null) {
					bool raiseEvents = false;
					try {
						lock (this._transactable) {
							raiseEvents = this.InitEventItems();
							if (this._notificationRuleTemplates == null)
								this.LoadNotificationRuleTemplates();
						}
					} finally {
						this.RaiseEventItems(raiseEvents);
					}
				}
				return this._notificationRuleTemplates;
			}
		}
		public AFNamedCollectionList<AFReferenceType> ChildReferenceTypes {
			get {
				if (this.Database == null)
					throw new System.InvalidOperationException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_MUST_ADD_TO_COLLECTION, FriendlyName(true, false)));
				return this.Database.ChildReferenceTypes(this.ID);
			}
		}
		/// <summary>
		/// True when baseTemplate is this template or one of its ancestors. Example: C's base is B
		/// and B's base is A; C.IsTypeOf(A) is true and A.IsTypeOf(C) is false.
		/// </summary>
		public bool IsTypeOf(OSIsoft.AF.Asset.AFElementTemplate baseTemplate) {
			AFObject.VerifyDatabaseParameter<AFElementTemplate>("baseTemplate", this.Database, baseTemplate, false);
			return this.IsTypeOf(baseTemplate, false);
		}
		/// <summary>
		/// Obsolete wrapper returning direct derived templates only, sorted by name, with
		/// int.MaxValue as the limit.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[System.ObsoleteAttribute("Properties which can take a significant amount of time to execute have been converted to methods. Use the FindDerivedTemplates method.")]
		public AFNamedCollectionList<AFElementTemplate> DerivedTemplates {
			[System.Diagnostics.DebuggerStepThrough]
			get {
				return this.FindDerivedTemplates(false, AFSortField.Name, AFSortOrder.Ascending, int.MaxValue);
			}
		}
		/// <summary>
		/// Asks the server for templates based on this one: direct children only, or every
		/// descendant when includeIndirect is set. Results are header-only, and maxCount must be
		/// positive.
		/// </summary>
		public AFNamedCollectionList<OSIsoft.AF.Asset.AFElementTemplate> FindDerivedTemplates(bool includeIndirect, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
{
if (maxCount <= 0)
throw new System.ArgumentOutOfRangeException("maxCount", maxCount, OSIsoft.AF.Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
OSIsoft.AF.Service.dcElementTemplateCollections type =
includeIndirect ? OSIsoft.AF.Service.dcElementTemplateCollections.IndirectElementTemplates : OSIsoft.AF.Service.dcElementTemplateCollections.ElementTemplate;
bool alreadyCheckedOut;
DateTime modifyDate;
OSIsoft.AF.Service.dcElementTemplateHeader[] headers;
using (OSIsoft.AF.Support.AFSerialProxy proxy = this.GetProxy(false)) {
headers = proxy.GetElementTemplateList(type, this, DateTime.MinValue, sortField, sortOrder, maxCount, out alreadyCheckedOut, out modifyDate);
}
return new AFNamedCollectionList<OSIsoft.AF.Asset.AFElementTemplate>(AFIdentity.ElementTemplate,
AFCollectionType.ServerCollection, this, headers);
}
		/// <summary>
		/// Lists the objects built from this template, according to its instance type. Elements,
		/// models and unlisted types use FindElementsByTemplate with paging and its total. Event
		/// frames pass startIndex to the server, which also returns totalCount. Transfers,
		/// notifications and cases ignore startIndex and report totalCount as the number of items
		/// returned.
		/// </summary>
		public AFNamedCollectionList<AFBaseElement> FindInstantiatedElements(bool includeDerived, AFSortField sortField, AFSortOrder sortOrder, int startIndex, int maxCount, out int totalCount)
{
if (maxCount <= 0)
throw new System.ArgumentOutOfRangeException("maxCount", maxCount, OSIsoft.AF.Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
var list = new AFNamedCollectionList<AFBaseElement>(AFIdentity.BaseElement, this);
bool alreadyCheckedOut;
DateTime modifyDate;
switch (this._instanceType) {
case OSIsoft.AF.Service.dcBaseElementType.Element:
case OSIsoft.AF.Service.dcBaseElementType.Model:
default:
foreach (AFBaseElement elem in AFElement.FindElementsByTemplate(this.Database, null, this, includeDerived, sortField, sortOrder, startIndex, maxCount, out totalCount))
list.Add(elem);
break;
case OSIsoft.AF.Service.dcBaseElementType.EventFrame:
OSIsoft.AF.Service.dcEventFrameCollections efType = includeDerived ?
OSIsoft.AF.Service.dcEventFrameCollections.DerivedEventFramesIndirect : OSIsoft.AF.Service.dcEventFrameCollections.DerivedEventFrames;
OSIsoft.AF.Service.dcEventFrameHeader[] efHeaders;
using (OSIsoft.AF.Support.AFSerialProxy proxy = this.GetProxy(false)) {
efHeaders = proxy.GetEventFrameList(efType, this, (DateTime)OSIsoft.AF.Time.AFTime.MinValue, null, startIndex,
sortField, sortOrder, maxCount, true, out alreadyCheckedOut, out modifyDate, out totalCount);
}
var eventFrames = new AFNamedCollectionList<OSIsoft.AF.EventFrame.AFEventFrame>(AFIdentity.EventFrame,
AFCollectionType.ServerCollection, this, efHeaders);
foreach (AFBaseElement elem in eventFrames) 
list.Add(elem);
break;
case OSIsoft.AF.Service.dcBaseElementType.Transfer:
OSIsoft.AF.Service.dcTransferCollections xferType = includeDerived ?
OSIsoft.AF.Service.dcTransferCollections.DerivedTransfersIndirect : OSIsoft.AF.Service.dcTransferCollections.DerivedTransfers;
OSIsoft.AF.Service.dcTransferHeader[] xferHeaders;
using (OSIsoft.AF.Support.AFSerialProxy proxy = this.GetProxy(false)) {
xferHeaders = proxy.GetTransferList(xferType, this, (DateTime)OSIsoft.AF.Time.AFTime.MinValue,
sortField, sortOrder, maxCount, out alreadyCheckedOut, out modifyDate);
}
var transfers = new AFNamedCollectionList<OSIsoft.AF.EventFrame.AFTransfer>(AFIdentity.Transfer, AFCollectionType.ServerCollection, this, xferHeaders);
totalCount = transfers.Count;
foreach (AFBaseElement elem in transfers)
list.Add(elem);
break;
case OSIsoft.AF.Service.dcBaseElementType.Notification:
OSIsoft.AF.Service.dcNotificationCollections notiType = includeDerived ?
OSIsoft.AF.Service.dcNotificationCollections.DerivedNotificationsIndirect : OSIsoft.AF.Service.dcNotificationCollections.DerivedNotifications;
OSIsoft.AF.Service.dcNotificationHeader[] notiHeaders;
using (OSIsoft.AF.Support.AFSerialProxy proxy = this.GetProxy(false)) {
notiHeaders = proxy.GetNotificationList(notiType, this, (DateTime)OSIsoft.AF.Time.AFTime.MinValue,
sortField, sortOrder, maxCount, out alreadyCheckedOut, out modifyDate);
}
var notifications = new AFNamedCollectionList<OSIsoft.AF.Notification.AFNotification>(AFIdentity.Notification, AFCollectionType.ServerCollection, this, notiHeaders);
totalCount = notifications.Count;
foreach (AFBaseElement elem in notifications)
list.Add(elem);
break;
case OSIsoft.AF.Service.dcBaseElementType.Case:
OSIsoft.AF.Service.dcCaseCollections caseType = includeDerived ?
OSIsoft.AF.Service.dcCaseCollections.DerivedCasesIndirect : OSIsoft.AF.Service.dcCaseCollections.DerivedCases;
OSIsoft.AF.Service.dcCaseHeader[] caseHeaders;
using (OSIsoft.AF.Support.AFSerialProxy proxy = this.GetProxy(false)) {
caseHeaders = proxy.GetCaseList(caseType, this, (DateTime)OSIsoft.AF.Time.AFTime.MinValue,
sortField, sortOrder, maxCount, out alreadyCheckedOut, out modifyDate);
}
var cases = new AFNamedCollectionList<OSIsoft.AF.Analysis.AFCase>(AFIdentity.Case, AFCollectionType.ServerCollection, this, caseHeaders);
totalCount = cases.Count;
foreach (AFBaseElement elem in cases)
list.Add(elem);
break;
}
return list;
}
		/// <summary>
		/// Convenience overload starting at index 0 and discarding the total.
		/// </summary>
		public AFNamedCollectionList<AFBaseElement> FindInstantiatedElements(bool includeDerived, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
{
int unusedTotalCount;
return this.FindInstantiatedElements(includeDerived, sortField, sortOrder, 0, maxCount, out unusedTotalCount);
}
		/// <summary>
		/// The GetAll methods merge this template's items with its ancestors'. A name already in
		/// the list wins, so a derived item hides a base item of the same name, and deleted items
		/// are skipped.
		/// </summary>
		public AFNamedCollectionList<OSIsoft.AF.Analysis.AFAnalysisTemplate> GetAllAnalysisTemplates() {
			return GetAllTargetedTemplates<OSIsoft.AF.Analysis.AFAnalysisTemplate>();
		}
		public AFNamedCollectionList<OSIsoft.AF.Notification.AFNotificationRuleTemplate> GetAllNotificationRuleTemplates() {
			return GetAllTargetedTemplates<OSIsoft.AF.Notification.AFNotificationRuleTemplate>();
		}
		public AFNamedCollectionList<AFAttributeTemplate> GetAllAttributeTemplates() {
			AFNamedCollectionList<AFAttributeTemplate> list = new AFNamedCollectionList<AFAttributeTemplate>(AFIdentity.AttributeTemplate);
			AddAllAttributeTemplatesToList(list, null);
			return list;
		}
		public AFNamedCollectionList<AFCategory> GetAllCategories() {
			AFNamedCollectionList<AFCategory> list = new AFNamedCollectionList<AFCategory>();
			AddAllCategoriesToList(list, null);
			return list;
		}
		/// <summary>
		/// Example: this template's string is 'B;A' and its base's is 'A;C'. The list [B, A, A, C]
		/// is sorted to [A, A, B, C], the repeated A is skipped, and the result is 'A;B;C;'. The
		/// resolver list stops at a template seen before. The duplicate check is exact, so names
		/// differing only in case both remain.
		/// </summary>
		public string GetAllCategoriesString() {
			System.Collections.Generic.List<System.String> list = new System.Collections.Generic.List<System.String>();
			OSIsoft.AF.Asset.AFElementTemplate parentTemplate = this;
			AFNamedCollectionList<AFElementTemplate> resolver = new AFNamedCollectionList<OSIsoft.AF.Asset.AFElementTemplate>(AFIdentity.ElementTemplate);
			while (parentTemplate != null && !resolver.Contains(parentTemplate)) {
				if (!string.IsNullOrEmpty(parentTemplate.CategoriesString))
					list.AddRange(parentTemplate.CategoriesString.Split(';'));
				resolver.Add(parentTemplate);
				parentTemplate = parentTemplate.BaseTemplate;
			}
			if (list.Count <= 0)
				return string.Empty;
			list.Sort();
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			string lastName = null;
			foreach (string category in list) {
				if (string.IsNullOrEmpty(category) || category == lastName) continue;
				sb.Append(category);
				lastName = category;
				sb.Append(';');
			}
			return sb.ToString();
		}
		public AFNamedCollectionList<OSIsoft.AF.Modeling.AFPort> GetAllPorts() {
			AFNamedCollectionList<OSIsoft.AF.Modeling.AFPort> list = new AFNamedCollectionList<OSIsoft.AF.Modeling.AFPort>(AFIdentity.Port);
			AddAllPortsToList(list, null);
			return list;
		}
		/// <summary>
		/// Reads the current defaults and lets the static CreateDefaultPorts find or add the ports
		/// the element type needs. The results are written back through the setters, which check
		/// the template out only when a default actually changes.
		/// </summary>
		public void CreateDefaultPorts() {
			bool raiseEvents = this.InitEventItems();
			try {
				OSIsoft.AF.Modeling.AFPort inPort = this.DefaultInputPort;
				OSIsoft.AF.Modeling.AFPort outPort = this.DefaultOutputPort;
				OSIsoft.AF.Modeling.AFPort undPort = this.DefaultUndirectedPort;
				AFElementTemplate.CreateDefaultPorts(this.Type, this.Ports, ref inPort, ref outPort, ref undPort);
				this.DefaultInputPort = inPort;
				this.DefaultOutputPort = outPort;
				this.DefaultUndirectedPort = undPort;
			} finally {
				this.RaiseEventItems(raiseEvents);
			}
		}
		/// <summary>
		/// Searches the merged top-level attribute templates, each followed depth-first by its
		/// children; the first one whose Trait equals the given trait wins.
		/// </summary>
		public AFAttributeTemplate GetAttributeTemplateByTrait(AFAttributeTrait trait) {
			if (trait == null)
				throw new System.ArgumentNullException("trait");
			foreach (AFAttributeTemplate child in this.GetAllAttributeTemplates()) {
				if (trait.Equals(child.Trait))
					return child;
				if (child.HasChildren) {
					AFAttributeTemplate found = GetAttributeTemplateByTraitInternal(child.AttributeTemplates, trait);
					if (found != null)
						return found;
				}
			}
			return null;
		}
		/// <summary>
		/// Collects every merged attribute template at any depth whose trait is in traits, parents
		/// before their children; an empty traits collection gives an empty list.
		/// </summary>
		public System.Collections.Generic.IList<AFAttributeTemplate> GetAttributeTemplatesByTrait(System.Collections.Generic.ICollection<AFAttributeTrait> traits) {
			if (traits == null)
				throw new System.ArgumentNullException("traits");
			System.Collections.Generic.List<AFAttributeTemplate> list = new System.Collections.Generic.List<AFAttributeTemplate>();
			if (traits.Count > 0) {
				foreach (AFAttributeTemplate child in this.GetAllAttributeTemplates()) {
					if(child.Trait != null && traits.Contains(child.Trait))
						list.Add(child);
					if (child.HasChildren)
						GetAttributeTemplatesByTraitInternal(child.AttributeTemplates, list, traits);
				}
			}
			return list;
		}
		/// <summary>
		/// _baseTemplateOrID holds either a Guid still to be resolved or the resolved template. The
		/// getter reads the ID from either form. The setter clears it for Guid.Empty and replaces
		/// it only when the ID differs, so a resolved object for the same ID is kept.
		/// </summary>
		private System.Guid BaseTemplateID {
			get {
				object btoi = this._baseTemplateOrID;
				if (btoi is System.Guid) 
					return (System.Guid)btoi;
				return (btoi as AFElementTemplate)?.ID ?? System.Guid.Empty;
			}
			set {
				if(value == System.Guid.Empty)
					this._baseTemplateOrID = null;
				else {
					if(this.BaseTemplateID != value)
						this._baseTemplateOrID = value;
				}
			}
		}
		internal AFAttributeTemplates GetAttributeTemplates(bool inLoad) {
			if (!inLoad)
				this.Load();
			return this._attributeTemplates;
		}
		/// <summary>
		/// Same merge rule as GetAllAttributeTemplates, applied to analysis templates.
		/// </summary>
		private void AddAllAnalysisTemplatesToList(AFNamedCollectionList<OSIsoft.AF.Analysis.AFAnalysisTemplate> list,
				System.Collections.Generic.HashSet<Guid> circularCheck) {
			bool hasAnyEntries = list.Count > 0;
			foreach (OSIsoft.AF.Analysis.AFAnalysisTemplate child in this.AnalysisTemplates) {
				OSIsoft.AF.Analysis.AFAnalysisTemplate nameCheck = hasAnyEntries ? list[child.Name] : null;
				if (nameCheck == null && !child.IsDeleted)
					list.Add(child);
			}
			if (this.BaseTemplate != null) {
				if (circularCheck == null || !circularCheck.Contains(this.BaseTemplate.ID)) {
					if (circularCheck == null)
						circularCheck = new HashSet<Guid>();
					circularCheck.Add(this.ID);
					this.BaseTemplate.AddAllAnalysisTemplatesToList(list, circularCheck);
				}
			}
		}
		private void AddAllNotificationRuleTemplatesToList(AFNamedCollectionList<OSIsoft.AF.Notification.AFNotificationRuleTemplate> list, System.Collections.Generic.HashSet<System.Guid> circularCheck) {
			bool hasAnyEntries = list.Count > 0;
			foreach (OSIsoft.AF.Notification.AFNotificationRuleTemplate child in this.NotificationRuleTemplates) {
				OSIsoft.AF.Notification.AFNotificationRuleTemplate nameCheck = hasAnyEntries ? list[child.Name] : null;
				if (nameCheck == null && !child.IsDeleted)
					list.Add(child);
			}
			if (this.BaseTemplate != null) {
				if (circularCheck == null || !circularCheck.Contains(this.BaseTemplate.ID)) {
					if (circularCheck == null)
						circularCheck = new HashSet<Guid>();
					circularCheck.Add(this.ID);
					this.BaseTemplate.AddAllNotificationRuleTemplatesToList(list, circularCheck);
				}
			}
		}
		private AFNamedCollectionList<T> GetAllTargetedTemplates<T>(bool inLoad = false) where T : AFObject, IAFNamedObject {
			AFNamedCollectionList<T> list = new AFNamedCollectionList<T>();
			AddAllTargetedTemplatesToList<T>(list, inLoad, null);
			return list;
		}
		/// <summary>
		/// Maps a targeted template type to the matching collection, loading it through its
		/// property; any other type gives null.
		/// </summary>
		private OSIsoft.AF.Support.IAFTargetedCollection GetTargetedTemplates(System.Type type) {
			if(type == typeof(OSIsoft.AF.Notification.AFNotificationRuleTemplate))
				return this.NotificationRuleTemplates;
			else if(type == typeof(OSIsoft.AF.Analysis.AFAnalysisTemplate)) 
				return this.AnalysisTemplates;
			return null;
		}
		private bool HasTargetedTemplates(System.Type type) {
			if(type == typeof(OSIsoft.AF.Analysis.AFAnalysisTemplate))
				return HasAnalyses;
			else if (type == typeof(OSIsoft.AF.Notification.AFNotificationRuleTemplate))
				return HasNotifications;
			return false;
		}
		/// <summary>
		/// Generic merge behind GetAllTargetedTemplates. With inLoad set, a template whose
		/// HasAnalyses or HasNotifications answer is false is skipped without reading its
		/// collection, and the base chain is still visited.
		/// </summary>
		private void AddAllTargetedTemplatesToList<T>(AFNamedCollectionList<T> list, bool inLoad, System.Collections.Generic.HashSet<Guid> circularCheck) 
								where T : AFObject, IAFNamedObject {
			bool hasAnyEntries = list.Count > 0;
			if (!inLoad || HasTargetedTemplates(typeof(T))) {
				System.Collections.IEnumerable tempColl = (System.Collections.IEnumerable)GetTargetedTemplates(typeof(T));
				foreach (object item in tempColl) {
					T child = item as T;
					T nameCheck = hasAnyEntries ? list[child.Name] : null;
					if (nameCheck == null && !child.IsDeleted)
						list.Add(child);
				}
			}
			if (BaseTemplate != null) {
				if (circularCheck == null || !circularCheck.Contains(this.BaseTemplate.ID)) {
					if (circularCheck == null)
						circularCheck = new HashSet<Guid>();
					circularCheck.Add(ID);
					this.BaseTemplate.AddAllTargetedTemplatesToList<T>(list, inLoad, circularCheck);
				}
			}
		}
		private void AddAllAttributeTemplatesToList(AFNamedCollectionList<AFAttributeTemplate> list, System.Collections.Generic.HashSet<Guid> circularCheck) {
			bool hasAnyEntries = list.Count > 0;
			foreach (AFAttributeTemplate child in this.AttributeTemplates) {
				AFAttributeTemplate nameCheck = hasAnyEntries ? list[child.Name] : null;
				if(nameCheck == null && !child.IsDeleted)
					list.Add(child);
			}
			if (this.BaseTemplate != null) {
				if (circularCheck == null || !circularCheck.Contains(this.BaseTemplate.ID)) {
					if (circularCheck == null)
						circularCheck = new HashSet<Guid>();
					circularCheck.Add(this.ID);
					this.BaseTemplate.AddAllAttributeTemplatesToList(list, circularCheck);
				}
			}
		}
		/// <summary>
		/// Before a full load, categories come from _categoriesString, with each name resolved in
		/// the database's element categories, so the template must then belong to a database. After
		/// a full load they come from the Categories collection.
		/// </summary>
		private void AddAllCategoriesToList(AFNamedCollectionList<AFCategory> list, System.Collections.Generic.HashSet<Guid> circularCheck) {
			bool hasAnyEntries = (list.Count > 0);
			if (this.AFTransactable.IsLoaded == false) {
				if (!System.String.IsNullOrEmpty(this._categoriesString)) {
					foreach (string catName in this._categoriesString.Split(';')) {
						AFCategory nameCheck = hasAnyEntries ? list[catName] : null;
						if (nameCheck == null) {
							AFCategory cat = this.Database.ElementCategories[catName];
							if (cat != null && !cat.IsDeleted)
								list.Add(cat);
						}
					}
				}
			} else {
				foreach (AFCategory child in this.Categories) {
					AFCategory nameCheck = hasAnyEntries ? list[child.Name] : null;
					if (nameCheck == null && !child.IsDeleted)
						list.Add(child);
				}
			}
			if (this.BaseTemplate != null) {
				if (circularCheck == null || !circularCheck.Contains(this.BaseTemplate.ID)) {
					if (circularCheck == null)
						circularCheck = new HashSet<Guid>();
					circularCheck.Add(this.ID);
					this.BaseTemplate.AddAllCategoriesToList(list, circularCheck);
				}
			}
		}
		private void AddAllPortsToList(AFNamedCollectionList<OSIsoft.AF.Modeling.AFPort> list, System.Collections.Generic.HashSet<Guid> circularCheck) {
			bool hasAnyEntries = list.Count > 0;
			foreach (OSIsoft.AF.Modeling.AFPort child in this.Ports) {
				OSIsoft.AF.Modeling.AFPort nameCheck = hasAnyEntries ? list[child.Name] : null;
				if (nameCheck == null && !child.IsDeleted)
					list.Add(child);
			}
			if (this.BaseTemplate != null) {
				if (circularCheck == null || !circularCheck.Contains(this.BaseTemplate.ID)) {
					if (circularCheck == null)
						circularCheck = new HashSet<Guid>();
					circularCheck.Add(this.ID);
					this.BaseTemplate.AddAllPortsToList(list, circularCheck);
				}
			}
		}
		/// <summary>
		/// Throws unless this template's instance type fits requiredInstanceType. An exact match
		/// passes. When the required type is AFElement or derives from it, the requirement widens
		/// to AFElement, and any instance type equal to or derived from AFElement passes. A null
		/// instance type skips the check.
		/// </summary>
		internal void CheckInstanceType(string paramName, System.Type requiredInstanceType) {
			if (this.InstanceType != null) {
				bool found = this.InstanceType == requiredInstanceType;
				if (!found)
				{
					if (requiredInstanceType == OSIsoft.AF.Asset.AFElementTemplate.ElementType || requiredInstanceType.IsSubclassOf(OSIsoft.AF.Asset.AFElementTemplate.ElementType))
					{
						requiredInstanceType = OSIsoft.AF.Asset.AFElementTemplate.ElementType;
						found = this.InstanceType == requiredInstanceType || this.InstanceType.IsSubclassOf(requiredInstanceType);
					}
				}
				if (!found)
					throw new System.ArgumentException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_INVALID_TEMPLATE_INSTANCETYPE, this.FriendlyName(true, false), requiredInstanceType, this.InstanceType), paramName);
			}
		}
		/// <summary>
		/// Used for new templates only: if the proposed base's instance type does not fit under the
		/// same widening rule, this template takes the base's InstanceType and Type through their
		/// setters.
		/// </summary>
		private void FixInstanceTypeFromProposedBaseTemplate(AFElementTemplate baseTemplate) {
			if(InstanceType != null && baseTemplate != null) {
				System.Type btInstType = baseTemplate.InstanceType;
				bool matched = InstanceType == btInstType;
				if (!matched) {
					if (btInstType == ElementType || btInstType.IsSubclassOf(ElementType)) {
						btInstType = ElementType;
						matched = InstanceType == btInstType || InstanceType.IsSubclassOf(btInstType);
					}
				}
				if (!matched) {
					InstanceType = baseTemplate.InstanceType;
					Type = baseTemplate.Type;
				}
			}
		}
		/// <summary>
		/// Walks up from this template comparing each level with baseTemplate; it ends at the top
		/// of the chain or when the walk comes back to this template.
		/// </summary>
		internal bool IsTypeOf(OSIsoft.AF.Asset.AFElementTemplate baseTemplate, bool inLoad) {
			if (baseTemplate == null)
				return false;
			// Verify that this is the base template of self or any ancestor
			OSIsoft.AF.Asset.AFElementTemplate parentTemplate = this;
			do {
				if (baseTemplate.Equals((AFObject)parentTemplate))
					return true;
				parentTemplate = parentTemplate.GetBaseTemplate(inLoad);
			} while (parentTemplate != null && parentTemplate != this);
			return false;
		}
		/// <summary>
		/// True when the analysis template targets a template in this chain before commonTemplate
		/// is reached. It is also true when newTemplate's chain, before commonTemplate, holds a
		/// different same-named template that would override it. Finding the template itself there
		/// gives false, and with no commonTemplate the first walk is skipped.
		/// </summary>
		internal bool IsTargetOfOrOverridden(OSIsoft.AF.Analysis.AFAnalysisTemplate target,
				OSIsoft.AF.Asset.AFElementTemplate commonTemplate, OSIsoft.AF.Asset.AFElementTemplate newTemplate) {
			if (target == null)
				return false;
			OSIsoft.AF.Asset.AFElementTemplate targetElemTemplate = target.GetTarget(false);
			if (targetElemTemplate == null)
				return false;
			// Walk this object's hierarchy until we reach: the end, the common template, or an overridden target
			OSIsoft.AF.Asset.AFElementTemplate curTemplate = this;
			if (commonTemplate != null) {
				while (curTemplate != null && !curTemplate.Equals((AFObject)commonTemplate)) {
					if (targetElemTemplate.Equals((AFObject)curTemplate))
						return true;
					curTemplate = curTemplate.GetBaseTemplate(false);
				}
			}
			// Must also check the new (if any) template's hierarchy because it might have overridden us
			curTemplate = newTemplate;
			while (curTemplate != null && !curTemplate.Equals((AFObject)commonTemplate)) {
				OSIsoft.AF.Analysis.AFAnalysisTemplate templateNamed = curTemplate.AnalysisTemplates[target.Name];
				if (target.Equals((AFObject)templateNamed))
					return false;
				else if(templateNamed != null)
					return true;
				curTemplate = curTemplate.GetBaseTemplate(false);
			}
			return false;
		}
		/// <summary>
		/// Same test for notification rule templates.
		/// </summary>
		internal bool IsTargetOfOrOverridden(OSIsoft.AF.Notification.AFNotificationRuleTemplate notificationTemplate,
				OSIsoft.AF.Asset.AFElementTemplate commonTemplate, OSIsoft.AF.Asset.AFElementTemplate newTemplate) {
			if (notificationTemplate == null)
				return false;
			OSIsoft.AF.Asset.AFElementTemplate targetElemTemplate = notificationTemplate.GetTarget(false);
			if (targetElemTemplate == null)
				return false;
			// Walk this object's hierarchy until we reach: the end, the common template, or an overridden target
			OSIsoft.AF.Asset.AFElementTemplate curTemplate = this;
			if (commonTemplate != null) {
				while (curTemplate != null && !curTemplate.Equals((AFObject)commonTemplate)) {
					if (targetElemTemplate.Equals((AFObject)curTemplate))
						return true;
					curTemplate = curTemplate.GetBaseTemplate(false);
				}
			}
			// Must also check the new (if any) template's hierarchy because it might have overridden us
			curTemplate = newTemplate;
			while (curTemplate != null && !curTemplate.Equals((AFObject)commonTemplate)) {
				OSIsoft.AF.Notification.AFNotificationRuleTemplate templateNamed = curTemplate.NotificationRuleTemplates[notificationTemplate.Name];
				if (notificationTemplate.Equals((AFObject)templateNamed))
					return false;
				else if (templateNamed != null)
					return true;
				curTemplate = curTemplate.GetBaseTemplate(false);
			}
			return false;
		}
		/// <summary>
		/// Returns the nearest template in this chain that baseTemplate derives from. Example: this
		/// is C with chain C, B, A, and baseTemplate is D with base B. D does not derive from C but
		/// does from B, so B is returned.
		/// </summary>
		internal OSIsoft.AF.Asset.AFElementTemplate FindCommonBaseTemplate(OSIsoft.AF.Asset.AFElementTemplate baseTemplate) {
			if (baseTemplate == null)
				return null;
			OSIsoft.AF.Asset.AFElementTemplate curTemplate = this;
			// Check each level of this object's hierarchy against base template
			do {
				if (baseTemplate.IsTypeOf(curTemplate, false))
					return curTemplate;
				curTemplate = curTemplate.GetBaseTemplate(false);
			} while (curTemplate != null && curTemplate != this);
			return null;
		}
		/// <summary>
		/// True when the attribute template's owner is reached before any nearer template defines
		/// the same name. Example: C's base B owns 'Speed', but C defines 'Speed' too. The walk
		/// starts at C, finds that name and returns false.
		/// </summary>
		internal bool HasAttribute(AFAttributeTemplate attrTemplate) {
			if (attrTemplate == null)
				return false;
			OSIsoft.AF.Asset.AFElementTemplate parentTemplate = this;
			do {
				if (parentTemplate.Equals((AFObject)attrTemplate.ElementTemplate))
					return true;
				if (parentTemplate.AttributeTemplates.Contains(attrTemplate.Name))
					return false;   // Name was overridden so we don't actually see the targeted attribute
				parentTemplate = parentTemplate.GetBaseTemplate(false);
			} while (parentTemplate != null && parentTemplate != this);
			return false;
		}
		/// <summary>
		/// Resolves a reference held as a template object or a Guid and caches the result back
		/// through the ref. Outside loading, a deleted template object is looked up again by ID in
		/// the database; if found, it replaces the stored value, otherwise the ID is stored. A Guid
		/// is looked up in the database, then on the server at the owner's query date. An
		/// unresolved Guid is replaced by null.
		/// </summary>
		internal static OSIsoft.AF.Asset.AFElementTemplate GetTemplate(AFObject owner, ref object templateOrID, bool inLoad = false) {
			if (owner == null || templateOrID == null)
				return null;
			AFDatabase database = owner.MyDatabase;
			OSIsoft.AF.Asset.AFElementTemplate template = templateOrID as OSIsoft.AF.Asset.AFElementTemplate;
			if (!inLoad && template != null && template.IsDeleted && database != null) {
				templateOrID = template.ID;
				template = database.ElementTemplates[template.ID];
				if (template != null)
					templateOrID = template;
				return template;
			}
			if (template != null)
				return template;
			if (templateOrID is System.Guid) {
				System.Guid id = (System.Guid)templateOrID;
				if (id != System.Guid.Empty) {
					if (database != null)
						template = database.ElementTemplates[id];
					if (template == null) {
						OSIsoft.AF.Time.AFTime date = OSIsoft.AF.Asset.AFVersion.GetQueryDate(owner);
						template = FindElementTemplate(owner.PISystem, id, (object)date);
					}
					if (template != null)
						templateOrID = template;
					else
						templateOrID = null;
					return template;
				}
			}
			return null;
		}
		/// <summary>
		/// Returns the deferred object, except that a deleted one reads as null outside loading.
		/// </summary>
		internal static OSIsoft.AF.Asset.AFElementTemplate GetTemplate(ref OSIsoft.AF.Support.AFDeferredObject<AFElementTemplate> deferredTemplate, bool inLoad) {
			OSIsoft.AF.Asset.AFElementTemplate elemTemp = deferredTemplate.Object;
			if (!inLoad && deferredTemplate.IsDeleted)
				return null;
			return elemTemp;
		}
		/// <summary>
		/// Loads the header first unless loading, so the stored base ID is current.
		/// </summary>
		private OSIsoft.AF.Asset.AFElementTemplate GetBaseTemplate(bool inLoad) {
			if (!inLoad)
				LoadHeader(true);
			return GetTemplate(this, ref this._baseTemplateOrID, inLoad);
		}
		/// <summary>
		/// True if this template or any ancestor has a non-empty category string, using the same
		/// visited-ID guard as the other chain walks.
		/// </summary>
		internal bool HasCategoryOrInheritedCategory(System.Collections.Generic.HashSet<Guid> circularCheck) {
			if (!String.IsNullOrEmpty(this.CategoriesString))
				return true;
			if (this.BaseTemplate != null) {
				if (circularCheck == null || !circularCheck.Contains(this.BaseTemplate.ID)) {
					if (circularCheck == null)
						circularCheck = new HashSet<Guid>();
					circularCheck.Add(this.ID);
					return this.BaseTemplate.HasCategoryOrInheritedCategory(circularCheck);
				}
			}
			return false;
		}
		/// <summary>
		/// Nearest analysis template of this name in this template or its ancestors; the walk stops
		/// on reaching this template again or after 1000 steps.
		/// </summary>
		internal OSIsoft.AF.Analysis.AFAnalysisTemplate FindAnalysisTemplate(string name) {
			int count = 0;   // Some protection against circular references
			OSIsoft.AF.Analysis.AFAnalysisTemplate template = this.AnalysisTemplates[name];
			if (template != null)
				return template;
			for (OSIsoft.AF.Asset.AFElementTemplate parentTemplate = this.BaseTemplate; parentTemplate != null && parentTemplate != this && count < 1000; parentTemplate = parentTemplate.BaseTemplate, ++count) {
				template = parentTemplate.AnalysisTemplates[name];
				if (template != null)
					return template;
			}
			return null;
		}
		/// <summary>
		/// Nearest non-null default attribute up the chain, with the same 1000-step limit; the
		/// three port finders below follow the same pattern.
		/// </summary>
		internal AFAttributeTemplate FindDefaultAttribute() {
			int count = 0;	// Some protection against circular references
			AFAttributeTemplate attrTemplate = this.DefaultAttribute;
			if (attrTemplate != null)
				return attrTemplate;
			for (OSIsoft.AF.Asset.AFElementTemplate parentTemplate = this.BaseTemplate; parentTemplate != null && parentTemplate != this && count < 1000; parentTemplate = parentTemplate.BaseTemplate, ++count) {
				if (parentTemplate.DefaultAttribute != null)
					return parentTemplate.DefaultAttribute;
			}
			return null;
		}
		internal OSIsoft.AF.Modeling.AFPort FindDefaultInputPort() {
			int count = 0;   // Some protection against circular references
			OSIsoft.AF.Modeling.AFPort port = this.DefaultInputPort;
			if (port != null)
				return port;
			for (OSIsoft.AF.Asset.AFElementTemplate parentTemplate = this.BaseTemplate; parentTemplate != null && parentTemplate != this && count < 1000; parentTemplate = parentTemplate.BaseTemplate, ++count) {
				if (parentTemplate.DefaultInputPort != null)
					return parentTemplate.DefaultInputPort;
			}
			return null;
		}
		internal OSIsoft.AF.Modeling.AFPort FindDefaultOutputPort() {
			int count = 0;   // Some protection against circular references
			OSIsoft.AF.Modeling.AFPort port = this.DefaultOutputPort;
			if (port != null)
				return port;
			for (OSIsoft.AF.Asset.AFElementTemplate parentTemplate = this.BaseTemplate; parentTemplate != null && parentTemplate != this && count < 1000; parentTemplate = parentTemplate.BaseTemplate, ++count) {
				if (parentTemplate.DefaultOutputPort != null)
					return parentTemplate.DefaultOutputPort;
			}
			return null;
		}
		internal OSIsoft.AF.Modeling.AFPort FindDefaultUndirectedPort() {
			int count = 0;   // Some protection against circular references
			OSIsoft.AF.Modeling.AFPort port = this.DefaultUndirectedPort;
			if (port != null)
				return port;
			for (OSIsoft.AF.Asset.AFElementTemplate parentTemplate = this.BaseTemplate; parentTemplate != null && parentTemplate != this && count < 1000; parentTemplate = parentTemplate.BaseTemplate, ++count) {
				if (parentTemplate.DefaultUndirectedPort != null)
					return parentTemplate.DefaultUndirectedPort;
			}
			return null;
		}
		/// <summary>
		/// Maps the server's base element type to the .NET type exposed as InstanceType; Element
		/// and any unlisted value map to AFElement.
		/// </summary>
		internal static System.Type ConvertInstanceType(OSIsoft.AF.Service.dcBaseElementType beType) {
			switch (beType) {
				case OSIsoft.AF.Service.dcBaseElementType.Model:
					return AFElementTemplate.ModelType;
				case OSIsoft.AF.Service.dcBaseElementType.Transfer:
					return AFElementTemplate.TransferType;
				case OSIsoft.AF.Service.dcBaseElementType.Notification:
					return AFElementTemplate.NotificationType;
				case OSIsoft.AF.Service.dcBaseElementType.Case:
					return AFElementTemplate.CaseType;
				case OSIsoft.AF.Service.dcBaseElementType.EventFrame:
					return AFElementTemplate.EventFrameType;		
				default:
					return AFElementTemplate.ElementType;
			}
		}
		/// <summary>
		/// Ensures the default ports an element type needs. It reuses the given default, else a
		/// port with the resource default name, else adds one with a description and direction.
		/// Node, Flow and Transfer get input and output ports, and Measurement, Node and Flow get
		/// an undirected port. Example: Flow gets in and out ports accepting Node or Boundary once
		/// each, plus an undirected port accepting Measurement.
		/// </summary>
		internal static void CreateDefaultPorts(AFElementType type, OSIsoft.AF.Modeling.AFPorts ports, ref OSIsoft.AF.Modeling.AFPort defaultInputPort,
				ref OSIsoft.AF.Modeling.AFPort defaultOutputPort, ref OSIsoft.AF.Modeling.AFPort defaultUndirectedPort) {
			OSIsoft.AF.Modeling.AFPort port = null;
			switch (type) {
				case AFElementType.Node:
				case AFElementType.Flow:
				case AFElementType.Transfer:
					port = defaultInputPort;
					if (port == null) {
						port = ports[OSIsoft.AF.Properties.Resources.DEFAULT_PORT_IN];
						if (port == null) {
							port = ports.Add(OSIsoft.AF.Properties.Resources.DEFAULT_PORT_IN);
							port.Description = OSIsoft.AF.Properties.Resources.DEFAULT_PORT_IN_DESCRIPTION;
							port.Type = OSIsoft.AF.Modeling.AFPortType.Input;
						}
						defaultInputPort = port;
					}
					if (port != null) {
						// Allowed connections are applied on every call, even to existing ports:
						// Flow and Transfer ports accept Node or Boundary with one connection,
						// Node ports accept Flow or Transfer.
						if (type == AFElementType.Flow || type == AFElementType.Transfer) {
							port.AllowedElementTypes = AFElementType.Node | AFElementType.Boundary;
							if (port.MaxConnections != 1)
								port.MaxConnections = 1;
						} else {
							port.AllowedElementTypes = AFElementType.Flow | AFElementType.Transfer;
						}
					}
					port = defaultOutputPort;
					if (port == null) {
						port = ports[OSIsoft.AF.Properties.Resources.DEFAULT_PORT_OUT];
						if (port == null) {
							port = ports.Add(OSIsoft.AF.Properties.Resources.DEFAULT_PORT_OUT);
							port.Description = OSIsoft.AF.Properties.Resources.DEFAULT_PORT_OUT_DESCRIPTION;
							port.Type = OSIsoft.AF.Modeling.AFPortType.Output;
						}
						defaultOutputPort = port;
					}
					if (port != null) {
						if (type == AFElementType.Flow || type == AFElementType.Transfer) {
							port.AllowedElementTypes = AFElementType.Node | AFElementType.Boundary;
							if (port.MaxConnections != 1)
								port.MaxConnections = 1;
						} else {
							port.AllowedElementTypes = AFElementType.Flow | AFElementType.Transfer;
						}
				}
				break;
			}
			switch (type) {
			case AFElementType.Measurement:
			case AFElementType.Node:
			case AFElementType.Flow:
				port = defaultUndirectedPort;
				if (port == null) {
					port = ports[OSIsoft.AF.Properties.Resources.DEFAULT_PORT_UNDIRECTED];
					if (port == null) {
						port = ports.Add(OSIsoft.AF.Properties.Resources.DEFAULT_PORT_UNDIRECTED);
						port.Description = OSIsoft.AF.Properties.Resources.DEFAULT_PORT_UNDIRECTED_DESCRIPTION;
						port.Type = OSIsoft.AF.Modeling.AFPortType.Undirected;
					}
					defaultUndirectedPort = port;
				}
				if (port != null) {
					// A Measurement's undirected port connects once to a Node or Flow; the
					// undirected ports of Node and Flow accept Measurement.
					if (type == AFElementType.Measurement) {
						port.AllowedElementTypes = AFElementType.Node | AFElementType.Flow;
						if (port.MaxConnections != 1)
							port.MaxConnections = 1;
					} else {
						port.AllowedElementTypes = AFElementType.Measurement;
					}
				}
				break;
			}
		}
		/// <summary>
		/// Both lookups load the template first and return null when it has no extended properties.
		/// </summary>
		internal AFExtendedProperty FindExtendedPropertyByID(System.Guid id) {
			this.Load();
			if (this._extendedProperties != null)
				return this._extendedProperties[id];
			return null;
		}
		internal AFExtendedProperty FindExtendedPropertyByName(string name) {
			this.Load();
			if (this._extendedProperties != null)
				return this._extendedProperties[name];
			return null;
		}
		protected override void ValidateNameInParentCollection(string newName) {
			this.ValidateName<AFElementTemplate>((AFCollection)ParentCollection<AFElementTemplates>(), newName, "name");
		}
		/// <summary>
		/// Renames the entry in the parent collection only; oldName, force and inLoad are unused,
		/// and a template outside any collection does nothing.
		/// </summary>
		protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad) {
			AFElementTemplates parentColl = this.ParentCollection<AFElementTemplates>();
			parentColl?.ChangeItemName(this, newName);
		}
		/// <summary>
		/// The name is expanded and validated against the target collection before the base adds
		/// the template.
		/// </summary>
		internal override bool AddToCollection(AFCollection parentCollection) {
			ExpandAndValidateName<OSIsoft.AF.Asset.AFElementTemplate>(parentCollection, this.Name, true);
			return base.AddToCollection(parentCollection); 
		}
		/// <summary>
		/// Relative paths for objects belonging to this template. With a non-friendly encoding, the
		/// template itself gives '.' and an attribute template gives 'ElementTemplate[.]'. Under
		/// inverse relativity, an object whose parent is this template gives '..'; anything else
		/// gives 'ElementTemplate[.]'. The friendly form uses the formatted resource strings, and
		/// other objects use the base path.
		/// </summary>
		internal override string FullPathName(AFEncodeType encodeType, AFObject relativeTo, bool inLoad,
				bool checkInverseRelativity, System.Collections.Generic.Stack<AFObject> recurseList) {
			if (relativeTo != null && relativeTo.MyElementTemplate == this) {
				if (encodeType != AFEncodeType.FriendlyName) {
					if (relativeTo == this)
						return ".";
					if (relativeTo is AFAttributeTemplate)
						return "ElementTemplate[.]";
					if (checkInverseRelativity && relativeTo.FindParentObject() == this)
						return "..";
					return "ElementTemplate[.]";
				} else {
					if (checkInverseRelativity && relativeTo.FindParentObject() == this)
						return CurrentCultureFormat(OSIsoft.AF.Properties.Resources.FMT_PATH_Parent, this.EncodeName(encodeType, inLoad));
					return CurrentCultureFormat(OSIsoft.AF.Properties.Resources.FMT_PATH_This, this.EncodeName(encodeType, inLoad));
				}
			}
			return base.FullPathName(encodeType, relativeTo, inLoad, checkInverseRelativity, recurseList);
		}		
		/// <summary>
		/// Throws unless this is an event frame template, then runs the server feature check for
		/// event frame acknowledgement with its flag set to true.
		/// </summary>
		private void CheckEventFrameAcknowledgement() {
			if (this._instanceType != OSIsoft.AF.Service.dcBaseElementType.EventFrame)
				throw new System.InvalidOperationException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_INVALID_TEMPLATE_INSTANCETYPE, this.FriendlyName(true, false), typeof(OSIsoft.AF.EventFrame.AFEventFrame), this.InstanceType));
			OSIsoft.AF.PISystem.CheckFeatureSupported(this.Database, PISystemFeatures.EventFrameAcknowledgement, true);			
		}
		private AFAttributeTemplate GetAttributeTemplateByTraitInternal(AFAttributeTemplates attributes, AFAttributeTrait trait) {
			foreach (AFAttributeTemplate child in attributes) {
				if (trait.Equals(child.Trait))
					return child;
				if (child.HasChildren) {
					AFAttributeTemplate found = GetAttributeTemplateByTraitInternal(child.AttributeTemplates, trait);
					if (found != null)
						return found;
				}
			}
			return null;
		}
		private void GetAttributeTemplatesByTraitInternal(AFAttributeTemplates attributes,
				System.Collections.Generic.List<AFAttributeTemplate> attrList,
				System.Collections.Generic.ICollection<AFAttributeTrait> traits) {
			foreach (AFAttributeTemplate child in attributes) {
				if (child.Trait != null && traits.Contains(child.Trait))
					attrList.Add(child);
				if (child.HasChildren)
					GetAttributeTemplatesByTraitInternal(child.AttributeTemplates, attrList, traits);
			}
		}
		/// <summary>
		/// Finds the nearest template of each name up the base chain. The names are copied, and
		/// each one found is removed from the copy, so ancestors are asked only for names still
		/// missing. Example: names X and Y, this template has X, and its base has X and Y. The
		/// result is this template's X and the base's Y.
		/// </summary>
		internal AFNamedCollectionList<T> FindTargetedTemplatesByName<T>(params string[] names) where T:AFObject, IAFNamedObject {
			AFNamedCollectionList<T> found = new AFNamedCollectionList<T>();
			List<string>namesList = new List<string>(names);
			AddTargetedTemplatesToListByName<T>(found, namesList);
			return found;
		}
		private void AddTargetedTemplatesToListByName<T>(AFNamedCollectionList<T> list, List<string>names)where T:AFObject, IAFNamedObject {
			if(names.Count == 0) 
				return;
			OSIsoft.AF.Support.IAFTargetedCollection tempColl = this.GetTargetedTemplates(typeof(T));
			int index = 0;
			while (index < names.Count) {
				string name = names[index];
				T checkResult = ((IAFList)tempColl)[name] as T;
				if (checkResult != null) {
					list.Add(checkResult);
					names.RemoveAt(index);
				} else {
					index++;
				}
			}			
			if (this.BaseTemplate != null)
				this.BaseTemplate.AddTargetedTemplatesToListByName<T>(list, names);
		}
		/// <summary>
		/// Diffs the inherited targeted templates of an old and a new template, adding one entry
		/// per object type that changed. Analysis templates are compared unless typesToLoad
		/// excludes them. Notification rule templates are compared only when the system supports
		/// them, judged from the new template, or from the old one when the new is null.
		/// </summary>
		internal static void CompareAutoCreatedTemplates(OSIsoft.AF.Asset.AFElementTemplate newTemplate, OSIsoft.AF.Asset.AFElementTemplate oldTemplate,
				out System.Collections.Generic.Dictionary<System.Type, OSIsoft.AF.Support.AFTargetedTemplateChanges> templateChanges, AFIdentity[] typesToLoad = null, bool inLoad = false) {
			templateChanges = new System.Collections.Generic.Dictionary<System.Type, OSIsoft.AF.Support.AFTargetedTemplateChanges>();
			if (typesToLoad == null || typesToLoad.Contains(AFIdentity.Analysis))
				AddTargetedTemplateChanges<OSIsoft.AF.Analysis.AFAnalysisTemplate> (typeof(OSIsoft.AF.Analysis.AFAnalysis), newTemplate, oldTemplate, templateChanges, inLoad);
			if (typesToLoad == null || typesToLoad.Contains(AFIdentity.NotificationRule)) {
				var supportsNotif = newTemplate?.SupportsNotificationRule() ?? oldTemplate.SupportsNotificationRule();
				if (supportsNotif)
					AddTargetedTemplateChanges<OSIsoft.AF.Notification.AFNotificationRuleTemplate>(typeof(OSIsoft.AF.Notification.AFNotificationRule), newTemplate, oldTemplate, templateChanges, inLoad);
			}
		}
		private static void AddTargetedTemplateChanges<T>(System.Type type, OSIsoft.AF.Asset.AFElementTemplate newTemplate, OSIsoft.AF.Asset.AFElementTemplate oldTemplate,
				System.Collections.Generic.Dictionary<System.Type, OSIsoft.AF.Support.AFTargetedTemplateChanges> templateChanges, bool inLoad) where T:AFObject, IAFNamedObject {
			System.Collections.Generic.List<AFObject> added;
			System.Collections.Generic.HashSet<System.Guid> removed;
			CompareAutoCreatedTemplates<T>(newTemplate, oldTemplate, inLoad, out added, out removed);
			int addCount = (added != null) ? added.Count : 0;
			int delCount = (removed != null) ? removed.Count : 0;
			if (addCount > 0 || delCount > 0)
				templateChanges.Add(type, new OSIsoft.AF.Support.AFTargetedTemplateChanges(added, removed));
		}
		/// <summary>
		/// Compares by ID: removedTemplates holds old IDs missing from the new list, and
		/// newTemplates holds new items missing from the old list. A null template counts as empty.
		/// Example: old {A, B} and new {B, C} give removed {A} and added [C]; an out value stays
		/// null when its source list is empty.
		/// </summary>
		private static void CompareAutoCreatedTemplates<T>(OSIsoft.AF.Asset.AFElementTemplate newTemplate, OSIsoft.AF.Asset.AFElementTemplate oldTemplate,
				bool inLoad, out System.Collections.Generic.List<AFObject> newTemplates,
				out System.Collections.Generic.HashSet<System.Guid> removedTemplates) where T:AFObject, IAFNamedObject {
			removedTemplates = null;
			newTemplates = null;
			AFNamedCollectionList<T> newList = newTemplate?.GetAllTargetedTemplates<T>(inLoad);
			AFNamedCollectionList<T> oldList = oldTemplate?.GetAllTargetedTemplates<T>(inLoad);
			if(oldList?.Count > 0) {
				removedTemplates = new System.Collections.Generic.HashSet<Guid>();
				foreach(T item in oldList) {
					AFObject obj = item as AFObject;
					if(newList?.Contains(obj.ID) != true) {
						removedTemplates.Add(obj.ID);
					}
				}
			}
			if (newList?.Count > 0) {
				newTemplates = new System.Collections.Generic.List<AFObject>();
				foreach (T item in newList) {
					AFObject obj = item as AFObject;
					if (oldList?.Contains(obj.ID) != true) {
						newTemplates.Add(item);
					}
				}
			}
		}
		/// <summary>
		/// Collects what must be exported with this template. The recurse list stops re-entry along
		/// the current path, and the finally always pops this template. The base template, and
		/// allowed port templates with no base of their own, are added as peers. Full-reference
		/// exports add categories, targeted templates and reference types unless database export or
		/// CSV, and attribute templates unless database export.
		/// </summary>
		internal override bool ExportBuildList(OSIsoft.AF.Support.AFExportInfo exportInfo, bool includePeers, bool topLevelOnly) {
			if (!exportInfo.AddToRecurseList(this))
				return false;
			try {
				if (!exportInfo.ExportListContains(this)) {
					if (exportInfo.AllReferences || includePeers) {
						if (this.BaseTemplate != null)
							this.BaseTemplate.ExportBuildList(exportInfo, true, true);
						if (exportInfo.AllReferences && (!exportInfo.DatabaseExport && !exportInfo.UseCSV)) {
							foreach (AFCategory cat in this.Categories)
								cat.ExportBuildList(exportInfo, false, true);
							if (this.HasAnalyses) {
								foreach (OSIsoft.AF.Analysis.AFAnalysisTemplate analTemplate in this.AnalysisTemplates)
									analTemplate.ExportBuildList(exportInfo, false, true);
							}
							if (SupportsNotificationRule()) {
								if (this.HasNotifications) {
									foreach (OSIsoft.AF.Notification.AFNotificationRuleTemplate notiTemplate in this.NotificationRuleTemplates)
										notiTemplate.ExportBuildList(exportInfo, false, true);
								}
							}
						}
						if (this._ports != null) {
							foreach (OSIsoft.AF.Modeling.AFPort port in this.Ports) {
								OSIsoft.AF.Asset.AFElementTemplate baseElemTemplate = port.AllowedElementTemplate;
								if (baseElemTemplate != null && baseElemTemplate.BaseTemplate == null)
									baseElemTemplate.ExportBuildList(exportInfo, true, true);
							}
						}
						if (exportInfo.AllReferences && !exportInfo.DatabaseExport) {
							foreach (AFAttributeTemplate child in this.AttributeTemplates)
								child.ExportBuildList(exportInfo, false, true);
						}
						if (exportInfo.AllReferences && (!exportInfo.DatabaseExport && !exportInfo.UseCSV)) {
							foreach (AFReferenceType refType in this.ChildReferenceTypes) {
								if (refType.AllowedParentElementTemplate == this)
									refType.ExportBuildList(exportInfo, false, true);
							}
							foreach (AFReferenceType refType in this.ParentReferenceTypes) {
								if (refType.AllowedChildElementTemplate == this)
									refType.ExportBuildList(exportInfo, false, true);
							}
						}
					}
				}
				return base.ExportBuildList(exportInfo, includePeers, topLevelOnly);
			} finally {
				exportInfo.RemoveFromRecurseList(this);
			}
		}
		/// <summary>
		/// Clears the export context's current parent and reference type before the template is
		/// written.
		/// </summary>
		internal override void ExportStart(OSIsoft.AF.Support.AFExportInfo exportInfo)
		{
			base.ExportStart(exportInfo);
			exportInfo.CurrentParent = null;
			exportInfo.CurrentReferenceType = null;
		}
		/// <summary>
		/// Full data is loaded before the base fields and the template fields are written.
		/// </summary>
		internal override void ExportCore(OSIsoft.AF.Support.AFExportInfo exportInfo) {
			this.Load();
			base.ExportCore(exportInfo);
			this.InternalExportCore(exportInfo);			
		}
		/// <summary>
		/// Optional fields are written when set or when DefaultValues is on; element type, instance
		/// type and AllowElementToExtend are always written. An unset default port is still written
		/// empty when ports of that direction exist.
		/// </summary>
		private void InternalExportCore(OSIsoft.AF.Support.AFExportInfo exportInfo) {
			bool defValues = exportInfo.DefaultValues;
			if (!String.IsNullOrEmpty(this.Description) || defValues)
				exportInfo.ExportStringValue(AFElementTemplate.XML_DESCRIPTION_COL, this.Description);
			if(this.InstanceType != typeof(OSIsoft.AF.Notification.AFNotification))
				exportInfo.WriteElementBoolean(AFElementTemplate.XML_BASETEMPLATEONLY_COL, this.BaseTemplateOnly);
			if(this.BaseTemplate != null)
				exportInfo.ExportStringValue(AFElementTemplate.XML_BASETEMPLATE_COL, this.BaseTemplate.Name);
			else if (defValues)
				exportInfo.ExportStringValue(AFElementTemplate.XML_BASETEMPLATE_COL, String.Empty);
			exportInfo.ExportStringValue(AFElementTemplate.XML_ELEMENTTYPE_COL, this.Type.ToString());
			exportInfo.ExportStringValue(AFElementTemplate.XML_INSTANCETYPE_COL, this._instanceType.ToString());
			exportInfo.WriteElementBoolean(AFElementTemplate.XML_ALLOWEXLEMENTTOEXTEND_COL, this.AllowElementToExtend);
			if (this.DefaultAttribute != null)
				exportInfo.ExportStringValue(AFElementTemplate.XML_DEFAULTATTRIBUTE_COL, this.DefaultAttribute.Name);
			else if (defValues)
				exportInfo.ExportStringValue(AFElementTemplate.XML_DEFAULTATTRIBUTE_COL, String.Empty);
			if(!String.IsNullOrEmpty(NamingPattern) || defValues)
				exportInfo.ExportStringValue(AFElementTemplate.XML_NAMINGPATTERN_COL, this.NamingPattern);
			if (this.DefaultInputPort != null)
				exportInfo.ExportStringValue(AFElementTemplate.XML_DEFAULTINPUTPORT_COL, this.DefaultInputPort.Name);
			else if (defValues || this.Ports.HasInputPort)
				exportInfo.ExportStringValue(AFElementTemplate.XML_DEFAULTINPUTPORT_COL, String.Empty);
			if (this.DefaultOutputPort != null)
				exportInfo.ExportStringValue(AFElementTemplate.XML_DEFAULTOUTPUTPORT_COL, this.DefaultOutputPort.Name);
			else if (defValues || this.Ports.HasOutputPort)
				exportInfo.ExportStringValue(AFElementTemplate.XML_DEFAULTOUTPUTPORT_COL, String.Empty);
			if (this.DefaultUndirectedPort != null)
				exportInfo.ExportStringValue(AFElementTemplate.XML_DEFAULTUNDIRECTEDPORT_COL, this.DefaultUndirectedPort.Name);
			else if (defValues || this.Ports.HasUndirectedPort)
				exportInfo.ExportStringValue(AFElementTemplate.XML_DEFAULTUNDIRECTEDPORT_COL, String.Empty);
			if (this._instanceType == OSIsoft.AF.Service.dcBaseElementType.EventFrame) {
				if (defValues || this.Severity != OSIsoft.AF.EventFrame.AFSeverity.None) {
					// CSV writes severity as the number, a dash and the enum name; XML writes only
					// the number.
					if (exportInfo.UseCSV)
						exportInfo.ExportStringValue(AFElementTemplate.XML_SEVERITY_COL, AFObject.InvariantCultureFormat("{0}-{1}", (int)this.Severity, this.Severity));
					else
						exportInfo.WriteElementInteger(AFElementTemplate.XML_SEVERITY_COL, (int)this.Severity);
				}
				if (defValues || this.CanBeAcknowledged)
					exportInfo.WriteElementBoolean(AFElementTemplate.XML_CANBEACKNOWLEDGED_COL, this.CanBeAcknowledged);
			}
			// CSV rows also carry the identity, categories, dates in the server time zone and any
			// requested attribute columns before the row is finished.
			if (exportInfo.UseCSV) {
				string templateType = AFSupport.FormatString(OSIsoft.AF.Properties.NonTranslatable.FMT_TEMPLATE_TYPE, this._instanceType.ToString());
				exportInfo.ExportStringValue(AFElementTemplate.CSV_IDENTITY_COL, templateType);
				exportInfo.ExportStringValue(AFElementTemplate.CSV_CATEGORIES_COL, this.CategoriesString);
				OSIsoft.AF.Time.AFTime time = this.AFTransactable.ModifyDate;
				if (!time.IsEmpty)
					exportInfo.WriteElementDateTime(AFElementTemplate.CSV_MODIFYDATE_COL, (DateTime)time, this.PISystem?.ServerTimeZone);
				if(!this.AFTransactable.CreationDate.IsEmpty)
					exportInfo.WriteElementDateTime(AFElementTemplate.CSV_CREATIONDATE_COL, (DateTime)this.AFTransactable.CreationDate, this.PISystem?.ServerTimeZone);
				this.ExportAttrConfigOrValues(exportInfo);
				exportInfo.ExportFinishCurrentLine(this);
			}
		}
		/// <summary>
		/// Children are written in sorted order. Analysis templates that have a notification
		/// template are not exported here, and notification rule templates are exported only when
		/// the system supports them.
		/// </summary>
		internal override void ExportChildren(OSIsoft.AF.Support.AFExportInfo exportInfo) {
			base.ExportChildren(exportInfo);
			if (this._extendedProperties != null && exportInfo.IsExportingType(typeof(System.Collections.IDictionary))) {
				foreach (AFExtendedProperty extProp in this._extendedProperties.CopyToSortedArray())
					extProp.Export(exportInfo);
			}
			if (exportInfo.UseXML) {
				foreach (AFCategory cat in this.Categories.CopyToSortedArray())
					cat.ExportReference(exportInfo);
			}
			if (exportInfo.IsExportingType(typeof(AFAttributeTemplate)) && this.AttributeTemplates.Count > 0)
				this.ExportAttributes(exportInfo, this.AttributeTemplates);
			if (this._ports != null && exportInfo.IsExportingType(typeof(OSIsoft.AF.Modeling.AFPort))) {
				foreach (OSIsoft.AF.Modeling.AFPort port in this.Ports.CopyToSortedArray())
					port.Export(exportInfo);
			}
			if (exportInfo.IsExportingType(typeof(OSIsoft.AF.Analysis.AFAnalysisTemplate)) && this.HasAnalyses) {
				foreach (OSIsoft.AF.Analysis.AFAnalysisTemplate analTemplate in this.AnalysisTemplates.CopyToSortedArray()) {
					if (!analTemplate.IsDeleted && !analTemplate.HasNotificationTemplate)
						analTemplate.Export(exportInfo);
				}
			}
			if (this.SupportsNotificationRule() && exportInfo.IsExportingType(typeof(OSIsoft.AF.Notification.AFNotificationRuleTemplate)) && this.HasNotifications) {
				foreach (OSIsoft.AF.Notification.AFNotificationRuleTemplate notiTemplate in this.NotificationRuleTemplates.CopyToSortedArray()) {
					if(!notiTemplate.IsDeleted)
						notiTemplate.Export(exportInfo, true);
				}
			}
		}
		/// <summary>
		/// Only flat exports write nested attribute templates here, each right after its parent.
		/// </summary>
		internal void ExportAttributes(OSIsoft.AF.Support.AFExportInfo exportInfo, AFAttributeTemplates attributeTemplates) {
			foreach (AFAttributeTemplate attributeTemplate in attributeTemplates.CopyToSortedArray()) {
				attributeTemplate.Export(exportInfo);
				if(exportInfo.Flat && attributeTemplate.HasChildren)
					this.ExportAttributes(exportInfo, attributeTemplate.AttributeTemplates);						
			}
		}
		/// <summary>
		/// For CSV, each heading starting with '|' names an attribute template path resolved
		/// against this template, and a found one writes its configuration or value.
		/// </summary>
		internal void ExportAttrConfigOrValues(OSIsoft.AF.Support.AFExportInfo exportInfo) {
			if (exportInfo.UseCSV) {
				string[] headings = exportInfo.ExportHeadings;
				if (headings != null) {
					foreach (string heading in headings) {
						if (!String.IsNullOrEmpty(heading) && heading.StartsWith("|", StringComparison.Ordinal)) {
							AFAttributeTemplate attrTemplate = AFAttributeTemplate.FindAttributeTemplate(heading, this);
							if (attrTemplate != null)
								attrTemplate.ExportConfigOrValue(exportInfo);
						}
					}
				}
			}
		}
		/// <summary>
		/// Applies an imported node; a key absent from nodeValues leaves that property alone.
		/// Errors go to RaiseProgressEvent, and a true answer stops the rest of the update. The
		/// element type is written straight to the field, skipping the Type setter's
		/// instantiated-element check and port creation; Transfer also sets the instance type.
		/// </summary>
		internal override void ImportNodeUpdate(OSIsoft.AF.Support.AFImportInfo importInfo, string newName, System.Collections.IDictionary nodeValues) {
			try {
				this.Name = newName;
				string val = nodeValues[AFElementTemplate.XML_DESCRIPTION_COL] as string;
				if(val != null)
					this.Description = val;
				if (InstanceType != typeof(OSIsoft.AF.Notification.AFNotification)) {
					val = nodeValues[AFElementTemplate.XML_BASETEMPLATEONLY_COL] as string;
					if (val != null)
						this.BaseTemplateOnly = importInfo.ReadBoolean(val);
				}
				val = nodeValues[AFElementTemplate.XML_ELEMENTTYPE_COL] as string;
				if (val != null) {
					try {
						AFElementType elType = (AFElementType)System.Enum.Parse(typeof(AFElementType), val, true);
						if (elType != this.Type) {
							this.AutoCheckOut(null, false, true, true, true);
							this._elementType = elType;
							if(elType == AFElementType.Transfer)
								this._instanceType = OSIsoft.AF.Service.dcBaseElementType.Transfer;
						}
					} catch(System.ArgumentException e) {
						System.Exception newException = new System.ArgumentException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_ELEMENTTYPE_ENUM_NOT_RECOGNIZED, val, this.FriendlyName(true, false)), e);
						if (importInfo.RaiseProgressEvent(this, newException, true))
							return;
					}
				}
				// For CSV, the instance type is parsed from the identity column after the
				// XML_TEMPLATE_COL text is removed; for XML it is read from the InstanceType
				// value.
				if (importInfo.UseCSV) {
					System.Collections.Specialized.StringDictionary colDict = AFObject.CsvColumnDictionary;
					val = (nodeValues[AFCsvColumn.GetColumnName(colDict, AFElementTemplate.XML_IDENTITY_COL)] as string).Replace(AFElementTemplate.XML_TEMPLATE_COL, "");
				} else {
					val = nodeValues[AFElementTemplate.XML_INSTANCETYPE_COL] as string;
				}
				if (val != null) {
					try {
						OSIsoft.AF.Service.dcBaseElementType beType = (OSIsoft.AF.Service.dcBaseElementType)System.Enum.Parse(typeof(OSIsoft.AF.Service.dcBaseElementType), val, true);
						System.Type type = AFElementTemplate.ConvertInstanceType(beType);
						this.InstanceType = type;
					} catch(System.ArgumentException e) {
						System.Exception newException = new System.ArgumentException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_INSTANCETYPE_NOT_RECOGNIZED, val, this.FriendlyName(true, false)), e);
						if (importInfo.RaiseProgressEvent(this, newException, true))
							return;
					}
				}
				val = nodeValues[AFElementTemplate.XML_BASETEMPLATE_COL] as string;
				if(val != null) {
					if(val.Length > 0) {
						OSIsoft.AF.Asset.AFElementTemplate baseTemplate = this.Database.ElementTemplates[val];
						// If the base is not found and the progress handler lets the import
						// continue, the base template is set to null.
						if(baseTemplate == null) {
							System.Exception newException = new System.ArgumentException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_BASE_ELEMENT_TEMPLATE_NOT_FOUND, val, this.FriendlyName(true, false)));
							if (importInfo.RaiseProgressEvent(this, newException, true))
								return;
						}
						this.BaseTemplate = baseTemplate;
					} else
					this.BaseTemplate = null;
				}
				val = nodeValues[AFElementTemplate.XML_BASETEMPLATEONLY_COL] as string;
				if(val != null)
					this.BaseTemplateOnly = importInfo.ReadBoolean(val);
				val = nodeValues[AFElementTemplate.XML_ALLOWEXLEMENTTOEXTEND_COL] as string;
				if (val != null)
					this.AllowElementToExtend = importInfo.ReadBoolean(val);
				// Severity and acknowledgement are imported only for event frame templates on
				// systems with the acknowledgement feature; both bypass their setters and check
				// the template out directly.
				if (this._instanceType == OSIsoft.AF.Service.dcBaseElementType.EventFrame && this.PISystem.Supports(PISystemFeatures.EventFrameAcknowledgement)) {
					val = nodeValues[AFElementTemplate.XML_SEVERITY_COL] as string;
					if (!System.String.IsNullOrEmpty(val)) {
						try {
							OSIsoft.AF.EventFrame.AFSeverity eventSev;
							if (Char.IsDigit(val[0])) {
								// Output with new format = 0-Info
								eventSev = (OSIsoft.AF.EventFrame.AFSeverity)Int32.Parse(val.Substring(0, 1), System.Globalization.CultureInfo.InvariantCulture);
							} else {
								// Old backwards compatible format Severity = Info
								eventSev = (OSIsoft.AF.EventFrame.AFSeverity)System.Enum.Parse(typeof(OSIsoft.AF.EventFrame.AFSeverity), val, true);
							}
							if (eventSev != this.Severity) {
								this.AutoCheckOut(null, false, true, true, true);
								this._severity = eventSev;
							}
						} catch (System.ArgumentException e) {
							System.Exception newException = new System.ArgumentException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_SEVERITY_ENUM_NOT_RECOGNIZED, val, this.FriendlyName(true, false)), e);
							if (importInfo.RaiseProgressEvent(this, newException, true))
								return;
						}
					}
					val = nodeValues[AFElementTemplate.XML_CANBEACKNOWLEDGED_COL] as string;
					if (!System.String.IsNullOrEmpty(val)) {
						bool canAcknowledge = importInfo.ReadBoolean(val);
						if (canAcknowledge != this._canBeAcknowledged) {
							this.AutoCheckOut(null, false, true, true, true);
							this._canBeAcknowledged = canAcknowledge;
						}
					}
				}
				// CSV only: categories are imported from their column. Each '|' column sets, by
				// the text after '|', an attribute template's configuration or value; a non-empty
				// value for a missing one is reported as an error.
				if (importInfo.UseCSV) {
					val = nodeValues[AFElementTemplate.CSV_CATEGORIES_COL] as string;
					if (val != null)
						this.Categories.ImportCategories(importInfo, val);
					foreach (string key in nodeValues.Keys) {
						if (!String.IsNullOrEmpty(key) && key.StartsWith("|", StringComparison.OrdinalIgnoreCase)) {
							try {
								string trueKey = key.Substring(1);
								val = nodeValues[key] as string;
								AFAttributeTemplate attrTemplate = this.AttributeTemplates[trueKey];
								if (attrTemplate != null && !attrTemplate.IsDeleted)
									attrTemplate.ImportCsvUpdateConfigOrValue(importInfo, val);
								else if (!String.IsNullOrEmpty(val))
									throw new System.ArgumentException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.MSG_ERROR_SETTING_MISSING_ATTR_VALUE, trueKey));
							} catch(System.Exception e) {
								if (OSIsoft.AF.Support.AFImportInfo.IsCatchableException(e)) {
									if (importInfo.RaiseProgressEvent(this, e, true))
										return;
								} else {
									throw;
								}
							}
						}
					}
				}
			} catch(System.Exception e) {
				if (OSIsoft.AF.Support.AFImportInfo.IsCatchableException(e)) {
					if (importInfo.RaiseProgressEvent(this, e, true))
						return;
				} else {
					throw;
				}
}
		}
		/// <summary>
		/// Creates a child named by an import node and applies its values; a missing ID is
		/// generated. Attribute template names may be paths: '|Flow' makes top-level 'Flow', and
		/// 'Pump|Speed' makes 'Speed' under the template found as 'Pump'. A missing parent is
		/// reported and yields null. Analysis and notification rule templates get this template as
		/// Target in nodeValues before their update.
		/// </summary>
		internal override AFObject ImportNodeAdd(OSIsoft.AF.Support.AFImportInfo importInfo, AFIdentity identity, string childName, System.Guid childID, System.Collections.IDictionary nodeValues) {
			if (childID == System.Guid.Empty)
				childID = AFObject.NewGuid(this, identity);
			switch(identity) {
				case AFIdentity.Port:
					OSIsoft.AF.Modeling.AFPort port = this.Ports.AddInternal(childID, childName);
					port?.ImportNodeUpdate(importInfo, port.Name, nodeValues);
					return port;
				case AFIdentity.AttributeTemplate:
					AFAttributeTemplate newAttrTemplate = null;
					int lastPipe = childName.LastIndexOf('|');
					if (lastPipe == 0) {
						newAttrTemplate = this.AttributeTemplates.AddInternal(childID, childName.Substring(1));
					} else if (lastPipe > 0) {
						AFAttributeTemplate parentTemplate = this.AttributeTemplates[childName.Substring(0, lastPipe)];
						if (parentTemplate != null) {
							newAttrTemplate = parentTemplate.AttributeTemplates.AddInternal(childID, childName.Substring(lastPipe + 1));
						} else {
							System.Exception newException = new System.InvalidOperationException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_ATTRIBUTETEMPLATE_NOT_FOUND, childName.Substring(0, lastPipe), this.FriendlyName(true, false)));
							importInfo.RaiseProgressEvent(this, newException, true);
							return null;
						}
					} else {
						newAttrTemplate = this.AttributeTemplates.AddInternal(childID, childName);
					}
					newAttrTemplate?.ImportNodeUpdate(importInfo, newAttrTemplate.Name, nodeValues);
					return newAttrTemplate;
				case AFIdentity.Unknown:
					// Element Template property
					this.Load();
					if(this._extendedProperties == null)
						this._extendedProperties = new AFExtendedProperties(this);
					AFExtendedProperty prop = this._extendedProperties.AddInternal(childID, childName, null, true);
					prop?.ImportNodeUpdate(importInfo, prop.Name, nodeValues);
					return prop;
				case AFIdentity.CategoryElement:
					return this.ImportAddReference(importInfo, identity, childName, System.Guid.Empty, null);
				case AFIdentity.AnalysisTemplate:
					OSIsoft.AF.Analysis.AFAnalysisTemplate newAnalTemplate = this.AnalysisTemplates.AddInternal(childID, childName);
					nodeValues["Target"] = this;
					newAnalTemplate?.ImportNodeUpdate(importInfo, newAnalTemplate.Name, nodeValues);
					return newAnalTemplate;
				case AFIdentity.NotificationRuleTemplate:
					OSIsoft.AF.Notification.AFNotificationRuleTemplate newNotiTemplate = null;
					// Notification rule templates need the NotificationRule feature; without it an
					// error is reported, and with no PISystem nothing is created. Either way null
					// is returned.
					if(this.PISystem != null) {
						if (!this.PISystem.Supports(PISystemFeatures.NotificationRule)) {
							System.Exception newException = new System.NotSupportedException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_NOTIFICATIONRULE_FEATURE_NOT_SUPPORTED, this.PISystem.ServerVersion, this.PISystem.Name));
							importInfo.RaiseProgressEvent(this, newException, true);
						} else {
							newNotiTemplate = new OSIsoft.AF.Notification.AFNotificationRuleTemplate(childID, childName, null, false, false);
							nodeValues["Target"] = this;
							if(newNotiTemplate != null) {
								if (this.MyDatabase != null)
									newNotiTemplate.MyDatabase = this.MyDatabase;
								newNotiTemplate.ImportNodeUpdate(importInfo, newNotiTemplate.Name, nodeValues);
							}
						}
					}
					return newNotiTemplate;
				default:
					return null;
			}
		}
		/// <summary>
		/// Adds a category reference found by name or ID in the database's element categories. The
		/// category is created when the import allows creating categories and a name is given;
		/// other identities give null.
		/// </summary>
		internal override AFObject ImportAddReference(OSIsoft.AF.Support.AFImportInfo importInfo, AFIdentity identity, string refName, System.Guid refID, AFReferenceType refType) {
			try {
				switch(identity) {
					case AFIdentity.CategoryElement:
						AFCategory cat = this.MyDatabase.ElementCategories.FindItemInCollection(refName, refID, false, false);
						if (cat == null && importInfo.AllowCreate && importInfo.CreateCategories && !String.IsNullOrEmpty(refName)) 
							cat =  this.MyDatabase.ElementCategories.Add(refName);
						if (cat != null)
							this.Categories.Add(cat);
						return cat;			
				}
			} catch(System.Exception e) {
				if (OSIsoft.AF.Support.AFImportInfo.IsCatchableException(e)) {
					if (importInfo.RaiseProgressEvent(this, e, true))
						return null;
				} else {
					throw;
				}
			}
			return null;
		}
		/// <summary>
		/// Undoes an imported child. A nested attribute template is removed from its parent only
		/// when this template owns it. An analysis template is removed from the database only when
		/// it targets this template. Unknown identities that are not extended properties go to the
		/// base.
		/// </summary>
		internal override void ImportRemove(OSIsoft.AF.Support.AFImportInfo importInfo, AFObject afobject) {
			switch(afobject.Identity) {
				case AFIdentity.CategoryElement:
					this.Categories.Remove(afobject as AFCategory);
					break;
				case AFIdentity.Port:
					this.Ports.Remove(afobject as OSIsoft.AF.Modeling.AFPort);
					break;
				case AFIdentity.AttributeTemplate:
					AFAttributeTemplate attrTemplate = afobject as AFAttributeTemplate;
					if (attrTemplate != null) {
						if (attrTemplate.Parent == null)
							this.AttributeTemplates.Remove(attrTemplate);
						else if(attrTemplate.ElementTemplate == this) {
							AFAttributeTemplate parent = attrTemplate.Parent;
							if(parent.AttributeTemplates != null)
								parent.AttributeTemplates.Remove(attrTemplate);
						}
					}
					break;
				case AFIdentity.AnalysisTemplate:
					OSIsoft.AF.Analysis.AFAnalysisTemplate oldAnalTemplate = afobject as OSIsoft.AF.Analysis.AFAnalysisTemplate;
					if (oldAnalTemplate != null && oldAnalTemplate.Target == this && this.MyDatabase != null) {
						this.MyDatabase.AnalysisTemplates.Remove(oldAnalTemplate);
					}
					break;
				case AFIdentity.Unknown:
					// ExtendedProperty
					AFExtendedProperty oldExtProp = afobject as AFExtendedProperty;
					if (oldExtProp != null)
						this.ExtendedProperties.Remove(oldExtProp.Name);
					else
						base.ImportRemove(importInfo, afobject);
					break;
				default:
					base.ImportRemove(importInfo, afobject);
					break;
			}
		}
		/// <summary>
		/// The default attribute, naming pattern and default ports are set at the end of the node,
		/// after child attribute templates and ports exist. In CSV, a name not yet found is
		/// deferred with the reader position for ImportDeferred. In XML a missing port throws, and
		/// the catch reports it, while a missing attribute template sets the default to null.
		/// </summary>
		internal override void ImportEnd(OSIsoft.AF.Support.AFImportInfo importInfo, System.Collections.IDictionary nodeValues) {
			try {
				string val = nodeValues[XML_DEFAULTATTRIBUTE_COL] as string;
				if (val != null) {
					if (String.IsNullOrEmpty(val)) {
						this.DefaultAttribute = null;
					} else {
						AFAttributeTemplate attrTemplate = this.AttributeTemplates[val];
						if (importInfo.UseCSV && attrTemplate == null) {
							OSIsoft.AF.Support.AFDeferredChange deferChange = new OSIsoft.AF.Support.AFDeferredChange(new object[] {this, AFElementTemplate.XML_DEFAULTATTRIBUTE_COL, val},
								importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
							importInfo.AddDeferredChange(deferChange);
						} else {
							this.DefaultAttribute = attrTemplate;
						}
					}
				}
				val = nodeValues[XML_NAMINGPATTERN_COL] as string;
				if(val != null)
					this.NamingPattern = val;
				val = nodeValues[AFElementTemplate.XML_DEFAULTINPUTPORT_COL] as string;
				if (val != null) {
					if (String.IsNullOrEmpty(val))
						this.DefaultInputPort = null;
					else {
						OSIsoft.AF.Modeling.AFPort port = this.Ports[val];
						if (port == null) {
							if (importInfo.UseCSV) {
								OSIsoft.AF.Support.AFDeferredChange deferChange = new OSIsoft.AF.Support.AFDeferredChange(new object[] {this, AFElementTemplate.XML_DEFAULTINPUTPORT_COL, val},
									importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
								importInfo.AddDeferredChange(deferChange);
							} else { 
								throw new System.InvalidOperationException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_DEFAULT_PORT_NOT_FOUND, val, this.FriendlyName(true, false)));
							}
						} else {
							this.DefaultInputPort = port;
						}
					}
				}
				val = nodeValues[AFElementTemplate.XML_DEFAULTOUTPUTPORT_COL] as string;
				if (val != null) {
					if (String.IsNullOrEmpty(val))
						this.DefaultOutputPort = null;
					else {
						OSIsoft.AF.Modeling.AFPort port = this.Ports[val];
						if (port == null) {
							if (importInfo.UseCSV) {
								OSIsoft.AF.Support.AFDeferredChange deferChange = new OSIsoft.AF.Support.AFDeferredChange(new object[] {this, AFElementTemplate.XML_DEFAULTOUTPUTPORT_COL, val},
									importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
								importInfo.AddDeferredChange(deferChange);
							} else { 
								throw new System.InvalidOperationException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_DEFAULT_PORT_NOT_FOUND, val, this.FriendlyName(true, false)));
							}
						} else {
							this.DefaultOutputPort = port;
						}
					}
				}
				val = nodeValues[AFElementTemplate.XML_DEFAULTUNDIRECTEDPORT_COL] as string;
				if (val != null) {
					if (String.IsNullOrEmpty(val))
						this.DefaultUndirectedPort = null;
					else {
						OSIsoft.AF.Modeling.AFPort port = this.Ports[val];
						if (port == null) {
							if (importInfo.UseCSV) {
								OSIsoft.AF.Support.AFDeferredChange deferChange = new OSIsoft.AF.Support.AFDeferredChange(new object[] {this, AFElementTemplate.XML_DEFAULTUNDIRECTEDPORT_COL, val},
									importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
								importInfo.AddDeferredChange(deferChange);
							} else { 
								throw new System.InvalidOperationException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_DEFAULT_PORT_NOT_FOUND, val, this.FriendlyName(true, false)));
							}
						} else {
							this.DefaultUndirectedPort = port;
						}
					}
				}
			} catch(System.Exception e) {
				if (OSIsoft.AF.Support.AFImportInfo.IsCatchableException(e)) {
					if (importInfo.RaiseProgressEvent(this, e, true))
						return;
				} else {
					throw;
				}
			}
			base.ImportEnd(importInfo, nodeValues);
		}
		/// <summary>
		/// Retries a deferred default: index 1 holds the column and index 2 the name. It returns
		/// true only when the name now resolves; other columns go to the base.
		/// </summary>
		internal override bool ImportDeferred(OSIsoft.AF.Support.AFImportInfo importInfo, object[] deferredChanges) {
			string column = deferredChanges[1] as string;
			bool changed = false;
			string keepSearching = deferredChanges[2] as string;
			if (column == AFElementTemplate.XML_DEFAULTATTRIBUTE_COL) {
				AFAttributeTemplate attrTemplate = this.AttributeTemplates[keepSearching];
				if (attrTemplate != null) {
					this.DefaultAttribute = attrTemplate;
					changed = true;
				}
			} else if (column == AFElementTemplate.XML_DEFAULTINPUTPORT_COL) {
				OSIsoft.AF.Modeling.AFPort port = this.Ports[keepSearching];
				if (port != null) {
					this.DefaultInputPort = port;
					changed = true;
				}
			} else if (column == AFElementTemplate.XML_DEFAULTOUTPUTPORT_COL) {
				OSIsoft.AF.Modeling.AFPort port = this.Ports[keepSearching];
				if (port != null) {
					this.DefaultOutputPort = port;
					changed = true;
				}
			} else if (column == AFElementTemplate.XML_DEFAULTUNDIRECTEDPORT_COL) {
				OSIsoft.AF.Modeling.AFPort port = this.Ports[keepSearching];
				if (port != null) {
					this.DefaultUndirectedPort = port;
					changed = true;
				}
			} else {
				return base.ImportDeferred(importInfo, deferredChanges);
			}
			return changed;
		}
		/// <summary>
		/// Builds the CSV columns for templates; with childObjTypes null every column is included.
		/// Otherwise the element type column needs AFElement or AFModel, port columns need AFPort
		/// without AFEventFrame, and severity and acknowledgement need AFEventFrame. Analysis and
		/// notification rule columns need AFElement too.
		/// </summary>
		internal static AFCsvColumns GetCsvColumns(System.Collections.Generic.IList<System.Type> childObjTypes) {
			AFCsvColumns csvCols = AFObject.GetStandardCsvColumns(true);
			if (csvCols == null)
				csvCols = new AFCsvColumns();
			if (csvCols != null) {
				csvCols.Add(new AFCsvColumn(false, String.Empty, AFElementTemplate.XML_DESCRIPTION_COL, OSIsoft.AF.Properties.Resources.CSVCOL_DESC_DESCRIPTION, typeof(OSIsoft.AF.Asset.AFElementTemplate), typeof(System.String)));
				csvCols.Add(new AFCsvColumn(false, String.Empty, AFElementTemplate.XML_BASETEMPLATE_COL, OSIsoft.AF.Properties.Resources.CSVCOL_DESC_TEMPLATE, typeof(OSIsoft.AF.Asset.AFElementTemplate), typeof(OSIsoft.AF.Asset.AFElementTemplate)));
				if(childObjTypes == null || (childObjTypes != null && (childObjTypes.Contains(typeof(AFElement)) || childObjTypes.Contains(typeof(OSIsoft.AF.Modeling.AFModel)))))
					csvCols.Add(new AFCsvColumn(false, String.Empty, AFElementTemplate.XML_ELEMENTTYPE_COL, OSIsoft.AF.Properties.Resources.CSVCOL_DESC_ELEMTEMPL_ELEMENTTYPE, typeof(OSIsoft.AF.Asset.AFElementTemplate), typeof(AFElementType)));
				csvCols.Add(new AFCsvColumn(false, String.Empty, AFElementTemplate.XML_ALLOWEXLEMENTTOEXTEND_COL, OSIsoft.AF.Properties.Resources.CSVCOL_DESC_ELEMTEMPL_ALLOWELEMENTTOEXTEND, typeof(OSIsoft.AF.Asset.AFElementTemplate), typeof(System.Boolean)));
				csvCols.Add(new AFCsvColumn(false, String.Empty, AFElementTemplate.XML_BASETEMPLATEONLY_COL, OSIsoft.AF.Properties.Resources.CSVCOL_DESC_BASETEMPLATEONLY, typeof(OSIsoft.AF.Asset.AFElementTemplate), typeof(System.Boolean)));
				csvCols.Add(new AFCsvColumn(false, String.Empty, AFElementTemplate.XML_DEFAULTATTRIBUTE_COL, OSIsoft.AF.Properties.Resources.CSVCOL_DESC_ELEMTEMPL_DEFAULTATTRIBUTE, typeof(OSIsoft.AF.Asset.AFElementTemplate), typeof(AFAttributeTemplate)));
				csvCols.Add(new AFCsvColumn(false, String.Empty, AFElementTemplate.XML_NAMINGPATTERN_COL, "Naming pattern for objects derived from the template", typeof(OSIsoft.AF.Asset.AFElementTemplate), typeof(System.String)));
				if (childObjTypes == null || (childObjTypes != null && !childObjTypes.Contains(typeof(OSIsoft.AF.EventFrame.AFEventFrame)) && childObjTypes.Contains(typeof(OSIsoft.AF.Modeling.AFPort)))) {
					csvCols.Add(new AFCsvColumn(false, String.Empty, AFElementTemplate.XML_DEFAULTINPUTPORT_COL, OSIsoft.AF.Properties.Resources.CSVCOL_DESC_ELEMTEMPL_DEFAULTINPUTPORT, typeof(OSIsoft.AF.Asset.AFElementTemplate), typeof(OSIsoft.AF.Modeling.AFPort)));
					csvCols.Add(new AFCsvColumn(false, String.Empty, AFElementTemplate.XML_DEFAULTOUTPUTPORT_COL, OSIsoft.AF.Properties.Resources.CSVCOL_DESC_ELEMTEMPL_DEFAULTOUTPUTPORT, typeof(OSIsoft.AF.Asset.AFElementTemplate), typeof(OSIsoft.AF.Modeling.AFPort)));
					csvCols.Add(new AFCsvColumn(false, String.Empty, AFElementTemplate.XML_DEFAULTUNDIRECTEDPORT_COL, OSIsoft.AF.Properties.Resources.CSVCOL_DESC_ELEMTEMPL_DEFAULTUNDIRECTEDPORT, typeof(OSIsoft.AF.Asset.AFElementTemplate), typeof(OSIsoft.AF.Modeling.AFPort)));
				}
				csvCols.Add(new AFCsvColumn(false, String.Empty, AFElementTemplate.CSV_CATEGORIES_COL, OSIsoft.AF.Properties.Resources.CSVCOL_DESC_CATEGORIES, typeof(OSIsoft.AF.Asset.AFElementTemplate), typeof(AFCategories)));
				csvCols.Add(new AFCsvColumn(false, String.Empty, AFElementTemplate.CSV_CREATIONDATE_COL, OSIsoft.AF.Properties.Resources.CSVCOL_DESC_CREATIONDATE, typeof(OSIsoft.AF.Asset.AFElementTemplate), typeof(OSIsoft.AF.Time.AFTime)));
				csvCols.Add(new AFCsvColumn(false, String.Empty, AFElementTemplate.CSV_MODIFYDATE_COL, OSIsoft.AF.Properties.Resources.CSVCOL_DESC_MODIFYDATE, typeof(OSIsoft.AF.Asset.AFElementTemplate), typeof(OSIsoft.AF.Time.AFTime)));
				AFCsvColumns csvTemp = OSIsoft.AF.AFSecurity.GetOptionalCsvColumns();
				if (csvTemp != null)
					csvCols.AddRange(csvTemp);
				csvCols.SetType(typeof(OSIsoft.AF.Asset.AFElementTemplate));			

				if(childObjTypes == null || (childObjTypes != null && childObjTypes.Contains(typeof(System.Collections.IDictionary)))){
					csvTemp = AFExtendedProperty.GetCsvColumns();
					if(csvTemp != null)
						csvCols.AddRange(csvTemp);
				}				
				if(childObjTypes == null || (childObjTypes != null && childObjTypes.Contains(typeof(AFAttributeTemplate)))){
					csvTemp = AFAttributeTemplate.GetCsvColumns();
					if(csvTemp != null)
						csvCols.AddRange(csvTemp);
				}
				if(childObjTypes == null || (childObjTypes != null && childObjTypes.Contains(typeof(AFElement)) && childObjTypes.Contains(typeof(OSIsoft.AF.Analysis.AFAnalysisTemplate)))){
					csvTemp = OSIsoft.AF.Analysis.AFAnalysisTemplate.GetCsvColumns();
					if(csvTemp != null)
						csvCols.AddRange(csvTemp);
				}
				if(childObjTypes == null || (childObjTypes != null && childObjTypes.Contains(typeof(AFElement)) && childObjTypes.Contains(typeof(OSIsoft.AF.Notification.AFNotificationRuleTemplate)))){
					csvTemp = OSIsoft.AF.Notification.AFNotificationRuleTemplate.GetCsvColumns();
					if(csvTemp != null)
						csvCols.AddRange(csvTemp);
				}
				if (childObjTypes == null || (childObjTypes != null && !childObjTypes.Contains(typeof(OSIsoft.AF.EventFrame.AFEventFrame)) && childObjTypes.Contains(typeof(OSIsoft.AF.Modeling.AFPort)))) {
					csvTemp = OSIsoft.AF.Modeling.AFPort.GetCsvColumns();
					if(csvTemp != null)
						csvCols.AddRange(csvTemp);
				}	
				if (childObjTypes == null || (childObjTypes != null && childObjTypes.Contains(typeof(OSIsoft.AF.EventFrame.AFEventFrame)))) {
					csvCols.Add(new AFCsvColumn(false, String.Empty, AFElementTemplate.XML_SEVERITY_COL, OSIsoft.AF.Properties.Resources.CSVCOL_DESC_DEFAULTSEVERITY, typeof(OSIsoft.AF.Asset.AFElementTemplate), typeof(OSIsoft.AF.EventFrame.AFSeverity)));
					csvCols.Add(new AFCsvColumn(false, String.Empty, XML_CANBEACKNOWLEDGED_COL, OSIsoft.AF.Properties.Resources.CSVCOL_DESC_CANBEACKNOWLEDGED, typeof(OSIsoft.AF.Asset.AFElementTemplate), typeof(System.Boolean)));
				}
			}
			return csvCols;
		}
		/// <summary>
		/// Obsolete wrapper returning instances of this template only, not of derived templates,
		/// sorted by name.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[System.ObsoleteAttribute("This property has been replaced by 'FindInstantiatedElements()'.")]
		public AFNamedCollectionList<AFBaseElement> Elements {
			get {
				return this.FindInstantiatedElements(false, AFSortField.Name, AFSortOrder.Ascending, int.MaxValue);
			}
		}
		/// <summary>
		/// These names serve as XML element names and CSV column keys in both export and import, so
		/// renaming one breaks reading files written earlier.
		/// </summary>
		private const string XML_DESCRIPTION_COL = "Description";
		private const string XML_BASETEMPLATEONLY_COL = "BaseTemplateOnly";
		internal const string XML_BASETEMPLATE_COL = "BaseTemplate";
		private const string XML_ELEMENTTYPE_COL = "Type";
		internal const string XML_INSTANCETYPE_COL = "InstanceType";
		private const string XML_ALLOWEXLEMENTTOEXTEND_COL = "AllowElementToExtend";
		private const string XML_DEFAULTATTRIBUTE_COL = "DefaultAttribute";
		private const string XML_DEFAULTINPUTPORT_COL = "DefaultInputPort";
		private const string XML_DEFAULTOUTPUTPORT_COL = "DefaultOutputPort";
		private const string XML_DEFAULTUNDIRECTEDPORT_COL = "DefaultUndirectedPort";
		private const string CSV_CREATIONDATE_COL = "CreationDate";
		private const string CSV_MODIFYDATE_COL = "ModifyDate";
		private const string XML_NAMINGPATTERN_COL = "NamingPattern";
		private const string XML_SEVERITY_COL = "Severity";
		private const string XML_CANBEACKNOWLEDGED_COL = "CanBeAcknowledged";
		private AFIdentity _identity;
		private string _description;
		/// <summary>
		/// Holds null, a Guid or the resolved base template; see BaseTemplateID and GetTemplate.
		/// </summary>
		private object _baseTemplateOrID;
		private OSIsoft.AF.Service.dcBaseElementType _instanceType;
		private bool _allowElementToExtend;
		private string _categoriesString;
		private System.Guid _defaultAttributeID;
		private System.Guid _defaultInputPortID;
		private System.Guid _defaultOutputPortID;
		private System.Guid _defaultUndirectedPortID;
		private AFElementType _elementType;
		private string _namingPattern;
		/// <summary>
		/// Each Has flag pairs with a Loaded flag: while Loaded is false the Has value is not
		/// trusted, and the getters work it out again.
		/// </summary>
		private bool _hasNotifications;
		private bool _hasNotificationsLoaded;
		private bool _hasAnalyses;
		private bool _hasAnalysesLoaded;
		private bool _canBeAcknowledged;
		private OSIsoft.AF.EventFrame.AFSeverity _severity;
		private bool _baseTemplateOnly;
		private static OSIsoft.AF.Asset.AFElementTemplate _none = null;
		/// <summary>
		/// Also the lock object for lazy collection creation, loading and targeted template
		/// changes.
		/// </summary>
		private readonly OSIsoft.AF.Support.AFTransactable _transactable;
		private readonly AFSecurity _security;
		private AFCategories _categories;
		private AFAttributeTemplates _attributeTemplates;
		private OSIsoft.AF.Modeling.AFPorts _ports;
		private AFExtendedProperties _extendedProperties;
		private OSIsoft.AF.Analysis.AFAnalysisTemplates _analysisTemplates;
		private OSIsoft.AF.Notification.AFNotificationRuleTemplates _notificationRuleTemplates;
		/// <summary>
		/// Instance types returned by ConvertInstanceType and compared by the InstanceType setter.
		/// </summary>
		private static System.Type CaseType = typeof(OSIsoft.AF.Analysis.AFCase);
		private static System.Type ElementType = typeof(AFElement);
		private static System.Type ModelType = typeof(OSIsoft.AF.Modeling.AFModel);
		private static System.Type EventFrameType = typeof(OSIsoft.AF.EventFrame.AFEventFrame);
		private static System.Type TransferType = typeof(OSIsoft.AF.EventFrame.AFTransfer);
		private static System.Type NotificationType = typeof(OSIsoft.AF.Notification.AFNotification);
	}
}
