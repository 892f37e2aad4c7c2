/*
 * Holds the AFExtendedProperty items owned by a parent AF object and also exposes them as a
 * string-to-object dictionary through the generic and non-generic IDictionary interfaces.
 * Dictionary key, value, copy and enumeration calls read a name-to-value cache, _keyValues, which
 * is built lazily. Once the cache exists, the insert, remove, clear and indexer-set paths keep it
 * in step. When the parent is a PISystem or AFDatabase, the parent's latest data is fetched before
 * a change and the extended properties are pushed back to it afterwards through AutoCheckIn. Each
 * change is wrapped in InitEventItems/RaiseEventItems, so change events are raised even if the
 * change throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using OSIsoft.AF.Support;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Time;
using OSIsoft.AF.Data;

namespace OSIsoft.AF.Asset
{    
    /// <summary>
    /// An object to contain a collection of values.
    /// </summary>
    internal sealed class AFExtendedProperties : AFNamedCollection<AFExtendedProperty>, IDictionary<string, object>, IDictionary
    {
        /// <summary>
        /// The collection type defaults to SubCollection.
        /// </summary>
        internal AFExtendedProperties(AFObject parent)
            : this(AFCollectionType.SubCollection, parent)
        { }

        internal AFExtendedProperties(AFCollectionType collectionType, AFObject parent)
            : base(AFIdentity.Unknown, collectionType, parent)
        { }

        /// <summary>
        /// The cache is built on first access from the items present at that moment, sized to
        /// Count. Mutators update it only if it already exists; while it is null, the next access
        /// rebuilds it from the items.
        /// </summary>
        private Dictionary<string, object> KeyValues
        {
            get
            {
                if (_keyValues == null)
                {
                    _keyValues = new Dictionary<string, object>(this.Count);
                    foreach (AFExtendedProperty prop in this)
                    {
                        _keyValues.Add(prop.Name, prop.Value);
                    }
                }
                return _keyValues;
            }
        }

        public AFExtendedProperty Add(string name, object value)
        {
            // The new property gets a fresh ID of identity Unknown, and its name is expanded and
            // validated.
            return AddInternal(AFGuid.NewGuid(AFIdentity.Unknown, null), name, value, true);
        }

        internal AFExtendedProperty AddInternal(Guid id, string name, object value, bool validateName)
        {
            // When validateName is false, the name is used as given. The property constructor
            // receives the inverse flag.
            if (validateName)
                name = ExpandAndValidateName(name, "name", true);

            // The original event state is restored in the finally block, so batched events are
            // raised even when check-out or AddItem throws.
            bool origEventState = InitEventItems();
            try
            {
                AFCollectionMode mode = AutoCheckOut(true, false);
                AFExtendedProperty item = new AFExtendedProperty(this, id, name, !validateName);
                // The value is set on the new item before it is added to the collection.
                item.SetValue(value, false);
                AddItem(item, mode, null);
                return item;
            }
            finally
            {
                RaiseEventItems(origEventState);
            }
        }

        #region IDictionary<string, object> Members

        [DebuggerStepThrough]
        void IDictionary<string, object>.Add(string key, object value)
        {
            this.Add(key, value);
        }

        [DebuggerStepThrough]
        bool IDictionary<string, object>.ContainsKey(string key)
        {
            return this.Contains(key);
        }

        ICollection<string> IDictionary<string, object>.Keys
        {
            [DebuggerStepThrough]
            get { return this.KeyValues.Keys; }
        }

        [DebuggerStepThrough]
        bool IDictionary<string, object>.Remove(string key)
        {
            // The property is looked up by name, and that item is passed to the collection's
            // Remove.
            return Remove(this[key]);
        }

        bool IDictionary<string, object>.TryGetValue(string key, out object value)
        {
            AFExtendedProperty xp = this[key];
            bool found = xp != null;
            // When the key is missing, value is set to null and false is returned.
            value = found ? xp.Value : null;
            return found;
        }

        ICollection<object> IDictionary<string, object>.Values
        {
            [DebuggerStepThrough]
            get { return this.KeyValues.Values; }
        }

        object IDictionary<string, object>.this[string key]
        {
            get
            {
                AFExtendedProperty p = this[key];
                if (p == null)
                    return null;
                return p.Value;
            }

            set 
            {
                AFExtendedProperty p = this[key];
                // A missing key takes the public Add path, which validates the name. An existing
                // key updates the property in place and then the cache.
                if (p == null)
                    this.Add(key, value);
                else
                {
                    p.Value = value;
                    if (_keyValues != null)
                        _keyValues[key] = value;
                }
            }
        }

        #endregion

        #region IDictionary Members

        [DebuggerStepThrough]
        void IDictionary.Add(object key, object value)
        {
            ((IDictionary<string, object>)this).Add(key as string, value);
        }

        [DebuggerStepThrough]
        void IDictionary.Clear()
        {
            ((ICollection<KeyValuePair<string, object>>)this).Clear();
        }

        [DebuggerStepThrough]
        bool IDictionary.Contains(object key)
        {
            return this.Contains(key as string);
        }

        bool IDictionary.IsFixedSize
        {
            [DebuggerStepThrough]
            get { return false; }
        }

        bool IDictionary.IsReadOnly
        {
            [DebuggerStepThrough]
            get { return false; }
        }

        ICollection IDictionary.Keys
        {
            [DebuggerStepThrough]
            get { return this.KeyValues.Keys; }
        }

        [DebuggerStepThrough]
        void IDictionary.Remove(object key)
        {
            ((IDictionary<string, object>)this).Remove(key as string);
        }

        ICollection IDictionary.Values
        {
            [DebuggerStepThrough]
            get { return this.KeyValues.Values; }
        }

        object IDictionary.this[object key]
        {
            [DebuggerStepThrough]
            get { return ((IDictionary<string, object>)this)[key as string]; }

            [DebuggerStepThrough]
            set { ((IDictionary<string, object>)this)[key as string] = value; }
        }

        [DebuggerStepThrough]
        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            // The enumerator comes from the cache, not from the live items. It reflects changes
            // only as far as the mutators have kept the cache in step.
            return ((IDictionary)KeyValues).GetEnumerator();
        }

        [DebuggerStepThrough]
        void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item)
        {
            ((IDictionary<string, object>)this).Add(item.Key, item.Value);
        }

        [DebuggerStepThrough]
        void ICollection<KeyValuePair<string, object>>.Clear()
        {
            this.Clear();
        }

        [DebuggerStepThrough]
        bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item)
        {
            return this.Contains(item.Key);
        }

        [DebuggerStepThrough]
        void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<string, object>>)this.KeyValues).CopyTo(array, arrayIndex);
        }

        bool ICollection<KeyValuePair<string, object>>.IsReadOnly
        {
            [DebuggerStepThrough]
            get { return false; }
        }

        [DebuggerStepThrough]
        bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item)
        {
            return ((IDictionary<string, object>)this).Remove(item.Key);
        }

        [DebuggerStepThrough]
        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)KeyValues).CopyTo(array, index);
        }

        int ICollection.Count
        {
            [DebuggerStepThrough]
            get { return this.Count; }
        }

        bool ICollection.IsSynchronized
        {
            [DebuggerStepThrough]
            get { return this.IsSynchronized; }
        }

        object ICollection.SyncRoot
        {
            [DebuggerStepThrough]
            get { return this.Storage.SyncRoot; }
        }

        IEnumerator<KeyValuePair<string, object>> IEnumerable<KeyValuePair<string, object>>.GetEnumerator()
        {
            // The cached pairs are enumerated, so the result matches the IDictionary enumerator.
            return (IEnumerator<KeyValuePair<string, object>>) this.KeyValues.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IDictionary)this).GetEnumerator();
        }

        #endregion

        Dictionary<string, object> _keyValues;

        /******************************************************/
        /************** Internal CreateLoadItem ***************/
        internal static AFExtendedProperty CreateLoadItem(AFCollection parentCollection, OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header, AFCollectionType collType)
        {
            // Items loaded from service data are built from the header's ID and name with the same
            // constructor flag as an unvalidated add. UpdateData then fills in the rest.
            AFExtendedProperty item = new AFExtendedProperty(parentCollection, header.UniqueID, header.Name, true);
            item.UpdateData(data, header, false, true);
            return item;
        }

        internal override AFExtendedProperty CreateLoadItem(OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header)
        {
            return AFExtendedProperties.CreateLoadItem(this, data, header, this.CollectionType);
        }
        /************* End CreateLoadItem *********************/
        /******************************************************/

        /******************************************************/
        /***************** Override AutoCheckOut **************/
        private void GetLatestChanges(ref bool setDirty)
        {
            // For a PISystem parent, only the system data is refreshed. For an AFDatabase parent,
            // setDirty is also forced to false before the refresh. Any other parent leaves
            // setDirty unchanged and fetches nothing.
            AFDatabase database = this.ParentObject as AFDatabase;
            PISystem system = this.ParentObject as PISystem;
            if (system != null)
            {
                bool systemUpdated;
                system.RemoteUpdateData(false, false, false, out systemUpdated);
            }
            else if (database != null)
            {
                setDirty = false;
                bool databaseUpdated;
                database.RemoteUpdateData(false, false, false, out databaseUpdated);
            }
        }

        internal override AFCollectionMode AutoCheckOut(bool clientOnly, bool setDirty, bool raiseEvents)
        {
            // The refresh always runs before the base check-out, and it may clear setDirty.
            GetLatestChanges(ref setDirty);
            return base.AutoCheckOut(clientOnly, setDirty, raiseEvents);
        }
        /*********** End AutoCheckOut *************************/
        /******************************************************/

        /******************************************************/
        /********* Internal Override AFO's InsertItem *********/
        internal override void InsertItem(IAFCollectionPage<AFExtendedProperty> list, int index, AFExtendedProperty item, int mode, AFReferenceType refType = null)
        {
            // Null or deleted items are ignored silently.
            if (item == null || item.IsDeleted)
                return;

            // In load mode the event batch is not started, so origEventState is false and
            // RaiseEventItems receives false.
            bool origEventState = !IsInLoadMode(mode) && InitEventItems();
            try
            {
                base.InsertItem(list, index, item, mode, refType);

                // The cache is updated only after the base insert has run.
                if (_keyValues != null)
                    _keyValues[item.Name] = item.Value;

                // Check-in, which pushes properties to the parent, is skipped in load mode.
                if (!IsInLoadMode(mode) && item != null)
                    AutoCheckIn(item.ID, false);
            }
            finally
            {
                RaiseEventItems(origEventState);
            }
        }
        /********* End Internal Override AFO's InsertItem *****/
        /******************************************************/

        /******************************************************/
        /********* Internal Override AFO's RemoveItem *********/
        protected override bool RemoveItem(int page, AFExtendedProperty item, int mode)
        {
            if (item == null)
                return false;

            bool origEventState = !IsInLoadMode(mode) && InitEventItems();
            try
            {
                if (!IsInLoadMode(mode))
                {
                    // The parent is refreshed first, and the item is then checked out with a
                    // setDirty flag that a database parent may have cleared.
                    bool setDirty = true;
                    this.GetLatestChanges(ref setDirty);
                    item.AutoCheckOut(null, false, setDirty, false, true);
                }

                bool rtn = base.RemoveItem(page, item, mode);
                // The cache entry is dropped and check-in runs only when the base collection
                // reports that the item was removed.
                if (rtn && item != null)
                {
                    if (_keyValues != null)
                        _keyValues.Remove(item.Name);

                    if (!IsInLoadMode(mode))
                        AutoCheckIn(item.ID, false);
                }

                return rtn;
            }
            finally
            {
                RaiseEventItems(origEventState);
            }
        }
        /********* End Internal Override AFO's RemoveItem *****/
        /******************************************************/

        /******************************************************/
        /********* Internal Override AFO's ClearItem **********/
        protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
        {
            bool origEventState = !inUnload && InitEventItems();
            try
            {
                // clearDirty records whether the collection was clean before clearing. If it was
                // clean but had items, the transacted parent is marked changed and clearDirty
                // becomes false. For example, a clean empty collection keeps clearDirty true.
                bool clearDirty = !IsDirty();
                if (!inUnload)
                {
                    this.AutoCheckOut(true, false);
                    if (clearDirty && Count > 0)
                    {
                        clearDirty = false;
                        // We want to set the parent to dirty.  It shouldn't hurt even if the below cod
                        // is on the RemovedItem(). 
                        AFObject parent = FindTransactedParentObject(true);
                        if (parent != null)
                            parent.AddChangedEvent(AFChangeAction.Change);
                    }
                }

                // Check-out and the dirty bookkeeping run before the base clear, so the clear
                // happens after the refresh.
                base.ClearItems(page, inUnload, keepNewItems);

                if (_keyValues != null)
                    _keyValues.Clear();

                if (!inUnload)
                    AutoCheckIn(Guid.Empty, false, clearDirty);

            }
            finally
            {
                RaiseEventItems(origEventState);
            }
        }
        /********* End Internal Override AFO's ClearItem ******/
        /******************************************************/

        /******************************************************/
        /*************** Internal SetValue Method *************/
        internal void SetValue(string key, object value)
        {
            // Only the cache is changed, never the item itself. Nothing happens if the cache has
            // not been built or the key is null or empty.
            if (_keyValues != null && !string.IsNullOrEmpty(key))
                _keyValues[key] = value;
        }
        /*********** End internal SetValue Method  ************/
        /******************************************************/

        /******************************************************/
        /*************** Internal AutoCheckIn Method **********/
        internal void AutoCheckIn(Guid id, bool raiseEvents, bool clearDirty = false)
        {
            // For a PISystem or AFDatabase parent, the extended properties are pushed to the
            // server. When events are requested, an empty ID raises a SubObjectRefresh and a
            // specific ID raises a SubObjectChange.
            var system = this.ParentObject as PISystem;
            var database = this.ParentObject as AFDatabase;
            if (system != null)
            {
                system.RemoteSetExtendedProperties();
                if (raiseEvents)
                {
                    if (id == Guid.Empty)
                        system.AddSubObjectChangedEvent(AFChangeAction.SubObjectRefresh, AFIdentity.Unknown, id, system.ID, false);
                    else
                        system.AddSubObjectChangedEvent(AFChangeAction.SubObjectChange, AFIdentity.Unknown, id, system.ID, false);
                }
            }
            else if (database != null)
            {
                database.RemoteSetExtendedProperties();
                if (raiseEvents)
                {
                    if (id == Guid.Empty)
                        database.AddSubObjectChangedEvent(AFChangeAction.SubObjectRefresh, AFIdentity.Unknown, id, database.ID, false);
                    else
                        database.AddSubObjectChangedEvent(AFChangeAction.SubObjectChange, AFIdentity.Unknown, id, database.ID, false);
                }
            }
            else if (clearDirty)
            {
                // For any other parent, clearDirty clears the dirty state of the earliest
                // transacted parent, if one is found.
                AFObject earliestTransactedParent = this.FindTransactedParentObject(true);
                if (earliestTransactedParent != null)
                    earliestTransactedParent.AFTransactable.ClearDirty(raiseEvents);
            }
        }
        /********* End internal AutoCheckIn Method  ***********/
        /******************************************************/
    } // class AFExtendedProperties
} // namespace OSIsoft.AF.Asset
