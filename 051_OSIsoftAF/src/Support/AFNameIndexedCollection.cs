using System;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// Collection storage indexed by position, by Guid and by case-insensitive name. Writes
    /// follow the same publish-a-new-lookup pattern as <see cref="AFIndexedCollection{T}"/>.
    /// </summary>
    internal class AFNameIndexedCollection<T> : AFIndexedCollectionBase<T>, IAFNameIndexedCollection<T>
        where T : AFObject, IAFNamedObject
    {
        public AFNameIndexedCollection(AFCollectionType collectionType)
        {
            _allowDuplicateIds = collectionType.IsFlagSet(AFCollectionType.AllowDuplicateIDs);
            _allowDuplicateNames = collectionType.IsFlagSet(AFCollectionType.AllowDuplicateNames);
        }

        protected override IIndexedLookup<T> Items
        {
            get { return _items; }
        }

        protected override void Add(T item, bool skipValidation)
        {
            IWritableNameIndexedLookup<T> currentItems;
            IWritableNameIndexedLookup<T> newItems;
            do
            {
                currentItems = _items;
                newItems = currentItems.Add(item, skipValidation || _allowDuplicateIds, skipValidation || _allowDuplicateNames);
                if (newItems == currentItems) { return; }
            } while (currentItems != System.Threading.Interlocked.CompareExchange(ref _items, newItems, currentItems));
        }

        protected override void Insert(int index, T item, bool skipValidation)
        {
            IWritableNameIndexedLookup<T> currentItems;
            IWritableNameIndexedLookup<T> newItems;
            do
            {
                currentItems = _items;
                newItems = currentItems.Insert(index, item, skipValidation || _allowDuplicateIds, skipValidation || _allowDuplicateNames);
                if (newItems == currentItems) { return; }
            } while (currentItems != System.Threading.Interlocked.CompareExchange(ref _items, newItems, currentItems));
        }

        protected override void Update(int index, T item, bool skipValidation)
        {
            _items.SetItem(index, item, skipValidation || _allowDuplicateIds, skipValidation || _allowDuplicateNames);
        }

        protected override void SetItems(T[] items)
        {
            _items = new NameIndexedLookup<T>(items);
        }

        #region IAFNameIndexedCollection<T> Members

        public bool ContainsKey(string key)
        {
            T value;
            return _items.TryGetValue(key, true, out value);
        }

        public bool TryGetItem(string key, bool allowDeletedItems, out T value)
        {
            return _items.TryGetValue(key, allowDeletedItems, out value);
        }

        public bool UpdateNameIndex()
        {
            return _items.UpdateNameIndex();
        }

        public void InvalidateNameIndex()
        {
            _items.InvalidateNameIndex();
        }

        public void UpdateNameKey(T item)
        {
            _items.UpdateNameKey(item);
        }

        public void SetNameKey(T item, string newKey)
        {
            _items.SetNameKey(item, newKey);
        }

        #endregion

        private volatile IWritableNameIndexedLookup<T> _items = EmptyIdAndNameIndex<T>.Instance;
        private readonly bool _allowDuplicateIds;
        private readonly bool _allowDuplicateNames;
    }
}
