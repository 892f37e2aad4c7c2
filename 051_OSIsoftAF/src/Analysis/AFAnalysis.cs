/*
 * Keeps an analysis's header state in raw fields and moves it to and from server data contracts.
 * Loading runs through RemoteUpdateData, then UpdateData, then UpdateHeaderImplementation, and
 * saving runs through GetChanges into RemoteCheckIn or the static apply/check-in calls. References
 * such as the template, notification, case template, target and plug-ins sit in object fields that
 * hold either a loaded object or just its Guid; the Guid is resolved on demand and the found
 * object is cached. A server compatibility check decides whether time rule and analysis rule
 * plug-in data travels on the header or as separate rule records. Most of the load work runs
 * between StartUpdateInProgress and FinishUpdateInProgress, with the plug-in comparison locked on
 * the transactable.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.EventFrame;
using System.Data;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Service;
using System.Linq;
using OSIsoft.AF.Search;

namespace OSIsoft.AF.Analysis
{
	/// <summary>
	/// This class represents an analysis that resides in Asset Framework (AF).
	/// </summary>
	[Serializable]
	public partial class AFAnalysis : AFObject, IAFTransactable, IAFChangedEvent, IAFSecurable, IAFTargetedObject, IAFNamedObject, IAFObjectDescription, IAFCategories, IComparable<AFAnalysis>, IAFTrace
	{
		private string _description;
		/// <summary>
		/// Holds either the resolved object or only its Guid. The case template, notification,
		/// target and both plug-in fields below follow the same pattern.
		/// </summary>
		private object _templateOrID;
		private object _caseTemplateOrID;
		private object _notificationOrID;
		private object _targetOrID;
		private object _timeRulePlugInOrID;
		private bool _timeRuleOverridden;
		private string _timeRuleConfigString;
		private bool _timeRuleMergeDuplicatedItems;
		/// <summary>
		/// Raw bytes copied as-is to and from the header and the standalone time rule record.
		/// </summary>
		private byte[] _timeRuleRawAdditionalInfo;
		private object _analysisRulePlugInOrID;
		private string _analysisRuleConfigString;
		private string _analysisRuleVariableMapping;
		private bool _analysisRuleHasChildren;
		/// <summary>
		/// Null is sent to the server unchanged in GetChanges and is compared as a nullable in
		/// UpdateHeaderImplementation.
		/// </summary>
		private short? _groupID = null;
		private bool _updateStatus;
		private bool _publishResults;
		private string _categoriesString;
		private int _maxQueueSize;
		private AFPriority _priority;
		private string _outputTime;

		/// <summary>
		/// Also serves as the lock object in UpdatePlugInInfo, and takes the check-out info at the
		/// end of every header update.
		/// </summary>
		private readonly AFTransactable _transactable;
		private readonly AFSecurity _security;
		private AFTimeRule _timeRule;
		private object _timeRuleAdditionalInfo;
		private AFAnalysisRule _analysisRule;
		private AFCase _lastCase;
		private AFCategories _categories;
		private AFExtendedProperties _extendedProperties;
		private bool _isLoadingPlugIn;

		#region internal members

		#region Version

		/// <summary>
		/// A null system or null compatibility number falls back to the constant on the left of the
		/// ?? operator, which is above the threshold, so it counts as supported. When this returns
		/// false, plug-in data is exchanged as dcTimeRule/dcAnalysisRule records instead of header
		/// fields.
		/// </summary>
		internal static bool SupportsPlugInsInHeader(PISystem system)
		{
			return (system?.ServerCompatibilityNumber ?? 210000090) >= 2600000;
		}

		/// <summary>
		/// Same threshold test against this instance's own system. When it fails,
		/// UpdateHeaderImplementation infers AutoCreated itself because the header cannot be relied
		/// on for it.
		/// </summary>
		internal bool SupportsAutoCreated()
		{
			return (PISystem?.ServerCompatibilityNumber ?? 210000090) >= 2600000;
		}

		/// <summary>
		/// Throws only when the compatibility number is below the threshold; a null system uses the
		/// fallback constant and passes.
		/// </summary>
		internal static void CheckSupportsGroupID(PISystem system)
		{
			if((system?.ServerCompatibilityNumber ?? 210000090) < 2600000)
			{
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_GROUPID_NOTSUPPORTED, system));
			}
		}

		#endregion Version

		/// <summary>
		/// Gets and sets the raw target of this Analysis.
		/// </summary>
		internal Guid TargetID
		{
			// Returns the stored Guid directly, the ID of a cached target object, or Guid.Empty
			// when nothing is set.
			get
			{
				object target = _targetOrID;

				if(target is Guid)
				{
					return (Guid)target;
				}

				return (target as AFObject)?.ID ?? Guid.Empty;
			}
			// Guid.Empty clears the target. Any other value replaces the field only when it
			// differs from the current ID, so a cached object with the same ID is not reduced to a
			// bare Guid.
			private set
			{
				if(value == Guid.Empty)
				{
					_targetOrID = null;
				}
				else if(TargetID != value)
				{
					_targetOrID = value;
				}
			}
		}

		#endregion internal members

		#region protected members

		/// <summary>
		/// Gets the target of this analysis.
		/// </summary>
		internal object GetTarget(bool inLoad)
		{
			// Outside a load, the header is refreshed first so the stored reference matches the
			// server before the target is resolved with a full load.
			if(!inLoad)
			{
				LoadHeader(true);
			}

			return LoadTarget(true, inLoad);
		}

		private object LoadTarget(bool fullLoad, bool inLoad)
		{
			AFObject affOrNull = _targetOrID as AFObject;

			// Outside a load, a cached target that was deleted or is viewed at a different query
			// date than this analysis falls back to its ID. It is then looked up again at this
			// analysis's query date.
			if((!inLoad) && (affOrNull != null))
			{
				if(affOrNull.IsDeleted || (AFVersion.GetQueryDate(affOrNull) != AFVersion.GetQueryDate(this)))
				{
					_targetOrID = affOrNull.ID;
					affOrNull = null;
				}
			}

			if(affOrNull != null)
			{
				return affOrNull;
			}

			if(_targetOrID is Guid)
			{
				var id = (Guid)_targetOrID;
				var queryDate = AFVersion.GetQueryDate(this);
				// The lookup uses the stored TargetType together with this analysis's query date,
				// so the found object is viewed at the same date as the analysis.
				affOrNull = FindObjectByID(this, TargetType, id, Guid.Empty, queryDate, fullLoad);

				// A found target is cached. After a failed lookup the ID is kept, so later calls
				// search again.
				if(affOrNull != null)
				{
					_targetOrID = affOrNull;
				}
			}

			// Null when no target is set or the lookup fails.
			return affOrNull;
		}

		/// <summary>
		/// Set the target of this analysis.
		/// </summary>
		internal void SetTarget(object newTarget, object origTarget = null, bool addToAnalyses = false)
		{
			// Only AFElement targets are accepted; any other non-null object reaches the
			// unsupported-target exception below.
			if(newTarget != null)
			{
				bool supported = false;
				AFElement type = newTarget as AFElement;

				if(type != null)
				{
					//Ensures the object associated with the template is a compatible type for the target of this analysis
					if(Template != null && Template.Target != null && !type.IsTypeOf(Template.Target))
					{
						throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_ANALYSIS_TARGET, type.FriendlyName(true, false), Template.Target.FriendlyName(true, false), FriendlyName(true, false)));
					}

					// The duplicate-name check applies only when the analysis is being added to
					// the element's collection.
					if(addToAnalyses)
					{
						//Ensure that the object does not contain an analysis with the same name.
						if(type.AFTransactable.IsNewInSandbox && !type.IsAnalysesLoaded)
						{
							type.LoadAnalyses(false, null);
						}

						if(type.IsAnalysesLoaded && type.Analyses.Contains(Name))
						{
							throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ALREADY_EXISTS, this));
						}
					}

					//supported object
					supported = true;
					// The target is cached and its type set before the element registers the
					// analysis, so the element sees a consistent target.
					_targetOrID = type;
					TargetType = type.Identity; 
					type.AddAnalysis(this, addToAnalyses);

					// When the server lacks the notification-rule feature, an analysis that has a
					// notification marks its element as having notifications.
					if(HasNotification && !PISystem.CheckFeatureSupported(this, PISystemFeatures.NotificationRule, false))
					{
						type.HasNotifications = true;
					}

					// A new analysis with no database joins its target's database as a new object.
					if(IsNew && (Database == null) && (type.Database != null))
					{
						type.Database.AddNewObject(null, this);
					}
				}
				
				if(!supported)
				{
					AFObject afo = newTarget as AFObject;
					throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_UNSUPPORTED_TARGET, (afo == null ? newTarget.ToString() : afo.FriendlyName(true, false)), FriendlyName(true, false)));
				}
			}
			else
			{
				// Clearing the target resets both the reference and its type so GetChanges sends
				// an empty target.
				_targetOrID = null;
				TargetType = AFIdentity.Unknown;
			}

			// The notification is given the same target, ID and type so it stays in step with the
			// analysis.
			if(Notification != null)
			{
				Notification.SetTarget(newTarget, TargetID, TargetType);
			}

			// The old element drops the analysis only after the new target is set; an old target
			// that is not an element is ignored.
			if(origTarget != null)
			{
				AFElement orig = origTarget as AFElement;

				if(orig != null)
				{
					orig.RemoveAnalysis(this, true); //removes it from child collection
				}
			}
		}

		#endregion protected members

		#region internal members

		#region remote 

		internal override bool RemoteUpdateData(bool checkOut, bool raiseEvents, bool inLoad, out bool alreadyCheckedOut)
		{
			dcAnalysis typedData;

			// The proxy is disposed before the returned data is applied.
			using(var proxy = GetProxy(false))
			{
				typedData = proxy.GetAnalysis(ID, GetMyName(), checkOut, out alreadyCheckedOut);
			}

			if(typedData != null)
			{
				// Notification check-out info is refreshed only when this call made the check-out,
				// not when the analysis was already checked out.
				if(checkOut && !alreadyCheckedOut)
				{
					UpdateCheckOutInfo(typedData.Header);
				}

				bool dataChanged = UpdateData(typedData, typedData.Header, raiseEvents, inLoad);

				// With checkOut set, the associated notification is checked out as well, whether
				// or not the analysis was already checked out.
				if(checkOut)
				{
					//Checkout the notification associated with the analysis.
					AFNotification notification = GetNotification(inLoad);

					if(notification != null) //check it out
					{
						notification.AFTransactable.CheckOut();
					}
				}

				return dataChanged;
			}

			// A null result means the server no longer has the analysis. It is marked deleted,
			// dropped from the memory cache and a Delete event is raised, and true is returned
			// because this counts as a change.
			if(AFETWTrace.IsCacheVerboseEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, this);
			}

			IsDeleted = true; //We failed to find the object remote.
			PISystem.Manager.Analyses.RemoveObject(this, true); //clean up memory cache of this object
			AddChangedEvent(AFChangeAction.Delete);
			return true;
		}

		/// <summary>
		/// Gets a collection of AFObjects referenced by this AFObject
		/// </summary>
		/// <param name="changes">Set of dependencies to be updated</param>
		internal override void RemoteAddReferencedObjects(AFProcessChangesList changes)
		{
			// Each reference goes through AddReferenceIfNew, so repeats are not added twice. Only
			// categories already loaded are enumerated, which avoids forcing a category load.
			base.RemoteAddReferencedObjects(changes);
			changes.AddReferenceIfNew(GetTemplate(true, false));
			changes.AddReferenceIfNew(GetCaseTemplate(true));

			var enu = Categories.GetLoadedObjectsEnumerator();
			while(enu.MoveNext())
			{
				changes.AddReferenceIfNew(enu.Current);
			}

			changes.AddReferenceIfNew(GetTarget(true) as AFObject);
		}

		/// <summary>
		/// CheckIn or Undo this element on the server
		/// </summary>
		internal override void RemoteCheckIn()
		{
			// A deleted analysis sends only its identity. Otherwise the full data is built through
			// GetChanges, and both paths use the check-in call.
			if(IsDeleted)
			{
				var identity = new dcObjectIdentity(this);
				RemoteCheckInAnalysis(Database, null, new[] { identity });
			}
			else
			{
				dcAnalysis found = new dcAnalysis();
				found.Header = new dcAnalysisHeader();

				GetChanges(found, found.Header);

				RemoteCheckInAnalysis(Database, new[] { found }, null);
			}
		}

		/// <summary>
		/// Invoke the ApplyChanges soap method on the selected server (based on the proxy connection used)
		/// </summary>
		/// <param name="database">the Database</param>
		/// <param name="changes">Objects to be updated on the server</param>
		/// <param name="deletedIdentities">Objects w identities to be deleted on the server</param>
		internal static void RemoteApplyChangesAnalysis(AFDatabase database, dcAnalysis[] changes, dcObjectIdentity[] deletedIdentities)
		{
			int[] results;
			long[] resultChangeIDs;
			DateTime minChangedDate;

			using(var proxy = database.GetProxy(false))
			{
				results = proxy.ApplyChangesAnalysis(changes, deletedIdentities, out resultChangeIDs, out minChangedDate);
			}

			// Uses the same result handling as RemoteCheckInAnalysis except for the second
			// argument, which is false here and true there.
			UpdateChangedObjects(database.PISystem, false, false, changes, deletedIdentities, results, resultChangeIDs, minChangedDate);
		}

		/// <summary>
		/// Invoke the CheckIn soap method on the selected server (based on the proxy connection used)
		/// </summary>
		/// <param name="database">the Database</param>
		/// <param name="changes">Objects to be updated on the server</param>
		/// <param name="deletedIdentities">Objects w identities to be deleted on the server</param>
		internal static void RemoteCheckInAnalysis(AFDatabase database, dcAnalysis[] changes, dcObjectIdentity[] deletedIdentities)
		{
			int[] results;
			long[] resultChangeIDs;
			DateTime minChangedDate;

			using(var proxy = database.GetProxy(false))
			{
				results = proxy.CheckInAnalysis(changes, deletedIdentities, out resultChangeIDs, out minChangedDate);
			}

			UpdateChangedObjects(database.PISystem, true, false, changes, deletedIdentities, results, resultChangeIDs, minChangedDate);
		}

		#endregion remote

		#region static

		/// <summary>
		/// Find the analysis with the given ID within the scope of the database, but without loading its time rule, analysis rule, inputs, outputs and timing.
		/// </summary>
		internal static AFAnalysis FindAnalysisHeaderOnly(AFDatabase database, Guid id)
		{
			// Checks the memory cache at the database's query date first. On a miss it asks the
			// server for the header of this one ID only, so rules and other detail are not loaded.
			AFObject.CheckNullOrDeleted(nameof(database), database);

			var system = database.PISystem;
			var queryDate = database.QueryDate;
			AFAnalysis analysis = system.Manager.Analyses.FindObject(queryDate, id, true); //Check memory cache
	
			if(analysis == null)
			{
				dcAnalysisHeader[] found;
				using(var proxy = database.GetProxy(false))
				{
					found = proxy.GetAnalysisHeaders(new[] { id });
				}

				if((found != null) && (found.Length > 0) && (found[0] != null))
				{
					analysis = (AFAnalysis)CreateLoadItem(system, database, null, null, found[0], AFCollectionType.NoAutoCheckOutUserDefined, queryDate);
				}
			}

			// A deleted analysis yields null whether it came from the cache or the server.
			return (analysis != null && !analysis.IsDeleted) ? analysis : null;
		}

		/// <summary>
		/// Converts an array of dcValue to an AFValues
		/// </summary>
		private static AFValues GetAFValuesFromResultValues(PISystem system, AFAttribute attribute, AFTime queryDate, UOM desiredUOM, dcValue[] resultValues)
		{
			// One entry is added per input value, in input order, so result positions match the
			// input array.
			AFValues values = new AFValues();

			foreach(dcValue dcResultValue in resultValues)
			{
				AFCase overrideCase = null;

				if(dcResultValue != null)
				{
					overrideCase = system.Manager.Cases.FindObject(queryDate, dcResultValue.VersionID, true);
				}

				AFResult result = null;

				// A case in memory that is dirty, loaded and holds a result for the attribute wins
				// over the server value, so local uncommitted results are what the caller sees.
				if(overrideCase != null && overrideCase.IsDirty && overrideCase.AFTransactable.IsLoaded && overrideCase.Results.Contains(dcResultValue.AttributeID))
				{
					result = overrideCase.Results[dcResultValue.AttributeID];

					if(result == null)
					{
						// A null result still adds a null entry so positions stay aligned with the
						// input.
						values.Add(null);
						continue;
					}

					AFValue temp = result.Value;

					if(temp != null && result.Attribute != null)
					{
						// The case value is converted using its own attribute's type and qualifier
						// to the desired UOM, and then tagged with the requested attribute.
						AFValueConverter.UpdateTypeAndUom(temp, result.Attribute.Type, result.Attribute.TypeQualifier, desiredUOM, null);
						temp.Attribute = attribute;
					}

					values.Add(temp);
				}
				else
				{
					AFValue val = AFValue.GetAFValueFromDCValue(system, queryDate, desiredUOM, null, dcResultValue);

					// A server value is converted only when a UOM was requested, the value is not
					// null, and it is good or supports units; other values pass through
					// unconverted.
					if(val != null && desiredUOM != null && !val.IsValueNull)
					{
						if(val.IsGood || val.SupportsUOM)
						{
							AFValueConverter.UpdateTypeAndUom(val, val.ValueType, null, desiredUOM, null);
						}
					}

					if(val != null)
					{
						val.Attribute = attribute;
					}
					values.Add(val);
				}
			}

			return values;
		}

		#endregion static

		#region Others

		private void UpdateCheckOutInfo(dcAnalysisHeader header)
		{
			// Runs only when the analysis has a notification and is checked out to the current
			// user.
			if(header != null && header.NotificationID != Guid.Empty && header.IsCheckedOutToMe)
			{
				dcNotification dcNotification;
				using(var proxy = GetProxy(false))
				{
					bool alreadyCheckedOut;
					// The notification is fetched without being checked out; only its data is
					// refreshed here.
					dcNotification = proxy.GetNotification(header.NotificationID, string.Empty, false, out alreadyCheckedOut);
				}

				if(dcNotification != null)
				{
					AFNotification newNotification = PISystem.Manager.Notifications.FindObject(AFTime.MaxValue, dcNotification.Header.ID, true);
					// A notification with local edits (IsDirty) is left alone so the server copy
					// does not overwrite them.
					if(newNotification != null && !newNotification.IsDirty)
					{
						newNotification.UpdateData(dcNotification, dcNotification.Header, true, true);
						newNotification.AFTransactable?.UpdateCheckOutInfoThisThread(true);
						newNotification.AddChangedEvent(AFChangeAction.CheckOut);
					}
				}
			}
		}

		/// <summary>
		/// </summary>
		private static void RemoteSetStatus(PISystem system, AFStatus newStatus, List<AFAnalysis> sysAnalyses)
		{
			bool resetDependentFields = false;

			var identities = new List<dcObjectIdentity>(sysAnalyses.Count);

			foreach(AFAnalysis dt in sysAnalyses)
			{
				// New analyses do not exist on the server yet, so they are left out of the server
				// call.
				if(!dt.IsNew)
				{
					identities.Add(new dcObjectIdentity(dt));
				}
			}

			using(var proxy = system.GetProxy(false))
			{
				proxy.SetStatuses(identities.ToArray(), newStatus, null);
			}

			if(!resetDependentFields)
			{
				// Every analysis in the list, new ones included, gets the new status locally and
				// raises a value-changed event.
				foreach(AFAnalysis analysis in sysAnalyses)
				{
					analysis._status = newStatus;
					analysis.AddValueChangedEvent();
				}
			}
		}

		/// <summary>
		/// Updates the major data and the sub-contained lists
		/// </summary>
		internal override void UpdateObjectAndChildren(UpdateObjectAction action, bool newValue = false)
		{
			// Sub-objects are passed the same action only if they were created; null ones are
			// skipped.
			base.UpdateObjectAndChildren(action, newValue);

			_timeRule?.UpdateObjectAndChildren(action, newValue);
			_analysisRule?.UpdateObjectAndChildren(action, newValue);
			_extendedProperties?.UpdateObjectAndChildren(action, newValue);
		}

		#endregion Others

		#endregion internal members

		#region AFO stuff

		/// <summary>
		/// </summary>
		internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
		{
			base.GetChanges(changes, header, parentCollection, idx);

			dcAnalysisHeader typedHeader = header as dcAnalysisHeader;
			// Database must be set, since its ID is read without a null check.
			typedHeader.DatabaseID = Database.ID;

			typedHeader.Description = _description;

			AFAnalysisTemplate temp = GetTemplate(true, false);
			// A missing or deleted template is sent as Guid.Empty; the notification and case
			// template below follow the same rule.
			typedHeader.TemplateID = (temp == null || temp.IsDeleted) ? Guid.Empty : temp.ID;

			AFNotification tempNot = GetNotification(true);
			typedHeader.NotificationID = (tempNot == null || tempNot.IsDeleted) ? Guid.Empty : tempNot.ID;

			AFElementTemplate tempCaseTemplate = GetCaseTemplate(true);
			typedHeader.CaseTemplateID = (tempCaseTemplate == null || tempCaseTemplate.IsDeleted) ? Guid.Empty : tempCaseTemplate.ID;

			typedHeader.TargetID = TargetID;
			// The target's version ID comes from the resolved target, or Guid.Empty if it cannot
			// be resolved.
			typedHeader.TargetVersionId = (GetTarget(true) as AFObject)?.AFVersion?.VersionID ?? Guid.Empty;
			typedHeader.TargetTypeIdentity = TargetType;
			typedHeader.HasModelTarget = TargetType == AFIdentity.Model;

			typedHeader.GroupID = _groupID;
			typedHeader.AutoCreated = AutoCreated;
			typedHeader.UpdateStatus = _updateStatus;
			typedHeader.Status = (byte)_status;
			typedHeader.PublishResults = _publishResults;
			typedHeader.CategoriesString = _categoriesString;
			typedHeader.MaxQueueSize = _maxQueueSize;
			typedHeader.Priority = (byte)_priority;

			// The plug-in IDs and configs always go on the header; older servers also get them as
			// separate records below.
			typedHeader.TimeRulePlugInID = TimeRuleRawPlugInID;
			typedHeader.TimeRuleConfigString = _timeRuleConfigString;
			typedHeader.TimeRuleMergeDuplicateItems = _timeRuleMergeDuplicatedItems;
			typedHeader.TimeRuleAdditionalInfo = _timeRuleRawAdditionalInfo;

			typedHeader.AnalysisRulePlugInID = AnalysisRuleRawPlugInID;
			typedHeader.AnalysisRuleConfigString = _analysisRuleConfigString;
			typedHeader.AnalysisRuleVariableMapping = _analysisRuleVariableMapping;
			typedHeader.HasChildAnalysisRules = AnalysisRuleHasChildren;
			typedHeader.OutputTime = _outputTime;

			// A deleted analysis sends only the header fields set above.
			if(!IsDeleted)
			{
				//Needs to handle any added Analysis Rules and Properties so that they were passed as changes for commit
				dcAnalysis typedData = changes as dcAnalysis;

				_categories.GetChanges(typedData, typedHeader); //configure the dcCategory

				// For servers that cannot read plug-ins from the header, each plug-in that is set
				// is also sent as a standalone rule record whose ID is this analysis's ID.
				if(!SupportsPlugInsInHeader(PISystem))
				{
					if(TimeRuleRawPlugInID != Guid.Empty)
					{
						dcTimeRule tr = new dcTimeRule();
						tr.ID = ID;
						tr.PlugInID = TimeRuleRawPlugInID;
						tr.ConfigString = _timeRuleConfigString;
						tr.MergeDuplicateItems = _timeRuleMergeDuplicatedItems;
						tr.AdditionalInfo = _timeRuleRawAdditionalInfo;
						typedData.TimeRules = new dcTimeRule[1];
						typedData.TimeRules[0] = tr;
					}

					if(AnalysisRuleRawPlugInID != Guid.Empty)
					{
						dcAnalysisRule ar = new dcAnalysisRule();
						ar.ID = ID;
						ar.PlugInID = AnalysisRuleRawPlugInID;
						ar.ConfigString = AnalysisRuleConfigString;
						ar.VariableMapping = AnalysisRuleVariableMapping;
						typedData.AnalysisRuleList.Add(ar);
					}
				}

				// Child analysis rules are sent only for analyses without a template.
				if(!HasTemplate && AnalysisRuleHasChildren && (AnalysisRule != null))
				{
					AnalysisRule.AnalysisRules.GetChanges(typedData, typedHeader);
				}

				_extendedProperties?.GetChanges(changes, header);
				// Arrays are built only after the categories and extended properties have added
				// their items to the lists.
				typedData.CategoriesAnalysis = typedData.CategoriesAnalysisList.ToArray();
				typedData.ExtendedProperties = typedData.ExtendedPropertyList.ToArray();

				// The category string is rebuilt from the collected names and stored back in the
				// field, replacing the value placed on the header earlier.
				_categoriesString = AFCategory.BuildCategoryString(typedData.CategoriesStringList);
				typedHeader.CategoriesString = _categoriesString;

				if(typedData.HasAnalysisRules)
				{
					typedData.AnalysisRules = typedData.AnalysisRuleList.ToArray();
				}
			}
		}

		/// <summary>
		/// Updates the data in headers
		/// </summary>
		internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
		{
			// Each field is compared with the header, copied when different, and wasChanged is set
			// through SetBool; the result combines these with the base class's result.
			bool wasChanged = base.UpdateHeaderImplementation(data, header);
			dcAnalysisHeader typedHeader = header as dcAnalysisHeader;

			if(typedHeader != null)
			{
				if(!AFSupport.StringCompare(_description, typedHeader.Description, true))
				{
					AFObject.SetBool(ref wasChanged);
					_description = typedHeader.Description;
				}

				if(TemplateID != typedHeader.TemplateID)
				{
					//A templated analysis with loaded categories drops its template-defined categories before the template changes.
					if(this._templateOrID is AFAnalysisTemplate && this._categories != null && this._categories.IsLoaded)
					{
						this._categories.RemoveTemplateItems(false);
					}
					
					AFObject.SetBool(ref wasChanged);
					TemplateID = typedHeader.TemplateID;
				}

				if(NotificationID != typedHeader.NotificationID)
				{
					AFObject.SetBool(ref wasChanged);
					NotificationID = typedHeader.NotificationID;
				}

				if(CaseTemplateID != typedHeader.CaseTemplateID)
				{
					AFObject.SetBool(ref wasChanged);
					CaseTemplateID = typedHeader.CaseTemplateID;
				}

				// The target ID and type are updated together when either differs, so they never
				// go out of step.
				if((TargetID != typedHeader.TargetID) || (TargetType != typedHeader.TargetTypeIdentity))
				{
					AFObject.SetBool(ref wasChanged);
					TargetID = typedHeader.TargetID;
					TargetType = typedHeader.TargetTypeIdentity;
				}

				if(_groupID != typedHeader.GroupID)
				{
					AFObject.SetBool(ref wasChanged);
					_groupID = typedHeader.GroupID;
				}

				// On older servers AutoCreated is inferred from the header itself. Example: no
				// notification, template "Eff" resolvable, and header name "Eff" (ordinal match)
				// sets AutoCreated to true on the incoming header before the comparison below.
				if(!SupportsAutoCreated() &&
					typedHeader.NotificationID == Guid.Empty && typedHeader.TemplateID != Guid.Empty &&
					GetTemplate(true, false) != null && string.Equals(Template.Name, typedHeader.Name, StringComparison.Ordinal))
				{
					typedHeader.AutoCreated = true;
				}

				if(AutoCreated != typedHeader.AutoCreated)
				{
					AFObject.SetBool(ref wasChanged);
					AutoCreated = typedHeader.AutoCreated;
				}

				if((byte)_status != typedHeader.Status)
				{
					AFObject.SetBool(ref wasChanged);
					_status = (AFStatus)typedHeader.Status;
				}

				if(_publishResults != typedHeader.PublishResults)
				{
					AFObject.SetBool(ref wasChanged);
					_publishResults = typedHeader.PublishResults;
				}

				if(!AFSupport.StringCompare(_categoriesString, typedHeader.CategoriesString, true))
				{
					AFObject.SetBool(ref wasChanged);
					_categoriesString = typedHeader.CategoriesString;
				}

				if(_maxQueueSize != typedHeader.MaxQueueSize)
				{
					AFObject.SetBool(ref wasChanged);
					_maxQueueSize = typedHeader.MaxQueueSize;
				}

				if((byte)_priority != typedHeader.Priority)
				{
					AFObject.SetBool(ref wasChanged);
					_priority = (AFPriority)typedHeader.Priority;
				}

				if(!AFSupport.StringCompare(_outputTime, typedHeader.OutputTime, true))
				{
					AFObject.SetBool(ref wasChanged);
					_outputTime = typedHeader.OutputTime;
				}

				// Newer servers carry plug-in data on the header, so it is compared here; older
				// servers handle it in UpdateData instead.
				if(SupportsPlugInsInHeader(PISystem) && UpdatePlugInInfo(typedHeader, true, true))
				{
					AFObject.SetBool(ref wasChanged);
				}
			}

			//handle any security or check-out related info into an associated transactable object
			_security.UpdateSecurityInfo(header as IdcSecurityHeader);
			_transactable.UpdateCheckOutInfo(header as IdcCheckOutInfoHeader);

			return wasChanged;
		}

		/// <summary>
		/// Updates the data in the object and the sub-object data
		/// </summary>
		internal override bool UpdateData(IdcObjectData data, IdcObjectHeader header, bool raiseEvents, bool inLoad)
		{
			bool hasChanged = false;

			// When StartUpdateInProgress returns false, nothing is applied and false is returned.
			if(AFTransactable.StartUpdateInProgress())
			{
				try
				{
					hasChanged = base.UpdateData(data, header, raiseEvents, inLoad);
					dcAnalysis typedData = data as dcAnalysis;

					// Older servers send rules as separate records. The root records are copied
					// into the header so the rest of the code can read plug-in data from one
					// place.
					if(!SupportsPlugInsInHeader(PISystem))
					{
						//add any TimeRule info found to header
						if(typedData.TimeRules != null && typedData.TimeRules.Length > 0)
						{
							foreach(dcTimeRule tr in typedData.TimeRules)
							{
								// The root time rule is the first record with an empty ParentID;
								// the others are ignored here.
								if(tr.ParentID == Guid.Empty)
								{
									typedData.Header.TimeRulePlugInID = tr.PlugInID;
									typedData.Header.TimeRuleConfigString = tr.ConfigString;
									typedData.Header.TimeRuleMergeDuplicateItems = tr.MergeDuplicateItems;
									typedData.Header.TimeRuleAdditionalInfo = tr.AdditionalInfo;
									break;
								}
							}
						}

						//add any AnalysisRule info found to header and update ParentID of AnalysisRules for later
						if(typedData.AnalysisRules != null && typedData.AnalysisRules.Length > 0)
						{
							var rootARGuid = Guid.Empty;

							foreach(var ar in typedData.AnalysisRules)
							{
								if(ar.ParentID == Guid.Empty)
								{
									rootARGuid = ar.ID;
									typedData.Header.AnalysisRulePlugInID = ar.PlugInID;
									typedData.Header.AnalysisRuleConfigString = ar.ConfigString;
									typedData.Header.AnalysisRuleVariableMapping = ar.VariableMapping;
									// Child rules exist when the array has more than the root
									// record.
									typedData.Header.HasChildAnalysisRules = (typedData.AnalysisRules.Length > 1);
									break;
								}
							}

							// Children point at the root record's ID. They are re-parented to this
							// analysis's ID, which is the parent ID passed to AnalysisRules.Load
							// below. Example: root R with child parent R gets child parent ID.
							if(rootARGuid != ID)
							{
								foreach(var ar in typedData.AnalysisRules)
								{
									if(ar.ParentID == rootARGuid)
									{
										ar.ParentID = ID;
									}
								}
							}
						}

						// On older servers the header was just filled from the records above.
						// Changes are reported only outside a load.
						if(UpdatePlugInInfo(typedData.Header, !inLoad, inLoad))
						{
							AFObject.SetBool(ref hasChanged);
						}
					}

					// The sub-collections must exist before categories and extended properties are
					// loaded into them.
					CreateSubCollections();

					var loadMode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Reference, raiseEvents, inLoad);

					if(_categories.Load(data, typedData.CategoriesAnalysis, loadMode))
					{
						AFObject.SetBool(ref hasChanged);
					}

					// Extended properties are created lazily, only when some already exist or the
					// data contains some.
					if(_extendedProperties != null || (typedData.ExtendedProperties?.Length ?? 0) > 0)
					{
						if(_extendedProperties == null)
						{
							_extendedProperties = new AFExtendedProperties(this);
						}

						if(_extendedProperties.Load(data, typedData.ExtendedProperties, loadMode))
						{
							AFObject.SetBool(ref hasChanged);
						}
					}

					// Child rules from the server load into the existing analysis rule. If the
					// server sends none, existing children are removed and the data is marked
					// changed.
					if(typedData.AnalysisRules != null && typedData.AnalysisRules.Length > 0)
					{
						if(AnalysisRule != null)
						{
							if(AnalysisRule.AnalysisRules.Load(data, typedData.AnalysisRules, typedData.AnalysisRuleDict, ID, loadMode))
							{
								AFObject.SetBool(ref hasChanged);
							}
						}
					}
					else if(_analysisRule != null)
					{
						if(_analysisRule.HasChildren)
						{
							_analysisRule.AnalysisRules.RemoveAll(true);
							AFObject.SetBool(ref hasChanged);
						}
					}

					// The template is applied last, after all server data has been loaded.
					InitializeFromTemplate(GetTemplate(true, true), typedData);
				}
				finally
				{
					// Clears the in-progress flag even when loading throws.
					AFTransactable.FinishUpdateInProgress();
				}
			}

			return hasChanged;
		}

		private bool UpdatePlugInInfo(dcAnalysisHeader typedHeader, bool checkWasChanged = true, bool inLoad = true)
		{
			// Locked on the transactable so concurrent loads do not interleave template plug-in
			// loading with rule updates.
			lock(_transactable)
			{
				AFAnalysisTemplate temp = GetTemplate(inLoad, true);

				// A live template has its plug-in info loaded before the rules are compared, and
				// the load is forced outside a load. A deleted template is treated as none.
				if(temp != null)
				{
					if(!temp.IsDeleted)
					{
						temp.LoadPlugInInfo(!inLoad);
					}
					else
					{
						temp = null; //the local guid is an orphan, ignore metadata
					}
				}

				bool wasChanged = false;

				// Both rule updates always run. Their change is reported only when checkWasChanged
				// is set.
				if(UpdateTimeRuleInfo(temp, typedHeader))
				{
					if(checkWasChanged)
					{
						AFObject.SetBool(ref wasChanged);
					}
				}

				if(UpdateAnalysisRuleInfo(temp, typedHeader))
				{
					if(checkWasChanged)
					{
						AFObject.SetBool(ref wasChanged);
					}
				}

				return wasChanged;
			}
		}

		#endregion AFO stuff

		private static StringDictionary _csvColNameDictionary;

		#region CSV

		/// <summary>
		/// Column names used when the analysis is exchanged in CSV form.
		/// </summary>
		internal const string CSV_OBJECT_TYPE = "Analysis";
		internal const string CSV_DESCRIPTION_COL = "Description";
		internal const string CSV_GROUPID_COL = "AnalysisGroupID";
		internal const string CSV_OUTPUTTIME_COL = "AnalysisOutputTime";
		internal const string CSV_STATUS_COL = "AnalysisStatus";
		internal const string CSV_PRIORITY_COL = "AnalysisPriority";
		internal const string CSV_MAXQUEUESIZE_COL = "AnalysisMaxQueueSize";
		internal const string CSV_ANALYSISRULE_COL = "AnalysisRule";
		internal const string CSV_ANALYSISRULEDEFINEDBYTEMPLATE_COL = "AnalysisRuleDefinedByTemplate";
		internal const string CSV_TIMERULE_COL = "TimeRule";
		internal const string CSV_TIMERULEDEFINEDBYTEMPLATE_COL = "TimeRuleDefinedByTemplate";
		internal const string CSV_CREATIONDATE_COL = "CreationDate";
		internal const string CSV_MODIFYDATE_COL = "ModifyDate";

		#endregion CSV

		#region XML

		/// <summary>
		/// Element names used when the analysis is exchanged in XML form; the _V1 names hold rule
		/// data in separate elements.
		/// </summary>
		internal const string XML_CASETEMPLATE_COL = "CaseTemplate";
		private const string XML_DESCRIPTION_COL = "Description";
		internal const string XML_GROUPID_COL = "GroupID";
		internal const string XML_STATUS_COL = "Status";
		internal const string XML_OUTPUTTIME_COL = "OutputTime";
		private const string XML_PUBLISHRESULTS_COL = "PublishResults";
		private const string XML_PRIORITY_COL = "Priority";
		private const string XML_PRIORITY_GOOF_COL = "Priority";
		private const string XML_MAXQUEUESIZE_COL = "MaxQueueSize";
		internal const string XML_TARGET_COL = "Target";

		internal const string XML_ANALYSISRULE_V1_COL = "AnalysisRule";
		private const string XML_ANALYSISRULECONFIG_V1_COL = "AnalysisRuleConfig";
		internal const string XML_TIMERULE_V1_COL = "TimeRule";
		private const string XML_TIMERULECONFIG_V1_COL = "TimeRuleConfig";

		internal const string XML_CREATEENABLED_COL = "CreateEnabled";
		#endregion XML
	}
}
