using System;
using System.Collections.Generic;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF
{
	/// <summary>
	/// Represents an unnamed <see cref="AFCollection{T}"/> that accepts duplicates.
	/// </summary>
	/// <typeparam name="T">
	/// The object type.
	/// </typeparam>
	/// <remarks>
	/// See <see cref="IList{T}"/> documentation at MSDN for information on common collection APIs.
	/// </remarks>
	public class AFCollectionList<T> : AFCollection<T> where T : AFObject
	{

		#region Constructors

		/// <summary>
		/// Initializes a new instance of AFCollectionList.
		/// </summary>
		public AFCollectionList()
			: this(AFIdentity.CollectionList, AFIdentity.Unknown, AFCollectionType.NoAutoCheckOutUserDefined, parent: null)
		{}

		/// <summary>
		/// Initializes a new instance of AFCollectionList.
		/// </summary>
		/// <param name="parent">The parent object.</param>
		public AFCollectionList(AFObject parent)
			: this(AFIdentity.CollectionList, AFIdentity.Unknown, AFCollectionType.NoAutoCheckOutUserDefined, parent)
		{}

		/// <summary>
		/// Initializes a new instance of AFCollectionList.
		/// </summary>
		/// <param name="itemIdentity">Element type. By default, type of T.</param>
		public AFCollectionList(AFIdentity itemIdentity)
			: this(AFIdentity.CollectionList, itemIdentity, AFCollectionType.NoAutoCheckOutUserDefined, parent: null)
		{}

		/// <summary>
		/// Initializes a new instance of AFCollectionList.
		/// </summary>
		/// <param name="itemIdentity">Element type. By default, type of T.</param>
		/// <param name="parent">The parent object.</param>
		public AFCollectionList(AFIdentity itemIdentity, AFObject parent)
			: this(AFIdentity.CollectionList, itemIdentity, AFCollectionType.NoAutoCheckOutUserDefined, parent)
		{}

		/// <summary>
		/// Defaults to the identity mapped from T. The constructors overwrite it only when given a
		/// known identity.
		/// </summary>
		private AFIdentity _itemIdentity = AFObject.TypeToIdentity(typeof(T));

		/// <summary>
		/// AllowDuplicateIDs is always added, so the same object may appear more than once in this
		/// list.
		/// </summary>
		internal AFCollectionList(AFIdentity identity, AFIdentity itemIdentity, AFCollectionType collectionType, AFObject parent)
			: base(identity, collectionType | AFCollectionType.AllowDuplicateIDs, parent)
		{
			// AFIdentity.Unknown means "use the identity derived from T".
			if (itemIdentity != AFIdentity.Unknown)
				_itemIdentity = itemIdentity;
		}

		/// <summary>
		/// Initializes a new instance of AFCollectionList.
		/// </summary>
		/// <param name="items">An initial collection of items. Cannot be null.</param>
		public AFCollectionList(IEnumerable<T> items)
			: this(AFIdentity.CollectionList, AFIdentity.Unknown, items, parent: null)
		{}

		/// <summary>
		/// Initializes a new instance of AFCollectionList.
		/// </summary>
		/// <param name="itemIdentity">Element type. By default, type of T.</param>
		/// <param name="items">An initial collection of items. Cannot be null.</param>
		public AFCollectionList(AFIdentity itemIdentity, IEnumerable<T> items)
			: this(AFIdentity.CollectionList, itemIdentity, items, parent: null)
		{}

		/// <summary>
		/// Null and deleted items from the source are skipped, not added. A null source gives an
		/// empty list.
		/// </summary>
		internal AFCollectionList(AFIdentity identity, AFIdentity itemIdentity, IEnumerable<T> items, AFObject parent)
			: this(identity, itemIdentity, AFCollectionType.NoAutoCheckOutUserDefined, parent)
		{
			// The public constructors document items as required, but a null value is accepted
			// here.
			if (items != null)
			{
				// Each item goes through Add, so the read-only and duplicate checks apply to every
				// item.
				foreach (T item in items)
				{
					if (item != null && !item.IsDeleted)
						Add(item);
				}
			}
		}

		/// <summary>
		/// Loads a reference collection from server headers instead of from object instances.
		/// </summary>
		internal AFCollectionList(AFIdentity itemIdentity, AFObject parent, OSIsoft.AF.Service.IdcObjectHeader[] headers)
			: this(itemIdentity, AFCollectionType.NoAutoCheckOutUserDefinedRefCollection, parent, headers)
		{ }

		/// <summary>
		/// The item identity must be set before Load, because created items depend on ItemIdentity.
		/// </summary>
		internal AFCollectionList(AFIdentity itemIdentity, AFCollectionType collectionType, AFObject parent, OSIsoft.AF.Service.IdcObjectHeader[] headers)
			: base(AFIdentity.CollectionList, collectionType | AFCollectionType.AllowDuplicateIDs, parent)
		{
			if (itemIdentity != AFIdentity.Unknown)
				_itemIdentity = itemIdentity;

			// Items are built from the given headers as part of construction.
			Load(0, 0, true, true, false, headers);
		}

		#endregion

		#region Public Members

		/// <summary>
		/// Returns the identity of the items in the collection.
		/// </summary>
		/// <value>
		/// The identity of the items in the collection.
		/// </value>
		/// <remarks>
		/// You must override this if the item type is not generic. This overriden
		/// function must correctly identify your type.
		/// </remarks>
		public override AFIdentity ItemIdentity
		{
			// This is either the identity derived from T or the one passed to the constructor.
			get { return _itemIdentity; }
		}

		/// <summary>
		/// Returns a read-only copy of this collection.
		/// </summary>
		/// <returns>
		/// The read-only collection.
		/// </returns>
		public IList<T> AsReadOnly()
		{
			// Returns the base collection's read-only form.
			return BaseAsReadOnly();
		}

		#endregion

		#region IList<T> Members

		/// <summary>
		/// Adds the elements of the specified collection to the end of the ElementCollection
		/// </summary>
		/// <param name="collection">The collection whose elements should be added to the end of the collection.</param>
		public void AddRange(IEnumerable<T> collection)
		{
			// Read-only is checked before null, so a null argument on a read-only list reports
			// NotSupportedException.
			if (IsReadOnly)
				throw new NotSupportedException(OSIsoft.AF.Properties.Resources.ERR_COLLECTION_READONLY);

			// A null collection throws. Null items inside it are still passed to Add.
			if (collection == null)
				throw new ArgumentNullException("collection");

			// Items are added one at a time. If an Add throws, the items already added stay in the
			// list.
			foreach (T item in collection)
				Add(item);
		}

		/// <summary>
		/// Inserts an element into the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which item should be inserted.</param>
		/// <param name="item">The object to insert. The value can be null for reference.</param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// index is less than 0. -or- index is greater than Count.
		/// </exception>
		/// <exception cref="InvalidOperationException">Collection is ReadOnly.</exception>
		/// <remarks>
		/// When the object is contained in another AFCollectionElement, the object will be
		/// moved to the new collection instead of being used cross the collection.
		/// </remarks>
		public void Insert(Int32 index, T item)
		{
			// Simple pass through
			((IList<T>)this).Insert(index, item);
		}

		#endregion IList<T> Members

		#region Internal Methods

		/// <summary>
		/// Create a new and load the item without searching for the item from the collection
		/// </summary>
		/// <param name="data">The service object data</param>
		/// <param name="header">The object header</param>
		/// <returns>The new object</returns>
		internal override T CreateLoadItem(OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header)
		{
			// Items are created directly from the service data, with no lookup of an existing item
			// in the collection.
			return DefaultCreateLoadItem(data, header);
		}

		#endregion
	}

	/// <summary>
	/// <para>Represents a named <see cref="AFNamedCollection{T}"/> that accepts duplicates.</para>
	/// </summary>
	/// <typeparam name="T">
	/// The object type.
	/// </typeparam>
	/// <remarks>
	/// <para>See <see cref="IList{T}"/> documentation at MSDN for information on common collection APIs.</para>
	/// </remarks>
	public class AFNamedCollectionList<T> : AFNamedCollection<T> where T : AFObject, IAFNamedObject
	{
		/// <summary>
		/// The database of the object the list was made for (its parent), or null.
		/// </summary>
		public AFDatabase Database => MyDatabase;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of AFNamedCollectionList.
		/// </summary>
		public AFNamedCollectionList() : this(AFIdentity.NamedCollectionList, AFIdentity.Unknown, AFCollectionType.NoAutoCheckOutUserDefined, parent: null)
		{}

		/// <summary>
		/// Initializes a new instance of AFNamedCollectionList.
		/// </summary>
		/// <param name="parent">The parent object.</param>
		public AFNamedCollectionList(AFObject parent) : this(AFIdentity.NamedCollectionList, AFIdentity.Unknown, AFCollectionType.NoAutoCheckOutUserDefined, parent)
		{}

		/// <summary>
		/// Initializes a new instance of AFNamedCollectionList.
		/// </summary>
		/// <param name="itemIdentity">Element type. By default, type of T.</param>
		public AFNamedCollectionList(AFIdentity itemIdentity)
			: this(AFIdentity.NamedCollectionList, itemIdentity, AFCollectionType.NoAutoCheckOutUserDefined, parent: null)
		{}

		/// <summary>
		/// Initializes a new instance of AFNamedCollectionList.
		/// </summary>
		/// <param name="itemIdentity">Element type. By default, type of T.</param>
		/// <param name="parent">The parent object.</param>
		public AFNamedCollectionList(AFIdentity itemIdentity, AFObject parent)
			: this(AFIdentity.NamedCollectionList, itemIdentity, AFCollectionType.NoAutoCheckOutUserDefined, parent)
		{}

		/// <summary>
		/// Defaults to the identity mapped from T. AFTime.MaxValue below means no query date was
		/// fixed.
		/// </summary>
		private AFIdentity _itemIdentity = AFObject.TypeToIdentity(typeof(T));
		/// <summary>
		/// MaxValue is the marker for "not set", so QueryDate falls back to the base value.
		/// </summary>
		private AFTime _queryDate = AFTime.MaxValue;

		/// <summary>
		/// Duplicate names and duplicate IDs are both allowed, so CheckDuplicateItem skips the name
		/// check for user-defined lists.
		/// </summary>
		internal AFNamedCollectionList(AFIdentity identity, AFIdentity itemIdentity, AFCollectionType collectionType, AFObject parent)
			: base(identity, collectionType | AFCollectionType.AllowDuplicateNames | AFCollectionType.AllowDuplicateIDs, parent)
		{
			if (itemIdentity != AFIdentity.Unknown)
				_itemIdentity = itemIdentity;
		}

		/// <summary>
		/// Initializes a new instance of AFNamedCollectionList.
		/// </summary>
		/// <param name="items">An initial collection of items. Cannot be null.</param>
		public AFNamedCollectionList(IEnumerable<T> items) : this(AFIdentity.NamedCollectionList, AFIdentity.Unknown, AFCollectionType.NoAutoCheckOutUserDefined, items, parent: null)
		{}

		/// <summary>
		/// A convenience overload that takes the item identity and collection type with the items.
		/// </summary>
		internal AFNamedCollectionList(AFIdentity itemIdentity, AFCollectionType collectionType, IEnumerable<T> items, AFObject parent = null)
			: this(AFIdentity.NamedCollectionList, itemIdentity, collectionType, items, parent)
		{}

		/// <summary>
		/// Initializes a new instance of AFNamedCollectionList.
		/// </summary>
		/// <param name="itemIdentity">Element type. By default, type of T.</param>
		/// <param name="items">An initial collection of items. Cannot be null.</param>
		public AFNamedCollectionList(AFIdentity itemIdentity, IEnumerable<T> items)
			: this(AFIdentity.NamedCollectionList, itemIdentity, AFCollectionType.NoAutoCheckOutUserDefined, items, parent: null)
		{}

		/// <summary>
		/// Null and deleted items in the source are skipped. A null source gives an empty list.
		/// </summary>
		internal AFNamedCollectionList(AFIdentity identity, AFIdentity itemIdentity, AFCollectionType collectionType, IEnumerable<T> items, AFObject parent)
			: this(identity, itemIdentity, collectionType, parent)
		{
			if (items != null)
			{
				foreach (T item in items)
				{
					// Deleted items are left out so that the list starts with live objects only.
					if (item != null && !item.IsDeleted)
						Add(item);
				}
			}
		}

		/// <summary>
		/// Loads a reference collection from server headers.
		/// </summary>
		internal AFNamedCollectionList(AFIdentity itemIdentity, AFObject parent, OSIsoft.AF.Service.IdcObjectHeader[] headers)
			: this(itemIdentity, AFCollectionType.NoAutoCheckOutUserDefinedRefCollection, parent, headers)
		{ }

		/// <summary>
		/// The query date is taken from the parent, so the loaded items match the parent's point in
		/// time.
		/// </summary>
		internal AFNamedCollectionList(AFIdentity itemIdentity, AFCollectionType collectionType, AFObject parent, OSIsoft.AF.Service.IdcObjectHeader[] headers)
			: this(itemIdentity, collectionType, parent, headers, AFVersion.GetQueryDate(parent))
		{ }

		/// <summary>
		/// The identity and query date are set before Load, because the items created during Load
		/// read them.
		/// </summary>
		internal AFNamedCollectionList(AFIdentity itemIdentity, AFCollectionType collectionType, AFObject parent, OSIsoft.AF.Service.IdcObjectHeader[] headers, AFTime queryDate)
			: base(AFIdentity.NamedCollectionList, collectionType | AFCollectionType.AllowDuplicateNames | AFCollectionType.AllowDuplicateIDs, parent)
		{
			// Initialize the ItemIdentity; a search result's identity names the list, its items are of T.
			if (itemIdentity != AFIdentity.Unknown && itemIdentity != AFIdentity.SearchResult && itemIdentity != AFIdentity.EventFrameSearchResult)
				_itemIdentity = itemIdentity;

			// Remember the query date so that the individual time series can query the data with the same query date.
			_queryDate = queryDate;

			// Load
			Load(0, 0, true, true, false, headers);
		}

		/// <summary>
		/// Builds the list from already retrieved object data instead of from headers.
		/// </summary>
		internal AFNamedCollectionList(AFIdentity itemIdentity, AFCollectionType collectionType, AFObject parent, OSIsoft.AF.Service.IdcObjectData[] objectData, AFTime queryDate)
			: base(AFIdentity.NamedCollectionList, collectionType | AFCollectionType.AllowDuplicateNames | AFCollectionType.AllowDuplicateIDs, parent)
		{
			// Initialize the ItemIdentity
			if (itemIdentity != AFIdentity.Unknown)
				_itemIdentity = itemIdentity;

			// Remember the query date so that the individual time series can query the data with the same query date.
			_queryDate = queryDate;

			// Load
			LoadCheckedOutItems(objectData);
		}

		#endregion

		#region Public Members

		/// <summary>
		/// Returns the identity of the items in the collection.
		/// </summary>
		/// <value>
		/// The identity of the items in the collection.
		/// </value>
		/// <remarks>
		/// You must override this if the item type is not generic. This overriden 
		/// function must correctly identify your type.
		/// </remarks>
		public override AFIdentity ItemIdentity
		{
			// This is either the identity derived from T or the one passed to the constructor.
			get { return _itemIdentity; }
		}


		/// <summary>
		/// Returns a read-only copy of this collection.
		/// </summary>
		/// <returns>
		/// The read-only collection.
		/// </returns>
		public IList<T> AsReadOnly()
		{
			// Returns the base collection's read-only form.
			return BaseAsReadOnly();
		}


		#endregion

		#region IList<T> Members

		/// <summary>
		/// Adds the elements of the specified collection to the end of the ElementCollection
		/// </summary>
		/// <param name="collection">The collection whose elements should be added to the end of the collection.</param>
		public void AddRange(IEnumerable<T> collection)
		{
			// Read-only is checked before null, so a null argument on a read-only list reports
			// NotSupportedException.
			if (IsReadOnly)
				throw new NotSupportedException(OSIsoft.AF.Properties.Resources.ERR_COLLECTION_READONLY);

			// A null collection throws. Null items inside it are still passed to Add.
			if (collection == null)
				throw new ArgumentNullException("collection");

			// Items are added one at a time. A duplicate-name failure partway through leaves the
			// earlier items added.
			foreach (T item in collection)
				Add(item);
		}

		/// <summary>
		/// Inserts an element into the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which item should be inserted.</param>
		/// <param name="item">The object to insert. The value can be null for reference.</param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// index is less than 0. -or- index is greater than Count.
		/// </exception>
		/// <exception cref="InvalidOperationException">Collection is ReadOnly.</exception>
		/// <remarks>
		/// When the object is contained in another AFCollectionElement, the object will be
		/// moved to the new collection instead of being used cross the collection.
		/// </remarks>
		public void Insert(int index, T item)
		{
			// Simple pass through
			((IList<T>)this).Insert(index, item);
		}

		#endregion IList<T> Members


		#region Internal Methods

		/// <summary>
		/// Create a new and load the item without searching for the item from the collection
		/// </summary>
		/// <param name="data">The service object data</param>
		/// <param name="header">The object header</param>
		/// <returns>The new object</returns>
		internal override T CreateLoadItem(OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header)
		{
			// Items are created directly from the service data, with no lookup of an existing item
			// in the collection.
			return DefaultCreateLoadItem(data, header);
		}

		internal override AFTime QueryDate
		{
			// A query date fixed at construction wins. Otherwise the base query date is used.
			get
			{
				// Any value below MaxValue counts as set.
				if (_queryDate < AFTime.MaxValue)
					return _queryDate;

				return base.QueryDate;
			}
		}

		#endregion
	}

	#region Client side only - Union Join Storage
	/// <summary>
	/// The class manages the changes in loaded item list 
	/// </summary>
	/// <typeparam name="T">The strongly typed object type</typeparam>
	internal class LoadedItemList<T> where T : AFObject
	{
		/// <summary>
		/// Construct the list with a collection of item enumerator
		/// </summary>
		/// <param name="enumerator">The item enumerator</param>
		public LoadedItemList(IEnumerator<T> enumerator)
			: this(enumerator, AFIdentity.Unknown)
		{ }

		/// <summary>
		/// Construct the list with a collection of item enumerator
		/// </summary>
		/// <param name="enumerator">The item enumerator</param>
		/// <param name="filterIdentity">Applying the filter to the enumerator</param>
		public LoadedItemList(IEnumerator<T> enumerator, AFIdentity filterIdentity)
		{
			// Builds the original ID set, limited to one identity when a filter is given. Guid
			// keys must be unique, or Add throws ArgumentException.
			_filterIdentity = filterIdentity;
			// _newItemDict holds IDs seen after construction. _orgItemDict holds original IDs not
			// yet seen again.
			_newItemDict = new Dictionary<Guid, AFIdentity>();
			_orgItemDict = new Dictionary<Guid, AFIdentity>();

			if (enumerator != null)
			{
				while (enumerator.MoveNext())
				{
					T item = enumerator.Current;
					if (item != null)
					{
						// Items whose identity does not match the filter are ignored, so they
						// never produce events.
						if (filterIdentity == AFIdentity.Unknown || filterIdentity == item.Identity)
							_orgItemDict.Add(item.ID, item.Identity);
					}
				}
			}
		}
		/// <summary>
		/// Add a new item if not already in the list
		/// </summary>
		/// <param name="newItem">The item to be added</param>
		public void Add(T newItem)
		{
			// A null item is ignored instead of throwing.
			if (newItem != null)
				Add(newItem.ID, newItem.Identity);
		}

		/// <summary>
		/// Add a new item if not already in the list
		/// </summary>
		/// <param name="ID">The ID of the item to be added</param>
		/// <param name="identity">The identity of the item</param>
		public void Add(Guid ID, AFIdentity identity)
		{
			// Ignore if the ID specified is empty
			if (ID != Guid.Empty)
			{
				// Filtered-out identities are ignored, as in the constructor.
				if (_filterIdentity == AFIdentity.Unknown || _filterIdentity == identity)
				{
					// Seeing an original ID again removes it from the candidates for deletion. An
					// ID that was never original is recorded as new. Adding the same new ID twice
					// keeps a single entry.
					if (_orgItemDict.ContainsKey(ID))
						_orgItemDict.Remove(ID);
					else
						_newItemDict[ID] = identity;
				}
			}
		}

		/// <summary>
		/// Remove an item from the new item dictionary if available
		/// </summary>
		/// <param name="ID">The item ID to be removed</param>
		/// <remarks>This method does nothing if the specified ID item is not in the new item list</remarks>
		public void Remove(Guid ID)
		{
			// Only new IDs are affected. Original IDs are not touched here.
			if (_newItemDict.ContainsKey(ID))
				_newItemDict.Remove(ID);
		}

		/// <summary>
		/// Get the added item IDs
		/// </summary>
		public IEnumerable<Guid> AddedIDs
		{
			// These are IDs added since construction that were not among the originals.
			get { return _newItemDict.Keys; }
		}

		/// <summary>
		/// Get the deleted item IDs
		/// </summary>
		public IEnumerable<Guid> DeletedIDs
		{
			// These are original IDs that were never added back, which is taken to mean they were
			// removed.
			get { return _orgItemDict.Keys; }
		}

		/// <summary>
		/// Raise the events
		/// </summary>
		/// <param name="parent">The parent object to be raised on</param>
		public void RaiseEvents(AFObject parent)
		{
			// With no parent there is nowhere to queue the events, so they are dropped.
			if (parent == null)
				return;

			// Removal events are queued before add events.
			foreach (var item in _orgItemDict)
				parent.AddSubObjectChangedEvent(AFChangeAction.SubObjectRemove, item.Value, item.Key, parent.ID, false);

			foreach (var item in _newItemDict)
				parent.AddSubObjectChangedEvent(AFChangeAction.SubObjectAdd, item.Value, item.Key, parent.ID, false);
		}

		private AFIdentity _filterIdentity;
		private Dictionary<Guid, AFIdentity> _orgItemDict;
		private Dictionary<Guid, AFIdentity> _newItemDict;
	}
	#endregion
}
