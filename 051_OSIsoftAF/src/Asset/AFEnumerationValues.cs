using System;
using System.Collections.Generic;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Support;
using OSIsoft.AF;
using OSF = OSIsoft.AF;
using OSIsoft.AF.Search;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.PI;
using OSIsoft.AF.EventFrame;

namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// AFEnumerationValues contains the collection of AFEnumerationValue entries of an <see cref="AFEnumerationSet"/>. 
    /// </summary>
    public sealed class AFEnumerationValues : AFNamedCollection<AFEnumerationValue>
    {
        private AFEnumerationSet _enumerationSet;

        private Dictionary<Int32, AFEnumerationValue> _valueDictionary = new Dictionary<int, AFEnumerationValue>();

        internal AFEnumerationValues(AFCollectionType collectionType, AFEnumerationSet parent)
            : base(AFIdentity.EnumerationSet, collectionType, parent)
        {
            _enumerationSet = parent;
        }

        internal AFEnumerationValues(AFCollectionType collectionType, AFEnumerationValue parent)
            : base(AFIdentity.EnumerationSet, collectionType, parent)
        {
            _enumerationSet = parent?.EnumerationSet;
            Parent = parent;
        }

        /// <summary>
        /// Gets the EnumerationSet that owns this collection of <see cref="AFEnumerationValue"/>.
        /// </summary>
        public AFEnumerationSet EnumerationSet
        {
            get
            {
                return _enumerationSet;
            }
        }

        /// <summary>
        /// Gets the parent of this collection of <see cref="AFEnumerationValue"/>. Returns Null if parent of collection
        /// is an EnumerationSet.
        /// </summary>
        public AFEnumerationValue Parent { get; private set; }

        /// <summary>
        /// Adds a new element to the current collection of AFEnumerationValue entries.
        /// </summary>
        /// <param name="name">The name of the new element to be added.</param>
        /// <param name="value">The value of the new enumeration to be added.  Must be unique within the parent element.</param>
        /// <returns>Returns a new AFEnumerationValue object.</returns>
        public AFEnumerationValue Add(string name, Int32 value)
        {
            return AddInternal(NewGuid(), name, value);
        }

        internal AFEnumerationValue AddInternal(Guid id, string name, Int32 value)
        {
            // An empty or blank name is allowed only for state sets or sets with no PISystem; such
            // items skip name validation entirely.
            bool isPIState = string.IsNullOrEmpty(AFSupport.TrimString(name)) && (_enumerationSet.PISystem == null || _enumerationSet.IsPIStateSet);
            if (!isPIState)
            {
                name = ExpandAndValidateName(name, nameof(name), false);
                if (!AFObject.ValidateName(name, null, out string errorMessage))
                    throw new ArgumentException(errorMessage, nameof(name)); 
            }

            // Check for Duplicates
            if (!AllowDuplicateNames && Contains(name))
                throw new InvalidOperationException(AFSupport.FormatString(OSF.Properties.Resources.ERR_ALREADY_EXISTS, name));

            // add item
            AFEnumerationValue item = null;
            var mode = AFCollectionMode.None;
            var raiseEvent = InitEventItems();
            try
            {
                // Write permission is only checked locally when there is no PISystem and the set
                // is not a state set.
                if (PISystem == null && !_enumerationSet.IsPIStateSet)
                    CheckWritePermission();

                // A top-level collection checks out and builds the item itself. A nested
                // collection instead prefixes the parent name, for example "Parent|Child", and
                // adds the item to the owning set, which calls back into InsertItem in load mode.
                if (Parent == null)
                {
                    mode = AutoCheckOut(true, false);
                    item = new AFEnumerationValue(this, id, name, isPIState);
                    item.Initialize(value);
                }
                else
                {
                    // The '|' character separates parent and child in nested names, so it cannot
                    // appear in the short name.
                    if (name.IndexOf('|') >= 0)
                        throw new ArgumentException(AFSupport.FormatString(OSF.Properties.Resources.ERR_INVALID_CHARACTER_IN_NAME, '|', name, '|'), nameof(name));
                    name = Parent.Name + '|' + name;
                    item = EnumerationSet.AddInternal(id, name, value);
                    mode = AFCollectionMode.InLoad;
                }

                // For state sets the ID is derived from the set ID and the numeric value, so the
                // same value always maps to the same ID. This replaces the ID that was passed in.
                if (_enumerationSet.IsPIStateSet && item != null)
                    item.SetID(AFEnumerationValue.CreateUniqueStateId(_enumerationSet.ID, item.Value));

                AddItem(item, mode);

                return item;
            }
            finally
            {
                // Events are raised in finally, so queued item events are flushed even when the
                // add throws. The server sub-object event is only queued when an item was actually
                // created.
                RaiseEventItems(raiseEvent);
                if (_enumerationSet.IsPIStateSet && item != null)
                {
                    _enumerationSet.AddPIServerSubObjectEvent(AFChangeAction.SubObjectAdd, item.ID);
                    if (IsRaiseChangeEventMode((int)mode))
                        _enumerationSet.AddPIServerEvent(AFChangeAction.Change);
                }
            }
        }

        /// <summary>
        /// Looks up an enumeration value by its value, rather than name.
        /// </summary>
        /// <param name="enumValue">Value of the enumeration to be looked up.</param>
        /// <returns>AFEnumerationValue object or NULL if no enumeration value with this value was found.</returns>
        public AFEnumerationValue GetByValue(Int32 enumValue)
        {
            // Load runs first because the value dictionary is only filled as items are inserted.
            Load();
            if (_valueDictionary.TryGetValue(enumValue, out var result))
                return result;
            return null;
        }

        internal static AFEnumerationValue CreateLoadItem(AFCollection parentCollection, OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header, AFCollectionType collType)
        {
            AFEnumerationValue item = new AFEnumerationValue(parentCollection, header.UniqueID, header.Name, true);
            item.UpdateData(data, header, false, false);
            return item;
        }
        internal override AFEnumerationValue CreateLoadItem(OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header)
        {
            return CreateLoadItem(this, data, header, CollectionType);
        }

        /// <summary>
        /// When the full name lookup fails, nested collections also match on the short name,
        /// case-insensitively. That scan is linear in the number of children.
        /// </summary>
        internal override AFEnumerationValue GetItemTyped(string name, bool returnDeletedItems, bool handlePathInName, bool inLoad)
        {
            AFEnumerationValue item = base.GetItemTyped(name, returnDeletedItems, handlePathInName, inLoad);
            if (item != null)
                return item; 
            // check for short name
            if (Parent != null)
            {
                foreach (AFEnumerationValue child in this)
                {
                    if (AFSupport.StringCompare(name, child.ShortName, true))
                        return child;
                } // foreach EnumValues
            }
            return null;
        }

        // Called during construction and when the item is added to the collection.
        internal override void InsertItem(IAFCollectionPage<AFEnumerationValue> list, int index, AFEnumerationValue item, int mode, AFReferenceType refType = null)
        {
            // A null or deleted item is silently ignored.
            if (item?.IsDeleted ?? true)
                return;

            // Verify that value does not exist
            if (!AFCollection.IsInLoadMode(mode))
            {
                if (_valueDictionary.ContainsKey(item.Value))
                    throw new ArgumentException(AFSupport.FormatString(OSF.Properties.Resources.ERR_ENUMVALUE_ALREADY_EXISTS, item.FriendlyName()));

                if (Parent != null)
                {
                    // Verify Name
                    if (item.Name.IndexOf('|') >= 0)
                        throw new ArgumentException(AFSupport.FormatString(OSF.Properties.Resources.ERR_INVALID_CHARACTER_IN_NAME, '|', item.Name, '|'), nameof(item.Name));

                    // Create UNC path
                    item.Name = Parent.Name + '|' + item.Name;

                    // Redirect to the child enumeration set, which will call us back again
                    EnumerationSet.Add(item);

                    // We will get called back from the Child Collection
                    return;
                }
            }

            // The dictionary is keyed by value, and a later item with the same value overwrites
            // the earlier one. That can only happen in load mode, because only outside load mode
            // is a duplicate rejected.
            item.EnumerationSet = EnumerationSet;
            base.InsertItem(list, index, item, mode, refType);

            // Add to dictionary
            _valueDictionary[item.Value] = item;

            if (item.MyParentCollection == null)
                item.MyParentCollection = this;

            // add logic to handle when this enumeration value is a sub-enum.       
            //  if there are any unresolved enumeration values, then the creation order matters. Recreate all of the hierarchy enum values.
            if (!AFCollection.IsInLoadMode(mode) && Parent == null && EnumerationSet != null)
            {
                if (EnumerationSet.HasUnresolvedParentHierarchicalEnumValue)
                {
                    EnumerationSet.UpdateAllHierarchicalEnumValues();
                    return;
                }

                // clear any stale values for the current enumeration
                item.Parent?.ClearValues();
                item.UpdateHierarchicalEnumValue();

                item.Parent?.ClearValues();
            }
        }

        protected override bool RemoveItem(int page, AFEnumerationValue item, int mode)
        {
            if (item == null)
                return false;

            // If this is an AFEnumerationValue, and it is a sub-enumeration, redirect to the owning AFEnumSet.
            if (!AFCollection.IsInLoadMode(mode) && Parent != null && EnumerationSet != null)
                return EnumerationSet.Remove(item);

            bool raiseEvent = false;
            // The dirty state is captured before removal. For state sets a Change event is queued
            // only if the set was clean beforehand.
            var dirty = IsDirty();
            try
            {
                if (!AFCollection.IsInLoadMode(mode))
                {
                    raiseEvent = InitEventItems();

                    if (PISystem == null && !_enumerationSet.IsPIStateSet)
                        CheckWritePermission();

                    CheckDeletePermission(item);

                    // AutoCheckOut the items being removed
                    item.AutoCheckOut();
                }
                // Remove Item from Dictionary. RemoveItem doesn't touch Dictionary since it is based on pages.
                RemoveItemValue(item);

                // Remove the item from the underlying collection
                var remove = base.RemoveItem(page, item, mode);

                if (!AFCollection.IsInLoadMode(mode))
                    EnumerationSet?.UpdateAllHierarchicalEnumValues();

                return remove;
            }
            finally
            {
                RaiseEventItems(raiseEvent);
                if (_enumerationSet.IsPIStateSet && item != null)
                {
                    if (!dirty)
                        _enumerationSet.AddPIServerEvent(AFChangeAction.Change);
                    _enumerationSet.AddPIServerSubObjectEvent(AFChangeAction.SubObjectRemove, item.ID);
                }
            }
        }

        protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
        {
            // We only override the behavior of ClearItems on non-userdefined, system collections with a parent
            if (inUnload || IsUserDefined)
                base.ClearItems(page, inUnload, keepNewItems);
            else
            {
                // If this is an AFEnumerationValue, and it is a sub-enumeration, redirect to the owning AFEnumSet.
                if (Parent != null && EnumerationSet != null)
                {
                    // The items are copied to an array first because each Remove changes this
                    // collection during the loop.
                    var valuesCopy = new AFEnumerationValue[this.Count];
                    this.CopyTo(valuesCopy, 0);
                    foreach (var value in valuesCopy)
                    {
                        EnumerationSet.Remove(value);
                    }
                    return;
                }

                // If we are currently unloading, and we are not loaded, then don't check this out, or special-case the clearing logic
                if (inUnload && !IsLoaded)
                    return;

                bool raiseEvent = false;
                try
                {
                    var setDirty = !IsDirty();
                    if (!inUnload)
                    {
                        raiseEvent = InitEventItems();

                        if (PISystem == null && !_enumerationSet.IsPIStateSet) CheckWritePermission();

                        // Check Out This Object.  We are just checking out Enumeration Values.
                        AutoCheckOut(true, false);

                        // When the object was clean and the collection has items, a single Change
                        // event is raised on the owner and the dirty flag is left set.
                        if (setDirty && Count > 0)
                        {
                            setDirty = false;
                            AFObject owner = FindTransactedParentObject(true);
                            owner?.AddChangedEvent(AFChangeAction.Change);
                        }
                    }
                    // clear the dictionary we track
                    _valueDictionary.Clear();
                    base.ClearItems(page, inUnload, keepNewItems);

                    // Since we are editing a member collection, but not editing the member collection list itself, correct the IsDirty
                    // flag on the object to be the same as it was before we synced up the members.
                    if (setDirty)
                    {
                        AFObject owner = FindTransactedParentObject(true);
                        owner?.AFTransactable.ClearDirty(false);
                    }

                }
                finally
                {
                    RaiseEventItems(raiseEvent);
                }
            }

        }

        /// <summary>
        /// Names are compared case-insensitively, and the first repeated name throws.
        /// </summary>
        internal void CheckForDuplicateNames()
        {
            HashSet<string> s = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (AFEnumerationValue value in _valueDictionary.Values)
            {
                if (!s.Contains(value.Name))
                    s.Add(value.Name);
                else
                    throw new InvalidOperationException(AFSupport.FormatString(OSF.Properties.Resources.DCERR_ENUMERATION_DUPLICATE_VALUE, _enumerationSet.Name));
            }
        }
        /// <summary>
        /// The old key is only removed when it still maps to this same item. Another item that
        /// already holds that value must keep its entry.
        /// </summary>
        internal void ChangeItemValue(AFEnumerationValue item, int oldValue)
        {
            if (_valueDictionary.TryGetValue(oldValue, out var value))
            {
                // Verify that value is pointed to by oldValue.  This will not be the case if a value has been double-created
                if (item.Equals(value))
                    _valueDictionary.Remove(oldValue);
            }

            _valueDictionary[item.Value] = item;
        }

        private void RemoveItemValue(AFEnumerationValue item)
        {
            // A deleted item's Value cannot be relied on, so the entry is found by matching the
            // item itself. The loop stops right after the Remove, which keeps the enumeration
            // valid.
            if (item.IsDeleted)
            {
                // if the item has been deleted, we don't have a way to figure out its old value, so look through the list
                // of items by ID to find the value to be discarded
                foreach (var value in _valueDictionary)
                {
                    if (item.Equals(value.Value))
                    {
                        _valueDictionary.Remove(value.Key);
                        break;
                    }
                }
            }
            else
                _valueDictionary.Remove(item.Value);

        }
    }
}
