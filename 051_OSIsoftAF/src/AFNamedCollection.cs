using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.Support;
using OSIsoft.AF.Properties;

namespace OSIsoft.AF
{
	/// <summary>
	/// An abstract type which defines common APIs for named collections.
	/// </summary>
	/// <typeparam name="T">The strongly typed element type of the collection.</typeparam>
	public abstract class AFNamedCollection<T> : AFCollection<T>, IAFNamedCollection<T>
		where T : AFObject, IAFNamedObject
	{
		#region Constructors

		/// <summary>
		/// The collection type always gains the NamedCollection flag, and the backing storage is
		/// chosen from the caller's flags before that flag is added.
		/// </summary>
		internal AFNamedCollection(AFIdentity identity, AFCollectionType collectionType, AFObject parent)
			: base(identity, collectionType | AFCollectionType.NamedCollection, parent, CreateCollection(collectionType))
		{}

		/// <summary>
		/// The storage is picked once, at construction. A paged storage is needed for LoadPage to
		/// find items that are not in the loaded set.
		/// </summary>
		private static IAFNameIndexedCollection<T> CreateCollection(AFCollectionType collectionType)
		{
			if (collectionType.IsFlagSet(AFCollectionType.PagedCollection))
				return new Support.AFPagedNameIndexedCollection<T>(collectionType);
			else
				return new Support.AFNameIndexedCollection<T>(collectionType);
		}

		#endregion

		#region Getting An Item

		/// <summary>
		/// Gets an element from the collection.
		/// </summary>
		/// <param name="name">The name of the element to get.</param>
		/// <returns>The element.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="name"/> is either a null reference or Nothing.</exception>
		/// <remarks>
		/// The name can contain an AF object path for navigation
		/// </remarks>
		public T this[string name]
		{
			// Lookups through the indexer may resolve a path in the name. For a user-defined
			// collection, only local storage is searched.
			get { return GetItemTyped(name, false, true, IsUserDefined); }
		}

		/// <summary>
		/// Tests whether a element with a particular name exists in the collection.
		/// </summary>
		/// <param name="name">The name of the element.</param>
		/// <returns>True if an element with the name exists. False if there is no element by the specified name.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="name"/> is either a null reference or Nothing.</exception>
		/// <remarks>
		/// The name can contain an AF object path for navigation
		/// </remarks>
		public bool Contains(string name)
		{
			// For a user-defined collection, IsUserDefined is passed as inLoad, so no load from
			// the server happens. Otherwise a missing name can trigger a load.
			return ContainsItem(name, IsUserDefined);
		}

		/// <summary>
		/// Removes an element from the collection.
		/// </summary>
		/// <param name="name">The name of the element to remove.</param>
		/// <returns>True if the element is successfully removed. False if element was not found.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="name"/> is either a null reference or Nothing.</exception>
		public bool Remove(string name)
		{
			// Whitespace-only names are not rejected here. They trim to empty in GetItemTyped,
			// which returns null, and base.Remove then receives null.
			if (String.IsNullOrEmpty(name))
				throw new ArgumentNullException("name");

			// Deleted items are not matched, and path navigation is off, so only a direct child
			// with this name can be removed.
			T item = GetItemTyped(name, false, false, IsUserDefined);
			return base.Remove(item);
		}

		/// <summary>
		/// Load a page of items from AF when the collection is in Paging mode
		/// </summary>
		/// <param name="name">Specify the optional name of a search anchor to be used when retrieving the page</param>
		/// <param name="listPage">Returns the collection page that contains the result</param>
		/// <returns>The total number of items in the collection. A negative value implies failure</returns>
		internal virtual int LoadPage(string name, out IAFCollectionPage<T> listPage)
		{
			// The out value must be set on every path. Callers test only the return value, and a
			// negative result means no page was loaded.
			listPage = null;
			return -1; // This implies that not supported
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Getting an item 
		/// </summary>
		/// <param name="name">The item name</param>
		/// <param name="returnDeletedItems">Return a deleted item</param>
		/// <param name="handlePathInName">Handle AF Path In Name</param>
		/// <param name="inLoad">Return an item only from the local storage</param>
		/// <returns>The item</returns>
		protected override AFObject GetItem(string name, bool returnDeletedItems, bool handlePathInName, bool inLoad)
		{
			AFObject item = null;

			item = GetItemTyped(name, returnDeletedItems, handlePathInName, inLoad);

			return (AFObject)item;
		}

		/// <summary>
		/// Get an object by its name
		/// </summary>
		/// <param name="name">The name of the object</param>
		/// <param name="returnDeletedItems">Specify if the method can return deleted objects</param>
		/// <param name="item">Return the object</param>
		/// <returns><c>True</c> if the object is found. <c>False</c> otherwise.</returns>
		private bool TryGetItem(string name, bool returnDeletedItems, out T item)
		{
			return NameStorage.TryGetItem(name, returnDeletedItems, out item);
		}

		/// <summary>
		/// Get a strongly typed object by its name
		/// </summary>
		/// <param name="name">The name of the object</param>
		/// <param name="returnDeletedItems">Specify if the method can return deleted objects</param>
		/// <param name="handlePathInName">Handle AF Path In Name</param>
		/// <param name="inLoad">Specify if the method can return the objects from the local storage only</param>
		/// <returns>The object</returns>
		internal virtual T GetItemTyped(string name, bool returnDeletedItems, bool handlePathInName, bool inLoad)
		{
			// Trimming first means "  A " and "A" find the same item. A null or blank name returns
			// null instead of throwing.
			name = AFSupport.TrimString(name);

			if (string.IsNullOrEmpty(name))
				return null;

			// User defined collection - look in the local storage only
			if (IsUserDefined)
			{
				// User-defined collections have no server source, so a miss in local storage is
				// final.
				T o;
				if (TryGetItem(name, returnDeletedItems, out o))
					return o;

				return null;
			}

			// Is this event queueing required
			bool hasEventItems = InitEventItems();

			// The finally block raises any events queued by the loads below, even when a load
			// throws.
			try
			{
				// Load the collection if necessary. The local storage could have been cleared out due to CheckIn.
				if (!inLoad && !IsPartiallyLoaded)
					Load();

				// Item found and the storage is complete
				T o;
				// This first probe covers a fully loaded collection. It also covers a partial one
				// that already holds the item.
				if (TryGetItem(name, returnDeletedItems, out o))
					return o;

				// Reload if necessary
				if (!inLoad && IsPartiallyLoaded && Load())
				{
					// Load returning true is taken to mean the storage changed, so the name is
					// probed again.
					if (TryGetItem(name, returnDeletedItems, out o))
						return o;
				}

				// Paging
				if (!inLoad && IsPaged)
				{
					IAFCollectionPage<T> page;
					// A page is requested only when the name is already a key, possibly with a
					// stale entry, or when paging is active. This avoids a server round trip for
					// every unknown name.
					if (NameStorage.ContainsKey(name) || IsPaging)
						lock (LockObject)
						{
							// LoadPage runs under LockObject so that concurrent lookups do not
							// load pages into the storage at the same time.
							if (LoadPage(name, out page) >= 0)
							{
								if (TryGetItem(name, returnDeletedItems, out o))
									return o;

								GC.KeepAlive(page); // For Code Analysis purpose
							}
						}
				}

				// Reaching here means the name was not found in local storage, after a reload, or
				// in a page.
				return null;
			}
			finally
			{
				RaiseEventItems(hasEventItems);
			}
		}

		/// <summary>
		/// Updating of the key(s) after the object's internally changed
		/// </summary>
		/// <param name="item">The item</param>
		protected override void UpdateKey(AFObject item)
		{
			// This is called after an item's name changed internally, so the name index keeps
			// pointing at the item under its new key.
			UpdateNameKey(item as T);
		}
		#endregion

		#region NamedObject

		/// <summary>
		/// Checks for duplicate items
		/// </summary>
		/// <param name="item">The item to check for</param>
		/// <returns><c>True</c> if the item has a duplicate name.</returns>
		protected override bool CheckDuplicateItem(T item)
		{
			// A null item is never treated as a duplicate at this level.
			if (item == null)
				return false;

			// The name check is skipped only for a user-defined collection that allows duplicate
			// names. Server-backed collections are always checked.
			if (!AllowDuplicateNames || !IsUserDefined)
			{
				// Blank names are left to the base check. Only a name with at least one non-space
				// character is expanded and checked.
				if ((string.IsNullOrEmpty(item.Name) ? String.Empty : item.Name.Trim()).Length > 0)
				{
					// Check the duplicate
					string name = item.Name;
					AF.Asset.AFBaseElement baseElement = item as AF.Asset.AFBaseElement;
					if (baseElement != null)
					{
						// Base elements expand their name against their template and this parent.
						// When that succeeds, the element is marked so that the name is resolved
						// later.
						if (baseElement.ExpandAndValidateName(baseElement.Template, this.ParentObject))
							baseElement.InResolveNameMode = true;

						name = baseElement.Name;
					}
					else
					{
						// Validation is off here, because CheckForDuplicateNames runs below
						// anyway. This avoids checking the name twice.
						name = ExpandAndValidateName(name, "name", false);
						// An ordinal compare is used, so even a change in letter case from
						// expansion is written back to the item.
						if (StringComparer.Ordinal.Compare(name, item.Name) != 0)
						{
							// force the name to be changed
							item.SetMyName(name, true, false, true);
						}
					}

					// The expanded name is checked, not the raw one, so a pattern that expands to
					// an existing name is caught.
					CheckForDuplicateNames(name);
				}
			}

			// The base check still runs after the name check, for example for ID duplicates.
			return base.CheckDuplicateItem(item);
		}

		/// <summary>
		/// Clear out the collection
		/// </summary>
		/// <param name="page">The storage page index. The negative value specifies the primary storage page.</param>
		/// <param name="inUnload">Specify if this is part of Unload operation</param>
		/// <param name="keepNewItems">Specify if the new items from the target page should be kept in order to preserve the uncommited changes</param>
		protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
		{
			// The base storage is cleared first. The name index is invalidated afterwards so that
			// it cannot refer to removed items.
			base.ClearItems(page, inUnload, keepNewItems);

			// In a server collection only primary-page changes affect names. A client-side
			// collection invalidates the index on every clear.
			if (page < 0 || !IsServerCollection)
			{
				// Invalidate the name index when we're changing the primary storage page
				NameStorage.InvalidateNameIndex();
			}
		}

		#endregion

		#region Internal Helper Methods.
		/// <summary>
		/// Accessor property to gain access to storage interface.
		/// </summary>
		internal IAFNameIndexedCollection<T> NameStorage
		{
			// The cast holds because the constructor always supplies an IAFNameIndexedCollection
			// storage.
			get { return (IAFNameIndexedCollection<T>)this.Storage; }
		}

		/// <summary>
		/// Returns the storage's result for rebuilding the name index when it is out of date.
		/// </summary>
		internal bool UpdateNameLookupIfNeeded()
		{
			return NameStorage.UpdateNameIndex();
		}

		/// <summary>
		/// The storage rekeys the item. The item's own name is not changed here.
		/// </summary>
		private void ChangeNameKey(T item, string newKey)
		{
			NameStorage.SetNameKey(item, newKey);
		}

		private void UpdateNameKey(T item)
		{
			NameStorage.UpdateNameKey(item);
		}

		/// <summary>
		/// Passing inLoad as false allows a load from the server. ContainsItem(name, true) checks
		/// local storage only.
		/// </summary>
		internal bool ContainsItem(string name, bool inLoad)
		{
			return (GetItemTyped(name, false, false, inLoad) != null);
		}

		internal void ChangeItemName(T item, string newName)
		{
			// Enumeration values may take an empty name. Any other item with a null or empty new
			// name throws.
			if (String.IsNullOrEmpty(newName) && !(item is OSIsoft.AF.Asset.AFEnumerationValue))
				throw new ArgumentNullException("newName");

			ChangeNameKey(item, newName);
		}

		/// <summary>
		/// The name is expanded with uniqueness applied before validation, so validation and the
		/// duplicate check see the final name.
		/// </summary>
		internal string ExpandAndValidateName(string name, string paramName = "name", bool validate = true)
		{
			name = ExpandUniqueName(name, paramName, true);

			if (validate)
				ValidateName(name, paramName);

			return name;
		}


		/// <summary>
		/// An empty name falls back to defaultName. For example, " " with default "Item" gives
		/// "Item", while " " with a null default throws ArgumentNullException.
		/// </summary>
		internal string ExpandUniqueName(string name, string paramName, string defaultName)
		{
			name = AFSupport.TrimString(name);

			if (defaultName != null && string.IsNullOrEmpty(name))
				name = AFSupport.TrimString(defaultName);

			if (String.IsNullOrEmpty(name))
				throw new ArgumentNullException(paramName);

			// This goes on to the ExpandUniqueName overload that takes a bool, with the trimmed,
			// non-empty name.
			return ExpandUniqueName(name, paramName, false);
		}

		internal void ValidateName(string name, string paramName = "name")
		{
			// Blocked characters are looked up by the collection's identity, not by the item's
			// identity.
			AFIdentity id = Identity;
			// Enumeration values inherit blocked characters from the enumeration set
			if (id == AFIdentity.EnumerationSet) id = AFIdentity.EnumerationValue;

			char[] blockedCharacters = AFNameSubstitution.GetBlockedCharacters(id);
			string reason;
			// Character rules are checked before the duplicate check. A name with a blocked
			// character fails with ArgumentException rather than a duplicate error.
			if (!OSIsoft.AF.AFObject.ValidateName(name, blockedCharacters, out reason))
				throw new ArgumentException(reason, paramName);

			// check duplicate name
			CheckForDuplicateNames(name);
		}

		/// <summary>
		/// This does nothing when the collection's own type flags allow duplicate names.
		/// </summary>
		private void CheckForDuplicateNames(string name)
		{
			if (!CollectionType.IsFlagSet(AFCollectionType.AllowDuplicateNames))
			{
				// A never-loaded collection is loaded first, so that the check sees existing
				// server items and not an empty store.
				if (this.NeverLoaded) Load();

				// This branch uses local storage only and excludes deleted items. The other branch
				// may go to the server through ContainsItem.
				if (AllowDuplicateNames)
				{
					T item;
					// Matching uses the name index key. A duplicate throws a non-retryable error,
					// because retrying cannot succeed.
					if (TryGetItem(name, false, out item))
						throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ALREADY_EXISTS, name)).SetNotRetryable();
				}
				else if (ContainsItem(name, false))
				{
					// The error is marked not retryable because the same name will collide again.
					throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ALREADY_EXISTS, name)).SetNotRetryable();
				}
			}
		}

		#endregion

	}
}
