using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;

using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Service;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// This class encapsulates all logic for managing a list of modified AFObjects.
    /// </summary>
    /// <remarks>
    /// This class does not manage any explicit databases.  It maintains the list of
    /// modified items for all databases, and the logic for this class does not
    /// take any database parameters.
    /// </remarks>
    internal class AFModifiedObjectList
    {
        /// <summary>
        /// List object containing dynamically created AFObjects.
        /// ( primary key : AFObject.ID )
        /// </summary>
        Dictionary<Guid, AFObject> _list = new Dictionary<Guid, AFObject>();

        /// <summary>
        /// List object containing check-out info for objects that have been checked out.
        /// IMPORTANT: Since this list may contain sparse information (i.e. no AFObject),
        /// there is no guarantee that every entry in this list corresponds to an object in the _list!
        /// This list must be maintained at a database level due to security and user-specific information.
        /// </summary>
        AFCheckOutInfoList? _checkOutInfoList;

        /// <summary>
        /// List object containing dynamically created AFAnnotations.
        /// ( primary key : AFObject.ID, secondary key : AFAnnotation.ID, value : AFAnnotation )
        /// </summary>
        Dictionary<Guid, Dictionary<Guid, AFAnnotation>> _modifiedAnnotations = new Dictionary<Guid, Dictionary<Guid, AFAnnotation>>();

        /// <summary>
        /// Guard flag for the modified-object and annotation dictionaries: 0 means free and 1 means
        /// held. It is separate from the monitor on this instance, which guards the check-out info
        /// list. The flag is not re-entrant. A thread that already holds it and calls a method that
        /// takes it again will spin forever, which is why the private InLock variants exist.
        /// </summary>
        int _listInUse;

        [DebuggerStepThrough]
        void StartUsingModifiedObjectList()
        {
            // CompareExchange returns the previous value, so the loop keeps spinning while another
            // thread holds the flag. Sleep(0) gives up the rest of the time slice between attempts
            // instead of busy-burning it.
            while (Interlocked.CompareExchange(ref _listInUse, 1, 0) == 1)
                Thread.Sleep(0);
        }
        [DebuggerStepThrough]
        void FinishUsingModifiedObjectList()
        {
            Interlocked.Exchange(ref _listInUse, 0);
        }

        /// <summary>
        /// Gets the count of the AFObject items currently in the modified object list. (Unfiltered)
        /// </summary>
        public int Count
        {
            get
            {
                return _list.Count;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the list is dirty and needs to be cleaned.
        /// </summary>	
        internal bool IsDirty
        {
            [DebuggerStepThrough]
            get
            {
                return Count > 0;
            }
        }

        /// <summary>
        /// Finds the specified object in the list of modified objects.
        /// Must be within a lock.
        /// </summary>
        /// <param name="database">Required database in which the object is defined</param>
        /// <param name="type">Required type of object to find</param>
        /// <param name="name">Required name of the object to find</param>
        /// <returns>Returns the object if it's found, otherwise null/Nothing.</returns>
        public AFObject? Find(AFDatabase database, Type type, string name)
        {
            try
            {
                StartUsingModifiedObjectList();

                foreach (AFObject obj in _list.Values)
                {
                    // Matching uses the exact runtime type, so a subclass instance does not match
                    // its base type. Deleted objects are skipped.
                    if (obj is { IsDeleted: false } && obj.GetType() == type && obj.MyName == name && database == obj.MyDatabase)
                        return obj;
                }
            }
            finally
            {
                FinishUsingModifiedObjectList();
            }
            return null;
        }

        /// <summary>
        /// Finds the specified dependent object in the list of modified objects.
        /// Must be within a lock.
        /// </summary>
        /// <param name="database">Required database in which the object is defined</param>
        /// <param name="type">Required type of object to find</param>
        /// <param name="target">Required target object query to match</param>
        /// <param name="name">Required name of the dependent object to find</param>
        /// <returns>Returns the object if it's found, otherwise null/Nothing.</returns>
        public AFObject? Find(AFDatabase database, Type type, AFObject? target, string name)
        {
            // Without a target, this falls back to a plain name lookup.
            if (target == null)
                return Find(database, type, name);

            // We only need to look in the two locations known for storage and retrieval of dependent objects
            try
            {
                StartUsingModifiedObjectList();

                // Only analyses and notification rules are searched. Any other type returns null.
                if (type == typeof(AFAnalysis))
                {
                    foreach (AFObject obj in _list.Values)
                    {
                        // The cast to object forces a reference comparison with the target instead
                        // of any overloaded equality.
                        if (obj is AFAnalysis { IsDeleted: false } analysis && analysis.MyName == name && database == analysis.MyDatabase && (object)analysis.Target == target)
                            return analysis;
                    }
                }
                else if (type == typeof(AFNotificationRule))
                {
                    foreach (AFObject obj in _list.Values)
                    {
                        if (obj is AFNotificationRule { IsDeleted: false } rule && rule.MyName == name && database == rule.MyDatabase && (object)rule.Target == target)
                            return rule;
                    }
                }
            }
            finally
            {
                FinishUsingModifiedObjectList();
            }
            return null;
        }

        /// <summary>
        /// Finds all dependent objects in the list of modified objects for the specified target.
        /// Must be within a lock.
        /// </summary>
        /// <param name="database">Required database in which the object is defined</param>
        /// <param name="type">Required type of object to find</param>
        /// <param name="target">Required target object query to match</param>
        /// <returns>Returns the list of found objects</returns>
        public AFObject[]? Find(AFDatabase database, Type type, AFObject target)
        {
            try
            {
                StartUsingModifiedObjectList();

                List<AFObject>? list = null;

                if (type == typeof(AFAnalysis))
                {
                    foreach (AFObject obj in _list.Values)
                    {
                        if (obj is AFAnalysis { IsDeleted: false } analysis && analysis.MyDatabase == database && (object)analysis.Target == target)
                        {
                            list ??= new List<AFObject>();

                            list.Add(analysis);
                        }
                    }
                }
                else if (type == typeof(AFNotificationRule))
                {
                    foreach (AFObject obj in _list.Values)
                    {
                        if (obj is AFNotificationRule { IsDeleted: false } rule && database == rule.MyDatabase && (object)rule.Target == target)
                        {
                            list ??= new List<AFObject>();

                            list.Add(rule);
                        }
                    }
                }
                else if (type == typeof(AFAnalysisTemplate))
                {
                    foreach (AFObject obj in _list.Values)
                    {
                        if (obj is AFAnalysisTemplate { IsDeleted: false } analysisTemplate && analysisTemplate.MyDatabase == database && (object)analysisTemplate.Target == target)
                        {
                            list ??= new List<AFObject>();

                            list.Add(analysisTemplate);
                        }
                    }
                }
                else if (type == typeof(AFNotificationRuleTemplate))
                {
                    foreach (AFObject obj in _list.Values)
                    {
                        if (obj is AFNotificationRuleTemplate { IsDeleted: false } ruleTemplate && ruleTemplate.MyDatabase == database && (object)ruleTemplate.Target == target)
                        {
                            list ??= new List<AFObject>();

                            list.Add(ruleTemplate);
                        }
                    }
                }

                // A new array is returned only when something matched. Otherwise the result is
                // null, never an empty array.
                if (list != null)
                    return [.. list];
            }
            finally
            {
                FinishUsingModifiedObjectList();
            }
            return null;
        }

        /// <summary>
        /// Find modified annotations by owner. If no modified annotations,
        /// returns a null/Nothing reference.
        /// </summary>
        /// <param name="ownerId">Required GUID of owner object</param>
        /// <returns>Returns the modified annotation if found, otherwise null/Nothing.</returns>
        public IList<AFAnnotation>? FindModifiedAnnotations(Guid ownerId)
        {
            try
            {
                StartUsingModifiedObjectList();

                if (_modifiedAnnotations.TryGetValue(ownerId, out var modifiedAnnotations))
                {
                    // A copy is returned, so later changes to the stored annotations do not show
                    // up in the caller's list.
                    List<AFAnnotation> annotations = new List<AFAnnotation>(_modifiedAnnotations[ownerId].Count);
                    foreach (AFAnnotation annotation in modifiedAnnotations.Values)
                        annotations.Add(annotation);

                    return annotations;
                }
            }
            finally
            {
                FinishUsingModifiedObjectList();
            }
            return null;
        }

        /// <summary>
        /// Determines if there are any modified annotations by owner.
        /// </summary>
        /// <returns>Returns true if the there are modified annotations, otherwise false.</returns>
        public bool HasModifiedAnnotations(Guid ownerId)
        {
            try
            {
                StartUsingModifiedObjectList();
                return _modifiedAnnotations.ContainsKey(ownerId);
            }
            finally
            {
                FinishUsingModifiedObjectList();
            }
        }

        /// <summary>
        /// Find an unsaved modified parent element from a child element id.  Must be within a lock.
        /// </summary>
        /// <param name="database">Required database that might contain the parent</param>
        /// <param name="subElementID">Required ID of the child element to look for</param>
        /// <param name="subRefStrength">Optional reference strength to the child element</param>
        /// <returns>Returns the object if it's found, otherwise null/Nothing.</returns>
        public AFElement? FindParentElement(AFDatabase database, Guid subElementID, out AFReferenceStrength subRefStrength)
        {
            try
            {
                StartUsingModifiedObjectList();

                foreach (AFObject obj in _list.Values)
                {
                    // The first matching unsaved parent wins, in dictionary enumeration order.
                    if (obj is AFElement element && element is { IsDeleted: false } && database == element.Database && element.HasChildReference(subElementID, out subRefStrength, out _))
                        return element;
                }
            }
            finally
            {
                FinishUsingModifiedObjectList();
            }

            // The out value must be assigned on every path. Strong is returned when no parent is
            // found.
            subRefStrength = AFReferenceStrength.Strong;
            return null;
        }

        /// <summary>
        /// Find deleted dependent objects from the list of modified objects for the specified target.
        /// Must be within a lock.
        /// </summary>
        /// <param name="target">Required target object query to match</param>
        /// <returns>Returns a List of objects if any were found, otherwise null/Nothing.</returns>
        public IList<AFObject>? FindDeletedReferencedObjects(AFObject? target)
        {
            if (target == null)
                return null;

            List<AFObject>? objectList = null;
            try
            {
                StartUsingModifiedObjectList();

                // All dependent objects are children of data objects.
                foreach (AFObject obj in _list.Values)
                {
                    // Only deleted objects are considered, and only the four dependent kinds can
                    // yield a target. Any other kind leaves iTarget null.
                    if (obj is { IsDeleted: true })
                    {
                        AFObject? iTarget = null;
                        switch (obj.Identity)
                        {
                            case AFIdentity.Analysis:
                                // For analyses, a target that is not an element becomes null and
                                // so never matches.
                                iTarget = ((AFAnalysis)obj).GetTarget(true) as AFElement;
                                break;

                            case AFIdentity.NotificationRule:
                                iTarget = ((AFNotificationRule)obj).GetTarget(true);
                                break;

                            case AFIdentity.AnalysisTemplate:
                                iTarget = ((AFAnalysisTemplate)obj).GetTarget(true);
                                break;

                            case AFIdentity.NotificationRuleTemplate:
                                iTarget = ((AFNotificationRuleTemplate)obj).GetTarget(true);
                                break;
                        }

                        if (target.Equals(iTarget))
                        {
                            objectList ??= new List<AFObject>();
                            objectList.Add(obj);
                        }
                    }
                }
            }
            finally
            {
                FinishUsingModifiedObjectList();
            }
            return objectList;
        }

        /// <summary>
        /// Add new elements to the list where the elements have automatically been created, and
        /// to the same list, add analysis or notification rule children where the parents are known
        /// to have automatically been created.
        /// </summary>
        /// <param name="changesList">Required list of modified objects to append to</param>
        /// <param name="template">Required template to use when auto creation/discard is on</param>
        public void AddElementsWithAutoCreatedObjects(AFProcessChangesList changesList, AFObject? template)
        {
            if (template == null)
                return;

            // Matches are gathered first, and the changesList.Add calls happen only after the spin
            // flag has been released.
            List<AFObject> objectList = new List<AFObject>();

            try
            {
                StartUsingModifiedObjectList();

                Type templateType = template.GetType();

                if (templateType == typeof(AFAnalysisTemplate))
                {
                    foreach (AFObject obj in _list.Values)
                    {
                        // Only analyses created automatically, still new and not deleted, and
                        // built from this exact template are taken. Their element is taken only
                        // when it has analyses created.
                        if (obj is AFAnalysis { AutoCreated: true, IsDeleted: false, IsNew: true } analysis && template.Equals(analysis.GetTemplate(true)))
                        {
                            AFElement? element = analysis.GetTarget(true) as AFElement;
                            if (element != null)
                            {
                                if (element.AnalysesCreated)
                                {
                                    changesList.AddElementWithAutoCreatedObjects(element);
                                    objectList.Add(analysis);
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (templateType == typeof(AFNotificationRuleTemplate))
                    {
                        foreach (AFObject obj in _list.Values)
                        {
                            // The same rule is applied to notification rules, keyed on
                            // NotificationRulesCreated.
                            if (obj is AFNotificationRule { AutoCreated: true, IsDeleted: false, IsNew: true } rule && template.Equals(rule.GetTemplate(true)))
                            {
                                AFElement? element = rule.GetTarget(true);
                                if (element != null)
                                {
                                    if (element.NotificationRulesCreated)
                                    {
                                        changesList.AddElementWithAutoCreatedObjects(element);
                                        objectList.Add(rule);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                FinishUsingModifiedObjectList();
            }

            // Move list outside of lock
            foreach (AFObject? obj in objectList)
                changesList.Add(obj);
        }

        /// <summary>
        /// Returns the IDs of elements owning new, auto-created, undeleted analyses or rules in the
        /// database, for the requested types only. The result is null when the database is null or
        /// nothing matched.
        /// </summary>
        public HashSet<Guid>? GetElementsWithAutoCreatedObjects(IEnumerable<Type> types, AFDatabase? database)
        {
            if (database == null)
                return null;

            HashSet<Guid> guids = new HashSet<Guid>();
            try
            {
                StartUsingModifiedObjectList();

                foreach (Type type in types)
                {
                    if (type == typeof(AFAnalysis))
                    {
                        foreach (AFObject obj in _list.Values)
                        {
                            if (obj is AFAnalysis { IsNew: true, AutoCreated: true, IsDeleted: false } analysis && database.Equals(analysis.MyDatabase))
                            {
                                AFElement? element = analysis.GetTarget(true) as AFElement;
                                if (element != null && element.AnalysesCreated)
                                {
                                    // The HashSet already ignores duplicates, so each element ID
                                    // appears once even when it has several auto-created children.
                                    if (!guids.Contains(element.ID))
                                        guids.Add(element.ID);
                                }
                            }
                        }
                    }
                    else if (type == typeof(AFNotificationRule))
                    {
                        foreach (AFObject obj in _list.Values)
                        {
                            if (obj is AFNotificationRule { IsNew: true, AutoCreated: true, IsDeleted: false } rule && database.Equals(rule.MyDatabase))
                            {
                                AFElement? element = rule.GetTarget(true) as AFElement;
                                if (element != null && element.NotificationRulesCreated)
                                {
                                    if (!guids.Contains(element.ID))
                                        guids.Add(element.ID);
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                FinishUsingModifiedObjectList();
            }

            return guids.Count > 0 ? guids : null;
        }

        // Used to update IsExcluded on new elements when an attribute template's InstantiateForNewElements flag is changed.
        public void UpdateIsExcludedForNewElements(AFAttributeTemplate? template)
        {
            if (template != null)
            {
                try
                {
                    StartUsingModifiedObjectList();

                    foreach (AFObject obj in _list.Values)
                    {
                        // Only new base elements whose template is, or derives from, the attribute
                        // template's element template are updated.
                        if (obj is AFBaseElement aFBaseElement && aFBaseElement.AFTransactable?.IsNew == true)
                        {
                            if (aFBaseElement.Template?.IsTypeOf(template.ElementTemplate) == true)
                                aFBaseElement.UpdateIsExcluded(template);
                        }
                    }
                }
                finally
                {
                    FinishUsingModifiedObjectList();
                }
            }
        }

        /// <summary>
        /// Returns an array of AFObjects in the modified object list. (Unfiltered)
        /// </summary>
        /// <param name="clearList">Optional flag whether the modified item list should be cleared after the array is returned</param>
        /// <returns>Array of all AFObject items currently in the modified object list</returns>
        public AFObject[]? ToArray(bool clearList = false)
        {
            AFObject[]? modifiedArray = null;

            try
            {
                StartUsingModifiedObjectList();

                // The items are copied in an array because the caller might disconnect because of a
                // communication error during which the caller will delete the unsaved items and
                // possibly call back to this class to IsDirty, Count or Remove items from
                // modifiedObjectList. Note: There is a possible deadlock in such a case.

                modifiedArray = new AFObject[Count];
                // The snapshot is taken while the flag is held, so the caller can work through the
                // array without holding it. When clearList is set, the same call empties the
                // dictionary; annotations and check-out info are left as they are.
                _list.Values.CopyTo(modifiedArray, 0);
                if (clearList)
                    _list.Clear();
            }
            finally
            {
                FinishUsingModifiedObjectList();
            }

            return modifiedArray;
        }

        /// <summary>
        /// Adds an object to the modified object list.
        /// Must be within a list lock.
        /// </summary>
        /// <param name="modifiedObject">Required AFObject to add</param>
        /// <returns>Returns true if the object is added (false if not)</returns>
        public bool Add(AFObject modifiedObject)
        {
            try
            {
                StartUsingModifiedObjectList();

                if (modifiedObject.ID != Guid.Empty)
                {
                    if (AFETWTrace.IsCacheEnabled)
                    {
                        if (!_list.ContainsKey(modifiedObject.ID))
                            AFETWTrace.Write(NonTranslatable.ETW_ADD_MODIFIED_OBJECT, AFETWTrace.Format(modifiedObject));
                    }

                    // The indexer replaces an existing entry with the same ID by this instance. An
                    // object with an empty ID is never stored, and the method returns false.
                    _list[modifiedObject.ID] = modifiedObject;

                    if (AFETWTrace.IsCacheEnabled)
                        DumpInLock();

                    return true;
                }
            }
            finally
            {
                FinishUsingModifiedObjectList();
            }
            return false;
        }

        /// <summary>
        /// Removes an object from the modified object list.
        /// Must be within a lock.
        /// </summary>
        /// <param name="modifiedObject">Required AFObject to remove</param>
        /// <returns>Returns true if the object is found and removed (false if not)</returns>
        public bool Remove(AFObject modifiedObject)
        {
            bool retVal = false;
            try
            {
                StartUsingModifiedObjectList();

                if (_list.ContainsKey(modifiedObject.ID))
                {
                    if (AFETWTrace.IsCacheEnabled)
                        AFETWTrace.Write(NonTranslatable.ETW_REMOVE_MODIFIED_OBJECT, AFETWTrace.Format(modifiedObject));

                    _list.Remove(modifiedObject.ID);

                    if (AFETWTrace.IsCacheEnabled)
                        DumpInLock();

                    retVal = true;
                }

                // Remove any potential modified annotations since they might also have been deleted
                RemoveAllModifiedAnnotationsInLock(modifiedObject.ID);
            }
            finally
            {
                FinishUsingModifiedObjectList();
            }
            return retVal;
        }

        /// <summary>
        /// Clears all items from the modified object list.
        /// </summary>
        public void Clear()
        {
            try
            {
                StartUsingModifiedObjectList();

                if (AFETWTrace.IsCacheEnabled)
                    AFETWTrace.Write(NonTranslatable.ETW_CLEARED_MODIFIED_LIST);

                _list.Clear();

                // Clear the checkout info list because there cannot be any further
                // references to objects that were checked out.  Either they were
                // undone or the database will be disconnecting after commit.
                _checkOutInfoList = null;
                _modifiedAnnotations.Clear();
            }
            finally
            {
                FinishUsingModifiedObjectList();
            }
        }

        /// <summary>
        /// Indicates whether we have performed a HasCheckOuts call and have no updated check out information.
        /// True indicates we have current information about checked out objects in this database.
        /// </summary>
        public bool IsCheckOutInfoLoaded
        {
            // Check-out state is read under the monitor on this instance, not under the spin flag.
            get
            {
                lock (this)
                {
                    return _checkOutInfoList != null;
                }
            }
        }

        /// <summary>
        /// Whether there are any items checked out in this database.
        /// </summary>
        public bool HasItemsCheckedOut
        {
            get
            {
                lock (this)
                {
                    // A list that has not been loaded counts as zero.
                    return (_checkOutInfoList?.Count ?? 0) > 0;
                }
            }
        }

        /// <summary>
        /// Whether there are any items in this database checked out to me.
        /// </summary>
        public bool HasItemsCheckedOutToMe
        {
            get
            {
                lock (this)
                {
                    return (_checkOutInfoList?.CheckedOutToMeCount ?? 0) > 0;
                }
            }
        }

        /// <summary>
        /// Returns information about checked out objects.
        /// </summary>
        public IList<dcCheckOutInfo>? GetCheckOutInfoList()
        {
            lock (this)
            {
                if (_checkOutInfoList == null)
                    return null;

                // The copy is made inside the monitor, so callers can enumerate it while the list
                // keeps changing. The result is null when nothing is loaded.
                dcCheckOutInfo[] list = new dcCheckOutInfo[_checkOutInfoList.Count];
                _checkOutInfoList.CopyTo(list, 0);
                return list;
            }
        }

        /// <summary>
        /// Returns a copy of the list of check out information for checked out items that match the criteria
        /// given in the mode argument.
        /// </summary>
        /// <param name="mode">Filter for checked out items.</param>
        /// <returns>A new list of check out info that meets the specified criteria.</returns>
        internal IList<dcCheckOutInfo>? FindCheckedOutItemsInfo(AFCheckedOutMode mode)
        {
            if (AFETWTrace.IsCacheEnabled)
                Dump();

            lock (this)
            {
                if (_checkOutInfoList == null)
                    return null;

                // The list is pre-sized to the full count, and entries are returned in the list's
                // current order.
                IList<dcCheckOutInfo> matchingInfos = new List<dcCheckOutInfo>(_checkOutInfoList.Count);

                // The thread filter compares against the calling thread, so the same call made
                // from another thread returns a different set.
                int managedThreadId = Thread.CurrentThread.ManagedThreadId;

                foreach (dcCheckOutInfo info in _checkOutInfoList)
                {
                    if (mode == AFCheckedOutMode.AllObjects ||
                        (mode == AFCheckedOutMode.ObjectsCheckedOutToMe && info.IsCheckedOutToMe) ||
                        (mode == AFCheckedOutMode.ObjectsCheckedOutThisSession && info.IsCheckedOutThisSession) ||
                        (mode == AFCheckedOutMode.ObjectsCheckedOutThisThread && info.CheckedOutThreadId == managedThreadId))
                        matchingInfos.Add(info);
                }
                return matchingInfos;
            }
        }

        /// <summary>
        /// Updates modified list and checked out list with new ID for item.  Used when new objects are checked
        /// in and given new IDs.
        /// </summary>
        /// <param name="item">The item that has been checked in.</param>
        /// <param name="oldId">The previous ID of the object.</param>
        public void UpdateModifiedCheckedOutObjectId(AFObject item, Guid oldId)
        {
            try
            {
                StartUsingModifiedObjectList();

                // The item is only re-keyed when it is dirty and was stored under the old ID. A
                // clean item is simply dropped from the dictionary.
                if (_list.Remove(oldId) && item.AFTransactable?.IsDirty == true)
                    _list[item.ID] = item;  // No need to _list.Remove() first for a Dictionary object

                lock (this)
                {
                    if (_checkOutInfoList?.Contains(oldId) == true)
                    {
                        dcCheckOutInfo info = _checkOutInfoList[oldId];

                        // This should not happen but to be safe, guard against possible null to avoid a P2 crash
                        if (info != null)
                        {
                            // ChangeItemKey locates the entry by its current key, so the key must be
                            // changed before info.ID is given the new value.
                            _checkOutInfoList.ChangeKey(info, item.ID);
                            info.ID = item.ID;
                        }
                    }
                }
            }
            finally
            {
                FinishUsingModifiedObjectList();
            }
        }

        /// <summary>
        /// Marks the affected object as checked out by this user.  Potential modified or unsaved
        /// data will be lost.
        /// </summary>
        /// <param name="modifiedObject">Modified object</param>
        public bool AddModifiedCheckedOutObject(AFObject? modifiedObject)
        {
            if (modifiedObject == null)
                return false;

            bool retVal = Add(modifiedObject);
            // The check-out entry is recorded even when Add refused an empty ID, so the return
            // value reflects only the modified list.
            AddCheckedOutItem(modifiedObject);
            return retVal;
        }

        /// <summary>
        /// Adds an object to the modified object list.
        /// Must be within a list lock.
        /// </summary>
        /// <param name="modifiedAnnotation">Required AFAnnotation to add</param>
        public void AddModifiedAnnotation(AFAnnotation? modifiedAnnotation)
        {
            if (modifiedAnnotation?.Owner == null)
                return;

            try
            {
                StartUsingModifiedObjectList();

                // The per-owner dictionary is created on the first annotation for that owner.
                if (!_modifiedAnnotations.TryGetValue(modifiedAnnotation.Owner.ID, out var modifiedAnnotations))
                {
                    modifiedAnnotations = new Dictionary<Guid, AFAnnotation>();
                    _modifiedAnnotations.Add(modifiedAnnotation.Owner.ID, modifiedAnnotations);
                }

                // A duplicate annotation ID keeps the instance stored first.
                if (!modifiedAnnotations.ContainsKey(modifiedAnnotation.ID))
                {
                    if (AFETWTrace.IsCacheEnabled)
                        AFETWTrace.Write(NonTranslatable.ETW_ADD_MODIFIED_ANNOTATION, AFETWTrace.Format(modifiedAnnotation.ID));

                    modifiedAnnotations.Add(modifiedAnnotation.ID, modifiedAnnotation);
                }
            }
            finally
            {
                FinishUsingModifiedObjectList();
            }
        }

        /// <summary>
        /// Removes a modified annotation from the modified object list.
        /// </summary>
        /// <param name="modifiedAnnotation">Required AFAnnotation to remove</param>
        public void RemoveModifiedAnnotation(AFAnnotation? modifiedAnnotation)
        {
            if (modifiedAnnotation == null)
                return;

            if (modifiedAnnotation.Owner == null)
                return;

            try
            {
                StartUsingModifiedObjectList();

                if (_modifiedAnnotations.TryGetValue(modifiedAnnotation.Owner.ID, out var modifiedAnnotations))
                {
                    if (modifiedAnnotations.ContainsKey(modifiedAnnotation.ID))
                    {
                        if (AFETWTrace.IsCacheEnabled)
                            AFETWTrace.Write(NonTranslatable.ETW_REMOVE_MODIFIED_ANNOTATION, AFETWTrace.Format(modifiedAnnotation.ID));

                        modifiedAnnotations.Remove(modifiedAnnotation.ID);
                        // An owner with no annotations left is removed, so HasModifiedAnnotations
                        // only reports owners with at least one entry.
                        if (modifiedAnnotations.Count == 0)
                            _modifiedAnnotations.Remove(modifiedAnnotation.Owner.ID);
                    }
                }
            }
            finally
            {
                FinishUsingModifiedObjectList();
            }
        }

        /// <summary>
        /// Removes all modified annotations from the modified object list for the specified owner.
        /// </summary>
        /// <param name="ownerID">Required ID of the owner</param>
        internal void RemoveAllModifiedAnnotations(Guid ownerID)
        {
            try
            {
                StartUsingModifiedObjectList();
                RemoveAllModifiedAnnotationsInLock(ownerID);
            }
            finally
            {
                FinishUsingModifiedObjectList();
            }
        }

        private void RemoveAllModifiedAnnotationsInLock(Guid ownerID)
        {
            if (_modifiedAnnotations.ContainsKey(ownerID))
            {
                if (AFETWTrace.IsCacheEnabled)
                    AFETWTrace.Write(NonTranslatable.ETW_REMOVE_MODIFIED_ANNOTATION_ALL, AFETWTrace.Format(ownerID));

                _modifiedAnnotations.Remove(ownerID);
            }
        }

        /// <summary>
        /// Save check out info for an item that we are checking out
        /// </summary>
        public void AddCheckedOutItem(AFObject? item)
        {
            if (item == null)
                return;

            IAFTransactable? tItem = item as IAFTransactable;
            // Items without check-out info, and non-transactable items, are ignored.
            if (tItem?.CheckOutInfo != null)
            {
                lock (this)
                {
                    // The list is created lazily, so adding one item also makes
                    // IsCheckOutInfoLoaded report true.
                    _checkOutInfoList ??= new AFCheckOutInfoList();
                    if (!_checkOutInfoList.Contains(item.ID))
                    {
                        if (AFETWTrace.IsCacheEnabled)
                            AFETWTrace.Write(NonTranslatable.ETW_ADD_CHECKEDOUTITEM, AFETWTrace.Format(item));

                        _checkOutInfoList.Add(new dcCheckOutInfo(item));
                    }
                    else
                    {
                        dcCheckOutInfo info = _checkOutInfoList[item.ID];
                        Guid version = item.AFVersion?.VersionID ?? Guid.Empty;

                        // Only move from private to focused
                        if (tItem.CheckOutInfo.IsCheckedOutToMe || version == info.VersionID)
                        {
                            if (AFETWTrace.IsCacheEnabled)
                            {
                                if ((info.IsCheckedOutToMe != tItem.CheckOutInfo.IsCheckedOutToMe) ||
                                    (info.IsCheckedOutThisSession != tItem.CheckOutInfo.IsCheckedOutThisSession) ||
                                    (info.CheckedOutThreadId != tItem.CheckOutInfo.CheckedOutThreadId) ||
                                    (info.CheckedOutClientOnly != tItem.CheckOutInfo.CheckedOutClientOnly))
                                    AFETWTrace.Write(NonTranslatable.ETW_UPDATE_CHECKEDOUTITEM, AFETWTrace.Format(item));
                            }

                            // The entry is changed in place, which bypasses SetItem. The to-me
                            // counter has to be adjusted here by hand, before IsCheckedOutToMe is
                            // overwritten, or HasItemsCheckedOutToMe drifts.
                            if (info.IsCheckedOutToMe != tItem.CheckOutInfo.IsCheckedOutToMe)
                                _checkOutInfoList.AdjustCheckedOutToMeCount(tItem.CheckOutInfo.IsCheckedOutToMe);
                            info.VersionID = version;
                            info.IsCheckedOutToMe = tItem.CheckOutInfo.IsCheckedOutToMe;
                            info.IsCheckedOutThisSession = tItem.CheckOutInfo.IsCheckedOutThisSession;
                            info.CheckedOutThreadId = tItem.CheckOutInfo.CheckedOutThreadId;
                            info.CheckedOutClientOnly = tItem.CheckOutInfo.CheckedOutClientOnly;
                        }
                    }
                }

                if (AFETWTrace.IsCacheEnabled)
                    Dump();
            }
        }

        /// <summary>
        /// Remove the object from the unsaved/modified list and remove checked out info.
        /// An object needs to be removed when it is checked in, checked out but not yet changed,
        /// or when CheckOut aborts or throws an exception.
        /// </summary>
        /// <param name="modifiedObject">Modified object</param>
        public bool RemoveModifiedCheckedOutObject(AFObject? modifiedObject)
        {
            if (modifiedObject == null)
                return false;

            // The object is dropped from the modified list first, under the spin flag, and its
            // check-out entry second, under the monitor. The two locks are never held together.
            bool retVal = Remove(modifiedObject);
            RemoveCheckedOutItem(modifiedObject);
            return retVal;
        }

        /// <summary>
        /// Remove the object from the checked out list (atomically)
        /// </summary>
        public void RemoveCheckedOutItem(AFObject? item)
        {
            // When check-out info has never been loaded, or was cleared, there is nothing to
            // remove.
            if (item == null || _checkOutInfoList == null)
                return;

            lock (this)
            {
                if (AFETWTrace.IsCacheEnabled)
                {
                    if (_checkOutInfoList.Contains(item.ID))
                        AFETWTrace.Write(NonTranslatable.ETW_REMOVE_CHECKEDOUTITEM, AFETWTrace.Format(item));
                }

                _checkOutInfoList.Remove(item.ID);
            }

            if (AFETWTrace.IsCacheEnabled)
                Dump();
        }

        /// <summary>
        /// Locks the object in the client cache by updating its private check-out property
        /// from with the lock
        /// </summary>
        public void ClearClientOnlyCheckOut(AFObject? item)
        {
            if (item == null || _checkOutInfoList == null)
                return;

            lock (this)
            {
                if (_checkOutInfoList.Contains(item.ID))
                {
                    dcCheckOutInfo info = _checkOutInfoList[item.ID];
                    if (info.CheckedOutClientOnly)
                    {
                        // The trace check repeats the Contains test already made above, so it
                        // always passes at this point.
                        if (AFETWTrace.IsCacheEnabled)
                        {
                            if (_checkOutInfoList.Contains(item.ID))
                                AFETWTrace.Write(NonTranslatable.ETW_CLEAR_CLIENTONLY_CHECKOUT, AFETWTrace.Format(item));
                        }

                        info.CheckedOutClientOnly = false;
                    }
                }
            }
        }

        /// <summary>
        /// Updates the local cache of check out information and propagates changes in
        /// information to the affected objects in the section of the hash that is local
        /// to the current context.  This method is made thread safe by locking the cache
        /// and fully populating a new cache before wholesale replacement of the old cache.
        /// </summary>
        /// <param name="system">PISystem object for finding existing AF objects.</param>
        /// <param name="action">Will cause check-out info to be resolved on the objects in this database</param>
        public void UpdateCheckOutInfo(PISystem system, AFDatabase.UpdateAction action, IEnumerable<dcCheckOutInfo> info)
        {
            List<AFObject>? pendingRemovals = null;
            lock (this)
            {
                AFCheckOutInfoList? oldList = _checkOutInfoList;
                // The field holds null until the rebuilt list is assigned at the end. The whole
                // swap happens inside the monitor, so the loaded and count properties never see a
                // partly built list.
                _checkOutInfoList = null;

                AFCheckOutInfoList? newList = new AFCheckOutInfoList(info);

                // This function sets a flag on each object to know whether
                // the current AFClient context is checking it out.
                // It also resolves any checked-out objects that show up in
                // the list of objects in this database being checked out but
                // are counted as not being checked out by the context.

                // Merge the new list and the old list to update objects
                List<dcCheckOutInfo>? deletedInfos = null;
                if (oldList != null)
                {
                    // Entries added through AddCheckedOutItem are appended in arrival order, so
                    // the old list must be re-sorted before the merge walks it by ID.
                    oldList.Sort();

                    // Resolve changes in check out info
                    int oldIndex = 0, newIndex = 0;
                    bool done = false;
                    while (!done)
                    {
                        if (oldIndex >= oldList.Count)
                        {
                            // Add rest of new list
                            for (; newIndex < newList.Count; newIndex++)
                                AddCheckOutInfoToObject(system, newList[newIndex]);

                            done = true;
                        }
                        else if (newIndex >= newList.Count)
                        {
                            // Remove rest of old list
                            for (; oldIndex < oldList.Count; oldIndex++)
                            {
                                // An old entry whose object still has to keep its check-out state
                                // is carried into the new list. RemoveCheckOutInfoFromObject
                                // returns true for new or client-only objects.
                                if (RemoveCheckOutInfoFromObject(system, action, oldList[oldIndex], ref pendingRemovals))
                                    newList.Add(oldList[oldIndex]);
                            }

                            done = true;
                        }
                        else
                        {
                            // See what objects changed
                            dcCheckOutInfo oldItem = oldList[oldIndex], newItem = newList[newIndex];
                            // This two-pointer merge only works because both lists are sorted by
                            // ID. The new list sorts itself in its constructor, and the old list
                            // is sorted just above. For example, with old IDs {A, C} and new IDs
                            // {B, C}: A < B removes A, B < C adds B, and C == C updates C.
                            int result = oldItem.ID.CompareTo(newItem.ID);
                            if (result == 0)
                            {
                                // Matching IDs advance both cursors. The new entry stays in the
                                // list, with the client-side flags copied onto it.
                                UpdateCheckOutInfoForObject(system, oldItem, newItem);
                                oldIndex++;
                                newIndex++;
                            }
                            else if (result < 0)
                            {
                                // We have to remove the not found entries AFTER we have
                                // checked out all members in this list so we don't break the
                                // enumeration in CheckOutObject.
                                // See TFS 33515
                                if (RemoveCheckOutInfoFromObject(system, action, oldItem, ref pendingRemovals))
                                {
                                    deletedInfos ??= new List<dcCheckOutInfo>();
                                    deletedInfos.Add(oldItem);
                                }

                                oldIndex++;
                            }
                            else
                            {
                                AddCheckOutInfoToObject(system, newItem);
                                newIndex++;
                            }
                        }
                    }

                    // Appending puts these entries out of ID order. The next update restores the
                    // order with the Sort call on the old list.
                    if (deletedInfos != null)
                    {
                        foreach (dcCheckOutInfo deleted in deletedInfos)
                        {
                            newList.Add(deleted);
                        }
                    }
                }
                else if (newList != null)
                {
                    for (int i = 0; i < newList.Count; i++)
                        AddCheckOutInfoToObject(system, newList[i]);
                }
                _checkOutInfoList = newList;
            }

            if (pendingRemovals != null)
            {
                foreach (AFObject removed in pendingRemovals)
                    Remove(removed);
            }

            if (AFETWTrace.IsCacheEnabled)
                Dump();
        }

        /// <summary>
        /// The thread, session and client-only flags are client-side state that incoming server
        /// entries do not carry, so they are copied from the cached entry. The cached objects are
        /// only refreshed when the user, date or revision differs.
        /// </summary>
        private static void UpdateCheckOutInfoForObject(PISystem system, dcCheckOutInfo oldInfo, dcCheckOutInfo newInfo)
        {
            // Preserve client only status when merging cached and db info
            newInfo.CheckedOutClientOnly = oldInfo.CheckedOutClientOnly;
            newInfo.CheckedOutThreadId = oldInfo.CheckedOutThreadId;
            newInfo.IsCheckedOutThisSession = oldInfo.IsCheckedOutThisSession;

            // Update the information in the info instances if the incoming database version
            // is different than the one we already have.
            if ((oldInfo.CheckOutUserName != newInfo.CheckOutUserName) ||
                (oldInfo.CheckOutDate != newInfo.CheckOutDate) ||
                (oldInfo.RevisionNumber != newInfo.RevisionNumber))
            {
                if (AFETWTrace.IsCacheEnabled)
                {
                    bool userChanged = oldInfo.CheckOutUserName != newInfo.CheckOutUserName;
                    bool timestampChanged = oldInfo.CheckOutDate != newInfo.CheckOutDate;
                    bool revisionChanged = oldInfo.RevisionNumber != newInfo.RevisionNumber;
                    AFETWTrace.Write(NonTranslatable.ETW_UPDATE_CHECKOUTINFO, userChanged, timestampChanged, revisionChanged);
                }

                AddCheckOutInfoToObject(system, newInfo);
            }
        }

        /// <summary>
        /// Helper to add check out info to the in-memory AFObject.
        /// </summary>
        /// <param name="item">Required AFObject to add check out information to.</param>
        public static void AddCheckOutInfoToObject(PISystem system, AFObject item)
        {
            // Builds an info from the object's own current check-out state and pushes it to every
            // cached copy.
            dcCheckOutInfo info = new dcCheckOutInfo(item);
            AddCheckOutInfoToObject(system, info);
        }

        private static void AddCheckOutInfoToObject(PISystem? system, dcCheckOutInfo info)
        {
            // Without a system there is no cache to search, so the call does nothing.
            if (system == null)
                return;

            // Each potentially stored version of the object needs to get this information
            // Don't get proxy here or other access.  We are just trying to get a list to
            // use in the local cache.
            List<AFObject>? storedObjects = system.Manager.FindObjects(info.AFIdentity, info.ID);
            // Every cached version of the object receives the info. A null or empty lookup result
            // is a no-op.
            if (storedObjects?.Count > 0)
            {
                foreach (AFObject obj in storedObjects)
                {
                    // Also take this opportunity to set object flags according to status
                    AFTransactable? altObj = obj?.AFTransactable;
                    if (altObj != null)
                    {
                        Guid version = obj!.AFVersion != null ? obj.AFVersion.VersionID : Guid.Empty;
                        if (AFETWTrace.IsCacheEnabled)
                            AFETWTrace.Write(NonTranslatable.ETW_ADD_CHECKOUTINFO, AFETWTrace.Format(obj!));

                        // Only mark as checked out to me if this version is the one that I have checked out.
                        var isCheckedOutToMe = ((info.VersionID == Guid.Empty) || (info.VersionID == version)) && info.IsCheckedOutToMe;
                        altObj.SetCheckOutInfo(true, info.CheckedOutClientOnly, isCheckedOutToMe, info.IsCheckedOutThisSession,
                            info.CheckedOutThreadId, info.CheckOutUserName, info.CheckOutMachineName, info.CheckOutDate, info.RevisionNumber);
                    }
                }
            }
        }

        /// <summary>
        /// Helper to resolve check out info changes for objects we know about
        /// in the current context.
        /// </summary>
        /// <exception cref="ObjectDisposedException">
        /// Thrown when the operation attempts to access an AF object in an AFDatabase that has
        /// been disposed.
        /// </exception>
        private bool RemoveCheckOutInfoFromObject(PISystem system, AFDatabase.UpdateAction action, dcCheckOutInfo info, ref List<AFObject>? pendingRemovals)
        {
            // Remove the check out status from the object
            bool retVal = false;
            List<AFObject>? objects = system.Manager.FindObjects(info.AFIdentity, info.ID);
            if (objects?.Count > 0)
            {
                foreach (AFObject? item in objects)
                {
                    // Deleted copies and copies without a transactable are skipped.
                    if (item is { IsDeleted: false })
                    {
                        if (item.AFTransactable == null)
                            continue;

                        // We need to know whether the item was checked out on the client or not
                        var citem = item.AFTransactable.GetCheckOutInfo(true);

                        // If we didn't check out this object via a checkout or the
                        // object was newly created, we don't need it in our list.
                        // If it is checked out, copy it.
                        if ((action != AFDatabase.UpdateAction.UndoDatabaseCheckOut &&
                            (item.AFTransactable.IsNew || (citem != null && citem.CheckedOutClientOnly))) == true)
                        {
                            retVal = true;
                            continue;
                        }

                        // Objects first created inside the sandbox have nothing to revert to on
                        // undo or apply, so they are deleted from the cache and dropped from the
                        // modified list instead of being resolved.
                        if ((action == AFDatabase.UpdateAction.UndoDatabaseCheckOut) ||
                            (action == AFDatabase.UpdateAction.ApplyChanges && item.AFTransactable.SupportsSandbox))
                        {
                            // If we just checked out this object via the sandbox and we are either undoing all check outs or applying changes
                            // for an object that supports sandboxing, we just want to toss it.
                            if (item.AFTransactable.IsNewInSandbox)
                            {
                                if (AFETWTrace.IsCacheEnabled)
                                    AFETWTrace.Write(NonTranslatable.ETW_REMOVE_DELETE_CHECKOUTINFO, AFETWTrace.Format(item));

                                // Remove object from cache
                                item.AFTransactable.AddChangedEvent(AFChangeAction.Delete);
                                item.DeleteItem(null, false, true, true, true);
                                // The spin flag is not taken under the monitor, so the removal is
                                // queued and done by the caller once the monitor is released.
                                (pendingRemovals ??= new List<AFObject>()).Add(item);
                                continue;
                            }
                        }

                        // Resolve the check out state on this object.
                        if (AFETWTrace.IsCacheEnabled)
                            AFETWTrace.Write(NonTranslatable.ETW_REMOVE_CHECKOUTINFO, AFETWTrace.Format(item));

                        DateTime lastCheckin = DateTime.MaxValue;
                        // When the object has no PISystem, 210000090 is used. That value is not
                        // below 210000050, so in that case only a check-out held by me stamps the
                        // current UTC time. With a compatibility number below 210000050 the time
                        // is always stamped. In every other case MaxValue is passed.
                        if (citem is { IsCheckedOutToMe: true } || (item.PISystem?.ServerCompatibilityNumber ?? 210000090) < 210000050)
                            lastCheckin = DateTime.UtcNow;

                        // None and unknown actions only clear the check-out state below, without
                        // running any after-action hook.
                        switch (action)
                        {
                            case AFDatabase.UpdateAction.ApplyChanges:
                                item.AfterApplyChanges(lastCheckin);
                                break;

                            case AFDatabase.UpdateAction.CheckIn:
                                item.AfterCheckIn(false, lastCheckin);
                                break;

                            case AFDatabase.UpdateAction.UndoSystemCheckOut:
                            case AFDatabase.UpdateAction.UndoDatabaseCheckOut:
                            case AFDatabase.UpdateAction.UndoCheckOut:
                                item.AfterUndoCheckOut(true, false, false, null);
                                break;

                            case AFDatabase.UpdateAction.None:
                            default:
                                break;
                        }

                        // We now need to unset the checkout info for all stored versions
                        if (item.AFVersion != null)
                            item.AFVersion.ClearCheckOutInfo();
                        else
                            item.AFTransactable.ClearCheckOutInfo(true);
                    }
                }
            }
            else
            {
                // No cached object exists for this entry. When undoing a database or system
                // check-out, the cached child collections of the element are marked stale so they
                // are re-read from the server.
                if (action == AFDatabase.UpdateAction.UndoDatabaseCheckOut || action == AFDatabase.UpdateAction.UndoSystemCheckOut)
                {
                    // We are undoing a check out, but there is no information in our current session that we have this item checked out.
                    // This means that someone else did the checkout and we are undoing it.
                    if (info.AFIdentity == AFIdentity.Element || info.AFIdentity == AFIdentity.Model)
                    {
                        dcObjectIdentity parent = new dcObjectIdentity(info.AFIdentity, info.ID);
                        int maxElements = AFGlobalSettings.CollectionPageSize;
                        int startIndex = 0;
                        string? nameFilter = null;                                // Filter on the name of element

                        // Pages through the server's child list in CollectionPageSize steps. The
                        // loop ends on an empty or null page, or on a page shorter than the page
                        // size. For example, with a page size of 1000, pages of 1000 and then 400
                        // make two calls.
                        while (true)
                        {
                            dcElementHeader[]? headers;
                            using (AFSerialProxy proxy = system.GetProxy(false))
                            {
                                bool hasMoreHits;
                                DateTime timestamp;
                                int totalHits;
                                headers = proxy.GetElementList(dcElementCollections.Elements,
                                    parent,
                                    null,                                       // Database identity is only part used on the server
                                    AFTime.MaxValue,
                                    DateTime.MinValue,
                                    nameFilter,
                                    startIndex,
                                    AFSortField.Name,
                                    AFSortOrder.Ascending,
                                    maxElements,
                                    false,
                                    out hasMoreHits,
                                    out timestamp,
                                    out totalHits);
                            }

                            if ((headers?.Length ?? 0) <= 0)
                                break;

                            foreach (dcElementHeader header in headers!)
                            {
                                // Every cached copy of each child gets its collection timestamps
                                // reset. Models also reset their own update timestamp.
                                List<AFObject>? headerObjects = system.Manager.FindObjects(AFSerialize.DCBaseElementTypeToAFIdentity(header.ElementType), header.ID);
                                if (headerObjects != null)
                                {
                                    foreach (AFObject? item in headerObjects)
                                    {
                                        if (item is AFElement element)
                                        {
                                            element.Elements.ResetLastCollUpdate();
                                            if (element is AFModel model)
                                                model.ResetLastUpdate();
                                        }
                                        else if (item is AFEventFrame eventFrame)
                                            eventFrame.EventFrames.ResetLastCollUpdate();
                                    }
                                }

                                // After each page, nameFilter holds the last header's name, and
                                // that name is sent with the next page request.
                                nameFilter = header.Name;
                            }

                            // some headers came back - keep going through pages?

                            if (headers!.Length < maxElements)
                                break;

                            startIndex += maxElements;
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Takes the spin flag and then the monitor. Call it only when neither is held, which is
        /// why the methods that hold the flag call DumpInLock instead.
        /// </summary>
        private void Dump()
        {
            try
            {
                StartUsingModifiedObjectList();
                DumpInLock();
            }
            finally
            {
                FinishUsingModifiedObjectList();
            }
        }

        /// <summary>
        /// The caller must already hold the spin flag, because _list is read here without taking
        /// it. The check-out list is read under the monitor.
        /// </summary>
        private void DumpInLock()
        {
            AFETWTraceBuffer buffer = new AFETWTraceBuffer();
            lock (this)
            {
                AFETWTrace.AddObjectCollection(buffer, _checkOutInfoList, NonTranslatable.ETW_DUMP_CHECKOUTINFO);
            }

            buffer.AppendLine(NonTranslatable.ETW_DUMP_MODIFIED_OBJECTLIST, _list.Count);
            buffer.Indent();
            int index = 0;
            foreach (AFObject obj in _list.Values)
            {
                buffer.AppendLine(NonTranslatable.ETW_DUMP_MODIFIED_OBJECT, index, AFETWTrace.Format(obj));
                index++;
            }
            buffer.Unindent();
            buffer.Flush();
        }

        /// <summary>
        /// A keyed collection of check-out entries by object ID that also counts how many entries
        /// are checked out to me. Every insert, remove, replace and clear path updates that count.
        /// </summary>
        private sealed class AFCheckOutInfoList : KeyedCollection<Guid, dcCheckOutInfo>
        {
            /// <summary>
            /// A key dictionary is only built once the collection holds more than 10 entries. Below
            /// that, lookups scan the list.
            /// </summary>
            internal AFCheckOutInfoList() : base(null, 10) { }

            internal AFCheckOutInfoList(IEnumerable<dcCheckOutInfo> items)
                : this()
            {
                foreach (dcCheckOutInfo item in items)
                    Add(item);
                Sort();
            }

            public int CheckedOutToMeCount { get; private set; }

            /// <summary>
            /// Only for use when an entry's IsCheckedOutToMe flips in place. Each call moves the
            /// count by exactly one.
            /// </summary>
            public void AdjustCheckedOutToMeCount(bool increment)
            {
                if (increment)
                    CheckedOutToMeCount++;
                else
                    CheckedOutToMeCount--;
            }

            /// <summary>
            /// KeyedCollection provides no supported mechanism for updating the ID key for
            /// an item in the collection. This method uses an internal implementation of
            /// ChangeItemKey to accomplish the key replacement.
            /// </summary>
            /// <param name="item">dcCheckOutInfo that requires ID change update</param>
            /// <param name="newKey">Guid containing the new ID key</param>
            public void ChangeKey(dcCheckOutInfo item, Guid newKey)
            {
                ChangeItemKey(item, newKey);
            }

            public void Sort()
            {
                // The Collection base stores items in a List, so the list can be sorted in place.
                // The key dictionary is unaffected because keys do not change.
                if (Items is List<dcCheckOutInfo> list)
                    list.Sort(_comparer);
            }

            static CheckOutInfoComparer _comparer = new CheckOutInfoComparer();

            /// <summary>
            /// A null entry is keyed under Guid.Empty.
            /// </summary>
            [DebuggerStepThrough]
            protected override Guid GetKeyForItem(dcCheckOutInfo item) => item?.ID ?? Guid.Empty;

            /// <summary>
            /// The count follows the flag the entry has at insert time. Later in-place flag changes
            /// must call AdjustCheckedOutToMeCount.
            /// </summary>
            protected override void InsertItem(int index, dcCheckOutInfo item)
            {
                base.InsertItem(index, item);
                if (item is { IsCheckedOutToMe: true })
                    CheckedOutToMeCount++;
            }

            protected override void RemoveItem(int index)
            {
                dcCheckOutInfo item = this[index];
                if (item is { IsCheckedOutToMe: true })
                    CheckedOutToMeCount--;

                base.RemoveItem(index);
            }

            protected override void SetItem(int index, dcCheckOutInfo item)
            {
                dcCheckOutInfo prevItem = this[index];
                if (prevItem is { IsCheckedOutToMe: true })
                    CheckedOutToMeCount--;

                base.SetItem(index, item);

                if (item is { IsCheckedOutToMe: true })
                    CheckedOutToMeCount++;
            }

            protected override void ClearItems()
            {
                base.ClearItems();
                // Clearing cannot leave any entry counted, so the count is reset directly.
                CheckedOutToMeCount = 0;
            }

            private class CheckOutInfoComparer : IComparer<dcCheckOutInfo>
            {
                /// <summary>
                /// Nulls sort first. Entries with equal IDs are ordered by user name, ignoring case
                /// under the invariant culture.
                /// </summary>
                public int Compare(dcCheckOutInfo x, dcCheckOutInfo y)
                {
                    // dcCheckOutInfo is a class. This is a P2 hardening - the
                    // previous implementation would NPE if x or y was null.
                    if (x == null)
                    {
                        if (y == null)
                        {
                            return 0;
                        }

                        return -1;
                    }

                    if (y == null)
                    {
                        return 1;
                    }

                    int cmp = Comparer<Guid>.Default.Compare(x.ID, y.ID);
                    if (cmp != 0)
                        return cmp;

                    return StringComparer.InvariantCultureIgnoreCase.Compare(x.CheckOutUserName, y.CheckOutUserName);
                }
            }
        }
    }
}
