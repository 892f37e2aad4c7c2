using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF
{
    /// <summary>
    /// The generic base of the AF collections (<see cref="AFNamedCollection{T}"/>,
    /// <see cref="AFCollectionList{T}"/> and the typed collections built on them).
    /// </summary>
    /// <typeparam name="T">The type of the objects held.</typeparam>
    /// <remarks>
    /// <para>A server collection loads its items from the PI System on first use, through
    /// <see cref="LoadObjects"/> which each collection overrides with its server call, and again
    /// after <see cref="AFCollection.ResetLastCollUpdate"/> marked it out of date. A user-defined
    /// collection only holds what is added to it.</para>
    /// <para>Every change goes through <see cref="InsertItem"/>, <see cref="RemoveItem"/>,
    /// <see cref="UpdateItem"/> and <see cref="ClearItems"/>, which the typed collections override
    /// to apply their rules. The mode passed along is a set of <see cref="AFCollectionMode"/> flags:
    /// a change made in load mode comes from the server and raises no change of its own, and a
    /// removal in full mode deletes an owned item while one in reference mode only unlinks it.</para>
    /// <para>A paged collection holds its items as pages of <see cref="PageSize"/> items and loads a
    /// page only when an item on it is asked for.</para>
    /// </remarks>
    [DebuggerDisplay("{Identity}, Count = {Storage.Count}")]
    public abstract class AFCollection<T> : AFCollection, IList<T>, IAFList, IAFPagedSource<T>
        where T : AFObject
    {
        #region Nested Types

        /// <summary>
        /// What is known of a loaded page: the name of its last item and how many items before it
        /// share that name. The next page is asked for after that name.
        /// </summary>
        internal sealed class AFPageInfo
        {
            internal AFPageInfo(string lastName, int lastDuplicateCount)
            {
                LastName = lastName;
                LastDuplicateCount = lastDuplicateCount;
            }

            internal string LastName { get; }

            internal int LastDuplicateCount { get; }
        }

        /// <summary>
        /// The items of a collection keyed by ID, used to find out which items were not matched
        /// by a new definition. A later item with the same ID replaces the earlier one.
        /// </summary>
        internal sealed class AFGuidDictionary : Dictionary<Guid, T>
        {
            /// <param name="collection">The collection whose items are taken.</param>
            /// <param name="loadedOnly">True to take only the items already loaded, without a load
            /// from the server.</param>
            internal AFGuidDictionary(AFCollection<T> collection, bool loadedOnly)
                : base(AFGuidEqualityComparer.Instance)
            {
                if (collection == null)
                    return;

                using (IEnumerator<T> enumerator = collection.GetEnumerator(!loadedOnly, loadedOnly))
                {
                    while (enumerator.MoveNext())
                    {
                        T item = enumerator.Current;
                        if (item != null)
                            this[item.ID] = item;
                    }
                }
            }
        }

        #endregion

        #region Constructors

        internal AFCollection(AFIdentity identity, AFCollectionType collectionType, AFObject parent)
            : this(identity, collectionType, parent, CreateStorage(collectionType))
        { }

        internal AFCollection(AFIdentity identity, AFCollectionType collectionType, AFObject parent, IAFIndexedCollection<T> storage)
            : base(identity, collectionType, parent)
        {
            _storage = storage ?? CreateStorage(collectionType);
            (_storage as IAFPagedCollection<T>)?.SetSource(this);
        }

        private static IAFIndexedCollection<T> CreateStorage(AFCollectionType collectionType)
        {
            if (collectionType.IsFlagSet(AFCollectionType.PagedCollection))
                return new AFPagedIndexedCollection<T>(collectionType);
            return new AFIndexedCollection<T>(collectionType);
        }

        #endregion

        #region Storage and State

        private readonly IAFIndexedCollection<T> _storage;
        private bool _isLoaded;
        private bool _isPartiallyLoaded;
        private bool _neverLoaded = true;
        private int _loadDepth;

        /// <summary>
        /// The storage holding the items.
        /// </summary>
        internal IAFIndexedCollection<T> Storage
        {
            [DebuggerStepThrough]
            get { return _storage; }
        }

        /// <summary>
        /// The lock that guards the storage.
        /// </summary>
        internal object LockObject
        {
            [DebuggerStepThrough]
            get { return _storage.SyncRoot; }
        }

        private IAFPagedCollection<T> PagedStorage
        {
            get { return _storage as IAFPagedCollection<T>; }
        }

        /// <summary>
        /// The primary page: the whole storage of a collection that is not paged, the page of
        /// client-added items of a paged one.
        /// </summary>
        private IAFCollectionPage<T> PrimaryPage
        {
            get
            {
                IAFPagedCollection<T> paged = PagedStorage;
                if (paged == null)
                    return (IAFCollectionPage<T>)_storage;

                lock (LockObject)
                {
                    IAFCollectionPage<T> page = FindPage(AddedItemsPage);
                    return page ?? paged.AllocatePage(AddedItemsPage, true);
                }
            }
        }

        private IAFCollectionPage<T> FindPage(int page)
        {
            IAFPagedCollection<T> paged = PagedStorage;
            if (paged == null)
                return (IAFCollectionPage<T>)_storage;
            return (paged as AFPagedIndexedCollection<T>)?.GetLoadedPage(page);
        }

        internal bool TryGetPagedCollection(out IAFPagedCollection<T> pagedCollection)
        {
            pagedCollection = PagedStorage;
            return pagedCollection != null;
        }

        internal AFPageInfo GetStartPageInfo(int page)
        {
            return PagedStorage?.GetStartPageInfo(page);
        }

        /// <summary>
        /// True once the collection holds everything the server has.
        /// </summary>
        internal bool IsLoaded
        {
            get { return _isLoaded; }
            set
            {
                _isLoaded = value;
                if (value)
                {
                    _isPartiallyLoaded = false;
                    _neverLoaded = false;
                }
            }
        }

        /// <summary>
        /// True when only some of the server's items were loaded, for example those of a search.
        /// </summary>
        internal bool IsPartiallyLoaded
        {
            get { return _isPartiallyLoaded; }
            set
            {
                _isPartiallyLoaded = value;
                if (value)
                    _neverLoaded = false;
            }
        }

        /// <summary>
        /// True until the first load from the server.
        /// </summary>
        internal bool NeverLoaded
        {
            get { return _neverLoaded && !IsUserDefined; }
        }

        internal bool IsPaged
        {
            get { return CollectionType.IsFlagSet(AFCollectionType.PagedCollection); }
        }

        /// <summary>
        /// True when the collection is paged and holds more items than fit on one page.
        /// </summary>
        public bool IsPaging
        {
            get
            {
                IAFPagedCollection<T> paged = PagedStorage;
                return paged != null && paged.Count > paged.PageSize;
            }
        }

        /// <summary>
        /// True when the collection loads its items a page at a time.
        /// </summary>
        public bool SupportsPaging
        {
            get { return IsPaged; }
        }

        /// <summary>
        /// The number of items on a page of a paged collection.
        /// </summary>
        public int PageSize
        {
            get { return PagedStorage?.PageSize ?? AFGlobalSettings.CollectionPageSize; }
        }

        /// <summary>
        /// Whether the pages of a paged collection stay in memory, instead of being reloaded from
        /// the server when memory is needed.
        /// </summary>
        internal bool BaseKeepInMemory
        {
            get { return IsStrongReference; }
            set
            {
                if (value == IsStrongReference)
                    return;
                if (value)
                {
                    SetIsStrongReference();
                    PagedStorage?.ConvertToStrongReferences();
                }
                else
                {
                    ClearIsStrongReference();
                    PagedStorage?.ConvertToWeakReferences(true);
                }
            }
        }

        /// <summary>
        /// True when the collection has to be loaded from the server before it is read.
        /// </summary>
        private bool NeedsLoad
        {
            get
            {
                if (IsUserDefined || _loadDepth > 0)
                    return false;
                return !IsLoaded || LastCollUpdate.IsReset;
            }
        }

        protected override void ResetCollection()
        {
            // The next read goes back to the server.
            IsLoaded = false;
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Gets the number of items in the collection, loading it first when needed.
        /// </summary>
        public int Count
        {
            get { return GetCount(); }
        }

        /// <summary>
        /// Gets whether the collection can be changed. A collection set read-only, such as the child
        /// templates of a trait, cannot, nor can the collection of a deleted owner.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly || IsDeleted; }
            internal set { _isReadOnly = value; }
        }

        private bool _isReadOnly;

        /// <summary>
        /// Access to the collection is not synchronized by the caller's lock.
        /// </summary>
        public bool IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// Gets or sets the item at the index.
        /// </summary>
        public T this[int index]
        {
            get
            {
                LoadIfNeeded();
                if (index < 0 || index >= _storage.Count)
                    throw new ArgumentOutOfRangeException("index");
                return _storage[index];
            }
            set
            {
                CheckReadOnly();
                AFObject.CheckNullOrDeleted("value", value);
                LoadIfNeeded();
                if (index < 0 || index >= _storage.Count)
                    throw new ArgumentOutOfRangeException("index");

                bool raiseEvents = InitEventItems();
                try
                {
                    AutoCheckOut(true, false);
                    UpdateItem(index, value, false);
                }
                finally
                {
                    RaiseEventItems(raiseEvents);
                }
            }
        }

        /// <summary>
        /// Gets the item with the ID, or null when the collection has none.
        /// </summary>
        public T this[Guid id]
        {
            get { return GetItem(id, false, IsUserDefined) as T; }
        }

        /// <summary>
        /// Tests whether the collection holds an item with the ID.
        /// </summary>
        public bool Contains(Guid id)
        {
            return GetItem(id, false, IsUserDefined) != null;
        }

        /// <summary>
        /// Tests whether the collection holds the item.
        /// </summary>
        public bool Contains(T item)
        {
            if (item == null)
                return false;
            if (!AllowDuplicateIDs)
                return ReferenceEquals(GetItem(item.ID, true, IsUserDefined), item);
            return IndexOf(item) >= 0;
        }

        /// <summary>
        /// Gets an item by ID among the items already loaded, without reading from the server.
        /// </summary>
        internal bool TryGetLoadedItem(Guid id, bool returnDeletedItems, out T item)
        {
            item = GetItem(id, returnDeletedItems, true) as T;
            return item != null;
        }

        /// <summary>
        /// Tests whether the collection holds the item; with <paramref name="inLoad"/> only the
        /// items already loaded are searched.
        /// </summary>
        internal bool ContainsItem(T item, bool inLoad)
        {
            if (item == null)
                return false;
            if (!AllowDuplicateIDs)
                return ReferenceEquals(GetItem(item.ID, true, inLoad), item);
            return IndexOf(item) >= 0;
        }

        /// <summary>
        /// Returns the index of the item, or -1 when the collection does not hold it.
        /// </summary>
        public int IndexOf(T item)
        {
            if (item == null)
                return -1;
            LoadIfNeeded();

            IAFPagedCollection<T> paged = PagedStorage;
            if (paged == null)
                return ((IAFCollectionPage<T>)_storage).IndexOf(item);

            int index = 0;
            using (IEnumerator<T> enumerator = GetEnumerator(true, false))
            {
                while (enumerator.MoveNext())
                {
                    if (ReferenceEquals(enumerator.Current, item))
                        return index;
                    index++;
                }
            }
            return -1;
        }

        /// <summary>
        /// Adds the item at the end of the collection. Adding an item the collection already
        /// holds does nothing.
        /// </summary>
        public void Add(T item)
        {
            CheckReadOnly();
            AFObject.CheckNullOrDeleted("item", item);
            if (CheckDuplicateItem(item))
                return;

            bool raiseEvents = InitEventItems();
            try
            {
                AFCollectionMode mode = AutoCheckOut(true, false);
                AddItem(item, mode, null);
            }
            finally
            {
                RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>
        /// Inserts the item at the index; -1 adds it at the end.
        /// </summary>
        public void Insert(int index, T item)
        {
            CheckReadOnly();
            AFObject.CheckNullOrDeleted("item", item);
            LoadIfNeeded();
            if (index < -1 || index > _storage.Count)
                throw new ArgumentOutOfRangeException("index");
            // An item the collection already holds (e.g. mirrored back by a partner list) is left as it is.
            if (ReferenceEquals(GetItem(item.ID, false, IsUserDefined), item) || CheckDuplicateItem(item))
                return;

            bool raiseEvents = InitEventItems();
            try
            {
                AFCollectionMode mode = AutoCheckOut(true, false);
                IAFCollectionPage<T> page = PagedStorage == null ? PrimaryPage : null;
                InsertItem(page, index, item, (int)AddOwnershipMode(mode));
            }
            finally
            {
                RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>
        /// Removes the item. An item owned by the collection is deleted; one that is only
        /// referenced is unlinked.
        /// </summary>
        /// <returns>True if the item was removed.</returns>
        public bool Remove(T item)
        {
            if (item == null)
                return false;
            CheckReadOnly();

            bool raiseEvents = InitEventItems();
            try
            {
                AFCollectionMode mode = AutoCheckOut(true, false);
                return RemoveItem(UnknownPage, item, (int)AddOwnershipMode(mode));
            }
            finally
            {
                RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>
        /// Removes the item with the ID.
        /// </summary>
        /// <returns>True if the item was found and removed.</returns>
        public bool Remove(Guid id)
        {
            T item = this[id];
            return item != null && Remove(item);
        }

        /// <summary>
        /// Removes the item at the index.
        /// </summary>
        public void RemoveAt(int index)
        {
            Remove(this[index]);
        }

        /// <summary>
        /// Removes all the items.
        /// </summary>
        public void Clear()
        {
            CheckReadOnly();
            LoadIfNeeded();

            bool raiseEvents = InitEventItems();
            try
            {
                AutoCheckOut(true, false);
                ClearItems(UnknownPage, false, false);
            }
            finally
            {
                RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>
        /// Copies the items into the array, starting at the index.
        /// </summary>
        public void CopyTo(T[] array, int arrayIndex)
        {
            if (array == null)
                throw new ArgumentNullException("array");
            if (arrayIndex < 0)
                throw new ArgumentOutOfRangeException("arrayIndex", arrayIndex, Properties.Resources.ERR_LESSTHAN_LOWERBOUND);

            T[] items = ToArray(true);
            if (array.Length - arrayIndex < items.Length)
                throw new ArgumentException(Properties.Resources.ERR_INDEX_PAST_END_OF_ARRAY);
            items.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Returns an enumerator over the items, loading the collection first when needed.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return GetEnumerator(true, false);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Enumeration

        /// <summary>
        /// Returns an enumerator over a snapshot of the items, so the collection may change
        /// while it is walked.
        /// </summary>
        /// <param name="loadFirstPageFromServer">True to load the collection when needed.</param>
        /// <param name="inLoad">True to see only the items already loaded.</param>
        internal IEnumerator<T> GetEnumerator(bool loadFirstPageFromServer, bool inLoad)
        {
            if (loadFirstPageFromServer && !inLoad)
                LoadIfNeeded();
            return ((IEnumerable<T>)ToArray(!inLoad)).GetEnumerator();
        }

        internal IEnumerator<T> GetLoadedObjectsEnumerator()
        {
            return GetEnumerator(false, true);
        }

        internal IEnumerable<T> GetLoadedObjectsEnumerable()
        {
            return ToArray(false);
        }

        /// <summary>
        /// The items in order. With loadPages the missing pages of a paged collection are loaded.
        /// </summary>
        private T[] ToArray(bool loadPages)
        {
            AFPagedIndexedCollection<T> paged = _storage as AFPagedIndexedCollection<T>;
            if (paged == null)
                return ((IAFCollectionPage<T>)_storage).ToArray();

            List<T> items = new List<T>();
            using (IEnumerator<T> enumerator = paged.GetEnumerator(loadPages))
            {
                while (enumerator.MoveNext())
                    items.Add(enumerator.Current);
            }
            return items.ToArray();
        }

        /// <summary>
        /// The items, with load mode read from the flags of mode: in load mode only the loaded
        /// items are returned.
        /// </summary>
        internal IList<T> GetItems(ref AFCollectionMode mode)
        {
            if (!IsInLoadMode((int)mode))
                Load(ref mode);
            return ToArray(!IsInLoadMode((int)mode));
        }

        internal IList<T> GetItems(ref int mode)
        {
            AFCollectionMode collectionMode = (AFCollectionMode)mode;
            IList<T> items = GetItems(ref collectionMode);
            mode = (int)collectionMode;
            return items;
        }

        /// <summary>
        /// The items sorted by their default order.
        /// </summary>
        internal T[] CopyToSortedArray()
        {
            return CopyToSortedArray(ToArray(true));
        }

        internal static T[] CopyToSortedArray(IList<T> items)
        {
            if (items == null)
                return ArrayHelper<T>.Empty;

            T[] sorted = new T[items.Count];
            items.CopyTo(sorted, 0);
            Array.Sort(sorted, (x, y) => x == null ? (y == null ? 0 : -1) : x.CompareTo(y));
            return sorted;
        }

        /// <summary>
        /// Splits the items into lists of at most size items, for calls to the server that take
        /// a limited number of objects.
        /// </summary>
        internal IList<T>[] Chunkify(int size)
        {
            if (size <= 0)
                throw new ArgumentOutOfRangeException("size");

            T[] items = ToArray(true);
            IList<T>[] chunks = new IList<T>[(items.Length + size - 1) / size];
            for (int i = 0; i < chunks.Length; i++)
            {
                int count = Math.Min(size, items.Length - (i * size));
                T[] chunk = new T[count];
                Array.Copy(items, i * size, chunk, 0, count);
                chunks[i] = chunk;
            }
            return chunks;
        }

        #endregion

        #region Count

        /// <summary>
        /// The number of items, loading the collection first when needed. A paged collection
        /// returns the server's count, changed by the collection's own adjustment.
        /// </summary>
        internal int GetCount()
        {
            LoadIfNeeded();
            return _storage.Count;
        }

        /// <summary>
        /// The number of items. In load mode only the loaded items are counted, without a load.
        /// </summary>
        internal int GetCount(ref AFCollectionMode mode)
        {
            if (!IsInLoadMode((int)mode))
                Load(ref mode);
            return _storage.Count;
        }

        /// <summary>
        /// Sets the count the server reported, for a paged collection.
        /// </summary>
        internal void SetCount(int count)
        {
            PagedStorage?.SetKeyCount(count < 0 ? count : count + GetCountAdjustment());
        }

        /// <summary>
        /// Changes the count of a paged collection by the amount.
        /// </summary>
        internal void AdjustCount(int adjustment)
        {
            PagedStorage?.AdjustKeyCount(adjustment);
        }

        /// <summary>
        /// The number of items added (positive) or removed (negative) on the client that the
        /// server's count does not know of yet.
        /// </summary>
        protected virtual int GetCountAdjustment()
        {
            return 0;
        }

        internal virtual void AddCountAdjustmentToTrace(AFETWTraceBuffer buffer)
        {
        }

        /// <summary>
        /// Whether the item with the ID was removed on the client, so a page from the server that
        /// still lists it must leave it out.
        /// </summary>
        protected virtual bool IsRemovedFromCollection(Guid id)
        {
            return false;
        }

        /// <summary>
        /// Called for each item loaded from the server.
        /// </summary>
        protected virtual void AdjustForLoadedItem(AFObject item)
        {
        }

        #endregion

        #region Loading

        /// <summary>
        /// Loads the collection from the server when it was never loaded or is out of date.
        /// </summary>
        /// <returns>True if the collection was loaded.</returns>
        internal bool Load()
        {
            return Load(false);
        }

        /// <summary>
        /// Loads the collection from the server.
        /// </summary>
        /// <param name="force">True to load even when the collection is up to date.</param>
        /// <returns>True if the collection was loaded.</returns>
        internal bool Load(bool force)
        {
            if (IsUserDefined || _loadDepth > 0)
                return false;
            if (!force && !NeedsLoad)
                return false;

            bool raiseEvents = InitEventItems();
            try
            {
                lock (LockObject)
                {
                    if (!force && !NeedsLoad)
                        return false;

                    _loadDepth++;
                    try
                    {
                        // A new owner has nothing on the server yet.
                        if (ParentObject != null && IsParentObjectNew)
                        {
                            IsLoaded = true;
                            SetLastCollUpdate();
                            return false;
                        }

                        bool fullReload = force || IsLoaded;
                        if (PagedStorage != null)
                        {
                            // The pages are loaded as they are read; only the first one now.
                            PagedStorage.ResetCollection();
                        }
                        LoadObjects(0, fullReload);
                        IsLoaded = true;
                        SetLastCollUpdate();
                        return true;
                    }
                    finally
                    {
                        _loadDepth--;
                    }
                }
            }
            finally
            {
                RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>
        /// Loads the collection unless mode is in load mode. The Loaded flag is added to mode
        /// once the collection is loaded.
        /// </summary>
        internal bool Load(ref AFCollectionMode mode)
        {
            bool loaded = false;
            if (!IsInLoadMode((int)mode))
                loaded = Load();
            if (IsLoaded)
                mode |= AFCollectionMode.Loaded;
            return loaded;
        }

        internal bool Load(ref int mode)
        {
            AFCollectionMode collectionMode = (AFCollectionMode)mode;
            bool loaded = Load(ref collectionMode);
            mode = (int)collectionMode;
            return loaded;
        }

        internal void LoadIfNeeded()
        {
            if (NeedsLoad)
                Load();
        }

        /// <summary>
        /// Loads the collection again from the server.
        /// </summary>
        internal void ForceLoad()
        {
            Load(true);
        }

        /// <summary>
        /// Drops the loaded items, keeping those not yet saved, so the next read loads again.
        /// </summary>
        internal void Unload()
        {
            if (IsUserDefined)
                return;
            lock (LockObject)
            {
                ClearItems(UnknownPage, true, true);
                IsLoaded = false;
                IsPartiallyLoaded = false;
                ResetLastCollUpdate();
            }
        }

        /// <summary>
        /// Refreshes the collection from the server.
        /// </summary>
        internal void BaseRefresh()
        {
            if (IsUserDefined)
                return;
            ResetLastCollUpdate();
            Load(true);
        }

        /// <summary>
        /// Loads a page (or for a collection that is not paged, all) of the items from the server.
        /// Each collection overrides this with its server call and hands the headers to
        /// <see cref="Load(int, int, bool, bool, bool, OSIsoft.AF.Service.IdcObjectHeader[])"/>.
        /// </summary>
        internal virtual IAFCollectionPage<T> LoadObjects(int page, bool fullReload)
        {
            return PagedStorage == null ? PrimaryPage : FindPage(page);
        }

        /// <summary>
        /// Loads the page that starts at the item with the ID. Returns the index of the next page,
        /// or a negative value when the collection cannot do this.
        /// </summary>
        internal virtual int LoadPage(Guid id, out IAFCollectionPage<T> listPage)
        {
            listPage = null;
            return -1;
        }

        IAFCollectionPage<T> IAFPagedSource<T>.GetItemsPage(int page, bool loadFromServer)
        {
            IAFCollectionPage<T> result = FindPage(page);
            if (result == null && loadFromServer && !IsUserDefined)
            {
                _loadDepth++;
                try
                {
                    result = LoadObjects(page, false);
                }
                finally
                {
                    _loadDepth--;
                }
            }
            return result;
        }

        /// <summary>
        /// Loads the items of the headers into a page.
        /// </summary>
        /// <param name="page">The page the headers belong to.</param>
        /// <param name="duplicateCount">The number of leading headers that repeat the last items of
        /// the previous page.</param>
        /// <param name="fullReload">True to remove the items of the page that the headers no longer list.</param>
        /// <param name="complete">True when the headers are everything the server has; otherwise the
        /// collection counts as partially loaded.</param>
        /// <param name="raiseEvents">True to raise change events for items that changed.</param>
        /// <param name="headers">The server headers.</param>
        /// <returns>The loaded page.</returns>
        internal IAFCollectionPage<T> Load(int page, int duplicateCount, bool fullReload, bool complete, bool raiseEvents, IList<OSIsoft.AF.Service.IdcObjectHeader> headers)
        {
            IAFPagedCollection<T> paged = PagedStorage;
            AFCollectionMode mode = AFCollectionMode.InLoad | AFCollectionMode.Loaded;
            mode |= IsRefCollection ? AFCollectionMode.Reference : AFCollectionMode.Full;
            if (raiseEvents)
                mode |= AFCollectionMode.RaiseEvents;

            lock (LockObject)
            {
                IAFCollectionPage<T> list;
                List<T> previous;
                if (paged != null)
                {
                    previous = FindPage(page)?.ToArray().ToList() ?? new List<T>();
                    list = paged.AllocatePage(page, IsStrongReference);
                }
                else
                {
                    list = PrimaryPage;
                    previous = list.ToArray().ToList();
                }

                HashSet<Guid> seen = new HashSet<Guid>();
                string lastName = null;
                int lastDuplicateCount = 0;
                int skip = page > 0 ? duplicateCount : 0;

                if (headers != null)
                {
                    foreach (OSIsoft.AF.Service.IdcObjectHeader header in headers)
                    {
                        if (header == null)
                            continue;

                        // Items repeated from the end of the previous page stay there.
                        if (skip > 0 && paged != null && IsOnOtherPage(header.UniqueID, page))
                        {
                            skip--;
                            continue;
                        }

                        if (IsRemovedFromCollection(header.UniqueID))
                            continue;

                        T item = FindLoadedItem(header.UniqueID, previous);
                        if (item != null)
                        {
                            // A list brings headers only: the item's header is updated, its data stays.
                            if (!IsRefCollection && item.UpdateHeaderIfNewer(null, header) && raiseEvents)
                                item.AddChangedEvent(false);
                        }
                        else
                        {
                            item = CreateLoadItem(null, header);
                            if (item == null)
                                continue;
                        }

                        if (!seen.Add(item.ID) && !AllowDuplicateIDs)
                            continue;

                        AdjustForLoadedItem(item);
                        if (paged != null || list.IndexOf(item) < 0)
                            InsertItem(list, LastIndex, item, (int)mode);

                        string name = item.MyName;
                        if (lastName != null && AFSupport.StringCompare(lastName, name, true))
                            lastDuplicateCount++;
                        else
                            lastDuplicateCount = 0;
                        lastName = name;
                    }
                }

                if (fullReload && paged == null)
                {
                    // Items no longer on the server are dropped; those not yet saved stay.
                    foreach (T item in previous)
                    {
                        if (item == null || seen.Contains(item.ID) || IsNewItem(item))
                            continue;
                        RemoveItem(UnknownPage, item, (int)((mode & ~AFCollectionMode.Full) | AFCollectionMode.Reference));
                    }
                }
                else if (paged != null)
                {
                    // The items the page held that were not loaded again leave the collection.
                    foreach (T item in previous)
                    {
                        if (item != null && !seen.Contains(item.ID) && !IsNewItem(item))
                            item.MyParentCollection = null;
                    }
                    paged.UpdatePageInfo(page, lastName, lastDuplicateCount);
                }

                if (complete || paged != null)
                    IsLoaded = true;
                else if (!IsLoaded)
                    IsPartiallyLoaded = true;
                SetLastCollUpdate();

                return list;
            }
        }

        private bool IsOnOtherPage(Guid id, int page)
        {
            T item;
            if (!_storage.TryGetItem(id, true, out item))
                return false;
            IAFCollectionPage<T> current = FindPage(page);
            return current == null || current.IndexOf(item) < 0;
        }

        private T FindLoadedItem(Guid id, List<T> previous)
        {
            T item;
            if (_storage.TryGetItem(id, true, out item))
                return item;
            foreach (T candidate in previous)
            {
                if (candidate != null && candidate.ID == id)
                    return candidate;
            }
            return null;
        }

        private static bool IsNewItem(T item)
        {
            return item.AFTransactable?.IsNew ?? false;
        }

        /// <summary>
        /// Brings the collection in step with the headers of its owner's data: items are updated,
        /// created, and removed when no header lists them any more.
        /// </summary>
        /// <returns>True if anything changed.</returns>
        internal bool Load(OSIsoft.AF.Service.IdcObjectData data, IEnumerable headers, AFCollectionMode mode)
        {
            // Owners pass their typed header arrays (for example dcCategoryReference[]) as a
            // plain sequence; a null sequence means an empty collection.
            IList<OSIsoft.AF.Service.IdcObjectHeader> list = headers as IList<OSIsoft.AF.Service.IdcObjectHeader>;
            if (list == null && headers != null)
                list = headers.Cast<OSIsoft.AF.Service.IdcObjectHeader>().ToList();
            return Load(data, list, mode);
        }

        internal bool Load(OSIsoft.AF.Service.IdcObjectData data, IList<OSIsoft.AF.Service.IdcObjectHeader> headers, AFCollectionMode mode)
        {
            bool changed = false;
            bool raiseEvents = mode.IsFlagSet(AFCollectionMode.RaiseEvents);
            AFCollectionMode loadMode = mode | AFCollectionMode.InLoad | AFCollectionMode.Loaded;
            loadMode = IsRefCollection ? SetReferenceMode(loadMode) : SetFullMode(loadMode);

            lock (LockObject)
            {
                T[] previous = ToArray(false);
                HashSet<Guid> seen = new HashSet<Guid>();
                int index = 0;

                if (headers != null)
                {
                    foreach (OSIsoft.AF.Service.IdcObjectHeader header in headers)
                    {
                        if (header == null)
                            continue;

                        T item;
                        if (_storage.TryGetItem(header.UniqueID, true, out item) && item != null)
                        {
                            if (!IsRefCollection && item.UpdateData(data, header, raiseEvents, true))
                                changed = true;
                        }
                        else
                        {
                            item = CreateLoadItem(data, header);
                            if (item == null)
                                continue;
                            InsertItem(null, LastIndex, item, (int)loadMode);
                            changed = true;
                        }

                        // The server's order is kept.
                        if (PagedStorage == null)
                        {
                            IAFCollectionPage<T> primary = PrimaryPage;
                            int current = primary.IndexOf(item);
                            if (current >= 0 && current != index && index < primary.Count)
                            {
                                primary.SwapItems(current, index);
                            }
                        }
                        seen.Add(item.ID);
                        index++;
                    }
                }

                foreach (T item in previous)
                {
                    if (item == null || seen.Contains(item.ID) || IsNewItem(item))
                        continue;
                    if (RemoveItem(UnknownPage, item, (int)loadMode))
                        changed = true;
                }

                IsLoaded = true;
                SetLastCollUpdate();
            }
            return changed;
        }

        /// <summary>
        /// Brings a collection of a hierarchy (attributes, attribute templates) in step with the
        /// headers under one parent. The records of the whole hierarchy are grouped by parent ID
        /// into dict the first time; later calls for the children only look their group up.
        /// </summary>
        internal bool Load(OSIsoft.AF.Service.IdcObjectData data, IEnumerable headers, IDictionary<Guid, List<OSIsoft.AF.Service.IdcParentIDHeader>> dict, Guid parentID, AFCollectionMode mode)
        {
            if (dict != null && dict.Count == 0 && headers != null)
            {
                foreach (object header in headers)
                {
                    if (header is OSIsoft.AF.Service.IdcParentIDHeader child)
                    {
                        if (!dict.TryGetValue(child.ParentID, out List<OSIsoft.AF.Service.IdcParentIDHeader> group))
                            dict[child.ParentID] = group = new List<OSIsoft.AF.Service.IdcParentIDHeader>();
                        group.Add(child);
                    }
                }
            }

            IEnumerable members;
            if (dict != null && dict.Count > 0)
                members = dict.TryGetValue(parentID, out List<OSIsoft.AF.Service.IdcParentIDHeader> group) ? (IEnumerable)group : ArrayHelper<OSIsoft.AF.Service.IdcObjectHeader>.Empty;
            else if (headers != null)
                members = headers.OfType<OSIsoft.AF.Service.IdcParentIDHeader>().Where(h => h.ParentID == parentID);
            else
                members = ArrayHelper<OSIsoft.AF.Service.IdcObjectHeader>.Empty;

            return Load(data, members.OfType<OSIsoft.AF.Service.IdcObjectHeader>().ToArray(), mode);
        }

        internal bool Load(OSIsoft.AF.Service.IdcObjectData data, IDictionary<Guid, List<OSIsoft.AF.Service.IdcParentIDHeader>> dict, Guid parentID, AFCollectionMode mode)
        {
            return Load(data, null, dict, parentID, mode);
        }

        /// <summary>
        /// Loads the objects checked out by this user, from their full data.
        /// </summary>
        internal void LoadCheckedOutItems(OSIsoft.AF.Service.IdcObjectData[] objectData)
        {
            AFCollectionMode mode = AFCollectionMode.InLoad | AFCollectionMode.Loaded;
            mode |= IsRefCollection ? AFCollectionMode.Reference : AFCollectionMode.Full;

            lock (LockObject)
            {
                if (objectData != null)
                {
                    foreach (OSIsoft.AF.Service.IdcObjectData data in objectData)
                    {
                        if (data?.Header == null)
                            continue;

                        T item;
                        if (_storage.TryGetItem(data.Header.UniqueID, true, out item) && item != null)
                        {
                            item.UpdateData(data, data.Header, false, true);
                            continue;
                        }

                        item = CreateLoadItem(data, data.Header);
                        if (item != null)
                            InsertItem(null, LastIndex, item, (int)mode);
                    }
                }
                IsLoaded = true;
                SetLastCollUpdate();
            }
        }

        /// <summary>
        /// Creates the item of a server header. Collections whose items need more than the
        /// default override this.
        /// </summary>
        internal virtual T CreateLoadItem(OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header)
        {
            return DefaultCreateLoadItem(data, header);
        }

        internal T DefaultCreateLoadItem(OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header)
        {
            return AFObject.DefaultCreateLoadItem(PISystem, MyDatabase, ItemIdentity, this, CollectionType, QueryDate, data, header) as T;
        }

        #endregion

        #region Changing Items

        /// <summary>
        /// Adds the Full or Reference flag that fits the collection, unless mode has one.
        /// </summary>
        private AFCollectionMode AddOwnershipMode(AFCollectionMode mode)
        {
            if (mode.IsFlagSet(AFCollectionMode.Full) || mode.IsFlagSet(AFCollectionMode.Reference))
                return mode;
            return (IsRefCollection || IsUserDefined) ? SetReferenceMode(mode) : SetFullMode(mode);
        }

        private void CheckReadOnly()
        {
            if (IsReadOnly)
                throw new NotSupportedException(Properties.Resources.ERR_COLLECTION_READONLY);
        }

        /// <summary>
        /// Checks out the owner of the collection before a change (on the client only for a
        /// collection made with AutoCheckOutClientOnly), and returns the mode the change is made in.
        /// </summary>
        internal AFCollectionMode AutoCheckOut(bool raiseEvents, bool setDirty)
        {
            return AutoCheckOut(false, setDirty, raiseEvents);
        }

        internal virtual AFCollectionMode AutoCheckOut(bool clientOnly, bool setDirty, bool raiseEvents)
        {
            AFCollectionMode mode = raiseEvents ? AFCollectionMode.RaiseEvents : AFCollectionMode.None;
            if (IsUserDefined || NoAutoCheckOut)
                return mode;

            AFObject parent = FindTransactedParentObject(true) ?? ParentObject;
            if (parent == null)
                return mode;

            return parent.AutoCheckOut(null, clientOnly || AutoCheckOutClientOnly, setDirty, raiseEvents, true);
        }

        /// <summary>
        /// True when the object the collection's changes are saved with has unsaved changes.
        /// </summary>
        internal bool IsDirty()
        {
            AFObject parent = FindTransactedParentObject(true);
            return parent?.AFTransactable?.IsDirty ?? false;
        }

        /// <summary>
        /// Adds the item at the end of the collection in the mode given.
        /// </summary>
        internal void AddItem(T item, AFCollectionMode mode, AFReferenceType refType = null)
        {
            InsertItem(null, LastIndex, item, (int)AddOwnershipMode(mode), refType);
        }

        internal void AddItem(T item, int mode, AFReferenceType refType = null)
        {
            AddItem(item, (AFCollectionMode)mode, refType);
        }

        internal void AddItemInternal(T item, AFCollectionMode mode)
        {
            InsertItem(null, LastIndex, item, (int)mode);
        }

        internal bool RemoveItemInternal(T item, AFCollectionMode mode)
        {
            return RemoveItem(UnknownPage, item, (int)mode);
        }

        /// <summary>
        /// Takes the item out of the storage only: nothing is deleted and no event is raised.
        /// </summary>
        internal bool RemoveOnlyInternal(T item)
        {
            if (item == null)
                return false;
            lock (LockObject)
            {
                if (PagedStorage != null)
                    return PagedStorage.FindInPagesAndRemoveItem(item, true);
                return PrimaryPage.Remove(item, true);
            }
        }

        /// <summary>
        /// Checks whether the item can join the collection.
        /// </summary>
        /// <returns>True if the collection already holds this very item.</returns>
        protected virtual bool CheckDuplicateItem(T item)
        {
            if (item == null || AllowDuplicateIDs)
                return false;

            T existing = GetItem(item.ID, false, IsUserDefined) as T;
            if (existing == null)
                return false;
            if (ReferenceEquals(existing, item))
                return true;

            throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_KEY_ALREADY_EXISTS, item.FriendlyName(true, false), item.ID)).SetNotRetryable();
        }

        /// <summary>
        /// Inserts the item into a page. This is where every item enters the collection.
        /// </summary>
        /// <param name="list">The page, or null for the collection's own choice.</param>
        /// <param name="index">The position in the page; a negative value appends.</param>
        /// <param name="item">The item.</param>
        /// <param name="mode">The <see cref="AFCollectionMode"/> flags of the change.</param>
        /// <param name="refType">The reference type, for collections of elements.</param>
        internal virtual void InsertItem(IAFCollectionPage<T> list, int index, T item, int mode, AFReferenceType refType = null)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            bool inLoad = IsInLoadMode(mode);
            // Items of a list made by the user keep their own owner. The item joins (and its name is
            // checked) before it is on the page, so the check does not find the item itself.
            if (!IsUserDefined && !IsRefCollection)
                item.AddToCollection(this);

            lock (LockObject)
            {
                int page = (list == null) ? (PagedStorage != null ? AddedItemsPage : UnknownPage) : FindPageNumber(list);
                page = BeforeAddToPage(page, ref index, item, refType, inLoad);

                IAFCollectionPage<T> target = list ?? (PagedStorage != null ? (FindPage(page) ?? PrimaryPage) : PrimaryPage);
                if (index < 0 || index >= target.Count)
                    target.Add(item, inLoad);
                else
                    target.Insert(index, item, inLoad);
            }

            if (AutoAddObjectManager && !IsObjectManagerAdded(mode) && PISystem != null)
                PISystem.Manager.AddObject(item);

            // A list made by the user belongs to no parent: adding to it adds nothing to the parent.
            if (!IsUserDefined && (!inLoad || IsRaiseEventsMode(mode)))
            {
                ParentObject?.AddSubObjectChangedEvent(AFChangeAction.SubObjectAdd, item.Identity, item.ID, ParentObject.ID, !inLoad && !IsUserDefined);
            }
        }

        private int FindPageNumber(IAFCollectionPage<T> list)
        {
            if (PagedStorage == null || ReferenceEquals(list, _storage))
                return UnknownPage;
            AFPagedIndexedCollection<T> paged = _storage as AFPagedIndexedCollection<T>;
            return paged?.GetPageNumber(list) ?? UnknownPage;
        }

        /// <summary>
        /// Lets a collection act before an item is added to a page. Returns the page to add to.
        /// </summary>
        protected virtual int BeforeAddToPage(int page, ref int index, T item, AFReferenceType refType, bool inLoad)
        {
            return page;
        }

        /// <summary>
        /// Removes the item from the page it is on. Returns the page it was taken from, or
        /// <see cref="AFCollection.DebugPage"/> when no page held it.
        /// </summary>
        protected virtual int RemoveFromPage(int page, T item, ref int mode)
        {
            bool inLoad = IsInLoadMode(mode);
            lock (LockObject)
            {
                IAFPagedCollection<T> paged = PagedStorage;
                if (paged == null)
                    return PrimaryPage.Remove(item, inLoad) ? UnknownPage : DebugPage;

                IAFCollectionPage<T> list = page >= 0 || page == AddedItemsPage ? FindPage(page) : null;
                if (list != null && list.Remove(item, inLoad))
                {
                    if (page >= 0)
                        AdjustCount(-1);
                    return page;
                }
                if (paged.FindInPagesAndRemoveItem(item, inLoad))
                {
                    AdjustCount(-1);
                    return page;
                }
                return DebugPage;
            }
        }

        /// <summary>
        /// Removes the item. In full mode an item the collection owns is deleted; in reference
        /// mode it is only unlinked.
        /// </summary>
        /// <returns>True if the collection held the item.</returns>
        protected virtual bool RemoveItem(int page, T item, int mode)
        {
            if (item == null)
                return false;

            bool inLoad = IsInLoadMode(mode);
            int removedFrom = RemoveFromPage(page, item, ref mode);
            if (removedFrom == DebugPage)
                return false;

            bool owned = !IsRefCollection && !IsUserDefined;
            if (owned && IsFullMode(mode))
            {
                if (item.AFTransactable != null)
                {
                    // An item on the server is checked out first, so the next check-in sends its deletion.
                    if (!inLoad && !IsNewItem(item))
                        item.AutoCheckOut(null, false, !item.AFTransactable.IsDirty, true, true);
                    item.DeleteItem(ParentObject, (AFCollectionMode)mode, true, !inLoad);
                }
                else
                    item.IsDeleted = true;
            }
            else if (owned && ReferenceEquals(item.MyParentCollection, this))
            {
                item.MyParentCollection = null;
            }

            if (!inLoad || IsRaiseEventsMode(mode))
            {
                ParentObject?.AddSubObjectChangedEvent(AFChangeAction.SubObjectRemove, item.Identity, item.ID, ParentObject.ID, !inLoad && !IsUserDefined);
            }
            return true;
        }

        /// <summary>
        /// Replaces the item at the index.
        /// </summary>
        protected virtual void UpdateItem(int index, T item, bool inLoad)
        {
            lock (LockObject)
            {
                T old = _storage[index];
                if (PagedStorage == null)
                {
                    PrimaryPage.UpdateItem(index, item, inLoad);
                }
                else
                {
                    int pageSize = PagedStorage.PageSize;
                    IAFCollectionPage<T> list = FindPage(index / pageSize);
                    if (list == null || (index % pageSize) >= list.Count || !ReferenceEquals(list[index % pageSize], old))
                        throw new ArgumentOutOfRangeException("index");
                    list.UpdateItem(index % pageSize, item, inLoad);
                }

                if (!IsUserDefined && !IsRefCollection)
                    item.AddToCollection(this);

                if (!inLoad && ParentObject != null)
                {
                    if (old != null)
                        ParentObject.AddSubObjectChangedEvent(AFChangeAction.SubObjectRemove, old.Identity, old.ID, ParentObject.ID, !IsUserDefined);
                    ParentObject.AddSubObjectChangedEvent(AFChangeAction.SubObjectAdd, item.Identity, item.ID, ParentObject.ID, !IsUserDefined);
                }
            }
        }

        /// <summary>
        /// Removes the items of the page, or of the whole collection for a negative page.
        /// </summary>
        /// <param name="page">The page; negative for all.</param>
        /// <param name="inUnload">True when the items are only dropped from memory: nothing is
        /// deleted and no event is raised.</param>
        /// <param name="keepNewItems">True to keep the items not yet saved to the server.</param>
        protected virtual void ClearItems(int page, bool inUnload, bool keepNewItems)
        {
            T[] items;
            lock (LockObject)
            {
                IAFCollectionPage<T> list = page >= 0 ? FindPage(page) : null;
                items = list != null ? list.ToArray() : ToArray(false);
            }

            if (inUnload)
            {
                lock (LockObject)
                {
                    foreach (T item in items)
                    {
                        if (item == null || (keepNewItems && IsNewItem(item)))
                            continue;
                        int mode = (int)(AFCollectionMode.InLoad | AFCollectionMode.Reference);
                        RemoveFromPage(page, item, ref mode);
                    }
                }
                return;
            }

            AFCollectionMode removeMode = AddOwnershipMode(AFCollectionMode.RaiseEvents);
            foreach (T item in items)
            {
                if (item == null || (keepNewItems && IsNewItem(item)))
                    continue;
                RemoveItem(page, item, (int)removeMode);
            }
        }

        /// <summary>
        /// Swaps two items, for collections whose order matters.
        /// </summary>
        internal void BaseSwap(int firstIndex, int secondIndex)
        {
            CheckReadOnly();
            LoadIfNeeded();
            int count = _storage.Count;
            if (firstIndex < 0 || firstIndex >= count)
                throw new ArgumentOutOfRangeException("firstIndex");
            if (secondIndex < 0 || secondIndex >= count)
                throw new ArgumentOutOfRangeException("secondIndex");
            if (firstIndex == secondIndex)
                return;

            bool raiseEvents = InitEventItems();
            try
            {
                AutoCheckOut(true, true);
                lock (LockObject)
                    PrimaryPage.SwapItems(firstIndex, secondIndex);
                ParentObject?.AddSubObjectChangedEvent(AFChangeAction.SubObjectRefresh, ItemIdentity, Guid.Empty, ParentObject.ID, true);
            }
            finally
            {
                RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>
        /// Sorts the items by their default order.
        /// </summary>
        public void Sort()
        {
            Sort(Comparer<T>.Create((x, y) => x == null ? (y == null ? 0 : -1) : x.CompareTo(y)));
        }

        public void Sort(IComparer<T> comparer)
        {
            LoadIfNeeded();
            Sort(0, PrimaryPage.Count, comparer);
        }

        public void Sort(int index, int count, IComparer<T> comparer)
        {
            LoadIfNeeded();
            lock (LockObject)
            {
                IAFCollectionPage<T> primary = PrimaryPage;
                if (index < 0 || count < 0 || index + count > primary.Count)
                    throw new ArgumentOutOfRangeException(index < 0 ? "index" : "count");
                primary.Sort(index, count, comparer ?? Comparer<T>.Default);
            }
        }

        /// <summary>
        /// Takes the page of client-added items out of a paged collection, once they were saved and
        /// belong to the server pages. With removeOnly they are only dropped from the collection.
        /// </summary>
        internal void RemoveAddedItemsPage(bool removeOnly)
        {
            IAFPagedCollection<T> paged = PagedStorage;
            if (paged == null)
                return;
            lock (LockObject)
            {
                IAFCollectionPage<T> added = FindPage(AddedItemsPage);
                if (added == null)
                    return;
                if (!removeOnly)
                {
                    // The saved items now count on the server; its pages are read again to hold them.
                    AdjustCount(added.Count);
                }
                paged.RemovePage(AddedItemsPage);
                if (!removeOnly)
                    ResetLastCollUpdate();
            }
        }

        /// <summary>
        /// Takes one item out of the page of client-added items.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="removeOnly">True when the item leaves the collection, false when it was
        /// saved and now counts among the server's items.</param>
        internal void RemoveFromAddedItemsPage(T item, bool removeOnly)
        {
            if (item == null || PagedStorage == null)
                return;
            lock (LockObject)
            {
                IAFCollectionPage<T> added = FindPage(AddedItemsPage);
                if (added != null && added.Remove(item, true) && !removeOnly)
                {
                    AdjustCount(1);
                    ResetLastCollUpdate();
                }
            }
        }

        /// <summary>
        /// A read-only view of the items.
        /// </summary>
        internal IList<T> BaseAsReadOnly()
        {
            LoadIfNeeded();
            return _storage.AsReadOnly();
        }

        internal override void ChangeItemId(AFObject item, Guid oldId, Guid newId)
        {
            T typed = item as T;
            if (typed != null)
                _storage.ChangeIdKey(typed, oldId, newId);
        }

        /// <summary>
        /// Lets the storage index an item again after its key changed.
        /// </summary>
        protected virtual void UpdateKey(AFObject item)
        {
        }

        #endregion

        #region Finding Items

        /// <summary>
        /// Finds the item with the ID: first among the loaded items, then after loading the
        /// collection and, for a paged collection, the page that holds it.
        /// </summary>
        protected override AFObject GetItem(Guid id, bool returnDeletedItems, bool inLoad)
        {
            T item;
            if (_storage.TryGetItem(id, returnDeletedItems, out item))
                return item;
            if (inLoad || IsUserDefined)
                return null;

            if (NeedsLoad && Load() && _storage.TryGetItem(id, returnDeletedItems, out item))
                return item;

            if (IsPaged && id != Guid.Empty)
            {
                IAFCollectionPage<T> page;
                lock (LockObject)
                {
                    if (LoadPage(id, out page) >= 0 && _storage.TryGetItem(id, returnDeletedItems, out item))
                        return item;
                }
                // Without a page lookup by ID, the remaining pages are read in turn.
                using (IEnumerator<T> enumerator = GetEnumerator(true, false))
                {
                    while (enumerator.MoveNext())
                    {
                        T candidate = enumerator.Current;
                        if (candidate != null && candidate.ID == id && (returnDeletedItems || !candidate.IsDeleted))
                            return candidate;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the item named or identified by the token of an AF path.
        /// </summary>
        internal virtual T FindItemInCollection(ref AFPathToken pathToken, AFObject relativeFrom, bool handlePathInName)
        {
            return FindItemInCollection(pathToken.Name, pathToken.ID, false, handlePathInName);
        }

        /// <summary>
        /// Finds the item by name, or by ID when no item has the name.
        /// </summary>
        internal T FindItemInCollection(string name, Guid id, bool returnDeletedItems = false, bool handlePathInName = false)
        {
            T item = null;
            if (!string.IsNullOrEmpty(name))
                item = GetItem(name, returnDeletedItems, handlePathInName, IsUserDefined) as T;
            if (item == null && id != Guid.Empty)
                item = GetItem(id, returnDeletedItems, IsUserDefined) as T;
            return item;
        }

        /// <summary>
        /// Finds an item by name among the items. Named collections override this with their
        /// name index.
        /// </summary>
        protected override AFObject GetItem(string name, bool returnDeletedItems, bool handlePathInName, bool inLoad)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            foreach (T item in ToArray(!inLoad))
            {
                if (item != null && AFSupport.StringCompare(item.MyName, name, true) && (returnDeletedItems || !item.IsDeleted))
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Gets an item by ID; the third argument is there for symmetry with the lookup by name.
        /// </summary>
        internal T GetItemTyped(Guid id, bool returnDeletedItems, bool handlePathInName, bool inLoad)
        {
            return GetItem(id, returnDeletedItems, inLoad) as T;
        }

        internal static T FindItemInCollection(AFCollection<T> collection, ref AFPathToken pathToken, AFObject relativeFrom, bool handlePathInName)
        {
            return collection?.FindItemInCollection(ref pathToken, relativeFrom, handlePathInName);
        }

        /// <summary>
        /// Finds the item a path token names, or with filters ("[@Name=*]", "[2]", ...) the items
        /// that pass every filter in turn. Returns the first item found; with
        /// <paramref name="returnFoundItems"/>, <paramref name="foundItems"/> gets all of them.
        /// </summary>
        internal T FindItemsInCollection(ref AFPathToken pathToken, AFObject relativeFrom, bool handlePathInName, bool returnFoundItems, out IList<AFObject> foundItems)
        {
            foundItems = null;
            if (pathToken.IsNameOrID)
            {
                T item = FindItemInCollection(ref pathToken, relativeFrom, handlePathInName);
                if (returnFoundItems && item != null)
                    foundItems = new List<AFObject> { item };
                return item;
            }

            // A filter is matched against every item, so the collection is loaded first, as
            // enumerating it does.
            LoadIfNeeded();
            IList<T> items = ToArray(true).Where(i => i != null && !i.IsDeleted).ToList();
            foreach (AFPathFilter filter in pathToken.Filters)
            {
                items = FindItemsInCollection(items, ref pathToken, filter, returnFoundItems, relativeFrom);
                if (items == null || items.Count == 0)
                    break;
            }

            if (items == null || items.Count == 0)
                return null;

            items = pathToken.GetSortedList(items);
            if (returnFoundItems)
                foundItems = items.Cast<AFObject>().ToList();
            return items[0];
        }

        internal override AFObject FindObjectInCollection(ref AFPathToken pathToken, AFObject relativeFrom, bool handlePathInName, bool returnFoundItems, out IList<AFObject> foundItems)
        {
            return FindItemsInCollection(ref pathToken, relativeFrom, handlePathInName, returnFoundItems, out foundItems);
        }

        /// <summary>
        /// Filters the items by the filter of an AF path.
        /// </summary>
        internal virtual IList<T> FindItemsInCollection(IList<T> items, ref AFPathToken pathToken, AFPathFilter filter, bool returnFoundItems, AFObject relativeFrom)
        {
            return DefaultFindItemsInCollection(ItemIdentity, items, ref pathToken, filter, returnFoundItems);
        }

        /// <summary>
        /// The filters every kind of item supports: name, description and index.
        /// </summary>
        internal static IList<T> DefaultFindItemsInCollection(AFIdentity identity, IList<T> items, ref AFPathToken pathToken, AFPathFilter filter, bool returnFoundItems)
        {
            if (items == null)
                return null;

            switch (filter.Type)
            {
                case AFPathFilterType.Name:
                    {
                        string pattern = filter.Expression;
                        return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => IsNameMatch(i.MyName, pattern));
                    }
                case AFPathFilterType.Description:
                    {
                        string pattern = filter.Expression;
                        return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => IsNameMatch((i as IAFObjectDescription)?.Description, pattern));
                    }
                case AFPathFilterType.Index:
                    return DefaultFindItemsInCollection(items, ref pathToken, filter.Index);
                default:
                    throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_UNSUPPORTED_PATH_FILTER, filter.Type, identity));
            }
        }

        /// <summary>
        /// Takes the item at the index: counted from the start for 0 and up, from the end for
        /// -2 and below (-2 is the last item).
        /// </summary>
        internal static IList<T> DefaultFindItemsInCollection(IList<T> items, ref AFPathToken pathToken, int index)
        {
            if (items == null)
                return null;

            items = pathToken.GetSortedList(items);
            int position = index >= 0 ? index : items.Count + index + 1;
            if (index == -1 || position < 0 || position >= items.Count)
                return new List<T>();
            return new List<T> { items[position] };
        }

        /// <summary>
        /// Hands on what was found: the first item, and with returnFoundItems all of them.
        /// </summary>
        internal static T AddFoundItems(IList<T> items, bool returnFoundItems, out IList<AFObject> foundItems)
        {
            foundItems = null;
            if (items == null || items.Count == 0)
                return null;

            if (returnFoundItems)
            {
                foundItems = new List<AFObject>(items.Count);
                foreach (T item in items)
                    foundItems.Add(item);
            }
            return items[0];
        }

        /// <summary>
        /// Compares a name with a pattern in which * stands for any text and ? for one character,
        /// ignoring case. An empty pattern matches everything.
        /// </summary>
        internal static bool IsNameMatch(string name, string pattern)
        {
            if (string.IsNullOrEmpty(pattern) || pattern == "*")
                return true;
            if (name == null)
                return false;
            if (pattern.IndexOfAny(new[] { '*', '?' }) < 0)
                return AFSupport.StringCompare(name, pattern, true);

            string regex = "^" + System.Text.RegularExpressions.Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$";
            return System.Text.RegularExpressions.Regex.IsMatch(name, regex, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
        }

        #endregion

        #region Saving

        /// <summary>
        /// Writes every item that is not deleted into the owner's change record.
        /// </summary>
        internal void GetChanges(OSIsoft.AF.Service.IdcObjectData changes, OSIsoft.AF.Service.IdcObjectHeader header)
        {
            int index = 0;
            foreach (T item in ToArray(false))
            {
                if (item == null || item.IsDeleted)
                    continue;
                item.GetChanges(changes, header, this, index++);
            }
        }

        /// <summary>
        /// Applies the action to every loaded item and its children.
        /// </summary>
        internal void UpdateObjectAndChildren(AFObject.UpdateObjectAction action, bool newValue = false)
        {
            foreach (T item in ToArray(false))
                item?.UpdateObjectAndChildren(action, newValue);
        }

        #endregion

        #region IList, ICollection and IAFList Members

        bool ICollection<T>.IsReadOnly
        {
            get { return IsReadOnly; }
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            set { this[index] = (T)value; }
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        int IList.Add(object value)
        {
            Add((T)value);
            return IndexOf((T)value);
        }

        bool IList.Contains(object value)
        {
            return Contains(value as T);
        }

        int IList.IndexOf(object value)
        {
            return IndexOf(value as T);
        }

        void IList.Insert(int index, object value)
        {
            Insert(index, (T)value);
        }

        void IList.Remove(object value)
        {
            Remove(value as T);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            if (array == null)
                throw new ArgumentNullException("array");
            T[] items = ToArray(true);
            Array.Copy(items, 0, array, index, items.Length);
        }

        object ICollection.SyncRoot
        {
            get { return LockObject; }
        }

        AFDatabase IAFList.Database
        {
            get { return MyDatabase; }
        }

        AFObject IAFList.Parent
        {
            get { return ParentObject; }
        }

        AFObject IAFList.this[Guid id]
        {
            get { return this[id]; }
        }

        AFObject IAFList.this[string name]
        {
            get { return GetItem(name, false, true, IsUserDefined); }
        }

        bool IAFList.Contains(string name)
        {
            return GetItem(name, false, false, IsUserDefined) != null;
        }

        void IAFList.Sort()
        {
            Sort();
        }

        void IAFList.Sort(IComparer comparer)
        {
            Sort(comparer == null ? null : Comparer<T>.Create((x, y) => comparer.Compare(x, y)));
        }

        void IAFList.Sort(int index, int count, IComparer comparer)
        {
            Sort(index, count, comparer == null ? null : Comparer<T>.Create((x, y) => comparer.Compare(x, y)));
        }

        #endregion
    }
}
