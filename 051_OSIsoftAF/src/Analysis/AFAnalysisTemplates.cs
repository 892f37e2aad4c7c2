using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;
using OSIsoft.AF.PI;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Analysis
{
	/// <summary>
	/// Collection of <see cref="AFAnalysisTemplate"/> objects
	/// </summary>
	/// <rank>13</rank> 
	public sealed class AFAnalysisTemplates : AFNamedCollection<AFAnalysisTemplate>, IAFTargetedCollection, IAFList
	{
		public AFDatabase Database { [DebuggerStepThrough]get { return this.MyDatabase; } }
		
		// Constructors
		internal AFAnalysisTemplates(AFCollectionType collectionType, AFDatabase parent) 
			: base(AFIdentity.AnalysisTemplates, collectionType, parent) { }

		/// <summary>
		/// Used for the per-template collection; LoadObjects and InsertItem branch on whether the
		/// parent is a database or an element template.
		/// </summary>
		internal AFAnalysisTemplates(AFCollectionType collectionType, AFElementTemplate parent)
			: base(AFIdentity.AnalysisTemplates, collectionType, parent) { }

		/// <summary>
		/// The unique named <see cref="AFAnalysisTemplate"/> with the given name, or null if not found.
		/// </summary>
		/// <param name="name">The desired name, must be 1-64 characters in length.</param>
		/// <returns>An <seealso cref="AFAnalysisTemplate"/> or null if not found.</returns>
		/// <exception cref="AFException">Thrown if more than one template with the given name into this collection.</exception>
		/// <permission cref="NetSDKPermissions.CreateAnalysisConfiguration">User must have rights to create analysis configurations to invoke this method.</permission>
		/// <rank>1</rank>
		public AFAnalysisTemplate Add(string name)
		{
			return this.AddInternal(NewGuid(), name);
		}

		/// <summary>
		/// Creates a new <see cref="AFAnalysisTemplate"/> and applies the new <paramref name="id"/> and <paramref name="name"/>.
		/// </summary>
		/// <param name="id">The new unique <see cref="Guid"/> of the object.</param>
		/// <param name="name">The new unique (Friendly) name of the object.</param>
		/// <returns>A <see cref="AFAnalysisTemplate"/> object.</returns>
		/// <exception cref="AFException">Thrown if an object with the desired name, but different Id, already exists in the collection.</exception>
		internal AFAnalysisTemplate AddInternal(Guid id, string name)
		{
			// Name is expanded and validated before any check-out or creation, so an invalid name
			// fails without touching state.
			name = ExpandAndValidateName(name, "name", true);
			// Events queued while adding are held until the finally block, so subscribers see them
			// even if creation or insertion throws.
			var evtInit = InitEventItems();
			try
			{
				// Checks out the owner before the new item is created; the returned mode is passed
				// to AddItem so the insert honours it.
				AFCollectionMode autoCheck = this.AutoCheckOut(true, false);
				AFAnalysisTemplate newAnalysisTemplate = AFAnalysisTemplate.Create(this, id, name, false);
				AddItem(newAnalysisTemplate, autoCheck, null);
				return newAnalysisTemplate;
			}
			finally
			{
				RaiseEventItems(evtInit);
			}
		}

		/// <summary>
		/// Instructs the collection to query the AF Server and synchronize its contents
		/// with that of its respective server object.
		/// </summary>
		/// <remarks>
		/// Calling <see cref="AFAnalysisTemplates.Refresh()"/> has the same affect as calling the <see cref="AFAnalysisTemplates.Load()"/> method
		/// after the collection has already been loaded.  Fresh data is reloaded from the server.
		/// </remarks>
		/// <exception cref="AFException">Thrown if a serious errors are detected with the return data format from the server.</exception>
		/// <exception cref="AFInvalidObjectException">Thrown of the targeted object cannot be found on the server.</exception>
		/// <permission cref="PISDKPermissions.Read">User must have ReadConfiguration permissions to invoke this method.</permission>
		/// <rank>4</rank>
		public void Refresh()
		{
			BaseRefresh();
		}

		// Additional
		DateTime _lastRemoteUpdateTime;
		internal override DateTime LastRemoteUpdateTime { get { return _lastRemoteUpdateTime; } set { _lastRemoteUpdateTime = value; } }

		#region internal Methods

		/// <summary>
		///   Invoked by AFCollection.Load(false) to load a page of resources from the server.
		/// </summary>
		/// <param name="page">the page to be loaded.</param>
		/// <param name="fullReload">reload the page even if it has been previously loaded.</param>
		internal override IAFCollectionPage<AFAnalysisTemplate> LoadObjects(Int32 page, bool fullReload)
		{
			// An element-template collection is filled by its target rather than by a server
			// query, and returns no page; only the update time is recorded.
			var target = this.ParentObject as AFElementTemplate;
			if (target != null) {
				target.LoadAnalysisTemplates();
				LastRemoteUpdateTime = DateTime.UtcNow;
				return null;
			} else {
				// Database path: one unpaged, name-ascending request that also returns the new
				// last-update time through the out argument.
				Service.dcAnalysisTemplateHeader[] items;
				bool notSupported;
				using (AFSerialProxy proxy = GetProxy())
					items = proxy.GetAnalysisTemplateList(this.ParentObject, LastRemoteUpdateTime, AFSortField.Name, AFSortOrder.Ascending, NotPagedPageSize, out notSupported, out _lastRemoteUpdateTime);
				// All headers go into page 0, since the request was not paged.
				return Load(0, 0, fullReload, notSupported, false, (IList<Service.IdcObjectHeader>)items);
			}
		}

		internal static AFAnalysisTemplate CreateLoadItem(PISystem system, AFDatabase database, AFCollection parentCollection, Service.IdcObjectData data, Service.IdcObjectHeader header, AFCollectionType collType, AFTime queryDate)
		{
			// Reference collections given a header of another type resolve the template by ID
			// instead of building one from this data.
			if ((header is Service.dcAnalysisTemplateHeader == false) &&
				collType.IsFlagSet(AFCollectionType.RefCollection)) {
				return AFAnalysisTemplate.FindAnalysisTemplate(system, header.UniqueID, queryDate);
			}

			// Reuses the cached instance for this ID and query date so one server object maps to
			// one client object; its header is updated only if the incoming one is newer.
			AFAnalysisTemplate analysisTemplate = system.Manager.AnalysisTemplates.FindObject(queryDate, header.UniqueID, true);
			if (analysisTemplate != null) {
				analysisTemplate.UpdateHeaderIfNewer(data, header);
			} else {
				analysisTemplate = AFAnalysisTemplate.Create(system, database, parentCollection, data, header, queryDate);
			}
			return analysisTemplate;
		}

		internal override AFAnalysisTemplate CreateLoadItem(Service.IdcObjectData data, Service.IdcObjectHeader header)
		{
			return CreateLoadItem(this.PISystem, this.Database, this, data, header, this.CollectionType,
								  AFVersion.GetQueryDate(this));
		}

		internal override System.Collections.Generic.IList<AFAnalysisTemplate> FindItemsInCollection(System.Collections.Generic.IList<AFAnalysisTemplate> items, ref AFPathToken pathToken, AFPathFilter filter, bool returnFoundItems, AFObject relativeFrom)
		{
			if (items == null)
				return null;

			// Description, Template and Category filters are handled here; any other filter type
			// falls through to the base search.
			switch (filter.Type) {
			case AFPathFilterType.Description:
				return filter.AddFoundItems(items, ref pathToken, returnFoundItems,
					i => AFSupport.StringCompare(i.Description, filter.Expression, true));
			case AFPathFilterType.Template:
				// An empty template expression matches templates with no notification template
				// set.
				if (String.IsNullOrEmpty(filter.Expression)) {
					return filter.AddFoundItems(items, ref pathToken, returnFoundItems,
						i => i.NotificationTemplate == null);
				} else {
					// An expression that names no notification template in the database, or a
					// missing database, yields an empty result rather than the base search.
					var template = Database?.ElementTemplates[filter.Expression] as AFNotificationTemplate;
					if (template != null) {
						return filter.AddFoundItems(items, ref pathToken, returnFoundItems,
							i => i.NotificationTemplate?.IsTypeOf(template) ?? false);
					} else {
						// Definitely no types to match!
						return new List<AFAnalysisTemplate>();
					}
				}
			case AFPathFilterType.Category:
				// An empty category expression matches templates whose category string is empty.
				if (String.IsNullOrEmpty(filter.Expression)) {
					return filter.AddFoundItems(items, ref pathToken, returnFoundItems,
						i => String.IsNullOrEmpty(i.CategoriesString));
				} else {
					AFCategory filterCategory = Database?.AnalysisCategories[filter.Expression];
					if (filterCategory != null) {
						// Matching uses the category's canonical match name, not the raw filter
						// expression, so lookup and compare agree.
						string catName = AFCategory.GetCategoryMatchName(filterCategory.Name);
						return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => AFCategory.IsMatch(catName, i.CategoriesString, false));
					} else {
						// Definitely no matches!
						return new List<AFAnalysisTemplate>();
					}
				}
			}
			return base.FindItemsInCollection(items, ref pathToken, filter, returnFoundItems, relativeFrom);
		}

		/// <summary>
		/// Inserts an <see cref="AFAnalysisTemplate"/> into this collection's internal list.
		/// </summary>
		/// <param name="list">The holding collection page.</param>
		/// <param name="index">The zero-vased numeric position in the group of items where the new item is to be inserted.</param>
		/// <param name="item">The <see cref="AFAnalysisTemplate"/> object being inserted.</param>
		/// <param name="mode">Flags for setting event related options.</param>
		/// <param name="refType"><see cref="AFReferenceType"/> under which <paramref name="item"/> was created.
		/// Allows for creation of reference types.</param>
		internal override void InsertItem(IAFCollectionPage<AFAnalysisTemplate> list, Int32 index, AFAnalysisTemplate item, int mode, AFReferenceType refType = null)
		{
			// In a database collection an item already present is not inserted twice; the rest of
			// the method still runs.
			AFDatabase db = ParentObject as AFDatabase;
			if (db == null || !db.AnalysisTemplates.Contains(item))
				base.InsertItem(list, index, item, mode, refType);

			// InLoad inserts come from the loading path and must not cascade; only user-driven
			// inserts mirror into the other collection.
			if (!((AFCollectionMode)mode).IsFlagSet(AFCollectionMode.InLoad) && item != null) // true when called DIRECTLY by a user, doesn't apply to the loading mechanism
			{
				// Mirrored inserts carry InLoad so the other collection does not mirror back and
				// recurse; RaiseEvents is kept only if the caller asked for it.
				AFCollectionMode setMode = AFCollectionMode.InLoad;
				if (((AFCollectionMode)mode).IsFlagSet(AFCollectionMode.RaiseEvents)) setMode |= AFCollectionMode.RaiseEvents;
				
				if (db != null)  { // If we are attached to an AFDatabase object
					// Only mirrors into the target's collection when it is already loaded; an
					// unloaded one will get the item when it loads.
					if (item.Target != null && item.Target.IsAnalysisTemplatesLoaded) { // Set in both analysis template collections
						item.Target.AnalysisTemplates.AddItem(item, setMode, null);
						return;
					}
				} else {				// If we are attached to an AFElementTemplate object
					AFElementTemplate elemTemplate = ParentObject as AFElementTemplate;
					if (elemTemplate != null)	{ // Should be an ElementTemplate child
						if (item.Target == null) {
							// The item is checked out before its target is set, as SetTarget
							// changes it.
							item.AutoCheckOut(null, false, true, true, true);// Need to check out CASE before making any changes
							item.SetTarget(elemTemplate, null, false);
						} else if (!elemTemplate.Equals(item.Target)) {
							// A template bound to a different element template cannot be added
							// here.
							throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_TARGET_ALREADY_SET, item.FriendlyName(elemTemplate, true), elemTemplate.FriendlyName(true, false)));
						}

						// Keeps the database collection in step with the element template's
						// collection.
						if (Database != null && !Database.AnalysisTemplates.Contains(item))
							Database.AnalysisTemplates.AddItem(item, setMode, null);
					}
				}

			}
		}

		protected override bool RemoveItem(int page, AFAnalysisTemplate item, int mode)
		{
			bool ret = base.RemoveItem(page, item, mode);
			// Target is read after the base removal; the target's own removal is skipped during
			// loads so unloading does not alter the element template.
			AFElementTemplate target = item?.GetTarget(true);

			if (!((AFCollectionMode)mode).IsFlagSet(AFCollectionMode.InLoad) && target != null) {
				target.RemoveAnalysisTemplate(item, null, false);
			}

			return ret;
		}


		/// <summary>
		/// Clears all items from the collection.
		/// </summary>
		/// <param name="page">The page index to clear items from.</param>
		/// <param name="inUnload">True, if items being removed due to an Unload.</param>
		/// <param name="keepNewItems">True, if new items are to be preserved.</param>
		protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
		{
			// Unloads and user-defined collections (such as Find results) only clear the list;
			// other clears delete from the database.
			if (inUnload || this.IsUserDefined) // Don't modify AF database if unloading or non-UserDefined such as Find() collections
				base.ClearItems(page, inUnload, keepNewItems);
			else {
				var evtInit = inUnload ? false : InitEventItems(); // don't raise events if unloading all items
				try {
					var items = new List<AFAnalysisTemplate>();
					foreach (AFAnalysisTemplate item in this) {
						// Items the user cannot delete are left in place because they would not
						// reload correctly.
						if (item.Security.CanDelete)	// don't delete items without rights, they can't reload correctly
							items.Add(item);
					}

					if (items.Count > 0) {
						// Versioning events are emitted only when a parent exists; otherwise
						// RemoveItem raises the events itself.
						var EmitVersioningEvents = (this.ParentObject != null);
						var mode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, !EmitVersioningEvents, inUnload);
						foreach (var item in items) {
							RemoveItem(page, item, (int)mode);
						}

						if (EmitVersioningEvents) {
							// One SubObjectRefresh on the parent replaces per-item versioning
							// events for the whole clear.
							bool autoCheckIn = !this.NoAutoCheckOut && (this.IsRefCollection || this.IsSubCollection);
							ParentObject.AddSubObjectChangedEvent(AFChangeAction.SubObjectRefresh, ItemIdentity, Guid.Empty, ParentObject.ID, autoCheckIn);
						}
					}
				} finally {
					RaiseEventItems(evtInit);
				}
			}
		}

		/// <summary>
		/// Removes an AnalysisTemplate from the master collection but otherwise
		/// does not make ANY changes to this <see cref="AFAnalysisTemplate"/> object.
		/// </summary>
		/// <param name="analysisTemplate">The <see cref="AFAnalysisTemplate"/> object to be removed.</param>
		/// <remarks>
		/// This method removes an <see cref="AFAnalysisTemplate"/> object from all of the child collections in the
		/// <see cref="AFDatabase"/>. but leaves the parent to be saved after changes are made.
		/// </remarks>
		/// <exception cref="AFException">Thrown if serious errors are detected in client cache or on the server.</exception>
		/// <exception cref="AFInvalidObjectException">Thrown if the collection source object does not exist anymore on the server.</exception>
		/// <exception cref="AFNotSupportedException">Thrown if the object is not C/O'd or the collection is a read-only collection.</exception>
		/// <exception cref="UnauthorizedAccessException">Thrown if the user lacks rights to remove the AnalysisTemplate.</exception>
		/// <rank>1</rank>
		internal void RemoveOnlyInternal(AFAnalysisTemplate analysisTemplate)
		{
			// InLoad stops RemoveItem from also removing the template from its target.
			AFCollectionMode mode = AFCollectionMode.InLoad | AFCollectionMode.Loaded;
			mode = SetReferenceMode(mode); // use IsReference in this call ONLY
			RemoveItem(-1, analysisTemplate, (int)mode);
		}

		System.Collections.IEnumerator IAFTargetedCollection.GetEnumerator(bool loadFirstPageFromServer, bool inLoad)
		{
			return GetEnumerator(loadFirstPageFromServer, inLoad);
		}

		/// <summary>
		/// Intentionally does nothing for this collection.
		/// </summary>
		void IAFTargetedCollection.RemoveOnlyInternal(IAFTargetedObject item)
		{
		}

		bool IAFList.Contains(string name)
		{
			return Contains(name);
		}

		#endregion
	}
}
