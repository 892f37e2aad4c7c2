using System;
using System.Collections.Generic;

namespace OSIsoft.AF.Support
{
    // Designed as to not be thread safe but atomically replace the arrays. This way reads are lock free at the cost of many object references being created on write and defer get object resolution
    internal abstract class AFDeferredObjectLookupBase<T, TDeferred>
        where T : AFObject
        where TDeferred : AFDeferredObjectBase<T>
    {
        private readonly Func<Guid, T> _lookupMethod;
        private readonly Predicate<T> _isValidToCache;
        private Dictionary<Guid, TDeferred> _deferredObjects;

        public abstract TDeferred Empty { get; }

        protected abstract TDeferred CreateDeferredObject(Guid id, Func<Guid, T> lookupMethod);
        protected abstract TDeferred CreateNonCachedObject(Guid id, T obj);

        public AFDeferredObjectLookupBase(Func<Guid, T> lookupMethod, Predicate<T> isValidToCache)
        {
            _lookupMethod = lookupMethod;
            _isValidToCache = isValidToCache;
        }

        public TDeferred this[Guid id] => GetOrCacheInstance(id);

        public TDeferred this[T obj] //existing object in hand, but we may want to not cache the object
        {
            get
            {
                if (obj == null) // null/unknown, like not transactable
                {
                    return Empty;
                }

                // Objects that fail the predicate are wrapped around the instance but never
                // stored.
                if (!_isValidToCache(obj))
                {
                    return CreateNonCachedObject(GetIdForObject(obj), obj);
                }

                return GetOrCacheInstance(GetIdForObject(obj));
            }
        }

        private TDeferred GetOrCacheInstance(Guid id)
        {
            // Guid.Empty always maps to the Empty sentinel and never reaches the dictionary.
            if (id == Guid.Empty)
            {
                return Empty;
            }

            Dictionary<Guid, TDeferred> startingDictionary = _deferredObjects;
            if (startingDictionary != null)
            {
                // Deleted entries are treated as misses and replaced with a fresh deferred object.
                if (startingDictionary.TryGetValue(id, out TDeferred value) && !value.IsDeleted)
                {
                    return value;
                }
            }

            lock (this)
            {
                if (_deferredObjects != null && _deferredObjects.TryGetValue(id, out TDeferred value) && !value.IsDeleted) // someone else may have created the object between out last check under while not under the lock or the object was removed
                {
                    // someone else resolved the object while we didn't hold the lock
                    return value;
                }

                Dictionary<Guid, TDeferred> newDictionary; 
                if (_deferredObjects == null)
                {
                    // First creation seeds the sentinel, so the dictionary starts with capacity 2:
                    // Empty plus the new entry.
                    newDictionary = new Dictionary<Guid, TDeferred>(2); // capacity of 2 to have the empty value in
                    newDictionary.Add(Empty.ID, Empty); // Add a sentinel for empty, so it saves us from having to check
                }
                else
                {
                    newDictionary = new Dictionary<Guid, TDeferred>(_deferredObjects.Count + 1);
                    foreach (TDeferred obj in _deferredObjects.Values)
                    {
                        // Skips the deleted entry for this id; without this, Add would throw on
                        // the duplicate key.
                        if (obj.ID != id)  // do not preserve the old object that we are replacing
                        {
                            newDictionary.Add(obj.ID, obj);
                        }
                    }
                }

                // Built from the lookup method only; an instance already in hand is never stored.
                TDeferred newReference = CreateDeferredObject(id, _lookupMethod);
                newDictionary.Add(newReference.ID, newReference);
                _deferredObjects = newDictionary; // Atomically replace the array
                return newReference;
            }
        }

        protected virtual Guid GetIdForObject(T obj)
        {
            return obj.ID;
        }
    }
}
