using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// Keeps a case-insensitive name index over the paged collection. The index is only built once
    /// the base collection is using its own dictionary, so small collections are searched by
    /// walking the items instead.
    /// </summary>
    internal class AFPagedNameIndexedCollection<T> : AFPagedIndexedCollection<T>, IAFNameIndexedCollection<T>
        where T : AFObject, IAFNamedObject
    {
        /// <summary>
        /// Read once from the collection type flags; when set, adding a second item with an
        /// existing name does not throw.
        /// </summary>
        private readonly bool _allowDuplicateNames;
        /// <summary>
        /// Null until the base switches to dictionary mode. Entries hold weak references, so a
        /// lookup can find a key whose item has been collected and must treat that as a miss.
        /// </summary>
        private Dictionary<string, AFWeakReference<T>> _nameDictionary;
        public AFPagedNameIndexedCollection(AFCollectionType collectionType)
            : base(collectionType)
        {
            _allowDuplicateNames = collectionType.IsFlagSet(AFCollectionType.AllowDuplicateNames);
        }

        #region IAFNameIndexedCollection

        public bool ContainsKey(string name)
        {
            lock (SyncRoot)
            {
                return UsingNameDictionary && _nameDictionary.ContainsKey(name);
            }
        }

        public bool TryGetItem(string key, bool returnDeletedItems, out T value)
        {
            lock (SyncRoot)
            {
                if (UsingNameDictionary)
                {
                    // A key can resolve to a deleted item because rebuilds skip deleted items but
                    // direct adds and renames do not.
                    if (UnprotectedTryGetValue(key, out value))
                    {
                        if (!returnDeletedItems && (value as AFObject)?.IsDeleted == true)
                        {
                            value = null;
                            return false;
                        }

                        return true;
                    }
                    return false;
                }

                // Enumerating may page items in. That is done under the lock only when the base
                // allows it, otherwise the search runs after the lock is released.
                if (CanLoadUnderLock)
                {
                    return IterativeSearch(key, returnDeletedItems, out value);
                }
            }

            return IterativeSearch(key, returnDeletedItems, out value);
        }

        private bool IterativeSearch(string key, bool returnDeletedItems, out T value)
        {
            // Once the collection is loaded we are sure there are no duplicate
            // names in the collection so there is no need to try a re-build on match failure.                                
            RebuildKeysOnFailure = false;

            // The enumerator is created with the argument true. With duplicate names allowed, the
            // first non-deleted match in enumeration order wins.
            IEnumerator<T> iterator = GetEnumerator(true);
            while (iterator.MoveNext())
            {
                T item = iterator.Current;
                // Check for both null and AFObject in case IEnumerator<T> implementation changes in future
                if ((item != null) && AFSupport.StringCompare(item.Name, key, true))
                {
                    // In case when we ask for deleted objects, return it.
                    // Also return it for not delete objects.
                    if ((returnDeletedItems == true) || (item.IsDeleted == false))
                    {
                        value = item;
                        return true;
                    }
                }
            }

            // No luck, so the key is missing in the collection.
            value = null;
            return false;
        }

        /// <summary>
        /// Checks the name index for keys that no longer match their item's name and
        /// rebuilds the index if any is found.
        /// </summary>
        /// <returns>True if a change has been detected, false otherwise</returns>
        public bool UpdateNameIndex()
        {
            bool detectedNameChange = false;

            lock (SyncRoot)
            {
                if (UsingNameDictionary)
                {
                    // Analyze keys for any that don't match the item's name property.
                    foreach (KeyValuePair<string, AFWeakReference<T>> keyValuePair in _nameDictionary)
                    {
                        // A collected target is skipped rather than counted as a rename.
                        T item = AFWeakReference<T>.GetTarget(keyValuePair.Value, false);

                        // Compares with the dictionary's own ignore-case comparer, so a case-only
                        // rename such as "Pump" to "PUMP" is not treated as a change.
                        if (item != null && !_nameDictionary.Comparer.Equals(keyValuePair.Key, item.Name))
                        {
                            detectedNameChange = true;
                            break;
                        }
                    }
                }

                // Rebuild the list if changes are detected
                if (detectedNameChange)
                {
                    // One stale key is enough to rebuild the whole index rather than patch single
                    // entries.
                    UnprotectedRebuildNameKeys();
                }
            }

            return detectedNameChange;
        }

        public void InvalidateNameIndex()
        {
            lock (SyncRoot)
            {
                // Deleting the name index is ok if we are using it.
                if (UsingNameDictionary)
                {
                    _nameDictionary.Clear();
                    // The rebuild is deferred to the next lookup, which sees RebuildKeys and
                    // repopulates the index first.
                    RebuildKeys = true;
                }
            }
        }

        public void UpdateNameKey(T item)
        {
            if (item == null)
            {
                Debug.Fail("Name Indexed collections should not have null items");
                return;
            }

            // If the name key is already present then we don't need to invalidate the key dictionary
            // when SetName(..) has no effect (i.e. the new name == the old name)
            if (UsingNameDictionary)
            {
                T oldItem;
                // If the current name already maps to this same item, the rename changed nothing
                // in the index and there is nothing to do.
                if (TryGetItem(item.Name, true, out oldItem) && item.Equals(oldItem))
                {
                    return;
                }

                // The old key is unknown, so it is found by scanning for the entry whose target is
                // this item.
                lock (SyncRoot)
                {
                    // If we are here then the item's name has changed and we need to fix the dictionary.
                    // Find the old key and remove it, then add the new one.
                    foreach (KeyValuePair<string, AFWeakReference<T>> keyValuePair in _nameDictionary)
                    {
                        T storedItem = AFWeakReference<T>.GetTarget(keyValuePair.Value, false);
                        bool referenceEquals = item.Equals(storedItem);
                        if (referenceEquals)
                        {
                            // Don't rebuild the entire dictionary if this is a duplicate key
                            if (oldItem == null)
                            {
                                // Adding before removing is safe because the method returns
                                // straight after, so the enumeration never resumes after the
                                // dictionary changes.
                                UnprotectedAddIndexedItem(item.Name, item);
                            }
                            _nameDictionary.Remove(keyValuePair.Key);
                            return;
                        }
                    }
                    Debug.Fail("The item was not found in the indexed list");
                }
            }
        }

        public void SetNameKey(T item, string newName)
        {
            if (item == null)
            {
                Debug.Fail("Name Indexed collections should not have null items");
                return;
            }

            T oldObject;
            // Only an item currently indexed under its present name is moved. Otherwise the key is
            // left for a later rebuild or lookup to settle.
            if (UsingNameDictionary && TryGetItem(item.Name, returnDeletedItems: false, value: out oldObject) && item.Equals(oldObject))
            {
                lock (SyncRoot)
                {
                    // Because the item had a non-null name in the key dictionary, we're using the name key 
                    // dictionary and we need to fix it.
                    _nameDictionary.Remove(item.Name);
                    // The indexer overwrites, so a newName already held by another item is
                    // replaced rather than throwing.
                    UnprotectedAddIndexedItem(newName, item);
                }
            }
        }

        #endregion

        #region AFPagedIndexedCollection overrides

        protected override void ClearKeys(bool rebuildKeys)
        {
            lock (SyncRoot)
            {
                base.ClearKeys(rebuildKeys);

                // During Load we can't rebuild the name dictionary under lock because we don't
                // know the count, so the name dictionary is rebuilt the next time it is used.

                if (rebuildKeys)
                {
                    RebuildKeys = true;
                }
                else if (UsingNameDictionary)
                {
                    UnprotectedClearNameIndex();
                }
            }
        }

        protected override void AddIndex(T item, bool inLoad)
        {
            AddNameKey(item, inLoad);
        }

        protected override void RemoveIndex(T item)
        {
            RemoveNameKey(item);
        }

        protected override void AddKey(T item, bool inLoad)
        {
            base.AddKey(item, inLoad);
            AddNameKey(item, inLoad);
        }

        protected override bool RemoveKey(T item, bool inLoad)
        {
            bool value = base.RemoveKey(item, inLoad);
            // Both indexes are always attempted; the result is true if either one removed a key.
            if (RemoveNameKey(item))
            {
                value = true;
            }
            return value;
        }

        #endregion

        #region Private helpers

        private bool RebuildKeys
        {
            get;
            set;
        }

        private bool RebuildKeysOnFailure
        {
            get;
            set;
        }

        /// <summary>
        /// A null dictionary means the collection is still in iterative-search mode.
        /// </summary>
        private bool UsingNameDictionary => _nameDictionary != null;

        private void UnprotectedCreateNameLookup()
        {
            // Lazy construct the name dictionary when keys are requested
            _nameDictionary = new Dictionary<string, AFWeakReference<T>>(StringComparer.OrdinalIgnoreCase);
            // Populated immediately from the existing items, so the new index is complete before
            // it is first used.
            UnprotectedRebuildNameKeys();
        }

        private void UnprotectedRebuildNameKeys()
        {
            // Flags are reset first so the lookups made during the rebuild cannot start a nested
            // rebuild.
            if (UsingNameDictionary)
            {
                RebuildKeys = false;
                RebuildKeysOnFailure = false;

                UnprotectedClearNameIndex();

                foreach (T item in this)
                {
                    // Deleted items are kept out of the index so their names can be reused.
                    if (item == null || ((AFObject)item).IsDeleted == true)
                        continue;

                    // With duplicate names, the first item in enumeration order keeps the key.
                    if (!ContainsKey(item.Name))
                    {
                        UnprotectedAddIndexedItem(item.Name, item);
                    }
                }
            }
        }

        private void UnprotectedClearNameIndex()
        {
            if (UsingNameDictionary)
            {
                _nameDictionary.Clear();
            }
        }

        /// <summary>
        /// Caller must hold SyncRoot and have a non-null dictionary.
        /// </summary>
        private void UnprotectedAddIndexedItem(string name, T item)
        {
            _nameDictionary[name] = NewDictItem(item);
        }

        /// <summary>
        /// Name entries hold the item weakly, as the ID entries of the base collection do.
        /// </summary>
        private static AFWeakReference<T> NewDictItem(T item)
        {
            return new AFWeakReference<T>(item, false);
        }

        private bool UnprotectedRemoveKey(string name)
        {
            return _nameDictionary.Remove(name);
        }

        private bool RemoveNameKey(T item)
        {
            bool value = false;

            lock (SyncRoot)
            {
                if (UsingNameDictionary)
                {
                    if (!string.IsNullOrEmpty(item?.Name))
                    {
                        value = UnprotectedRemoveKey(item.Name);

                        // Another item may still share the removed name, so the next miss rebuilds
                        // the index instead of reporting the name as missing.
                        if (_allowDuplicateNames)
                        {
                            // Don't immediately rebuild because we don't know that
                            // the last dupe is being removed
                            RebuildKeysOnFailure = true;
                        }
                    }
                }
            }

            return value;
        }

        private bool UnprotectedTryGetValue(string name, out T item)
        {
            if (RebuildKeys)
            {
                UnprotectedRebuildNameKeys();
            }

            AFWeakReference<T> wItem;

            // A miss may be caused by an earlier duplicate-name removal. In that case the index is
            // rebuilt once and the lookup retried.
            if (!_nameDictionary.TryGetValue(name, out wItem))
            {
                if (!RebuildKeysOnFailure)
                {
                    item = null;
                    return false;
                }

                RebuildKeysOnFailure = false;
                UnprotectedRebuildNameKeys();

                if (!_nameDictionary.TryGetValue(name, out wItem))
                {
                    item = null;
                    return false;
                }
            }

            // A dead weak reference returns false even though the key exists.
            return (null != (item = AFWeakReference<T>.GetTarget(wItem, false)));
        }

        private bool TryAddNameKeyLocal(T item, bool inLoad)
        {
            if (item == null)
            {
                Debug.Fail("Name Indexed collections should not have null items");
                // Returns true so that AddNameKey skips iterative validation for a null item.
                return true;
            }

            // SyncRoot is re-entrant, so callers that already hold it can call this.
            lock (SyncRoot) // The lock is recursive, it may already been taken
            {
                // Convert to Dictionary if collection grows big
                if (UsingDictionary && !UsingNameDictionary)
                {
                    UnprotectedCreateNameLookup();
                }

                string name = item.Name;

                if (UsingNameDictionary)
                {
                    // During load, items are written without duplicate checks, and later items
                    // with the same name overwrite earlier ones.
                    if (inLoad)
                    {
                        UnprotectedAddIndexedItem(item.Name, item);
                    }
                    else
                    {
                        T oldItem;
                        UnprotectedTryGetValue(name, out oldItem);

                        AFObject testObject = oldItem as AFObject;
                        // A free slot, or one held by a deleted item, is simply taken over by the
                        // new item.
                        if (testObject == null || (testObject?.IsDeleted ?? false) == true)
                        {
                            UnprotectedAddIndexedItem(item.Name, item);
                        }
                        else if (!_allowDuplicateNames && !oldItem.Equals(item))
                        {
                            throw new InvalidOperationException(
                                AFSupport.FormatString(
                                    Properties.Resources.ERR_KEY_ALREADY_EXISTS,
                                    item.FriendlyName(true, false),
                                    name)
                                );
                        }
                    }
                }
                    // Iterative Search
                else if (!inLoad && !_allowDuplicateNames)
                {
                    // Always try an iterative search if the collection is loaded but
                    // don't lock the collection doing it. Then validation will go ahead
                    // lock the collection.
                    if (!CanLoadUnderLock)
                    {
                        // Returning false makes AddNameKey run the validation after this lock has
                        // been released.
                        return false;
                    }

                    // this call is fairly expensive eventually causing two iterations of the collection
                    ValidateKeyIteratively(item);
                }

                return true;
            }
        }

        private void AddNameKey(T item, bool inLoad)
        {
            // Try to add a key/val pair to the name dictionary.
            if (TryAddNameKeyLocal(item, inLoad))
                return;

            //
            // If we couldn't, do an iterative check for duplicates.
            //
            ValidateKeyIteratively(item);
        }

        private void ValidateKeyIteratively(T item)
        {
            T testItem;
            string key = item.Name;
            // Throws only when a different non-deleted item already has the name. A null or equal
            // match is allowed.
            if (TryGetItem(key, false, out testItem) && !(testItem?.Equals(item) ?? true))
            {
                throw new InvalidOperationException(
                    AFSupport.FormatString(
                        Properties.Resources.ERR_KEY_ALREADY_EXISTS,
                        item.FriendlyName(true, false),
                        key)
                    );
            }
        }

        #endregion
    }
}
