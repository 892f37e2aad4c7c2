/*
 * Holds notification contact templates either directly under a PISystem or nested under another
 * template, and adapts them to the IAFNotificationContact collection interfaces by casting each
 * item. New items go through AddInternal, which derives and validates the name, checks the
 * collection out, creates the item and raises the batched item events. Server loads go through
 * LoadObjects, which fetches headers changed since the last pull, and CreateLoadItem, which reuses
 * an instance the manager already holds for the same ID. The InsertItem, RemoveItem and ClearItems
 * overrides keep individual contacts childless, reject cycles and wrap removals in check-out and
 * check-in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.Support;
using OSData = OSIsoft.AF.Service;
using AF = OSIsoft.AF;
using System.Linq;
using OSIsoft.AF.Diagnostics;
using S = OSIsoft.AF.Service;
using OSIsoft.AF.Properties;

namespace OSIsoft.AF.Notification
{
    /// <summary>
    /// The strongly typed named collection for AFNotificationContactTemplate objects.
    /// </summary>
    public sealed class AFNotificationContactTemplates : AFNamedCollection<AFNotificationContactTemplate>, IAFNamedCollection<IAFNotificationContact>
    {
        /// <summary>
        /// Server pull time from the last LoadObjects call, sent back on the next call so only
        /// headers changed since then are requested; it is not serialized.
        /// </summary>
        [NonSerialized]
        private DateTime _lastRemoteUpdateTime;

        /// <summary>
        /// Top-level collection owned by a PISystem; Parent then returns null because the owner is
        /// not a template.
        /// </summary>
        internal AFNotificationContactTemplates(AFCollectionType collectionType, PISystem parent) 
            : base(AFIdentity.NotificationContactTemplates, collectionType, parent) { }

        /// <summary>
        /// Nested collection owned by a template, whose ContactType and ancestry InsertItem checks.
        /// </summary>
        internal AFNotificationContactTemplates(AFCollectionType collectionType, AFNotificationContactTemplate parent)
            : base(AFIdentity.NotificationContactTemplates, collectionType, parent) { }

        #region "IList Support"
        /// <summary>
        /// Inserts an item to the <see cref="AFNotificationContactTemplates"/> at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="item">The item to insert into the <see cref="AFNotificationContactTemplates"/>.</param>
        public void Insert(int index, AFNotificationContactTemplate item)
        {
            ((IList<AFNotificationContactTemplate>)this).Insert(index, item);
        }
		#endregion

		#region "IAFNamedCollection Support"
		/// <summary>
		/// Gets the notification contact with the specified name.
		/// </summary>
		IAFNotificationContact IAFNamedCollection<IAFNotificationContact>.this[String name]
		{
			// Forwards to the typed name indexer; the template is returned as its contact
			// interface.
			get { return this[name]; }
		}

		/// <summary>
		/// Gets the notification contact with the specified id.
		/// </summary>
		IAFNotificationContact IAFNamedCollection<IAFNotificationContact>.this[Guid id]
		{
			// Forwards to the typed ID indexer.
			get { return this[id]; }
		}
		#endregion

		#region "ICollection<AFNotificationContact> Support"
		void ICollection<IAFNotificationContact>.Add(IAFNotificationContact item)
		{
			// Any implementation that is not an AFNotificationContactTemplate becomes null through
			// the as-cast before reaching the typed Add.
			this.Add(item as AFNotificationContactTemplate);
		}

		bool ICollection<IAFNotificationContact>.Contains(IAFNotificationContact item)
		{
			// A non-template item becomes null through the as-cast, and the typed Contains gets
			// that null.
			return this.Contains(item as AFNotificationContactTemplate);
		}

		void ICollection<IAFNotificationContact>.CopyTo(IAFNotificationContact[] array, int arrayIndex)
		{
			// Validation mirrors the usual ICollection CopyTo contract for the array and the start
			// index.
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}

			if (arrayIndex < 0)
			{
				throw new ArgumentOutOfRangeException("arrayIndex");
			}

			int insertIndex = arrayIndex;

			// Writes Count items in collection order starting at arrayIndex; a destination with
			// fewer than arrayIndex + Count slots fails on the array write.
			for (int i = 0; i < this.Count; i++)
			{
				array[insertIndex++] = this[i];
			}
		}

		bool ICollection<IAFNotificationContact>.IsReadOnly
		{
			get { return this.IsReadOnly; }
		}

		bool ICollection<IAFNotificationContact>.Remove(IAFNotificationContact item)
		{
			// A non-template item is cast to null before the typed Remove.
			return this.Remove(item as AFNotificationContactTemplate);
		}
		#endregion

		#region "IEnumerable<IAFNotificationContact> Support"
		IEnumerator<IAFNotificationContact> IEnumerable<IAFNotificationContact>.GetEnumerator()
		{
			// Lazily yields each template typed as the contact interface.
			foreach (AFNotificationContactTemplate item in this)
			{
				yield return item;
			}
		}
		#endregion

		#region "IList<AFNotificationContact> Support"
		int IList<IAFNotificationContact>.IndexOf(IAFNotificationContact item)
		{
			// A non-template item is cast to null before the typed IndexOf.
			return this.IndexOf(item as AFNotificationContactTemplate);
		}

		void IList<IAFNotificationContact>.Insert(int index, IAFNotificationContact item)
		{
			// Calls the base Insert directly with the cast item rather than the public Insert
			// above.
			base.Insert(index, item as AFNotificationContactTemplate);
		}

		IAFNotificationContact IList<IAFNotificationContact>.this[int index]
		{
			get { return this[index]; }
			// The setter casts with as, so a non-template value is assigned as null.
			set { this[index] = value as AFNotificationContactTemplate; }
		}
		#endregion

		/// <summary>
		/// Gets the parent AFNotificationContactTemplate.
		/// </summary>
		public new AFNotificationContactTemplate Parent
		{
			// Returns null for a top-level collection, whose parent object is a PISystem.
			[DebuggerStepThrough]
			get { return this.ParentObject as AFNotificationContactTemplate; }
		}

        /// <summary>
        /// Adds (or sets when the item already exists) the notification contact with the specified name to the collection.
        /// </summary>
        /// <param name="name">The name of the notification contact to add or set.</param>
        /// <returns>A new or existing notification contact object with the specified ame.</returns>
        public AFNotificationContactTemplate Add(string name)
        {
            // Passing a null contact means the name must be non-empty, or AddInternal throws.
            return Add(null, name);
        }

        /// <summary>
        /// Adds (or sets when the item already exists) the notification contact with the specified name to the collection.
        /// </summary>
        /// <param name="contact">The contact to add or set.</param>
        /// <param name="name">The name of the contact to add or set.</param>
        /// <returns>A new or existing notification contact object with the specified ame.</returns>
        public AFNotificationContactTemplate Add(AFContact contact, string name)
        {
            // A fresh ID is generated for every public add; AddInternal takes the ID as a
            // parameter.
            return AddInternal(NewGuid(), contact, name);
        }

        internal AFNotificationContactTemplate AddInternal(Guid id, AFContact contact, string name)
        {
            // At least a contact or a name is needed; with neither, there is nothing to name the
            // template after.
            if (contact == null && String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("contact");
            }
            bool autoGenerateName = (String.IsNullOrEmpty(name));
            // The name counts as extended when it is generated or begins with the contact's name
            // by ordinal comparison, e.g. contact "Ops" with name "Ops Team" gives true, while
            // "Team Ops" gives false.
            bool nameExtended = (autoGenerateName || ((contact != null) && name.StartsWith(contact.Name, StringComparison.Ordinal)));
            // With no name, the contact's name is used as is; contact is known to be non-null here
            // because of the check above, e.g. contact "Ops" and name null give "Ops".
            string newName = (autoGenerateName) ? contact.Name : name;

            // Reference collections only point at templates that exist elsewhere, so new named
            // items cannot be created in them.
            if (this.IsRefCollection)
            {
                throw new InvalidOperationException(AFSupport.FormatString(
                    Resources.ERR_ADDING_NAMEDOBJECT_TO_REFCOLLECTION,
                    AFCollection.GetItemIdentity(this.Identity), newName));
            }
            if (!autoGenerateName)
            {
                // A generated name skips this step; the negated extended flag is passed as the
                // third argument.
                newName = this.ExpandAndValidateName(newName, "name", !nameExtended);
            }

            // The flag from InitEventItems is handed to RaiseEventItems in the finally block, so
            // queued events are raised even when creation or AddItem throws.
            bool raiseEvents = this.InitEventItems();
            try
            {
                // The mode returned by the automatic check-out is the mode AddItem uses to store
                // the new item.
                AFCollectionMode mode = this.AutoCheckOut(true/*sendAction*/, false/*undo*/);
                var item = AF.Notification.AFNotificationContactTemplate.Create(this, id, newName, nameExtended, false);

                // The item is initialized from the contact, which may be null when only a name was
                // given, before it enters the collection.
                item.Initialize(contact);
                this.AddItem(item, mode);
                
                return item;
            }
            finally
            {
                this.RaiseEventItems(raiseEvents);
            }
        }
        
        /// <summary>
        /// Refreshes the <see cref="AFNotificationContactTemplates"/>.
        /// </summary>
        public void Refresh()
        {
            this.BaseRefresh();
        }

        /// <summary>
        /// Swaps values in two positions in the <see cref="AFNotificationContactTemplates"/>.
        /// </summary>
        /// <param name="firstIndex">The index of the first value to swap.</param>
        /// <param name="secondIndex">The index of the second value to swap.</param>
        public void Swap(Int32 firstIndex, Int32 secondIndex)
        {
            this.BaseSwap(firstIndex, secondIndex);
        }

        #region "AFCollection"

        internal override DateTime LastRemoteUpdateTime
        {
            get { return _lastRemoteUpdateTime; }
            set { _lastRemoteUpdateTime = value; }
        }
        
        internal override IAFCollectionPage<AFNotificationContactTemplate> LoadObjects(Int32 page, bool fullReload)
        {
            // The page argument is not used: the list is requested with NotPagedPageSize, sorted
            // by name ascending, and loaded as page 0.
            bool noMore;
            DateTime pullTime;
            OSData.dcNotificationContactTemplateHeader[] headers;
            using (var proxy = this.GetProxy())
            {
                headers =
                    proxy.GetNotificationContactTemplateList(
                        this.ParentObject,
                        this.LastRemoteUpdateTime,
                        AFSortField.Name,
                        AFSortOrder.Ascending,
                        NotPagedPageSize,
                        out noMore,
                        out pullTime);
            }
            // Stored only after the proxy call returns, so a failed call leaves the previous pull
            // time for the next attempt.
            this.LastRemoteUpdateTime = pullTime;
            
            return this.Load(0, 0, fullReload, noMore, false, headers);
        }


        internal static AFNotificationContactTemplate CreateLoadItem(
            PISystem system, AFCollection parentCollection, 
            OSData.IdcObjectData data, OSData.IdcObjectHeader header, AFCollectionType collType)
        {
            // For a reference collection whose header is not a template header, the existing
            // template is looked up by ID instead of built from the header.
            if (!(header is OSData.dcNotificationContactTemplateHeader) && collType.IsFlagSet(AFCollectionType.RefCollection))
            {
                return AFNotificationContactTemplate.FindNotificationContactTemplate(system, header.UniqueID);
            }

            // The manager's cache is searched first so each template ID maps to one shared
            // instance; a cached item only takes the header if it is newer.
            var item = system.Manager.NotificationContactTemplates.FindObject(AFTime.MaxValue, header.UniqueID, true);
            if (item != null)
            {
                item.UpdateHeaderIfNewer(data, header);
                return item;
            }

            // Only when no cached instance exists is a new template built from the server data and
            // header.
            item = AFNotificationContactTemplate.Create(system, parentCollection, data, header);
            return item;
        }

        internal override AF.Notification.AFNotificationContactTemplate CreateLoadItem(OSData.IdcObjectData data, OSData.IdcObjectHeader header)
        {
            // Passes this collection's system, itself and its collection type to the static
            // factory.
            return AFNotificationContactTemplates.CreateLoadItem(this.PISystem, this, data, header, this.CollectionType);
        }

        internal override IList<AFNotificationContactTemplate> FindItemsInCollection(IList<AFNotificationContactTemplate> items, ref AFPathToken pathToken, AFPathFilter filter, bool returnFoundItems, AFObject relativeFrom)
        {
            // A null item list yields null rather than an empty list.
            if(items == null) {
                return null;
            }

            switch (filter.Type)
            {
                case AFPathFilterType.Description:
                    // Matches each item's Description against the filter expression with
                    // AFSupport.StringCompare, its third argument set to true.
                    return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => AFSupport.StringCompare(i.Description, filter.Expression, true));

                case AFPathFilterType.Type:
                    AFNotificationContactType type;
                    // An expression that does not parse as an AFNotificationContactType matches
                    // nothing and returns an empty list without consulting the base search.
                    if(AFSupport.EnumTryParse(filter.Expression, out type)) {
                        return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => type.Equals(i.ContactType));
                    }
                    else{
                        return new List<AFNotificationContactTemplate>();
                    }

                default:
                    break;
            }

            // Every filter type other than Description and Type is handled by the base collection.
            return base.FindItemsInCollection(items, ref pathToken, filter, returnFoundItems, relativeFrom);
        }

        internal override void InsertItem(IAFCollectionPage<AFNotificationContactTemplate> list, int index, AFNotificationContactTemplate item, int mode, AFReferenceType refType = null)
        {
            // Null and deleted items are ignored silently instead of raising an error.
            if ((item == null) || (item.IsDeleted))
            {
                return;
            }

            // Nesting rules are skipped while loading from the server and for user-defined
            // collections.
            if (!AFCollection.IsInLoadMode(mode) && !IsUserDefined)
            {
                CheckTypeConsistency(item);
                CheckCircularReference(Parent, item);
            }

            base.InsertItem(list, index, item, mode, refType);
        }

        protected override bool RemoveItem(int page, AFNotificationContactTemplate item, int mode)
        {
            if (item == null)
            {
                return false;
            }

            // Events are batched only outside load mode; the flag returned controls
            // RaiseEventItems in the finally block.
            bool raiseEvents = (!AFCollection.IsInLoadMode(mode) && this.InitEventItems());
            try
            {
                // The removed item is checked in below, and only a checked-out item is sent: it is
                // checked out first, as AFContact.Delete does.
                if (!AFCollection.IsInLoadMode(mode) && AFCollection.IsFullMode(mode) && !IsUserDefined && !IsRefCollection)
                {
                    item.AutoCheckOut();
                }
                bool removed = base.RemoveItem(page, item, mode);
                // Uses the same condition as the check-out above, so an item is checked in only if
                // it was checked out here.
                if (!AFCollection.IsInLoadMode(mode) && AFCollection.IsFullMode(mode) && !IsUserDefined && !IsRefCollection)
                {
                    item.CheckIn();
                }
                
                return removed;
            }
            finally
            {
                this.RaiseEventItems(raiseEvents);
            }
        }

        protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
        {
            // Unloading and user-defined collections clear everything through the base method
            // without permission checks.
            if (inUnload || IsUserDefined)
            {
                base.ClearItems(page, inUnload, keepNewItems);
                return;
            }

            List<AFNotificationContactTemplate> itemsToDelete = new List<AFNotificationContactTemplate>();
            // Only items whose security allows deletion are collected; the others remain in the
            // collection after the clear.
            foreach (AFNotificationContactTemplate item in this)
            {
                if (item.Security.CanDelete)
                {
                    itemsToDelete.Add(item);
                }
            }

            if (itemsToDelete.Count > 0)
            {
                bool raiseEvents = (!inUnload && this.InitEventItems());
                try
                {
                    bool hasParent = (ParentObject != null);
                    // Builds a full mode whose second flag is set only when there is no parent;
                    // inUnload is always false at this point because unloading returned above.
                    AFCollectionMode mode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, !hasParent, inUnload);

                    foreach (AFNotificationContactTemplate item in itemsToDelete)
                    {
                        // Each removal goes through the RemoveItem override, so the check-out and
                        // check-in steps apply to every deleted item.
                        this.RemoveItem(page, item, (int)mode);
                    }
                    
                    // With a parent, one SubObjectRefresh change is recorded on the parent for the
                    // whole clear.
                    if (hasParent)
                    {
                        ParentObject.AddSubObjectChangedEvent(
                            AFChangeAction.SubObjectRefresh,
                            this.ItemIdentity, Guid.Empty, ParentObject.ID, !inUnload);
                    }
                }
                finally
                {
                    this.RaiseEventItems(raiseEvents);
                }
            }
        }
        #endregion

        #region "Helper Methods"
        private void CheckTypeConsistency(AFNotificationContactTemplate contact)
        {
            // An individual contact cannot hold child templates, so inserting into its collection
            // throws; a top-level collection has no Parent and passes.
            if ((Parent != null) && Parent.ContactType == AFNotificationContactType.IndividualContact)
            {
                throw new InvalidOperationException(AFSupport.FormatString(
                    Resources.ERR_ADDING_CHILD_TO_INDIVIDUAL_CONTACT,
                    contact.FriendlyName(true, false), Parent.FriendlyName(true, false)));
            }
        }

        private void CheckCircularReference(AFNotificationContactTemplate parentItem, AFNotificationContactTemplate checkItem)
        {
            // Recursively walks the inserted item and all its descendants; reaching the parent
            // means the insert would make a cycle, e.g. with A containing B, inserting A under B
            // finds B among A's children and throws.
            if (checkItem.Equals(parentItem))
            {
                throw new ArgumentException(Resources.ERR_CIRCULAR_REFERENCE);
            }
            foreach(AFNotificationContactTemplate child in checkItem.NotificationContactTemplates)
            {
                CheckCircularReference(parentItem, child);
            }
        }
        #endregion
    }
}
