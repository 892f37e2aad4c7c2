/*
 * Reads and changes where an AFElement sits in its hierarchy, deletes elements with their composed
 * children, and builds element paths. The parent is held in one field, _parentOrID, as a cached
 * AFElement, a bare Guid or null. GetParent turns the Guid into an object when needed, and
 * ResetParent turns the object back into a Guid. Deletion runs from DeleteElement through
 * DeleteItem to DeleteChildCompositionElements, which repeats the cycle for each child joined by a
 * composition reference. Path queries start in GetPaths, pass through AdjustRelativePath, and then
 * either send batches of IDs to the server or build paths locally through GetPathsInClient. Most
 * writes to shared per-element state happen under a lock on _transactable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Asset
{
	public partial class AFElement : AFBaseElement, IAFTransactable, IAFChangedEvent, IAFSecurable, IAFVersionable, IComparable<AFElement>
	{
        /// <summary>
        /// Maps each root element's ID to the reference types that link it to relatedElement. The
        /// server answer comes first, then any local reference edits that have not been saved yet
        /// are merged in.
        /// </summary>
        internal static Dictionary<Guid, AFNamedCollection<AFReferenceType>> GetReferenceTypes(AFDatabase database, DateTime queryDate, IList<AFElement> roots, AFElement relatedElement, bool searchHierarchy, bool searchSandbox)
		{
			// relatedElement must be live and in the same database before any server call is made.
			AFObject.CheckNullOrDeleted("relatedElement", relatedElement);
			AFObject.VerifyDatabaseParameter("relatedElement", database, relatedElement, false);

			Dictionary<Guid, AFNamedCollection<AFReferenceType>> refTypes = new Dictionary<Guid, AFNamedCollection<AFReferenceType>>();

			// Asking for the whole hierarchy and sandbox data together is rejected before any work
			// is done.
			if (searchHierarchy && searchSandbox)
			{
				throw new NotSupportedException(Properties.Resources.DCERR_ALLDESC_SANDBOX_NOT_SUPPORTED);
			}

			// Null roots are skipped. If no root IDs are left, including when roots is null, an
			// empty map is returned and the server is never called.
			Guid[] rootIds = roots == null ? null : roots.Where(r => r != null).Select(r => r.ID).ToArray();
			if (rootIds == null || rootIds.Length == 0) return refTypes;

			AFDatabase tmpDatabase = database;
			AF.Service.dcTypedElementReference[] typeRefs = null;

			// One round trip returns a flat array of (element ID, reference type ID) pairs for all
			// roots, which are grouped by element ID below.
			using (AFSerialProxy proxy = tmpDatabase.GetProxy(false))
			{
				typeRefs = proxy.GetElementReferenceTypeIdsHierarchy(queryDate, rootIds, relatedElement.ID, searchHierarchy, searchSandbox);
			}

			if (typeRefs != null && typeRefs.Length > 0)
			{
				foreach (AF.Service.dcTypedElementReference typeRef in typeRefs)
				{
					AFNamedCollection<AFReferenceType> list;
					// Creates the list for an element ID the first time that ID appears, so
					// repeated pairs for the same element share one list.
					if (!refTypes.TryGetValue(typeRef.ID, out list))
					{
						list = new AFNamedCollectionList<AFReferenceType>();
						refTypes[typeRef.ID] = list;
					}

					// The server sends system reference type IDs, which are mapped to this
					// database's IDs before lookup. The Contains check stops the same type being
					// added twice.
					Guid refTypeId = AFGuid.SystemReferenceTypeIDToID(database, typeRef.ReferenceTypeID);
					if (!list.Contains(refTypeId))
					{
						AFReferenceType refType = AFReferenceType.GetReferenceType(database, refTypeId, false);
						if (refType != null)
						{
							list.Add(refType);
						}
					}
				}
			}

			// Second pass over local state. roots is known to be non-null here because of the
			// early return above.
			foreach (AFElement root in roots.Where(r => r != null))
			{
				// The lock keeps _elementReferences from changing while it is enumerated.
				lock (root._transactable)
				{
					if (root._elementReferences != null && root._elementReferences.Count > 0)
					{
						// reset is true when the server returned nothing for this root. A new list
						// is then built and stored only if it ends up non-empty, so roots with no
						// links never get an entry.
						bool reset = !refTypes.TryGetValue(root.ID, out AFNamedCollection<AFReferenceType> list);
						if (reset) list = new AFNamedCollectionList<AFReferenceType>();

						foreach (AF.Service.dcTypedElementReference typeRef in root._elementReferences.Values)
						{
							// Only references with a pending change other than deletion, pointing
							// at relatedElement, are added. These are local edits the server
							// cannot see yet.
							if (typeRef.ChangeRowState != AF.Service.dcChangeType.None &&
								typeRef.ChangeRowState != AF.Service.dcChangeType.Deleted &&
								typeRef.ID == relatedElement.ID)
							{
								Guid refTypeId = AFGuid.SystemReferenceTypeIDToID(database, typeRef.ReferenceTypeID);
								if (!list.Contains(refTypeId))
								{
									AFReferenceType refType = AFReferenceType.GetReferenceType(database, refTypeId, false);
									if (refType != null)
									{
										list.Add(refType);
									}
								}
							}
						}

						// When the server already had a list for this root, that list was changed
						// in place, so storing it again is not needed.
						if (reset && list.Count > 0)
						{
							refTypes[root.ID] = list;
						}
					}
				}
			}

			return refTypes;
		}




        /// <summary>
        /// Gets the notifications associated with this element.
        /// </summary>
        /// <param name="sortField">The AF field on which to sort the objects.</param>
        /// <param name="sortOrder">The order in which the objects should be sorted.</param>
        /// <param name="maxCount">The maximum number of objects to return.</param>
        /// <returns><see cref="AFNamedCollectionList{T}"/> Of <see cref="AFNotification"/></returns>
        public AFNamedCollectionList<AFNotification> GetNotifications(AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            // Delegates the search, sorting and count limit to the notification finder, with this
            // element as the target.
            return AFNotification.FindNotificationsByElement(this, sortField, sortOrder, maxCount);
        }

        /// <summary>
        /// Returns an array of strings representing all paths that lead to this element.
        /// </summary>
        /// <pubternal/>
        /// <returns>Strings representing paths that lead to this object.</returns>
        public string[] GetPaths()
        {
            // A null relative path gives full paths.
            return GetPaths(null);
        }

        /// <summary>
        /// Returns an array of strings representing all paths that lead to this element relative to the path supplied as a parameter.
        /// </summary>
        /// <param name="relativePath">Database \\Server\database and (optionally) the element name.</param>
        /// <pubternal/>
        /// <returns>Strings representing paths that lead to this object.</returns>
        public string[] GetPaths(string relativePath)
        {
            IList<string> paths;
            // Runs the shared multi-element path builder on just this element. A missing entry
            // becomes an empty array, never null.
            if (!GetPathsInternal(relativePath, new[] { this }, false).TryGetValue(ID, out paths))
            {
                paths = new List<string>();
            }
            return paths.ToArray();
        }




        /// <summary>
        /// Creates the default ports if the element has no template.
        /// </summary>
        public void CreateDefaultPorts()
        {
            // Only elements without a template get ports here. Templated elements are left
            // unchanged.
            if (Template != null) return;
            // Item events are batched. The finally block raises them even if port creation throws.
            bool isItemEventNeeded = InitEventItems();


            try
            {
                // The current defaults are passed by ref, so the template helper can keep them or
                // swap in newly created ports. The results are then written back to the element.
                var defaultInPort = DefaultInputPort;
                var defaultOutPort = DefaultOutputPort;
                var defaultUnDirectedPort = DefaultUndirectedPort;

                AFElementTemplate.CreateDefaultPorts(Type, Ports, ref defaultInPort, ref defaultOutPort, ref defaultUnDirectedPort);
                DefaultInputPort = defaultInPort;
                DefaultOutputPort = defaultOutPort;
                DefaultUndirectedPort = defaultUnDirectedPort;
            }
            finally
            {
                RaiseEventItems(isItemEventNeeded);
            }
        }

        /// <summary>
        /// Binds a newly created analysis template to this element's template. Nothing happens when
        /// either is null.
        /// </summary>
        internal void InitializeCreatedAnalysisTemplate(AFAnalysisTemplate newTemplate, AFAnalysis analysis)
        {
            if (newTemplate != null && Template != null)
            {
                // The analysis is checked out first, because the rename and flag changes below
                // need it in edit mode.
                analysis.AutoCheckOut(null, false, true, true, true);

                // Analyses that carry a notification keep their name and are not marked as
                // auto-created.
                if (!analysis.HasNotification)
                {
                    analysis.Name = newTemplate.Name;
                    analysis.AutoCreated = true;
                    AnalysesCreated = true;
                }

                // The new analysis template targets the element template, and the template is
                // marked as having analyses.
                newTemplate.SetTarget(Template, null, true);
                Template.HasAnalyses = true;
            }
        }



        /// <summary>
        /// Same binding as for analyses, but every notification rule is renamed and marked
        /// auto-created, with no notification check.
        /// </summary>
        internal void InitializeCreatedNotificationRuleTemplate(AFNotificationRuleTemplate newTemplate,
            AFNotificationRule notification)
        {
            if (newTemplate != null && Template != null)
            {
                notification.AutoCheckOut(null, false, true, true, true);

                notification.Name = newTemplate.Name;
                notification.AutoCreated = true;
                NotificationRulesCreated = true;


                newTemplate.SetTarget(Template, null, true, false);
                Template.HasNotifications = true;
            }
        }



        /// <summary>
        /// Turns an element into the base of a new element template. Each analysis and notification
        /// rule gets a template of its own, targeted at newTemplate, and is linked back to this
        /// element as an auto-created instance. newTemplate may be null, in which case only the
        /// per-item work is done.
        /// </summary>
        protected override void InitializeCreatedElementTemplate(AFElementTemplate newTemplate, IDictionary<Guid, Guid> contactIdMap)
        {
            bool existRefElem = false;
            if (HasAnalyses)
            {
                bool created = false;

                // Analyses tied to notifications are skipped, just as in
                // InitializeCreatedAnalysisTemplate.
                foreach (AFAnalysis analysis in Analyses)
                {
                    if (!analysis.HasNotification)
                    {
                        //create analysis template from analysis
                        analysis.SetTarget(null, null, false);
                        // The target is cleared before the template is built from the analysis,
                        // then restored to this element right after.
                        bool instantiated;
                        AFAnalysisTemplate template = analysis.CreateAnalysisTemplateInternal(analysis.Name, out instantiated, false);
                        // A template that was not instantiated means the analysis refers to other
                        // elements. That sets a flag, and the template rules are refreshed once
                        // the base setup has run.
                        if (!instantiated)
                            existRefElem = true;

                        analysis.SetTarget(this, null, false);
                        analysis.AutoCreated = true;

                        // Each per-analysis template targets the new element template, and the
                        // analysis changes are applied one at a time inside the loop.
                        template.SetTarget(newTemplate, null, true);
                        analysis.ApplyChanges();

                        created = true;
                    }
                }

                if (created)
                {
                    AnalysesCreated = true;

                    if (newTemplate != null)
                    {
                        newTemplate.HasAnalyses = true;
                    }
                }
            }

            // Notification rules are converted only when the server supports them. Unlike
            // analyses, every rule is converted.
            if (HasNotifications && SupportsNotificationRule())
            {
                bool created = false;

                foreach (AFNotificationRule notificationRule in NotificationRules)
                {
                    //create notification rule template from notification rule
                    notificationRule.SetTarget(null, null, false, false);
                    // The same detach, create and reattach order as for analyses, using the
                    // four-argument SetTarget overload.
                    AFNotificationRuleTemplate template = notificationRule.CreateNotificationRuleTemplateInternal(notificationRule.Name, false);

                    notificationRule.SetTarget(this, null, false, false);
                    notificationRule.AutoCreated = true;

                    template.SetTarget(newTemplate, null, true, false);

                    notificationRule.ApplyChanges();

                    created = true;
                }

                if (created)
                {
                    NotificationRulesCreated = true;

                    if (newTemplate != null)
                    {
                        newTemplate.HasNotifications = true;
                    }
                }
            }

            // The base class finishes the template setup before any template rules are refreshed,
            // so the refresh sees the completed template.
            base.InitializeCreatedElementTemplate(newTemplate, contactIdMap);
            if (existRefElem)
            {
                foreach (AFAnalysis analysis in Analyses)
                {
                    if (!analysis.HasNotification)
                    {
                        if (analysis.Template != null)
                        {
                            // Refreshes rules only for analyses that now have a template, and
                            // applies changes only when the analysis is in a transaction.
                            analysis.RefreshTemplateRules(true);
                            if (analysis.AFTransactable != null)
                            {
                                analysis.ApplyChanges();
                            }

                        }

                    }
                }
            }
        }





        /// <summary>
        /// Strength of the link to the parent. It is set by ClearParent and SetParent, and
        /// DeleteItem uses it to decide whether composition deletion applies.
        /// </summary>
        internal AFReferenceStrength ParentStrength { get; private set; }

        /// <summary>
        /// Reads the parent ID whether _parentOrID holds a Guid or a cached AFElement. Null or any
        /// other content reads as Guid.Empty.
        /// </summary>
        internal Guid ParentID
        {
            get
            {
                // The field is copied to a local, so the switch tests a single snapshot.
                object parentOrId = _parentOrID;

                switch (parentOrId)
                {
                    case Guid g:
                        return g;
                    case AFElement e:
                        return e.ID;
                    default:
                        return Guid.Empty;
                }
            }
            // The private setter stores null for Guid.Empty and keeps a cached parent object when
            // the ID is unchanged.
            private set
            {
                lock (_transactable)
                {
                    if (value == Guid.Empty)
                        _parentOrID = null;
                    else if (ParentID != value)
                        _parentOrID = value;

                    // The cached parent collection is always cleared, so it is looked up again on
                    // its next use.
                    MyParentCollection = null;
                }
            }
        }



        /// <summary>
        /// True only when the parent is cached as an object. With fullLoad, the parent must also be
        /// fully loaded.
        /// </summary>
        private bool ParentIsLoaded(bool fullLoad)
        {
            AFElement parent = _parentOrID as AFElement;
            bool retval = parent != null;
            if (retval && fullLoad)
            {
                retval = parent.IsLoaded;
            }
            return retval;
        }

        /// <summary>
        /// An element is a root when it has a database reference type. The header is loaded first
        /// unless a load is already in progress.
        /// </summary>
        internal bool GetIsRoot(bool inLoad)
        {
            if (!inLoad) LoadHeader(true);
            return (_databaseReferenceTypeID != Guid.Empty);
        }

        /// <summary>
        /// Drops the parent link. A root that is asked to fall back to root status takes its
        /// strength from the database reference type; in every other case the strength resets to
        /// Strong.
        /// </summary>
        private void ClearParent(bool autoSetToRoot)
        {
            lock (_transactable)
            {
                if (autoSetToRoot && GetIsRoot(true) && Database != null)
                {
                    // Records that the SDK changed the parent locally.
                    _parentSetBySDK = true;
                    ParentStrength = AFReferenceType.GetReferenceStrength(Database, _databaseReferenceTypeID, false);
                }
                else
                {
                    ParentStrength = AFReferenceStrength.Strong;
                }

                _parentOrID = null;
                MyParentCollection = null;
            }
        }



        /// <summary>
        /// Resolves the parent object. The order is: the cached object, then FindNewParent for
        /// persisted elements with no parent ID, then a header-only lookup by ID. A deleted result
        /// gives null.
        /// </summary>
        internal AFElement GetParent(bool inLoad)
        {
            if (!inLoad) LoadHeader(false);
            AFElement retval = _parentOrID as AFElement;
            if (retval != null)
            {
                // A cached parent is reused only if it is not deleted and was loaded for the same
                // query date. Otherwise it is replaced by its ID and resolved again.
                if (!retval.IsDeleted && retval.QueryDate == QueryDate)
                {
                    return retval;
                }

                lock (_transactable)
                {
                    _parentOrID = retval.ID;
                }
                retval = null;
            }

            // FindNewParent runs only outside a load, for elements that are not new and have no
            // parent ID.
            if (!inLoad && ParentID == Guid.Empty && !IsNew)
            {
                retval = FindNewParent();
            }

            if (retval == null && ParentID != Guid.Empty)
            {
                AFDatabase databaseI = Database;
                // A parent ID equal to the database's ID means the element hangs off the database
                // itself, so there is no parent element to load.
                if (databaseI != null && ParentID != databaseI.ID)
                {
                    retval = FindElementHeaderOnly(this.PISystem, ParentID, databaseI.QueryDate);
                }
            }

            // A live result is cached as an object under the lock, so the next call takes the fast
            // path.
            if (retval != null)
            {
                if (!retval.IsDeleted)
                {
                    lock (_transactable)
                    {
                        _parentOrID = retval;
                    }
                }
                else
                {
                    retval = null;
                }
            }
            return retval;
        }





        /// <summary>
        /// Changes the parent only when it differs from the current one. GetParent(false) may load
        /// the header to make that comparison.
        /// </summary>
        internal void SetParent(AFElement newParent, AFReferenceType newRefType)
        {
            if (GetParent(false) != newParent)
            {
                lock (_transactable)
                {
                    // A null parent is stored as Guid.Empty, which ParentID also reads as no
                    // parent.
                    if (newParent != null)
                        _parentOrID = newParent;
                    else
                        _parentOrID = Guid.Empty;

                    _parentSetBySDK = true;
                    MyParentCollection = null;
                }
            }
            // The strength is updated even when the parent did not change. A null reference type
            // gives Strong.
            ParentStrength = newRefType?.Strength ?? AFReferenceStrength.Strong;
        }


        /// <summary>
        /// Replaces a cached parent object with its ID, so the next GetParent resolves it again,
        /// for example after a query date change.
        /// </summary>
        internal void ResetParent()
        {
            lock (_transactable)
            {
                if (_parentOrID is AFElement e)
                {
                    _parentOrID = e.ID;
                }
            }
        }

        /// <summary>
        /// Clears the targets of the loaded analyses and notification rules so they resolve again
        /// against the database at AFTime.MaxValue. The collections' update stamps are reset so
        /// they reload.
        /// </summary>
        internal void ResetCollectionParent()
        {
            AFDatabase db = Database?.FindDatabase(AFTime.MaxValue, false);
            lock (_transactable)
            {
                if (_analyses != null)
                {
                    // Only objects that are already loaded are touched. Nothing is loaded just to
                    // be reset.
                    foreach (AFAnalysis analysis in _analyses.GetLoadedObjectsEnumerable())
                    {
                        analysis.ResetTarget(db);
                    }
                    _analyses.ResetLastCollUpdate();
                }

                if (_notificationRules != null)
                {
                    foreach (AFNotificationRule notificationRule in _notificationRules.GetLoadedObjectsEnumerable())
                    {
                        notificationRule.ResetTarget(db);
                    }
                    _notificationRules.ResetLastCollUpdate();
                }
            }
        }


        /// <summary>
        /// Sets MyParentCollection only for element headers, and only when the header's owner is
        /// the collection's owner object.
        /// </summary>
        internal override void SetParentCollection(AF.Service.IdcBaseElementHeader header, AFCollection parentCollection)
        {
            if (header is AF.Service.dcElementHeader elementheader)
            { // only for elements
                if (parentCollection?.ParentObject != null)
                {
                    Guid ownerId = elementheader.OwnerID;
                    // An empty owner ID means the database owns the element, so the database ID is
                    // compared instead. For example, a root element added to the database's
                    // Elements collection matches this way.
                    if (ownerId == Guid.Empty && parentCollection.MyDatabase != null)
                        ownerId = parentCollection.MyDatabase.ID;
                    if (parentCollection.ParentObject.ID == ownerId)
                        MyParentCollection = parentCollection;
                }
            }
        }

        /// <summary>
        /// Swaps oldId for newId in every collection that lists this element: the database's
        /// Elements for a root, plus each given parent's Elements. Returns the name reported by the
        /// last parent in the list, or null when there are no parents.
        /// </summary>
        private string UpdateIdInParentCollection(Guid oldId, Guid newId, bool isRoot, AFNamedCollectionList<AFElement> parents)
        {
            string myName = null;
            // change ID of this element under elements/Items collection
            if (Database != null && isRoot)
            {
                Database.Elements.ChangeItemId(this, oldId, newId);
            }
            if (parents?.Count > 0)
            {
                foreach (AFElement item in parents)
                {
                    item.Elements.ChangeItemId(this, oldId, newId);
                    myName = item.GetMyName();
                }
            }
            return myName;
        }

        /// <summary>
        /// After a reference change, either removes this element from each parent's Elements or
        /// marks those collections stale. Models also reset their own update stamp. Returns the
        /// name reported by the last parent, as UpdateIdInParentCollection does.
        /// </summary>
        private string UpdateParents(bool removeDBElementReference, bool removeElementReference, bool isRoot, AFNamedCollectionList<AFElement> parents)
        {
            string myName = null;

            if (Database != null && isRoot)
            {
                // Root elements can also be dropped from the database collection's added-items
                // page. The collection is marked stale either way.
                if (removeDBElementReference)
                {
                    Database.Elements.RemoveFromAddedItemsPage(this, true);
                }
                Database.Elements.ResetLastCollUpdate();
            }

            if (parents != null && parents.Count > 0)
            {
                foreach (AFElement elementParent in parents)
                {
                    if (removeElementReference)
                    {
                        elementParent.Elements.RemoveItemInternal(this, AFCollectionMode.InLoad);
                    }
                    else
                    {
                        elementParent.Elements.ResetLastCollUpdate();
                    }

                    if (elementParent is AFModel model)
                    {
                        model.ResetLastUpdate();
                    }
                    myName = elementParent.GetMyName();
                }
            }

            return myName;
        }

        /// <summary>
        /// Treats the element as already added when it is persisted, is a root, or has a parent
        /// other than parentId.
        /// </summary>
        internal override Boolean CheckIfAddedToCollection(Guid parentId)
        {
            return !IsNew || GetIsRoot(true) || (ParentID != Guid.Empty && ParentID != parentId);
        }
        #region Find methods
        /// <summary>
        /// Looks in the local cache first and asks the server for the header only on a miss. Both a
        /// missing element and a deleted one give null.
        /// </summary>
        internal static AFElement FindElementHeaderOnly(PISystem system, Guid id, AFTime queryDate)
        {
            AFElement retval = system.Manager.Elements.FindObject(queryDate, id, true);
            if (retval == null)
            {
                AFElement[] elements = RemoteLoadElementHeaders(system, new[] { id }, queryDate);
                if (elements?.Length > 0)
                {
                    retval = elements[0];
                }
            }
            if (retval?.IsDeleted ?? true)
            {
                return null;
            }
            return retval;
        }

        /// <summary>
        /// Full element lookup by ID. A non-empty versionID selects a specific version instead of
        /// the query date. A cache miss loads the full model from the server.
        /// </summary>
        internal static AFElement FindElement(PISystem system, Guid id, Guid versionID, AFTime queryDate)
        {
            AFObject.CheckNullOrDeleted("system", system);

            AFElement retval;
            if (versionID == Guid.Empty)
                retval = system.Manager.Elements.FindObject(queryDate, id, true);
            else
                retval = system.Manager.Elements.FindObject(id, versionID, true);
            if (retval == null)
            {
                AF.Service.IdcElement data;
                using (AFSerialProxy proxy = system.GetProxy(false))
                {
                    // Fetches the model over a short-lived proxy. The out values are not used
                    // here.
                    data = proxy.GetModel(id, versionID, null, queryDate, false, out bool extendedToFuture, out AF.Service.dcObjectIdentity[] ids);
                }
                // For a versioned lookup, the query date moves to the version's ineffective date,
                // so the loaded element matches that version. An unset date, DateTime.MinValue,
                // leaves it unchanged.
                if (versionID != Guid.Empty && data?.Header != null && data.ElementHeader.IneffectiveDate != DateTime.MinValue)
                {
                    queryDate = AFVersion.GetQueryDate(data.ElementHeader.IneffectiveDate);
                }
                retval = LoadElement(system, queryDate, data);
            }

            if (retval?.IsDeleted ?? true)
            {
                return null;
            }
            return retval;
        }

        /// <summary>
        /// Builds an element from server data and registers it with the cache. Null data gives
        /// null.
        /// </summary>
        internal static AFElement LoadElement(PISystem system, AFTime queryDate, AF.Service.IdcObjectData data)
        {
            AFElement retval = null;
            if (data != null)
            {
                retval = Create<AFElement>(system, null, null, data, data.Header, queryDate, null, true, true);
                AFCache.SponsorCreated(retval);
            }
            return retval;
        }
        #endregion

        #region Overriden Base Methods

        /// <summary>
        /// Names are checked against the parent's element collection when one exists.
        /// </summary>
        protected override void ValidateNameInParentCollection(string newName)
        {
            AFElements parentCollection = ParentCollection<AFElements>();
            ValidateName<AFElement>(parentCollection, newName, "name");
        }

        /// <summary>
        /// The rename is passed to the parent collection so its name index stays in step. Elements
        /// with no parent collection skip this step.
        /// </summary>
        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
        {
            AFElements parentCollection = ParentCollection<AFElements>();
            if (parentCollection != null)
            {
                parentCollection.ChangeItemName(this, newName);
            }
        }
        #region AddToCollection methods

        /// <summary>
        /// When the element has no parent yet and the collection belongs to an element, that
        /// element is set as the parent before names are validated. The change is undone if
        /// validation or the add throws.
        /// </summary>
        internal override Boolean AddToCollection(AFCollection parentCollection)
        {
            Boolean retval = false;

            bool newParentId = false;
            try
            {
                // An existing parent is kept, so adding to a second collection does not change the
                // primary parent.
                if (ParentID == Guid.Empty)
                {
                    if (parentCollection?.ParentObject is AFElement parent)
                    {
                        lock (_transactable)
                        {
                            _parentOrID = parent;
                        }
                        newParentId = true;
                    }
                }

                if (parentCollection is AFCollection<AFElement>)
                {
                    // Name validation, and expansion of any naming pattern, uses the collection's
                    // item type.
                    ExpandAndValidateName<AFElement>(parentCollection, Name, true);
                }
                else if (parentCollection is AFCollection<AFBaseElement>)
                {
                    ExpandAndValidateName<AFBaseElement>(parentCollection, Name, true);
                }
                retval = base.AddToCollection(parentCollection);
            }
            catch
            {
                // Restores the empty parent before the exception is thrown again, but only if this
                // call set the parent.
                if (newParentId)
                {
                    _parentOrID = Guid.Empty;
                }
                throw;
            }

            // A persisted element whose parent was just set here is flagged as changed by the SDK.
            if (newParentId && !IsNew)
            {
                _parentSetBySDK = true;
            }
            return retval;
        }

        #endregion




        /// <summary>
        /// Deletes this element from its parent element or from the database. An element that is
        /// new, bound to a system and already in a collection has its new children deleted and its
        /// changes applied first. Pending changes are applied again at the end.
        /// </summary>
        private void DeleteElement(bool applyChangesIfNew = true, bool raiseParentEvent = true, bool inLoad = false, bool setDirty = true)
        {
            // In every other case applyChangesIfNew is turned off, whatever the caller passed.
            if (!_transactable.IsNew
                || this.PISystem == null
                || !IsAddedToCollection)

            {
                applyChangesIfNew = false;
            }

            if (applyChangesIfNew)
            {
                DeleteNewChildElements();
                ApplyChanges();
            }

            // Removal raises collection events and marks a delete. During a load, InLoad is added
            // to the mode.
            AFCollectionMode mode = AFCollectionMode.RaiseEvents | AFCollectionMode.Delete;
            if (inLoad)
            {
                mode |= AFCollectionMode.InLoad;
            }

            // Removal from the collection may already mark the element deleted. DeleteItem runs
            // only if it did not.
            if (Parent != null)
            {
                AFElement parentObj = Parent;
                parentObj.Elements.RemoveItemInternal(this, mode);

                if (!IsDeleted)
                {
                    DeleteItem(parentObj, raiseParentEvent, inLoad, true, setDirty);
                }

            }
            else
            {
                if (Database != null)
                {
                    Database.Elements.RemoveItemInternal(this, mode);
                }

                if (!IsDeleted)
                {
                    DeleteItem(Database, raiseParentEvent, inLoad, true, setDirty);
                }

            }







            if (applyChangesIfNew)
            {
                _transactable.ApplyChanges();
            }
        }

        internal override void DeleteItem(AFObject parent, Boolean raiseParentEvent, Boolean inLoad, Boolean fullDelete, Boolean setDirty)
        {
            // A composed child that is deleted through a collection other than its own parent's is
            // only unlinked. Its full delete and its composed children stay in place.
            if (fullDelete && ParentStrength == AFReferenceStrength.Composition)
            {
                AFElement p = parent as AFElement;
                if (p != null && !p.Equals(Parent))
                    fullDelete = false;
            }

            // On servers that propagate target deletion, objects that target this element are
            // deleted along with it.
            if (fullDelete && PISystem?.Supports(PISystemFeatures.EnablePropagationOfTargetDeletion) == true)
            {
                PISystem.Manager.DeleteTargets(this);
            }

            base.DeleteItem(parent, raiseParentEvent, inLoad, fullDelete, setDirty);

            // Composed children are deleted only after the base delete, and only for a full
            // delete.
            if (fullDelete)
            {
                DeleteChildCompositionElements(inLoad);
            }
        }

        /// <summary>
        /// Deletes each child joined to this element by a composition reference.
        /// </summary>
        private void DeleteChildCompositionElements(Boolean inLoad)
        {
            lock (_transactable)
            {
                if (_elementReferences != null && _elementReferences.Count > 0 && _elements != null)
                {
                    // Temporary list while we iterate
                    List<AFElement> deleteCompElems = new List<AFElement>();
                    // Children are gathered first, because RemoveElementReference changes
                    // _elementReferences, which cannot change while it is enumerated.
                    foreach (var reference in _elementReferences.Values)
                    {
                        if (AFReferenceType.IsCompositionReference(Database, reference, inLoad))
                        {
                            AFElement elem = this.PISystem.Manager.Elements.FindObject(this, reference.ID, true);
                            if (elem != null)
                                deleteCompElems.Add(elem);
                        }
                    }
                    // Each child is unlinked and then deleted with applyChangesIfNew off. The
                    // child's own DeleteItem then repeats this for its own composed children.
                    foreach (AFElement elem in deleteCompElems)
                    {
                        RemoveElementReference(elem, false, false, false);
                        elem.DeleteElement(false, true, false, true);
                    }
                }
            }
        }
        /// <summary>
        /// Deletes every referenced child that has never been saved, whatever the reference type.
        /// DeleteElement calls this before applying changes to a new element.
        /// </summary>
        private void DeleteNewChildElements()
        {
            lock (_transactable)
            {
                if (_elementReferences != null && _elementReferences.Count > 0 && _elements != null)
                {
                    // Temporary list while we iterate
                    List<AFElement> deleteCompElems = new List<AFElement>();
                    foreach (var reference in _elementReferences.Values)
                    {
                        AFElement elem = this.PISystem.Manager.Elements.FindObject(this, reference.ID, true);
                        // Children that are not in the cache, or are already persisted, are left
                        // alone.
                        if (elem?.AFTransactable.IsNew == true)
                        {
                            deleteCompElems.Add(elem);
                        }
                    }
                    foreach (AFElement elem in deleteCompElems)
                    {
                        RemoveElementReference(elem, false, false, false);
                        elem.DeleteElement(false, true, false, true);
                    }
                }
            }
        }

        /// <summary>
        /// Walks up the Parent chain while each link is a composition, and throws if checkItem
        /// appears on the way. Example: C's parent is B and B's parent is A, both by composition.
        /// Calling C.Check(null, A) moves to B.Check(C, A) and then A.Check(B, A), which throws.
        /// </summary>
        internal void CheckCircularCompositionReference(AFElement childItem, AFElement checkItem)
        {
            if (checkItem == null)
            {
                return;
            }
            // The walk stops quietly at the first link that is not a composition.
            if (childItem != null && !IsCompositionReference(childItem, false))
            {
                return;
            }

            if (Equals(checkItem))
            {
                throw new ArgumentException(Properties.Resources.ERR_CIRCULAR_REFERENCE);
            }
            Parent?.CheckCircularCompositionReference(this, checkItem);
        }

        /// <summary>
        /// Creates notification objects for this element from notification templates tied to
        /// analysis templates that target the element's template.
        /// </summary>
        internal void AutoCreateNotifications(AFElementTemplate template)
        {
            // Runs only when auto-creation is turned on and the server does not support
            // notification rules.
            if (template?.PISystem == null || template.Database == null || !template.PISystem.AutoCreateNotificationsEnabled || template.PISystem.Supports(PISystemFeatures.NotificationRule))
                return;

            AFDatabase db = template.Database;
            //find analysis template with target = template
            foreach (AFAnalysisTemplate analysisT in db.AnalysisTemplates)
            {
                // Only live analysis templates whose target is this element's template are
                // considered.
                if (!analysisT.IsDeleted && template.Equals(analysisT.Target))
                {
                    //find notification template
                    foreach (AFElementTemplate templT in db.ElementTemplates)
                    {
                        if (templT is AFNotificationTemplate notificationT && !notificationT.IsDeleted &&
                            analysisT.Equals(notificationT.AnalysisTemplate))
                        {
                            // Both auto-create options create the notification. Only
                            // AutoCreateAndStart also enables it.
                            if (notificationT.AutoCreate == AFNotificationTemplate.AutoCreateOption.AutoCreate ||
                                notificationT.AutoCreate == AFNotificationTemplate.AutoCreateOption.AutoCreateAndStart)
                            {
                                string name = GetAutoCreateNotificationName(notificationT, Properties.Resources.ENUM_AFIdentity_Notification);
                                AFNotification n = new AFNotification(db, name, notificationT, this);
                                if (notificationT.AutoCreate == AFNotificationTemplate.AutoCreateOption.AutoCreateAndStart)
                                    n.Status = AFStatus.Enabled;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Picks a notification name. A naming pattern is resolved and made unique on the server.
        /// Otherwise a default-template marker in the template name is replaced, and a name without
        /// the marker is returned as it is.
        /// </summary>
        private static string GetAutoCreateNotificationName(AFElementTemplate template, string defaultName)
        {
            if (template == null)
                return defaultName;

            string name;
            if (!String.IsNullOrEmpty(template.NamingPattern))
            {
                name = AFNameSubstitution.ResolveNameInternal(
                    template.NamingPattern, "name", null, null,
                        template.Database, null, null, null, false, false, null, null, template.Name, true, true);

                return GenerateServerUniqueName(AFIdentity.Notification, template.Database, name);
            }
            // The marker is found with a current-culture comparison. A negative position means the
            // template name is used unchanged.
            int pos = template.Name.IndexOf(Properties.Resources.DEFAULT_TEMPLATE_NAME, StringComparison.CurrentCulture);
            if (pos < 0)
                return template.Name;

            // When the marker starts the name, it is replaced by defaultName. For a name made of
            // the marker followed by " Alarm", the result is defaultName followed by " Alarm".
            if (pos == 0)
            {
                name = template.Name.Replace(Properties.Resources.DEFAULT_TEMPLATE_NAME, defaultName);
            }
            else
            {
                // When the marker appears later in the name, it is removed. Replace acts on every
                // occurrence, not just the first.
                name = template.Name.Replace(Properties.Resources.DEFAULT_TEMPLATE_NAME, String.Empty);
            }

            return name;
        }
        #endregion

        #region GetPath functionality

        /// <summary>
        /// Breaks a \\system\database\rest path into its system and database, then reduces
        /// relativePath to the part after them. The return value tells how far the match went.
        /// </summary>
        private static RelativePathMatch AdjustRelativePath(ref string relativePath, out PISystem system, out AFDatabase database)
        {
            system = null;
            database = null;

            // Trailing backslashes are removed, so \\S1\D1\ is handled the same as \\S1\D1.
            relativePath = AFSupport.TrimString(relativePath);
            if (!String.IsNullOrEmpty(relativePath) && relativePath.EndsWith(@"\", StringComparison.OrdinalIgnoreCase))
            {
                relativePath = relativePath.TrimEnd('\\');
            }

            // An empty path means no relative root. NoMatch is returned for a path that does not
            // start with \\ or that names an unknown system or database.
            if (String.IsNullOrEmpty(relativePath))
                return RelativePathMatch.None;

            if (!relativePath.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase))
                return RelativePathMatch.NoMatch;

            // Splitting \\S1\D1\Pump on a backslash gives "", "", "S1", "D1", "Pump", so the
            // system is piece 2 and the database is piece 3.
            string[] pieces = relativePath.Split('\\');
            if (pieces.Length < 3)
                return RelativePathMatch.NoMatch;

            system = new PISystems()[pieces[2]];
            if (system == null)
                return RelativePathMatch.NoMatch;

            // For \\S1, 2+2 gives 4, so the rest is empty and the match is System.
            int totalLength = pieces[2].Length + 2; // Add 2 for initial "\\", pieces[2].Length for server name
            if (pieces.Length < 4)
            {
                relativePath = relativePath.Substring(totalLength);
                return RelativePathMatch.System;
            }

            database = system.Databases[pieces[3]];
            if (database == null)
                return RelativePathMatch.NoMatch;

            // For \\S1\D1\Pump the length goes 4, then 7, then 8, so Substring(8) leaves "Pump".
            // For \\S1\D1 it stays at 7, which leaves an empty string.
            totalLength += pieces[3].Length + 1;  // Add 1 for '\'; pieces[3].Length for Database name
            if (pieces.Length > 4)
                totalLength++;  // Add another 1 for '\' after the database for the element to enter.
            relativePath = relativePath.Substring(totalLength);

            return RelativePathMatch.Database;
        }

        /// <summary>
        /// Keeps only the first path for each element and drops elements that have no paths.
        /// </summary>
        private static IDictionary<Guid, string> GetPathInternal(string relativePath, IList<AFElement> children)
        {
            IDictionary<Guid, string> retval = new Dictionary<Guid, string>();

            IDictionary<Guid, IList<string>> dictRetval = GetPathsInternal(relativePath, children, true);

            if (dictRetval != null)
            {
                foreach (KeyValuePair<Guid, IList<string>> pair in dictRetval)
                {
                    IList<string> list = pair.Value;
                    if (list != null && list.Count > 0)
                    {
                        retval[pair.Key] = list[0];
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Maps each element ID to its paths. With no relative path, elements are grouped by
        /// system, so servers that support it answer in one batch each. With a relative path, only
        /// elements in that system, and in that database if one is given, are included.
        /// </summary>
        private static IDictionary<Guid, IList<string>> GetPathsInternal(string relativePath, IList<AFElement> children, bool returnSinglePath = false)
        {
            var retVal = new Dictionary<Guid, IList<string>>();
            // An empty list returns at once, before the path is parsed. The same happens when the
            // path does not resolve.
            if (children.Count == 0)
            {
                return retVal;
            }
            PISystem system;
            AFDatabase database;
            // relativePath is reduced in place to the part after the system and database.
            RelativePathMatch relativeMatch = AdjustRelativePath(ref relativePath, out system, out database);
            if (relativeMatch == RelativePathMatch.NoMatch)
            {
                return retVal;
            }

            // The None branch can only be reached with an empty relativePath, so here
            // returnSinglePath alone decides whether GetPath is used.
            if (relativeMatch == RelativePathMatch.None)
            {
                var serverDict = new Dictionary<PISystem, IList<Guid>>();
                foreach (AFElement element in children)
                {
                    if (element == null || element.PISystem == null)
                    {
                        continue;
                    }

                    // Server-side lookups are queued per system and sent in one request per system
                    // after the loop.
                    if (SupportsGetElementPaths(element.PISystem))
                    {
                        IList<Guid> guidList;
                        if (!serverDict.TryGetValue(element.PISystem, out guidList))
                        {
                            guidList = new List<Guid>();
                            serverDict.Add(element.PISystem, guidList);
                        }

                        guidList.Add(element.ID);
                    }
                    else if (returnSinglePath && String.IsNullOrEmpty(relativePath))
                    {
                        // A single path is asked for, so the element's own full path is enough and
                        // no hierarchy walk is needed.
                        retVal[element.ID] = new[] {element.GetPath()};
                    }
                    else
                    {
                        // In this branch the client result is stored even when it is empty.
                        retVal[element.ID] = element.GetPathsInClient(relativeMatch, relativePath);
                    }
                }

                foreach (var entry in serverDict)
                {
                    AddPathsFromServer(entry.Key, relativeMatch, relativePath, entry.Value, retVal);
                }
            }
            else if (SupportsGetElementPaths(system))
            {
                // Only elements in the matched system, and in the matched database if there is
                // one, are sent to the server.
                List<Guid> guidList = new List<Guid>();
                foreach (AFElement element in children)
                {
                    if (element != null && system.Equals(element.PISystem))
                    {
                        if (database == null || database.Equals(element.Database))
                        {
                            guidList.Add(element.ID);
                        }
                    }
                }

                if (guidList.Count > 0)
                {
                    AddPathsFromServer(system, relativeMatch, relativePath, guidList, retVal);
                }
            }
            else
            {
                // Client-side fallback. Elements with no matching paths get no entry.
                foreach (AFElement element in children)
                {
                    if (element != null && system.Equals(element.PISystem))
                    {
                        if (database == null || database.Equals(element.Database))
                        {
                            IList<string> list = element.GetPathsInClient(relativeMatch, relativePath);
                            if (list != null && list.Count > 0)
                            {
                                retVal[element.ID] = list;
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Builds paths by walking the hierarchy locally, starting from this element. When a
        /// relative path is given, only paths under it are kept, and that prefix is cut off.
        /// </summary>
        private IList<string> GetPathsInClient(RelativePathMatch matchRelativePath, string relativePath)
        {
            Dictionary<Guid, AFElement> dictionary = new Dictionary<Guid, AFElement>();
            dictionary.Add(ID, this);

            // The walk is done by the dictionary overload, seeded with just this element.
            IList<string> retVal = GetPathsInClient(matchRelativePath, dictionary);

            // With no relative path, every path comes back as an array.
            if (matchRelativePath == RelativePathMatch.None || String.IsNullOrEmpty(relativePath))
            {
                return retVal.ToArray();
            }

            // The trailing backslash stops a prefix of Area1 from matching Area10. A path that
            // begins with Area1\, in any case, becomes the part after it, and paths that do not
            // begin with it are dropped.
            relativePath += @"\";
            int len = relativePath.Length;
            List<string> stringList = new List<string>();

            foreach (string path in retVal)
            {
                if (path.StartsWith(relativePath, StringComparison.OrdinalIgnoreCase))
                {
                    stringList.Add(path.Substring(len));
                }
            }
            return stringList;
        }
        #endregion
    }
}
