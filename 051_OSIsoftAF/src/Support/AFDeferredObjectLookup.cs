/*
 * A concrete lookup that hands out AFDeferredObject instances, each pointing back to this lookup,
 * for IDs resolved through the base class cache.
 */
using System;

namespace OSIsoft.AF.Support
{
    internal sealed class AFDeferredObjectLookup<T> : AFDeferredObjectLookupBase<T, AFDeferredObject<T>> where T : AFObject
    {
        public AFDeferredObjectLookup(Func<Guid, T> lookupMethod, Predicate<T> isValidToCache) :
            base(lookupMethod, isValidToCache)
        {
            // Empty has ID Guid.Empty and no object or load method. The base class returns it for
            // a null object or an empty ID, and seeds each new dictionary with it.
            Empty = new AFDeferredObject<T>(this, Guid.Empty, default(T));
        }

        public override AFDeferredObject<T> Empty { get; }

        protected override AFDeferredObject<T> CreateDeferredObject(Guid id, Func<Guid, T> lookupMethod)
        {
            return new AFDeferredObject<T>(this, id, lookupMethod);
        }

        /// <summary>
        /// Objects rejected by isValidToCache are wrapped here directly and never added to the
        /// cache.
        /// </summary>
        protected override AFDeferredObject<T> CreateNonCachedObject(Guid id, T obj)
        {
            return new AFDeferredObject<T>(this, id, obj);
        }
    }
}
