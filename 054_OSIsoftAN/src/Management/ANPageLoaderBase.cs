/*
 * Supplies nested helpers for page loaders: a result holder for one page of items with error and
 * info messages and a count, and a Guid-keyed cache that builds entries on demand under a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AN.Library;

namespace OSIsoft.AN.Management
{
    internal class ANPageLoaderBase
    {

        protected class ANPagedItems : ANNotifyPropertyChanged, IANPagedItems
        {
            private IEnumerable<IANSelectable> _items;

            public string Error { get; set; }

            public bool IsError
            {
                get { return !String.IsNullOrEmpty(Error); }
            }

            public string Info { get; set; }

            public bool IsInfo
            {
                // Info counts only when Error is empty, so an error message wins when both are
                // set.
                get { return String.IsNullOrEmpty(Error) && !String.IsNullOrEmpty(Info); }
            }

            static readonly IEnumerable<IANSelectable> Empty = Enumerable.Empty<IANSelectable>();

            public IEnumerable<IANSelectable> Items
            {
                // A null assignment reads back as an empty sequence, so callers can enumerate
                // Items without a null check.
                get { return _items ?? Empty; }
                set { _items = value; }
            }

            public ANCountInformation ItemsCount { get; set; }
        }

        protected class ItemsCache<T>
        {
            Dictionary<Guid, T> _cache;

            public ItemsCache()
            {
                _cache = new Dictionary<Guid, T>();
            }

            /// <summary>
            /// Returns the cached item or calls itemCreator once and stores its result; the creator
            /// runs inside the lock, so concurrent callers for one id get the same instance.
            /// </summary>
            public T GetOrAddToCache(Guid id, Func<T> itemCreator)
            {
                lock (_cache)
                {
                    T item;
                    if (_cache.TryGetValue(id, out item))
                        return item;
                    item = itemCreator();
                    _cache[id] = item;
                    return item;
                }
            }

            /// <summary>
            /// Unlike GetOrAddToCache, this always calls itemCreator and replaces any existing
            /// entry for the id.
            /// </summary>
            public void AddToCache(Guid id, Func<T> itemCreator)
            {
                lock (_cache)
                {
                    T item;
                    if (_cache.TryGetValue(id, out item))
                        _cache.Remove(id);
                    item = itemCreator();
                    _cache[id] = item;
                }
            }

            public void Clear()
            {
                lock (_cache)
                {
                    _cache.Clear();
                }
            }
        }
    }
}
