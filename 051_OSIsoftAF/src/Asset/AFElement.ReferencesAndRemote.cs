/*
 * Tracks an element's pending child references and carries out its server round trips. Local adds
 * and removals of child references go into `_elementReferences`, keyed by child ID, with a change
 * state on each entry. Parent ID and strength on the child, and the child's security, are updated
 * at the same time. Those entries, the database reference type and the loaded analyses,
 * notification rules and children then decide what `RemoteAddReferencedObjects` puts into a save's
 * change list. The static remote methods send changes, deletions, version requests and header
 * loads through an `AFSerialProxy`, then update cached objects from the results. Every walk or
 * change of the reference dictionary runs under `lock (_transactable)`.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.Support;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Service;
using OSIsoft.AF.Time;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Properties;

namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// This class provides the properties and behaviors for an element in the AF element hierarchy. 
    /// An element is a collection or grouping of elements or attributes.
    ///<p />
    /// If element templates are used and if the element template
    /// is associated with a category, the category of the element must match
    /// that of the element template.
    ///<p />
    /// <a href="~/html/T_OSIsoft_AF_Asset_AFElement.htm">Learn more about using elements</a>
    /// </summary>
    /// <seealso cref="AF.Asset.AFAttribute"/>
    /// <seealso cref="AF.Asset.AFElementTemplate"/>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("{Identity} {GetMyName()} {ID} VersionID={AFVersion.VersionID}")]
    public partial class AFElement : AFBaseElement, IAFTransactable, IAFChangedEvent, IAFSecurable, IAFVersionable, IComparable<AFElement>
    {
        /// <summary>
        /// Null whenever there are no tracked references: `RemoveElementReference` and
        /// `ClearElementReferences` set it back to null rather than leaving an empty dictionary.
        /// Each value's `ChangeRowState` tells whether the child reference was added, removed,
        /// deleted, updated or left unchanged locally.
        /// </summary>
        Dictionary<Guid, dcTypedElementReference>? _elementReferences;
        static AFElement? _none = null;

        AFIdentity _identity;
        /// <summary>
        /// `Guid.Empty` means the database does not reference this element; `AddDatabaseReference`
        /// throws if a second reference is attempted while this is set.
        /// </summary>
        Guid _databaseReferenceTypeID;
        bool _analysesCreated;
        bool _analysesCreatedNeedsLoaded;
        /// <summary>
        /// Set to true by `AddElementReference`, and by `ClearElementReferences` when references
        /// existed, as a marker that children may need loading.
        /// </summary>
        bool _hasChildElements;
        bool _hasNotifications;
        bool _hasNotificationsLoaded;
        bool _hasAnalyses;
        bool _hasAnalysesLoaded;
        bool _notificationRulesCreated;
        bool _notificationRulesCreatedNeedsLoaded;
        AFTransactable _transactable;
        AFSecurity _security;
        AFVersionable _versionable;
        /// <summary>
        /// Set by `FindNewParent` when it chooses a parent itself.
        /// </summary>
        bool _parentSetBySDK;
        object? _parentOrID;
        AFElements? _elements;
        AFAnalyses? _analyses;
        AFNotificationRules? _notificationRules;
        const string ksBoundaryTemplateName = "$Boundary";

        private bool SupportsNotificationRule()
        {
            return PISystem.CheckFeatureSupported(this, PISystemFeatures.NotificationRule, false);
        }

        //------ supported features

        private static bool SupportsGetElementPaths(PISystem? system)
        {
            // A null system yields a compatibility number of 0, so the check is false.
            return ((system?.ServerCompatibilityNumber ?? 0) >= 2700000);
        }

        internal static bool SupportsHasAnalysesAndNotifications(PISystem? system)
        {
            // Same null handling as above: a null system is never reported as supporting the
            // feature.
            return ((system?.ServerCompatibilityNumber ?? 0) >= 2600000);
        }

        internal int GetCountAdjustment()
        {
            // Net count of locally added minus locally removed child references. Example: 3 Added,
            // 1 Removed and 2 Unchanged entries give 3 - 1 = 2. Deleted and Updated entries do not
            // change the total.
            int total = 0;
            if (_elementReferences != null)
            {
                foreach (dcTypedElementReference elementRef in _elementReferences.Values)
                {
                    if (elementRef.ChangeRowState == dcChangeType.Added)
                    {
                        total++;
                    }
                    else if (elementRef.ChangeRowState == dcChangeType.Removed)
                    {
                        total--;
                    }
                }
            }
            return total;
        }

        internal void AddCountAdjustmentToTrace(AFETWTraceBuffer buffer)
        {
            if (_elementReferences != null)
            {
                // Writes one line per tracked reference, ID, name and change state, indented under
                // the caller's trace output; nothing is written when there are no references.
                buffer.Indent();
                foreach (dcTypedElementReference elementRef in _elementReferences.Values)
                {
                    buffer.AppendLine(AFSupport.FormatString("{0} '{1}' {2}", elementRef.ID, elementRef.Name, elementRef.ChangeRowState));
                }
                buffer.Unindent();
            }
        }

       

        private dcTypedElementReference? FindElementReference(Guid id)
        {
            // Returns null both when the dictionary does not exist and when the ID is not in it.
            dcTypedElementReference? elementRef = null;
            if (_elementReferences != null)
            {
                _elementReferences.TryGetValue(id, out elementRef);
            }
            return elementRef;
        }

        internal bool IsRemovedFromCollection(Guid id)
        {
            dcTypedElementReference? elementRef = FindElementReference(id);
            // Only Removed and Deleted count; Added, Updated and Unchanged entries and missing
            // entries all return false.
            return elementRef != null && (elementRef.ChangeRowState == dcChangeType.Removed || elementRef.ChangeRowState == dcChangeType.Deleted);
        }

        internal bool AdjustForLoadedItem(AFElement? item)
        {
            // A deleted child that has just loaded is recorded as removed, so the collection stops
            // showing it. This happens only when no entry exists for that child, and the result is
            // true only in that case.
            if (item == null) { return false; }
            else if (item.IsDeleted)
            {
                // The check matters because `AddRemovedElementReference` uses `Dictionary.Add`,
                // which throws on a duplicate ID.
                if (_elementReferences == null || !_elementReferences.ContainsKey(item.ID))
                {
                    AddRemovedElementReference(item);
                    return true;
                }
            }
            return false;
        }

        internal bool AddDatabaseReference(AFReferenceType refType)
        {
            if (_databaseReferenceTypeID != Guid.Empty)
            {
                throw new InvalidOperationException(AFSupport.FormatString(AF.Properties.Resources.ERR_MULTIPLE_REFERENCES_TO_DATABASE, FriendlyName()));
            }
            // Checks the element out first and marks it dirty only if it is not dirty already.
            AutoCheckOut(null, false, (IsDirty == false), true, true);

            _databaseReferenceTypeID = refType.RawID;
            bool ret = true;
            if (Database != null)
            {
                // An element without a parent takes the database as its parent, with the strength
                // of the reference type. An existing parent is left alone.
                if (ParentID == Guid.Empty)
                {
                    ParentID = Database.ID;
                    ParentStrength = refType.Strength;
                }
                // When `Database` is null, only the local type ID is recorded and the result stays
                // true.
                ret = Database.AddElementReference(this);
            }
            return ret;
        }
        internal bool RemoveDatabaseReference(bool autoCheckOut, bool setDirty, bool removeOnly)
        {
            bool ret = false;
            // Nothing happens, and false is returned, unless a database reference is recorded.
            if (_databaseReferenceTypeID != Guid.Empty)
            {
                // `InitEventItems` and the `RaiseEventItems` call in `finally` bracket the change,
                // so queued events are raised even if a step throws.
                bool init = InitEventItems();
                try
               {

                    if (setDirty && IsDirty)
                    {
                        setDirty = false;  // if already dirty the parent container has a reference already
                    }
                    if (autoCheckOut)
                    {
                        AutoCheckOut(null, false, setDirty, true, true);
                    }
                    else if (setDirty)
                    {
                        SetDirty(null, true, true);
                    }
                    if (removeOnly == false)
                    {
                        // A full removal flags that the database must refresh; a remove-only call
                        // just drops local state.
                        DatabaseRefreshRequired = true;
                    }
                    _databaseReferenceTypeID = Guid.Empty;

                    if (Database != null)
                    {
                        ret = Database.RemoveElementReference(this, false);
                        // The parent is cleared only when it was the database itself. A parent
                        // element set elsewhere is kept.
                        if (Database.ID == ParentID)
                        {
                            ClearParent(false);
                        }
                    }
                }
               finally
                {
                    RaiseEventItems(init);
                }
            }
            return ret;
        }

        internal AFReferenceType? GetDatabaseReferenceType()
        {
            // Loads the header first so `_databaseReferenceTypeID` reflects the server before it
            // is mapped to a reference type.
            LoadHeader(true);
            return AFReferenceType.GetReferenceTypeFromSystemID(Database, _databaseReferenceTypeID, inLoad: false);
        }

        internal bool AddElementReference(AFReferenceType refType, AFElement subElement)
        {
            bool ret = true;

            // lock out other threads from having the elements changed while we are iterating
            lock (_transactable)
            {
                // Checks out under the lock before the dictionary changes; dirty is set only if
                // the element is not dirty already.
                _transactable.AutoCheckOut(null, true, (IsDirty == false), true);

                // An entry that was Removed or Deleted becomes Updated. Any other existing entry,
                // and any new entry, is set to Added. The reference type, strength and child
                // object are overwritten in all cases.
                dcChangeType change = dcChangeType.Added;
                dcTypedElementReference? dc = FindElementReference(subElement.ID);
                if (dc != null)
                {
                    if (dc.ChangeRowState == dcChangeType.Removed ||
                        dc.ChangeRowState == dcChangeType.Deleted)
                    {
                        change = dcChangeType.Updated;
                    }
                    // else will just change reftype no matter what the previous change type was
                }
                else
                {
                    dc = new dcTypedElementReference();
                    dc.ID = subElement.ID;
                    dc.Name = subElement.Name;
                    // Only a new entry gets a fresh row ID; existing entries keep theirs.
                    dc.RowID = AFGuid.NewReferenceGuid(subElement);

                    if (_elementReferences == null)
                        _elementReferences = new Dictionary<Guid, dcTypedElementReference>();
                    _elementReferences.Add(dc.ID, dc);
                }
                dc.ChangeRowState = change;
                dc.ReferenceTypeID = refType.RawID;
                dc.AFReferenceStrength = refType.Strength;
                dc.ElementReference = subElement;

                _hasChildElements = true;
                // A child with no parent takes this element as parent. A child with a parent
                // elsewhere keeps it unless this is a composition reference.
                if (subElement.ParentID == Guid.Empty)
                {
                    subElement.ParentID = ID;
                    subElement.ParentStrength = refType.Strength;
                }
                // Composition always makes this element the child's parent. The child is marked
                // dirty first only when the system supports composition auto check-out.
                if (refType.Strength == AFReferenceStrength.Composition)
                {
                    if (PISystem?.SupportsCompositionAutoCheckOut() == true)
                    {
                        subElement.SetDirty(null, true, true);
                    }
                    subElement.SetParent(this, refType);
                }
                else if (subElement.ParentID == ID && refType.Strength != subElement.ParentStrength)
                {
                    // If this element is already the parent with a different strength, a weak
                    // reference clears the parent. A non-weak reference re-parents with the new
                    // type.
                    if (refType.Strength == AFReferenceStrength.Weak)
                    {
                        subElement.ClearParent(false);
                    }
                    else
                    {
                        // we had a weak reference as the parent so reassign to the new parentType
                        subElement.SetParent(this, refType);
                    }
                }
                // Children inherit this element's security on composition. They also inherit it on
                // a weak reference when the child is new and has no security descriptor yet.
                if (refType.Strength == AFReferenceStrength.Composition || 
                    (refType.Strength == AFReferenceStrength.Weak && subElement.IsNew && String.IsNullOrEmpty(subElement.AFSecurity.SecurityDesciptorString)))
                {
                    subElement.AFSecurity.CopySecurity(AFSecurity);
                }
            }
            return ret;
        }
        internal bool RemoveElementReference(AFElement subElement, bool autoCheckOut, bool removeOnly, bool clearParent)
        {
            bool ret = false;

            lock (_transactable)
            {
                // With `removeOnly`, there is no check-out and nothing is marked dirty; the entry
                // is just dropped.
                if (removeOnly == false)
                {
                    if (autoCheckOut)
                    {
                        _transactable.AutoCheckOut(null, true, (IsDirty == false), true);
                    }
                    else if (IsDirty == false)
                    {
                        SetDirty(null, true, true);
                    }
                }
                if (removeOnly)
                {
                    if (_elementReferences != null)
                    {
                        // Here the result is true only if an entry existed and was removed.
                        ret = _elementReferences.Remove(subElement.ID);
                    }
                }
                else
                {
                    dcTypedElementReference? dc = FindElementReference(subElement.ID);
                    if (dc != null)
                    {
                        // A reference that was only added locally never reached the server, so it
                        // is dropped from the dictionary and the result is true. The object itself
                        // is still marked Removed.
                        if (dc.ChangeRowState == dcChangeType.Added)
                        {
                            ret = _elementReferences!.Remove(subElement.ID);
                        }
                        // An existing Unchanged, Updated or Deleted entry stays in the dictionary
                        // as Removed so the removal is sent. The result stays false.
                        dc.ChangeRowState = dcChangeType.Removed;
                        dc.ElementReference = subElement;
                    }
                    else
                    {
                        // With no entry yet, a new Removed entry is added; the result stays false.
                        AddRemovedElementReference(subElement);
                    }
                }
                if (_elementReferences != null && _elementReferences.Count == 0)
                {
                    _elementReferences = null;
                }
            }
            // Runs outside the lock. The child's parent is cleared only if it was this element,
            // and `autoSetToRoot` lets the child fall back to a root position.
            if (clearParent && subElement.ParentID == ID)
            {
                subElement.ClearParent(autoSetToRoot: true);
            }
            return ret;
        }

        void AddRemovedElementReference(AFElement subElement)
        {
            dcTypedElementReference ec = new dcTypedElementReference();
            ec.ChangeRowState = dcChangeType.Removed;
            ec.RowID = Guid.Empty;  // we do not really remove first unless it was 'Added'
            ec.ID = subElement.ID;
            ec.Name = subElement.Name;
            ec.ElementReference = subElement;

            if (_elementReferences == null)
                _elementReferences = new Dictionary<Guid, dcTypedElementReference>();
            // `Add` throws on a duplicate ID, so callers must make sure no entry exists for this
            // child first.
            _elementReferences.Add(ec.ID, ec);
        }

        void ClearElementReferences(bool removeOnly = false, bool keepRemovedComposition = false)
        {
            // just use a marker for the load to see that we need another round trip when user activates this element
            if (!removeOnly && _elementReferences?.Count > 0)
                _hasChildElements = true;
            if (_elements != null)
            {
                // Added pages are removed from the child collection and from the database's
                // element list before the lock is taken. They are removed even when there are no
                // tracked references.
                _elements.RemoveAddedItemsPage(removeOnly);
            }
            if (Database != null)
            {
                Database.Elements.RemoveFromAddedItemsPage(this, false);
            }
            // lock out other threads from having the elements changed while we are iterating
            lock (_transactable)
            {
                if (_elementReferences == null)
                {
                    return;
                }
                bool hasChanges = false;
                bool removeItem;
                // This calls `PISystem` without a null check, so the element must belong to a
                // system here.
                bool isAutoCheckOutEnabled = this.PISystem.SupportsCompositionAutoCheckOut();

                Dictionary<Guid, dcTypedElementReference>? newElementReferences = null;
                foreach (dcTypedElementReference elementRef in _elementReferences.Values)
                {
                    removeItem = true;
                    // Any entry that is not Unchanged means the paging cache may no longer match
                    // the server; this is checked after the loop.
                    if (elementRef.ChangeRowState != dcChangeType.Unchanged)
                        hasChanges = true;
                    if (isAutoCheckOutEnabled)
                    {
                        // With composition auto check-out, an Added composition reference is
                        // treated as already on the server and becomes Unchanged, so the next test
                        // keeps it.
                        if (elementRef.ChangeRowState == dcChangeType.Added)
                        {
                            // composition changed to be shared for the added elements
                            if (AFReferenceType.IsCompositionReference(Database, elementRef, inLoad: true))
                            {
                                elementRef.ChangeRowState = dcChangeType.Unchanged;
                            }
                        }
                        else if (keepRemovedComposition)
                        {
                            // With `keepRemovedComposition`, removed or deleted composition
                            // references are kept as Deleted and hold on to their child object.
                            // Removed references that are not composition are dropped.
                            if (elementRef.ChangeRowState == dcChangeType.Removed || elementRef.ChangeRowState == dcChangeType.Deleted)
                            {
                                if (AFReferenceType.IsCompositionReference(Database, elementRef, inLoad: true))
                                {
                                    removeItem = false;
                                    elementRef.ChangeRowState = dcChangeType.Deleted;
                                    if (newElementReferences == null)
                                    {
                                        newElementReferences = new Dictionary<Guid, dcTypedElementReference>();
                                    }
                                    newElementReferences.Add(elementRef.ID, elementRef);
                                }
                            }
                        }
                    }
                    // Every Unchanged entry survives into the new dictionary. All others are
                    // discarded unless kept above.
                    if (elementRef.ChangeRowState == dcChangeType.Unchanged)
                    {
                        if (newElementReferences == null)
                        {
                            newElementReferences = new Dictionary<Guid, dcTypedElementReference>();
                        }
                        newElementReferences.Add(elementRef.ID, elementRef);
                    }

                    if (removeItem)
                    {
                        // Dropped entries release their child object so it is no longer held by
                        // this element.
                        elementRef.ElementReference = null;  // remove the reference so we do not lock the object
                    }
                }
                // Becomes null when nothing survives, matching the rule that the field is null
                // rather than empty.
                _elementReferences = newElementReferences;
                // Only a paging child collection is reset, and only when some entry had a change.
                if (hasChanges && _elements != null && _elements.IsPaging)
                {
                    // we are going to mess up the paging cache so mark it as not loaded so we start at the beginning on a reload
                    _elements.IsLoaded = false;
                }
            }
        }

        internal bool HasChildReference(Guid childElementID, out AFReferenceStrength childRefStrength, out bool wasRemoved)
        {
            wasRemoved = false;
            // lock out other threads from having the elements changed while we are iterating

            lock (_transactable)
            {
                // go through the element references and see if one is a composition for us
                if (_elementReferences != null && _elementReferences.TryGetValue(childElementID, out dcTypedElementReference? dc))
                {
                    // A reference marked Removed or Deleted does not count as a child reference.
                    // `wasRemoved` lets `FindNewParent` tell "removed here" from "unknown here".
                    wasRemoved = (dc.ChangeRowState == dcChangeType.Removed || dc.ChangeRowState == dcChangeType.Deleted);
                    if (!wasRemoved)
                    {
                        childRefStrength = AFReferenceType.GetReferenceStrength(Database, dc);
                        return true;
                    }
                }
            }
            // When no live reference is found, the strength defaults to Strong and false is
            // returned.
            childRefStrength = AFReferenceStrength.Strong;
            return false;
        }

        AFElement? FindNewParent()
        {
            // The old parent ID is kept so that parent is skipped in the search below; the parent
            // is cleared before searching.
            Guid oldParentID = ParentID;
            ClearParent(false);

            // A deleted element, or one without a database, gets no parent.
            if (Database == null || IsDeleted)
                return null;

            // A root element gets the database as parent, with strength from the database
            // reference type. It returns null because no element is the parent.
            if (IsRoot)
            {
                ParentID = Database.ID;
                ParentStrength = AFReferenceType.GetReferenceStrength(Database, _databaseReferenceTypeID);
                return null;
            }
            AFReferenceStrength newParentStrength;
            // Locally modified parents are checked first, since their pending references may
            // differ from the server.
            AFElement? parent = Database.FindParentElementInModifiedList(ID, out newParentStrength);
            if (parent == null)
            {
                // have to look through all the possible ones
                int queryPageSize = AFGlobalSettings.CollectionPageSize;
                int startIndex = 0;
                string? startName = null;
                while (true)
                {
                    // Pages through possible parents by name. `startName` holds the last name seen
                    // and `startIndex` grows by the page size. Example: with page size 1000, the
                    // second call uses `startIndex` 1000 and the last name from the first page.
                    AFNamedCollectionList<AFElement> list = GetParentsImpl(AFSortField.Name, AFSortOrder.Ascending, startName, startIndex, queryPageSize, false, out int totalCount);
                    foreach (AFElement p in list)
                    {
                        if (oldParentID != p.ID)
                        {
                            AFReferenceStrength newParentStrength2;
                            bool wasRemoved;
                            // A live entry in the candidate's loaded references decides the parent
                            // outright.
                            if (p.HasChildReference(ID, out newParentStrength2, out wasRemoved))
                            {
                                parent = p;
                                newParentStrength = newParentStrength2;
                            }
                            else if (wasRemoved == false)
                            {
                                // We may not have the parent in its loaded cache.  We have to take a guess at which parent is best
                                AFNamedCollectionList<AFReferenceType> arr = p.GetReferenceTypes(this);
                                // If the candidate has no entry and did not remove this element,
                                // the first non-weak reference type between them is taken.
                                if (arr != null)
                                {
                                    foreach (AFReferenceType refType in arr)
                                    {
                                        if (refType.Strength != AFReferenceStrength.Weak)
                                        {
                                            parent = p;
                                            newParentStrength = refType.Strength;
                                            // Use the first one since there is currently no way to distinguish.
                                            // Nothing we can do
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        if (parent != null)
                        {
                            break;
                        }
                        startName = p.GetMyName();
                    }
                    // Stops on a match, on a null list, or on a short page, which means no more
                    // parents exist.
                    if (parent != null || list == null || list.Count < queryPageSize)
                    {
                        break;
                    }
                    startIndex += queryPageSize;
                }
            }
            if (parent != null)
            {
                // Only the strength and the flag are set here; `ParentID` was cleared above and is
                // not assigned in this method.
                ParentStrength = newParentStrength;
                _parentSetBySDK = true; // to remember we set and not from an auto check out
            }
            return parent;
        }

        internal bool IsCompositionDatabaseReference()
        {
            return AFReferenceType.IsCompositionReference(Database, _databaseReferenceTypeID);
        }

        internal override bool IsCompositionReference()
        {
            return ParentStrength == AFReferenceStrength.Composition;
        }

        internal bool IsCompositionReference(AFElement? subElement, bool inLoad = false)
        {
            if (subElement == null)
            {
                return false;
            }
            if (!inLoad)
            {
                // Loads this element unless called during a load, where that would recurse.
                Load(false);
            }
            // Composition means the child's recorded parent is this element with Composition
            // strength; the reference dictionary is not consulted.
            return (subElement.ParentID == ID && subElement.ParentStrength == AFReferenceStrength.Composition);
        }

        void AfterUndoCheckoutCompositionalReferences()
        {
            // Skipped for new objects with no system or database, and on systems without
            // composition auto check-out.
            if (PISystem == null || Database == null)  // if a new object set during create
                return;
            if (this.PISystem.SupportsCompositionAutoCheckOut() == false)
                return;
            // lock out other threads from having the elements changed while we are iterating

            lock (_transactable)
            {
                if (_elementReferences != null)
                {
                    foreach (dcTypedElementReference tref in _elementReferences.Values)
                    {
                        // Only composition children are rolled back along with this element; other
                        // references are left alone.
                        if (AFReferenceType.IsCompositionReference(Database, tref, inLoad: true))
                        {
                            AFElement? subElement = this.PISystem.Manager!.Elements.FindObject(this, tref.ID);
                            if (subElement != null)
                            {
                                // A child deleted by another client is announced as added again,
                                // so collections show it after the undo.
                                if (subElement.IsDeleted)
                                {
                                    // object was deleted by another client so add back to our collections
                                    AFTransactable.AddSubObjectChangedEvent(AFChangeAction.SubObjectAdd, subElement.Identity, subElement.ID, ID);
                                }
                                // Undoes the child's check-out as well, so the child is rolled
                                // back together with this parent.
                                subElement.UndoCheckOutInternal(false);
                            }
                        }
                    }
                }
            }
        }

        internal override bool RemoteUpdateData(bool checkOut, bool raiseEvents, bool inLoad, out bool alreadyCheckedOut)
        {
            dcObjectIdentity[]? checkedOutObjects;
            dcElement? element;
            using (AFSerialProxy proxy = GetProxy(false))
            {
                // Fetches by ID and name at this element's query date, optionally checking out.
                // The server also reports which other objects are checked out with it.
                element = proxy.GetElement(this.ID, GetMyName(), this.QueryDate, checkOut, out alreadyCheckedOut, out checkedOutObjects);
            }
            if (element != null)
            {
                // Other checked-out objects are refreshed before this element's own data is
                // applied.
                UpdateCheckedOutObjects(this.PISystem, this.QueryDate, element.Header.ID, checkedOutObjects!, alreadyCheckedOut);
                return UpdateData(element, element.Header, raiseEvents, inLoad);
            }

            if (AFETWTrace.IsCacheVerboseEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, this);
            }
            // A null result means the element no longer exists on the server. It is marked
            // deleted, removed from the cache, and a Delete event is raised.
            IsDeleted = true;
            this.PISystem!.Manager!.Elements.RemoveObject(this);
            AddChangedEvent(AFChangeAction.Delete);
            // The former parent element is told it lost a child. This is skipped when the parent
            // was the database or there was none.
            if (Database != null && ParentID != Guid.Empty && ParentID != Database.ID)
            {
                Database.AddSubObjectChangedEvent(AFChangeAction.SubObjectRemove, Identity, ID, ParentID);
            }
            // Returns true even for a deleted element.
            return true; // deleted so maybe the check out succeeded
        }

        internal override void RemoteAddReferencedObjects(AFProcessChangesList changesList)
        {
            if (this.PISystem == null)
            {
                return;
            }
            // With no check-out info, the element is treated as not being a client-only check-out.
            var coInfo = AFTransactable.GetCheckOutInfo(true);
            bool checkedOutClientOnly = (coInfo != null) ? coInfo.CheckedOutClientOnly : false;

            // add the database reference first
            if (!checkedOutClientOnly && !IsDeleted)
            {
                base.RemoteAddReferencedObjects(changesList);
                changesList.AddReferenceIfNew(GetDatabaseReferenceType());
            }
            if (_elementReferences?.Count > 0)
            {
                bool isAutoCheckOutEnabled = this.PISystem.SupportsCompositionAutoCheckOut();
                List<Guid>? removeItems = null;
                Dictionary<Guid, AFElement>? versionChildrenReferences = null;

                foreach (dcTypedElementReference tref in _elementReferences.Values)
                {
                    bool removeItem = false;
                    bool isComposition = false;
                    // Every reference type used by a child reference goes into the change list. A
                    // child whose reference type was deleted is dropped from the references.
                    var refType = AFReferenceType.GetReferenceType(Database, tref);
                    if (refType != null)
                    {
                        changesList.AddReferenceIfNew(refType);
                        if (refType.IsDeleted)
                        {
                            removeItem = true;
                        }
                        else if (isAutoCheckOutEnabled)
                        {
                            isComposition = (refType.Strength == AFReferenceStrength.Composition);
                        }
                    }
                    // use the loaded or checked out object first,
                    AFElement? child = this.PISystem.Manager!.Elements.FindCheckedOutObject(tref.ID, Guid.Empty);
                    if (child == null)
                    {
                        child = tref.ElementReference;  // not checked out so check the snapshot on the reference
                    }
                    // A composition child that is not loaded must still be in the change list, so
                    // it is found or built for the save.
                    if (isAutoCheckOutEnabled && child == null && isComposition && !checkedOutClientOnly)
                    {
                        // this is a composition but the child is not loaded
                        if (tref.ChangeRowState == dcChangeType.Removed || tref.ChangeRowState == dcChangeType.Deleted)
                        {
                            // For a removed child, a placeholder element is built with a generic
                            // name, no new status and deleted set, so the save can include the
                            // removal.
                            child = new AFElement(AFIdentity.Element, Database!, tref.ID, AF.Properties.Resources.MSG_UNKNOWN, null, true); // need to assign some name
                            child.AFTransactable.SetNewCheckOutInfo(false, false);
                            child.AFTransactable.IsNew = false;
                            child.IsDeleted = true;  // assume it was deleted
                        }
                        else if (AFVersion != null)
                        {
                            // the version object has all the children in its ChildElements list
                            if (versionChildrenReferences == null)
                            {
                                // Built once per call: composition children of the version object
                                // are gathered by paging by name, the same way as in
                                // `FindNewParent`.
                                versionChildrenReferences = new Dictionary<Guid, AFElement>();
                                int queryPageSize = AFGlobalSettings.CollectionPageSize;
                                string? startName = null;
                                int startIndex = 0;
                                while (true)
                                {
                                    var versionChildren = AFVersion.GetChildrenImpl(AFSortField.Name, AFSortOrder.Ascending, startName, startIndex, queryPageSize, false, out int _);
                                    if (versionChildren == null || versionChildren.Count <= 0)
                                    {
                                        break;
                                    }
                                    foreach (AFElement vc in versionChildren)
                                    {
                                        if (IsCompositionReference(vc, inLoad: true))
                                        {
                                            versionChildrenReferences.Add(vc.ID, vc);
                                        }
                                        startName = vc.GetMyName();
                                    }
                                    if (versionChildren.Count < queryPageSize)
                                    {
                                        break;
                                    }
                                    startIndex += queryPageSize;
                                }
                            }
                            // Leaves `child` null when the version has no composition child with
                            // that ID.
                            versionChildrenReferences.TryGetValue(tref.ID, out child);
                        }
                    }

                    if (child != null)
                    {
                        // Composition and new children go into the change list.
                        if (isComposition || child.IsNew)
                        {
                            // composition is always in the changesList or we will not have an accurate new time stamp for the reference
                            changesList.AddReference(child, true, isComposition);
                        }
                        // A child deleted on the server but still live in the local references is
                        // dropped, except for client-only check-outs.
                        if (!checkedOutClientOnly && tref.ChangeRowState != dcChangeType.Removed && 
                            tref.ChangeRowState != dcChangeType.Deleted && child.IsDeleted)
                        {
                            // remove if it was deleted in the server and not in our changelList
                            removeItem = true;
                        }
                    }
                    if (removeItem)
                    {
                        if (removeItems == null)
                        {
                            removeItems = new List<Guid>();
                        }
                        removeItems.Add(tref.ID);
                    }
                }
                // Removal waits until the loop ends because the dictionary cannot change while it
                // is being enumerated.
                if (removeItems != null)
                {
                    foreach (Guid childID in removeItems)
                    {
                        _elementReferences.Remove(childID);
                    }
                }
            }
            // composition stuff
            // we do not have to check out composition child elements first since we do that in the service
            // so the child elements we be part of a transaction with the parent
            if (AnalysesCreated && _analyses == null)
            {
                LoadAnalyses(false);
            }
            if (IsAnalysesLoaded)
            {
                IEnumerator<AFAnalysis> analyses = _analyses!.GetEnumerator(false, true);
                while (analyses.MoveNext())
                {
                    var anl = analyses.Current;
                    // Analyses that carry a notification ID are skipped; only the others are
                    // added.
                    if (anl != null && anl.NotificationID == Guid.Empty)
                    {
                        changesList.AddReference(anl);
                    }
                }
            }

            // Notification rules are added only when the system supports them and they are loaded.
            bool hasNotifications = SupportsNotificationRule();
            if (NotificationRulesCreated && _notificationRules == null)
            {
                LoadNotificationRules();
            }
            if (hasNotifications && IsNotificationRulesLoaded)
            {
                IEnumerator<AFNotificationRule> notificationRules = _notificationRules!.GetEnumerator(false, true);
                while (notificationRules.MoveNext())
                {
                    var nr = notificationRules.Current;
                    if (nr != null)
                    {
                        changesList.AddReference(nr);
                    }
                }
            }

            // if we are new, add the deleted items in the sandbox with the same refstrength and version as we have in the browse tree to the add list    
            if (AFTransactable.IsNewInSandbox && Database != null)
            {
                IList<AFObject> deletedItems = Database.FindDeletedReferencedObjects(this);
                if (deletedItems != null)
                {
                    foreach (var ro in deletedItems)
                    {
                        changesList.AddReference(ro);
                    }
                }
            }

            // if we are new, we need to add the correct references.  The order is important since child elements can have closed child elements.
            if (_elements != null && _elements.IsLoaded && !_elements.IsPaging) // we have loaded our child elements.  If not we ask the server on save to figure it out
            {
                IEnumerator<AFElement> elements = _elements.GetEnumerator(false, true);
                while (elements.MoveNext())
                {
                    var el = elements.Current;
                    if (el != null && el.AFTransactable != null && el.AFTransactable.IsNewInSandbox)
                    {
                        changesList.AddReference(el);
                    }
                }
            }
        }

        // Called just before adding this object to the client after receiving it from the server
        internal void UpdateSecurityItemList(HashSet<AFSecurity> addedItems, IList<dcObjectIdentity> objIdentities, IList<byte> securityItems)
        {
            // Walks composition children recursively and appends one identity and one `Security`
            // byte per child, so the two lists stay the same length.
            Load();
            if (_elementReferences?.Count > 0 && this.PISystem?.SupportsCompositionAutoCheckOut() == true)
            {
                foreach (dcTypedElementReference elementRef in _elementReferences.Values)
                {
                    // if this is part of our composition, do not add here since we did it when the child objects were created
                    AFReferenceType? aType = AFReferenceType.GetReferenceType(Database, elementRef);
                    if (aType != null && aType.IsDeleted == false && aType.Strength == AFReferenceStrength.Composition)
                    {
                        // A child found in the cache is preferred; otherwise the object on the
                        // reference entry is used.
                        AFElement? subElement = FindElement(this.PISystem, elementRef.ID);
                        if (subElement == null)
                        {
                            subElement = elementRef.ElementReference;
                        }
                        // `addedItems` keeps each child's security from being added twice and
                        // stops the recursion from looping.
                        if (subElement != null && !addedItems.Contains(subElement.AFSecurity))
                        {
                            addedItems.Add(subElement.AFSecurity);  // so we do not get into a loop
                            objIdentities.Add(new dcObjectIdentity(subElement));
                            securityItems.Add((byte)dcSecurityItem.Security);
                            subElement.UpdateSecurityItemList(addedItems, objIdentities, securityItems);
                        }
                    }
                }
            }
        }

        internal override void RemoteCheckIn()
        {
            // A deleted element sends only its identity; otherwise its current changes are
            // gathered and sent.
            if (IsDeleted)
            {
                var ident = new dcObjectIdentity(this);
                RemoteCheckInElement(Database!, null, [ident]);
            }
            else   // update or new
            {
                dcElement ec = new dcElement();
                ec.Header = new dcElementHeader();
                GetChanges(ec, ec.Header, null, 0);
                RemoteCheckInElement(Database!, [ec], null);
            }
        }

        internal override IAFVersionable? RemoteCreateVersion(Guid versionID, AFTime effectiveDate, string? comment, AFTime newQueryDate)
        {
            dcElement ec = new dcElement();
            ec.Header = new dcElementHeader();
            // Sends this element's current changes so the server builds the new version from them.
            GetChanges(ec, ec.Header, null, 0);

            dcElement? newElement;
            DateTime modifyDate;
            using (AFSerialProxy proxy = GetProxy(false))
            {
                newElement = proxy.CreateVersionElement(ec, versionID, effectiveDate, comment, out modifyDate);
            }
            // Returns null when the server returns no element.
            if (newElement == null)
            {
                return null;
            }
            // The version is built fresh and not added to the object manager.
            var el = AFBaseElement.Create<AFElement>(this.PISystem, Database, null, newElement, newElement.Header, newQueryDate, null, addObjectManager: false, useExistingObject: false);
            // The server's modify date is applied only when one is returned; `DateTime.MinValue`
            // means none.
            if (modifyDate != DateTime.MinValue)
            {
                el._transactable!.ModifyDate = modifyDate;
            }
            return el;
        }

        internal static AFElement?[] RemoteLoadElementHeaders(PISystem system, Guid[] ids, AFTime queryDate)
        {
            dcElementHeader?[] elements;

            using (AFSerialProxy proxy = system.GetProxy(false))
            {
                // One server call fetches all headers. The result is parallel to `ids`, and null
                // slots mean the element was not found.
                elements = proxy.GetElementHeaders(ids, queryDate);
            }
            AFElement?[] ret = new AFElement[elements.Length];
            AFDatabase? database = null;
            Guid lastDatabaseID = Guid.Empty;
            for (int ix = 0; ix < elements.Length; ix++)
            {
                var el = elements[ix];
                if (el != null)
                {
                    // The database lookup is reused while consecutive headers share a database ID.
                    // Example: headers from databases A, A, B need two lookups.
                    if (el.DatabaseID != lastDatabaseID)
                    {
                        lastDatabaseID = el.DatabaseID;
                        database = system.Databases[lastDatabaseID];
                        // A query date before `AFTime.MaxValue` asks for the database as it was at
                        // that time.
                        if (queryDate < AFTime.MaxValue)
                        {
                            database = database!.FindDatabase(queryDate, autoRefresh: false);
                        }
                        // database is null if this cannot be determined
                    }
                    var child = AFElements.CreateLoadItem(system, database!, null, null, el, AFCollectionType.NoAutoCheckOutUserDefined, queryDate);
                    ret[ix] = child; // hopefully the local has set the parent id or we wont get it in the cache
                }
            }
            return ret;
        }

        internal static void RemoteApplyChangesElement(AFDatabase database, dcElement[]? changes, dcObjectIdentity[]? deletedIdentities)
        {
            int[] newVersionIDs;
            long[]? dependencyIDs;
            DateTime modifyDate;

            using (AFSerialProxy proxy = database.PISystem.GetProxy(false))
            {
                newVersionIDs = proxy.ApplyChangesElement(changes, deletedIdentities, out dependencyIDs, out modifyDate);
            }
            // Applies changes and deletions without a check-in; the first two flags passed on are
            // false.
            AFObject.UpdateChangedObjects(database.PISystem, false, false, changes, deletedIdentities, newVersionIDs, dependencyIDs, modifyDate);
        }

        internal static void RemoteCheckInElement(AFDatabase database, dcElement[]? changes, dcObjectIdentity[]? deletedIdentities)
        {
            bool autoCheckOutChanged;
            int[] newVersionIDs;
            long[]? dependencyIDs;
            DateTime modifyDate;

            using (AFSerialProxy proxy = database.PISystem.GetProxy(false))
            {
                newVersionIDs = proxy.CheckInElement(changes, deletedIdentities, out autoCheckOutChanged, out dependencyIDs, out modifyDate);
            }
            // Unlike the apply path, this passes true for check-in and forwards whether auto
            // check-out changed on the server.
            AFObject.UpdateChangedObjects(database.PISystem, true, autoCheckOutChanged, changes, deletedIdentities, newVersionIDs, dependencyIDs, modifyDate);
        }

        /// <summary>
        /// Update the version for any objects that are checked out to the server 
        /// Note that an object may have changed but not update if the user has to refresh (if auto refresh is turned off)
        /// </summary>
        internal static void UpdateCheckedOutObjects(PISystem system, AFTime queryDate, Guid id, dcObjectIdentity[]? checkedOutObjects, bool alreadyCheckedOut)
        {
            // get the all the checked out objects from the cache and update them if the checked out are not clientOnly
            if (AFETWTrace.IsServerEnabled)
            {
                // Traces the checked-out identities only when server tracing is on.
                AFETWTraceBuffer buffer = new AFETWTraceBuffer();
                buffer.Indent();
                object[]? checkedOutIDs = checkedOutObjects;
                AFETWTrace.AddObjectArray(buffer, checkedOutIDs, NonTranslatable.ETW_CHECKEDOUT_OBJECTS);
                buffer.Flush();
            }
            if (checkedOutObjects != null && checkedOutObjects.Length > 0)
            {
                List<Guid>? serverOnlyIDs = new List<Guid>(checkedOutObjects.Length);
                foreach (dcObjectIdentity ident in checkedOutObjects)
                {
                    // The requested object itself is skipped; it is updated by its caller.
                    if (ident.ID != id)
                    {
                        // Only elements and event frames are refetched; other identity types are
                        // ignored.
                        if (ident.Type == (byte)dcTopObjects.Element || ident.Type == (byte)dcTopObjects.EventFrame)
                        {
                            serverOnlyIDs.Add(ident.ID);
                        }
                        // else for server, many of these items were added from another element.  Skip anything we do not recognize
                    }
                }
                // Returns without a server call when nothing is left to fetch.
                if (serverOnlyIDs.Count == 0)
                {
                    return; // nothing to update
                }
                dcModel[]? expensiveModels;
                using (AFSerialProxy proxy = system.GetProxy(false))
                {
                    expensiveModels = proxy.GetModels(serverOnlyIDs.ToArray(), queryDate, false);
                }
                if (expensiveModels != null)
                {
                    List<AFElement>? newItems = null;
                    // update the nonclient only checked out items
                    foreach (var header in expensiveModels)
                    {
                        if (header != null && header.Header != null && header.Header.ID != Guid.Empty)
                        {
                            // The cached instance is looked up by ID and version.
                            var el = system.Manager!.Elements.FindObject(header.Header.ID, header.Header.VersionID);
                            if (el?.AFTransactable != null)
                            {
                                var coInfo = el.AFTransactable.GetCheckOutInfo(true);
                                // The cached object is refreshed only when it has no local edits,
                                // or when its check-out was client-only. This avoids overwriting
                                // unsaved changes.
                                if (!el.IsDirty || coInfo?.CheckedOutClientOnly == true)
                                {
                                    el.UpdateData(header, header.Header, raiseEvents: true, inLoad: true);
                                    el.AFTransactable.ClearClientOnlyCheckOut();
                                    // When the caller's object was already checked out, the
                                    // check-out info on this thread is left as it is.
                                    if (!alreadyCheckedOut)
                                    {
                                        // We are checking out the already checked out object
                                        // so do not set the version here
                                        el.AFTransactable.UpdateCheckOutInfoThisThread(true);
                                    }
                                    el.AddChangedEvent(AFChangeAction.CheckOut);
                                }
                            }
                            else if (header.Elements?.Length > 0)
                            {
                                // this item is not in our cache but is an element so we add it so composition is synched up
                                el = AFBaseElement.Create<AFElement>(system, null, null, header, header.Header,
                                    queryDate, null, addObjectManager: true, useExistingObject: false);
                                if (!alreadyCheckedOut && el != null)
                                {
                                    el.AFTransactable.UpdateCheckOutInfoThisThread(true);
                                }
                                newItems ??= new List<AFElement>();
                                newItems.Add(el!);
                            }
                            // else do not understand what the server is returning in the header
                        }
                    }
                    if (newItems != null)
                    {
                        // Newly created elements are passed to `AFCache.SponsorCreated` together.
                        AFCache.SponsorCreated(newItems);
                    }
                }
            }
        } 
    }
}
