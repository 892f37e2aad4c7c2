/*
 * Builds and loads asset elements: every public constructor chains into one main constructor,
 * which, unless the element is being loaded, creates the transactable, security and version
 * helpers, adds the element to the PI system's element manager and then finalizes it. Analyses and
 * notification rules targeting the element are fetched lazily by server search. For older servers
 * with multiple versions, the fetched headers are filtered first. The cached `_hasAnalyses` and
 * `_hasNotifications` flags are kept in step with what was found. A static bulk loader fetches
 * element models by ID in pages and loads their referenced templates before it updates cached
 * elements, creates new ones or marks missing ones deleted. The transactable members delegate to
 * the `_transactable` helper that `Initialize` created.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Permissions;
using System.ServiceModel;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Search;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Asset
{
	/// <summary>
	/// Represents an asset in an asset database.
	/// </summary>
	public partial class AFElement : AFBaseElement, IAFTransactable, IAFChangedEvent, IAFSecurable, IAFVersionable, IComparable<AFElement>
	{
		#region Construction

		/// <summary>
		/// Initializes a new instance of the AFElement class.
		/// </summary>
		public AFElement()
			: this(AFIdentity.Element)
		{ }

		/// <summary>
		/// Gives the element the name "*" when no name is supplied.
		/// </summary>
		internal AFElement(AFIdentity identity)
			: this(identity, "*")
		{ }

		/// <summary>
		/// Initializes a new instance of the AFElement class with its specified name.
		/// </summary>
		public AFElement(string name)
			: this(AFIdentity.Element, name)
		{ }

		/// <summary>
		/// Passes no database and no template with inLoad false, so the main constructor runs the
		/// full Initialize, register and Finalize sequence on a new ID from AFGuid.NewGuid.
		/// </summary>
		internal AFElement(AFIdentity identity, string name)
			: this(identity, null, AFGuid.NewGuid(identity, null), name, null, false)
		{ }

		/// <summary>
		/// Initializes a new instance of the AFElement class with the specified name and element template.
		/// </summary>
		public AFElement(string name, AFElementTemplate template)
			: this(AFIdentity.Element, null, NewGuid(template, AFIdentity.Element), name, template, false)
		{
			// These checks run after the chained constructor has already initialized the element
			// and added it to the element manager. Each rejection therefore calls
			// RemoveCachedObject before throwing, so the rejected element is not left in the
			// cache.
			if (template != null)
			{
				// The template's InstanceType must be exactly AFElement; a template whose
				// InstanceType is any other type is rejected here.
				if (template.InstanceType != typeof(AFElement))
				{
					RemoveCachedObject();
					throw new ArgumentException(Resources.ERR_INVALID_TEMPLATE_INSTANCETYPE.FormatString(template.FriendlyName(true, false), typeof(AFElement), template.InstanceType), "template");
				}
				// A template marked BaseTemplateOnly may not be used to create an element
				// directly.
				if (template.BaseTemplateOnly)
				{
					RemoveCachedObject();
					throw new ArgumentException(Resources.ERR_OBJECT_FROM_BASE_TEMPLATE_ONLY.FormatString(template.Name, name), "template");
				}
			}
		}

		/// <summary>
		/// Same construction path as the public name-and-template constructor, but without its
		/// InstanceType and BaseTemplateOnly checks.
		/// </summary>
		internal AFElement(AFIdentity identity, string name, AFElementTemplate template)
			: this(identity, null, NewGuid(template, AFIdentity.Element), name, template, false)
		{ }

		/// <summary>
		/// Main constructor; the name is trimmed before it reaches the base. When inLoad is true,
		/// none of Initialize, AddObject or Finalize run here.
		/// </summary>
		internal AFElement(AFIdentity identity, AFDatabase database, Guid id, string name, AFElementTemplate template, bool inLoad)
            : base(database, id, name.TrimString(), template, inLoad)
		{
			_identity = identity;
			if (!inLoad)
			{
				// Order matters: Initialize creates the helper objects, AddObject then puts the
				// element in the manager, and Finalize, which auto-creates notifications, runs
				// last. Any exception removes the element from the cache and is rethrown.
				try
				{
					Initialize(template, null, null, null, false);
					PISystem?.Manager.Elements.AddObject(this, true, true);
					Finalize(template, null, null, null, null, false, false);
				}
				catch
				{
					RemoveCachedObject();
					throw;
				}
			}
		}

		/// <summary>
		/// Constructor for an element read as part of a collection. An empty owner ID means the
		/// element is owned by its database. If the resolved owner differs from the collection's
		/// parent object, the collection link is cleared. For example, ownerID Guid.Empty compares
		/// Database.ID with parentCollection.ParentObject.ID.
		/// </summary>
		internal AFElement(AFIdentity identity, AFCollection parentCollection, Guid id, string name, AFTime queryDate, Guid ownerID, AFReferenceStrength ownerStrength, bool inLoad)
			: base(parentCollection, id, name, queryDate, inLoad)
		{
			this._identity = identity;
			_parentOrID = ownerID;
			ParentStrength = ownerStrength;

			if ((ownerID == Guid.Empty ? Database.ID : ownerID) != parentCollection.ParentObject.ID)
				MyParentCollection = null;
		}

		/// <summary>
		/// Only the identity is set here; everything else comes from the service header through the
		/// base constructor.
		/// </summary>
		internal AFElement(AFIdentity identity, Service.IdcBaseElementHeader header)
			: base(header)
		{
			this._identity = identity;
		}

		/// <summary>
		/// The transactable, security and version helpers are created before base.Initialize runs.
		/// The transactable is told whether service data was supplied (data != null).
		/// </summary>
		internal override void Initialize(AFElementTemplate template, Service.IdcBaseElement data, AFVersion version, AFBaseElement target, bool inLoad)
		{
			_transactable  = new AFTransactable(this, inLoad, data != null);
			_security      = new AFSecurity(this);
			_versionable   = new AFVersionable(this, version);

			base.Initialize(template, data, version, target, inLoad);
		}

		/// <summary>
		/// Base finalization runs first, and notifications are auto-created from the template
		/// afterwards.
		/// </summary>
		internal override void Finalize(AFElementTemplate template, AFObject parent, Service.IdcBaseElement data, AFVersion version, AFBaseElement target, bool inLoad, bool expandName)
		{
			base.Finalize(template, parent, data, version, target, inLoad, expandName);
			AutoCreateNotifications(template);
		}

		#endregion

		#region Element Delete/Load Helpers

		/// <summary>
		/// Auto-checks out the object if needed and marks it deleted. It returns true only for an
		/// existing object that is checked out, after marking it dirty. It returns false for a new
		/// object, when checkout left CheckOutInfo null, or when checkDeleted is set and the object
		/// was already deleted; in that last case nothing is changed.
		/// </summary>
		static bool DeleteTargetedObject(IAFTargetedObject obj, bool checkDeleted = false)
		{
			if (checkDeleted && obj.IsDeleted)
			{
				return false;
			}

			if (obj.CheckOutInfo == null)
				obj.AutoCheckOut(true);

			obj.IsDeleted = true;

			if (obj.IsNew || obj.CheckOutInfo == null)
			{
				return false;
			}
			obj.SetDirty(false);

			return true;
		}

		/// <summary>
		/// Same delete pattern as DeleteTargetedObject, using the analysis-specific AutoCheckOut
		/// and SetDirty overloads.
		/// </summary>
		static bool DeleteAnalysis(AFAnalysis analysis)
		{
			if (analysis.CheckOutInfo == null)
				analysis.AutoCheckOut(null, false, true, true, true);

			analysis.IsDeleted = true;

			if (analysis.IsNew || analysis.CheckOutInfo == null)
			{
				return false;
			}
			analysis.SetDirty(null, false, true);

			return true;
		}

		/// <summary>
		/// Same delete pattern again, for notification rules.
		/// </summary>
		static bool DeleteNotification(AFNotificationRule notification)
		{
			if (notification.CheckOutInfo == null)
				notification.AutoCheckOut(null, false, true, true, true);

			notification.IsDeleted = true;

			if (notification.IsNew || notification.CheckOutInfo == null)
			{
				return false;
			}
			notification.SetDirty(null, false, true);

			return true;
		}

		/// <summary>
		/// The collection counts as empty when it has no loaded items or when every loaded item is
		/// null or deleted. For example, two loaded analyses that are both deleted give empty true.
		/// When notification rules are not supported, the notifications flag is cleared together
		/// with the analyses flag.
		/// </summary>
		internal void CheckForEmptyAnalyses()
		{
			AFCollectionMode collectionMode = AFCollectionMode.InLoad | AFCollectionMode.Loaded;
			bool empty = _analyses.GetCount(ref collectionMode) == 0;

			if (!empty)
			{
				empty = true;
				var en = _analyses.GetEnumerator(false, true);
				while (en.MoveNext())
				{
					var node = en.Current;
					if (node != null && !node.IsDeleted)
					{
						empty = false;
						break;
					}
				}
			}

			if (empty)
			{
				_hasAnalyses = false;
				if (!SupportsNotificationRule())
				{
					_hasNotifications = false;
				}
			}
		}

		/// <summary>
		/// Mirrors CheckForEmptyAnalyses for rules, but only clears `_hasNotifications` when
		/// notification rules are supported.
		/// </summary>
		void CheckForEmptyNotificationRules()
		{
			AFCollectionMode collectionMode = AFCollectionMode.InLoad | AFCollectionMode.Loaded;
			bool empty = _notificationRules.GetCount(ref collectionMode) == 0;

			if (!empty)
			{
				empty = true;
				var en = _notificationRules.GetEnumerator(false, true);
				while (en.MoveNext())
				{
					var node = en.Current;
					if (node != null && !node.IsDeleted)
					{
						empty = false;
						break;
					}
				}
			}

			if (empty && SupportsNotificationRule())
			{
				_hasNotifications = false;
			}
		}

		/// <summary>
		/// A new element cannot have server-side analyses, so it is marked loaded without any
		/// search.
		/// </summary>
		void LoadHasAnalyses(bool checkDeleted = true, bool loadHeader = true)
		{
			if (loadHeader)
				LoadHeader(checkDeleted);

			if (IsNew)
				_hasAnalysesLoaded = true;

			if (!_hasAnalysesLoaded)
			{
				// Searches, within the sandbox, for analyses whose target equals this element's
				// path in its database; results may be reused from cache for five minutes.
				using (AFAnalysisSearch search = new AFAnalysisSearch(MyDatabase, "", new AFSearchFilterToken[] {
					new AFSearchFilterToken(AFSearchFilter.Target, this.GetPath(MyDatabase), AFSearchOperator.Equal),
					new AFSearchFilterToken(AFSearchFilter.Sandbox, bool.TrueString, AFSearchOperator.Equal) }))
				{
					search.CacheTimeout = TimeSpan.FromMinutes(5);
					UpdateHasAnalyses(search.FindObjects(0, false, 0));
				}
			}
		}

		/// <summary>
		/// Marks the flag as loaded and sets `_hasAnalyses` when any found analysis has no template
		/// or has a template without a target. Otherwise it falls back to HasNewAnalysis. A null
		/// list therefore counts only new analyses.
		/// </summary>
		void UpdateHasAnalyses(IEnumerable<AFAnalysis> list)
		{
			_hasAnalysesLoaded = true;
			_hasAnalyses = false;
			if (list != null)
			{
				foreach (AFAnalysis node in list)
				{
					if (!node.HasTemplate || !node.Template.HasTarget)
					{
						_hasAnalyses = true;
						break;
					}
				}
			}

			if (!_hasAnalyses && HasNewAnalysis())
				_hasAnalyses = true;
		}

		/// <summary>
		/// Same rule as UpdateHasAnalyses, applied to notification rules and
		/// HasNewNotificationRule.
		/// </summary>
		void UpdateHasNotifications(IEnumerable<AFNotificationRule> list)
		{
			_hasNotificationsLoaded = true;
			_hasNotifications = false;
			if (list != null)
			{
				foreach (AFNotificationRule node in list)
				{
					if (!node.HasTemplate || !node.Template.HasTarget)
					{
						_hasNotifications = true;
						break;
					}
				}
			}

			if (!_hasNotifications && HasNewNotificationRule())
				_hasNotifications = true;
		}

		/// <summary>
		/// Null headers means load everything. The server is searched only for a saved element that
		/// might have analyses: the flag is set, the flag has not been computed yet, or the
		/// template has analyses. The element ID is sent in brace ("B") format.
		/// </summary>
		internal IAFCollectionPage<AFAnalysis> LoadAnalyses(bool autoCreateNotification, Service.dcAnalysisHeader[] headers = null)
		{
			bool getAll = headers == null;
			if (getAll && !IsNew)
			{
				if (_hasAnalyses || !_hasAnalysesLoaded || (Template?.HasAnalyses ?? false))
				{
					using (AFAnalysisSearch search = new AFAnalysisSearch(Database, "", new AFSearchFilterToken[] {
						new AFSearchFilterToken(AFSearchFilter.Target, ID.ToString("B"), AFSearchOperator.Equal),
						new AFSearchFilterToken(AFSearchFilter.Sandbox, bool.TrueString, AFSearchOperator.Equal) }))
					{
						headers = search.GetSearchHeaders<Service.dcAnalysisHeader>(0, Int32.MaxValue);
					}
				}
			}

			// and proxy is < 2900 and version is > 0, we have to filter for target template being equal
			if (headers != null && PISystem.ServerCompatibilityNumber < 2900000 && AFVersion.HasMultipleVersions)
			{
				// Keeps every header that is not auto-created. An auto-created header is kept only
				// when the element auto-creates items, has a template, and that template's
				// analysis templates contain the header's TemplateID. If filterCollider is false,
				// every auto-created header is dropped.
				bool filterCollider = (ShouldAutoCreateItems && this.Template != null);

				List<Service.dcAnalysisHeader> deduped = new List<Service.dcAnalysisHeader>(headers.Length);
				var templates = Template?.GetAllAnalysisTemplates();

				for (int i = 0; i < headers.Length; i++)
				{
					var header = headers[i];
					if (!header.AutoCreated)
					{
						deduped.Add(header);
						continue;
					}
					if (filterCollider && templates.Contains(header.TemplateID))
					{
						deduped.Add(header);
					}
				}

				headers = deduped.ToArray();
			}

			IAFCollectionPage<AFAnalysis> results = null;
			bool raised = false;
			try
			{
				// Loading happens under a lock on `_transactable`. The raised flag from
				// InitEventItems is handed to RaiseEventItems in finally, so it runs even when
				// loading throws.
				lock (_transactable)
				{
					raised = InitEventItems();
					if (_analyses == null)
					{
						// The collection is created lazily on the first load.
						_analyses = new AFAnalyses(AFCollectionType.ServerCollection | AFCollectionType.NoAutoCheckOut | AFCollectionType.SubCollection | AFCollectionType.AutoAddObjectManager, this);
					}

					results = _analyses.Load(0, 0, getAll, getAll, true, headers);

					if (Database != null)
					{
						// include any newly deleted objects
						AFObject[] deleted = Database.FindModifiedObjects(typeof(AFAnalysis), this);
						if (deleted != null)
						{
							foreach (var obj in deleted)
							{
								_analyses.AddItemInternal((AFAnalysis)obj, AFCollectionMode.InLoad | AFCollectionMode.Loaded);
							}
						}
					}

					// For an element that is new in the sandbox, analyses are auto-created from
					// the template after the server items are loaded.
					if (_transactable.IsNewInSandbox && Database != null)
					{
						UpdateAutoCreatedObjects(Template, null, new[] { AFIdentity.Analysis }, true, autoCreateNotification);
					}

					// The flag is computed from the loaded page only if no earlier search or load
					// has set it.
					if (!_hasAnalysesLoaded)
						UpdateHasAnalyses(results);
				}
			}
			finally
			{
				RaiseEventItems(raised);
			}

			return results;
		}

		/// <summary>
		/// Mirrors LoadAnalyses for notification rules. It has no caller-supplied headers, always
		/// requests the full collection, and passes false for the notification auto-create
		/// argument.
		/// </summary>
		internal IAFCollectionPage<AFNotificationRule> LoadNotificationRules()
		{
			Service.dcNotificationRuleHeader[] headers = null;
			if (!IsNew)
			{
				if (_hasNotifications || !_hasNotificationsLoaded || (Template?.HasNotifications ?? false))
				{
					using (AFNotificationRuleSearch search = new AFNotificationRuleSearch(Database, "", new AFSearchFilterToken[] {
						new AFSearchFilterToken(AFSearchFilter.Target, ID.ToString("B"), AFSearchOperator.Equal),
						new AFSearchFilterToken(AFSearchFilter.Sandbox, bool.TrueString, AFSearchOperator.Equal) }))
					{
						headers = search.GetSearchHeaders<Service.dcNotificationRuleHeader>(0, Int32.MaxValue);
					}
				}
			}

			// and proxy is < 2900 and version is > 0, we have to filter for target template being equal
			if (headers != null && this.PISystem.ServerCompatibilityNumber < 2900000 && this.AFVersion.HasMultipleVersions)
			{
				// Same header filter as in LoadAnalyses, checked against the template's
				// notification rule templates.
				bool filterCollider = (ShouldAutoCreateItems && this.Template != null);

				List<Service.dcNotificationRuleHeader> deduped = new List<Service.dcNotificationRuleHeader>(headers.Length);
				var templates = Template?.GetAllNotificationRuleTemplates();

				for (int i = 0; i < headers.Length; i++)
				{
					var header = headers[i];
					if (!header.AutoCreated)
					{
						deduped.Add(header);
						continue;
					}
					if (filterCollider && templates.Contains(header.TemplateID))
					{
						deduped.Add(header);
					}
				}

				headers = deduped.ToArray();
			}

			IAFCollectionPage<AFNotificationRule> results = null;
			bool raised = false;
			try
			{
				lock (_transactable)
				{
					raised = InitEventItems();
					if (_notificationRules == null)
					{
						_notificationRules = new AFNotificationRules(AFCollectionType.ServerCollection | AFCollectionType.NoAutoCheckOut | AFCollectionType.SubCollection | AFCollectionType.AutoAddObjectManager, this);
					}

					results = _notificationRules.Load(0, 0, true, true, true, headers);

					if (Database != null)
					{
						// include any newly deleted objects
						AFObject[] deleted = Database.FindModifiedObjects(typeof(AFNotificationRule), this);
						if (deleted != null)
						{
							foreach (var obj in deleted)
							{
								_notificationRules.AddItemInternal((AFNotificationRule)obj, AFCollectionMode.InLoad | AFCollectionMode.Loaded);
							}
						}
					}

					if (_transactable.IsNewInSandbox && Database != null)
					{
						UpdateAutoCreatedObjects(Template, null, new[] { AFIdentity.NotificationRule }, true, false);
					}

					if (!_hasNotificationsLoaded)
						UpdateHasNotifications(results);
				}
			}
			finally
			{
				RaiseEventItems(raised);
			}

			return results;
		}

		#endregion

		#region Load from ID or AFElementRef

		/// <summary>
		/// Fetches models in chunks of at most CollectionPageSize IDs, and the buffer shrinks for
		/// the last chunk. For example, 250 IDs with a page size of 100 give chunks of 100, 100 and
		/// 50. The loop stops early if GetNextIDChunck reports no more IDs.
		/// </summary>
		internal static void LoadReferencedObjects(PISystem system, ICollection<Guid> ids, AFTime queryDate, List<AFObject> objList=null, IList<AFElement> sortedList=null, bool refreshOnly=false)
		{
			if (ids != null && ids.Count > 0)
			{
				var idsToGet = ids.Count;

				Guid[] idsToDownload = new Guid[Math.Min(idsToGet, AFGlobalSettings.CollectionPageSize)];

				IEnumerator<Guid> enumerator = ids.GetEnumerator();

				int sortedListIndex = 0;

				do
				{
					if (idsToGet < idsToDownload.Length)
					{
						idsToDownload = new Guid[idsToGet];
					}

					if (!AFSupport.GetNextIDChunck(enumerator, idsToDownload))
					{
						break;
					}

					idsToGet -= idsToDownload.Length;

					Service.dcModel[] list;
					using (var proxy = system.GetProxy(false))
					{
						list = proxy.GetModels(idsToDownload, queryDate, false);
					}
					if (list != null && list.Length > 0)
					{
						// Unless only refreshing, referenced templates are loaded before any
						// element is created from this chunk. If the caller gave no objList, one
						// is created and SponsorCreated is called here.
						if (!refreshOnly)
						{
							bool raiseEventItems = false;
							if (objList == null)
							{
								raiseEventItems = true;
								objList = new List<AFObject>();
							}
							LoadReferencedTemplates(system, list, queryDate, objList);
							if (raiseEventItems && objList.Count > 0)
								AFCache.SponsorCreated(objList);
						}

						// Results are matched to requested IDs by index, and the loop stops if the
						// server returned fewer models than requested.
						for (int i = 0; i < idsToDownload.Length; i++)
						{
							if (i >= list.Length)
								break;
							// Moves sortedListIndex forward to the next null slot, which receives
							// the next loaded element. For example, [A, null, B, null] with index
							// 0 stops at 1.
							if (sortedList != null)
							{
								for (; sortedListIndex < sortedList.Count; ++sortedListIndex)
								{
									if (sortedList[sortedListIndex] == null)
										break;
								}
							}

							var data = list[i];
							// An empty header ID means the server has no model for this ID. A
							// cached copy that is not yet deleted is marked deleted and loaded,
							// removed from the manager, and gets a Delete change event. Its slot
							// in sortedList is removed either way.
							if ((data?.Header?.ID ?? Guid.Empty) == Guid.Empty)
							{
								var obj = system.Manager.Elements.FindObject(queryDate, idsToDownload[i], true);
								if (obj != null && !obj.IsDeleted)
								{
									if (AFETWTrace.IsCacheVerboseEnabled)
										AFETWTrace.Write(NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT,  obj);
									obj.IsDeleted = true;
									obj.AFTransactable.IfNotNull((t) => t.IsLoaded = true);
									system.Manager.Elements.RemoveObject(obj, true);
									obj.AddChangedEvent(AFChangeAction.Delete);
								}
								if (sortedList != null)
									sortedList.RemoveAt(sortedListIndex);
							}
							else
							{
								// A cached element is reloaded in place from the model; otherwise
								// a new element is created from it.
								var obj = system.Manager.Elements.FindObject(queryDate, data.Header.ID, true);
								if (obj != null)
								{
									obj.AFTransactable.Load(data);
									// if refresh only, refresh any attributes not completely loaded
									if (refreshOnly)
									{
										obj.AfterRefresh(true);
									}
								}
								else
								{
									obj = Create<AFElement>(system, null, null, data, data.Header, queryDate, null, true, true);
									if (obj == null)
									{
										if (AFETWTrace.IsCacheVerboseEnabled)
											AFETWTrace.Write(NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, obj);
										// Skipping leaves the sortedList slot null and the index
										// unchanged, so the next element fills the same slot.
										continue; // skip the object
									}
								}
								if (sortedList != null)
								{
									sortedList[sortedListIndex++] = obj;
								}
								else if (objList != null)
								{
									objList.Add(obj);
								}
							}
						}
					}
				}
				while (idsToGet > 0);
			}
		}

		/// <summary>
		/// Single-request form: all IDs go to GetModels in one call with no paging, and results are
		/// appended to list instead of filling placeholder slots.
		/// </summary>
		internal static void LoadReferencedObjectsOrig(PISystem system, ICollection<Guid> ids, AFTime queryDate, List<AFObject> objList=null, AFNamedCollectionList<AFElement> list=null, bool refreshOnly=false)
		{
			if (ids != null && ids.Count > 0)
			{
				var idsToGet = new Guid[ids.Count];
				ids.CopyTo(idsToGet, 0);
				Service.dcModel[] ret;
				using (var proxy = system.GetProxy(false))
				{
					ret = proxy.GetModels(idsToGet, queryDate, false);
				}
				if (ret != null && ret.Length > 0)
				{
					if (!refreshOnly)
					{
						bool raiseEventItems = false;
						if (objList == null)
						{
							raiseEventItems = true;
							objList = new List<AFObject>();
						}
						LoadReferencedTemplates(system, ret, queryDate, objList);
						if (raiseEventItems && objList.Count > 0)
							AFCache.SponsorCreated(objList);
					}

					for (int i = 0; i < idsToGet.Length; i++)
					{
						if (i >= ret.Length)
							break;
						var dcElement = ret[i];
						if ((dcElement?.Header?.ID ?? Guid.Empty) == Guid.Empty)
						{
							var obj = system.Manager.Elements.FindObject(queryDate, idsToGet[i], true);
							if (obj != null && !obj.IsDeleted)
							{
								if (AFETWTrace.IsCacheVerboseEnabled)
									AFETWTrace.Write(NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT,  obj);
								obj.IsDeleted = true;
								obj.AFTransactable.IfNotNull((t) => t.IsLoaded = true);
								system.Manager.Elements.RemoveObject(obj, true);
								obj.AddChangedEvent(AFChangeAction.Delete);
							}
						}
						else
						{
							var obj = system.Manager.Elements.FindObject(queryDate, dcElement.Header.ID, true);
							if (obj != null)
							{
								obj.AFTransactable.Load(dcElement);
								// if refresh only, refresh any attributes not completely loaded
								if (refreshOnly)
								{
									obj.AfterRefresh(true);
								}
							}
							else
							{
								obj = Create<AFElement>(system, null, null, dcElement, dcElement.Header, queryDate, null, true, true);
								if (obj == null)
								{
									if (AFETWTrace.IsCacheVerboseEnabled)
										AFETWTrace.Write(NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, obj);
									continue; // skip the object
								}
							}
							if (list != null)
							{
								list.Add(obj);
							}
							else if (objList != null)
							{
								objList.Add(obj);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The database is looked up only when an item's DatabaseID differs from the previous
		/// item's, so consecutive items share one lookup. For a past queryDate, the database
		/// version for that time is used. Template and category collections are loaded if needed,
		/// and all collected template IDs are then loaded in one call.
		/// </summary>
		internal static void LoadReferencedTemplates(PISystem system, Service.IdcBaseElement[] dcItems, AFTime queryDate, List<AFObject> objList)
		{
			AFDatabase lastDb = null;
			HashSet<Guid> templateIDs = new HashSet<Guid>();
			foreach (var item in dcItems)
			{
				if ((item?.BaseElementHeader?.UniqueID ?? Guid.Empty) == Guid.Empty)
					continue;
				if ((lastDb?.ID ?? Guid.Empty) != item.BaseElementHeader.DatabaseID)
				{
					lastDb = system.Databases[item.BaseElementHeader.DatabaseID];
					if (lastDb != null && queryDate < AFTime.MaxValue)
						lastDb = lastDb.FindDatabase(queryDate, false);
					lastDb.IfNotNull(d =>
					{
						d.ElementTemplates.LoadIfNeeded();
						d.ElementCategories.LoadIfNeeded();
						d.AttributeCategories.LoadIfNeeded();
					});
				}
				AddReferencedTemplatesToLoad(system, queryDate, item.BaseElementHeader.PrimaryTemplateID, templateIDs);
			}
			if (templateIDs.Count > 0)
			{
				AFElementTemplate.LoadReferencedObjects(system, templateIDs, queryDate, objList, null, false);
			}
		}

		/// <summary>
		/// Adds the ID when the template is not cached or not fully loaded, then walks up the base
		/// template chain. The Contains check keeps an ID from being added twice.
		/// </summary>
		private static void AddReferencedTemplatesToLoad(PISystem system, AFTime queryDate, Guid id, HashSet<Guid> idList)
		{
			if (id != Guid.Empty && !idList.Contains(id))
			{
				var t = system.Manager.ElementTemplates.FindObject(queryDate, id, true);

				if (!(t?.IsLoaded == true))
				{
					idList.Add(id);
				}
				if (t?.BaseTemplate != null)
				{
					AddReferencedTemplatesToLoad(system, queryDate, t.BaseTemplate.ID, idList);
				}
			}
		}

		/// <summary>
		/// Parent IDs are collected in a dictionary, so siblings share one entry. The first element
		/// fixes the PI system and query time and must be non-null and in a database. A full load
		/// fetches every unloaded parent, while a header load fetches only parents missing from the
		/// cache. The method returns an empty list when nothing was loaded.
		/// </summary>
		private static AFNamedCollectionList<AFElement> LoadTheParents(IList<AFElement> elements, bool fullLoad)
		{
			AFNamedCollectionList<AFElement> parents = null;

			if (elements != null && elements.Count > 0)
			{
				Dictionary<Guid, AFElement> parentIDs = new Dictionary<Guid, AFElement>(elements.Count);

				AFElement first = elements[0];
				if (first == null)
					throw new ArgumentNullException("elements[0]");
				if (first.Database == null)
					throw new ArgumentException(Resources.ERR_MUST_ADD_TO_COLLECTION.FormatString(first.FriendlyName(true, false)), "elements");
				PISystem system = first.PISystem;
				CheckNullOrDeleted("system", system);
				AFTime time = AFVersion.GetQueryDate(first);

				foreach (AFElement element in elements)
				{
					VerifySystemParameter("elements", system, element, true);
					if (element != null && !element.IsDeleted && element.ParentID != Guid.Empty && !element.ParentIsLoaded(fullLoad) && !element.GetIsRoot(false))
					{
						if (fullLoad || system.Manager.Elements.FindObject(time, element.ParentID, true) == null)
							parentIDs[element.ParentID] = element;
					}
				}

				if (parentIDs.Count > 0)
				{
					Guid[] ids = new Guid[parentIDs.Count];
					parentIDs.Keys.CopyTo(ids, 0);

					if (fullLoad)
					{
						parents = LoadElements(system, ids, time);
					}
					else
					{
						AFElement[] el = RemoteLoadElementHeaders(system, ids, time);
						parents = new AFNamedCollectionList<AFElement>(AFIdentity.Element, AFCollectionType.NoAutoCheckOutUserDefined, el, null);
					}

					foreach (AFElement element in elements)
					{
						if (element != null && !element.IsDeleted)
						{
							var parent = element.Parent;
						}
					}
				}
			}

			return parents ?? new AFNamedCollectionList<AFElement>(AFIdentity.Element);
		}

		/// <summary>
		/// Recurses into the parent before adding the template, so parents precede children:
		/// template C with parent P gives [P, C]. The dictionary records IDs already visited.
		/// </summary>
		private static void AddAttributeTemplateToList(AFAttributeTemplate template, List<AFAttributeTemplate> templateLoadList, Dictionary<Guid, object> templateIdDict)
		{
			if (template != null && !templateIdDict.ContainsKey(template.ID))
			{
				templateIdDict[template.ID] = null;
				AddAttributeTemplateToList(template.Parent, templateLoadList, templateIdDict);
				templateLoadList.Add(template);
			}
		}
		#endregion

		#region Transactable Members

		/// <summary>
		/// This event is raise whenever this object has been changed. This event is not thread safe.
		/// </summary>
		public event EventHandler<AFChangedEventArgs> Changed
		{
			// Handlers are attached to the transactable helper, and the change is traced only when
			// ETW events are enabled.
			[DebuggerStepThrough]
			add
			{
				AFTransactable.Changed += value;
				if (AFETWTrace.IsEventsEnabled)
					AFTransactable.WriteAddChangedEventHandler(value);
			}
			[DebuggerStepThrough]
			remove
			{
				AFTransactable.Changed -= value;
				if (AFETWTrace.IsEventsEnabled)
					AFTransactable.WriteRemoveChangedEventHandler(value);
			}
		}

		internal override AFTransactable AFTransactable
		{
			get
			{
				return _transactable;
			}
		}

		bool IAFTransactable.IsSystemDefined
		{
			get { return _transactable.IsSystemDefined; }
		}

		/// <summary>
		/// Returns true if this is a new unsaved object.
		/// </summary>
		public bool IsNew
		{
			get { return _transactable.IsNew; }
		}

		/// <summary>
		/// Returns true if this is a is dirty and modified locally but not yet saved back to the associated PI system.
		/// </summary>
		public bool IsDirty
		{
			get { return _transactable.IsDirty; }
		}

		AFTime IAFTransactable.CreationDate
		{
			get { return AFTransactable.CreationDate; }
		}

		AFTime IAFTransactable.ModifyDate
		{
			get { return AFTransactable.ModifyDate; }
		}

		int IAFTransactable.RevisionNumber
		{
			get { return AFTransactable.RevisionNumber; }
		}

		/// <summary>
		/// Returns check out details for the object.
		/// </summary>
		public AFCheckOutInfo CheckOutInfo
		{
			get { return _transactable.CheckOutInfo; }
		}

		/// <summary>
		/// Invoke to check in the object and finalize any changes.
		/// </summary>
		public void CheckIn()
		{
			_transactable.CheckIn();
		}

		/// <summary>
		/// Invoke to check out the object for local modification.
		/// </summary>
		/// <returns>true if the object is actually checked out.</returns>
		/// <remarks>The object must be checked out in order to invoke "Set" methods.</remarks>
		public bool CheckOut()
		{
			return _transactable.CheckOut();
		}

		/// <summary>
		/// Undo checkout if there are no changes to the object. Overload with no arguments
		/// will throw an exception if there are unsaved changes. To override, invoke with forcing on.
		/// </summary>
		public void UndoCheckOut(bool force)
		{
			// When the PI system supports composition auto-checkout and the composition parent is
			// an element, the undo is applied to that parent instead of this element.
			if (PISystem?.SupportsCompositionAutoCheckOut() ?? false)
			{
				var parent = FindCompositionParent(true) as AFElement;
				if (parent != null)
				{
					parent.UndoCheckOutInternal(force);
					return;
				}
			}
			UndoCheckOutInternal(force);
		}

		#endregion
		
		#region Serialization

		/// <summary>
		/// Returns the identity set by the constructor.
		/// </summary>
		internal override AFIdentity StorageForIdentity
		{
			get { return _identity; }
		}

		internal override bool StorageForIsDeleted { get; set; }
		internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

		#endregion
	}
}
