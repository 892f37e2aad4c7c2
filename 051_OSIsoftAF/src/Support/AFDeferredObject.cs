/*
 * A deferred reference to an AF object by ID that also remembers the lookup that created it; the
 * loading and caching of the object come from AFDeferredObjectBase.
 */
using System;

namespace OSIsoft.AF.Support
{
    internal sealed class AFDeferredObject<T> : AFDeferredObjectBase<T> where T : AFObject
    {
        public AFDeferredObject(AFDeferredObjectLookup<T> lookup, Guid id, Func<Guid, T> loadMethod) : base(id, loadMethod)
        {
            Lookup = lookup;
        }

        /// <summary>
        /// For an object already in hand: no load method is kept, so Object returns obj as given.
        /// </summary>
        public AFDeferredObject(AFDeferredObjectLookup<T> lookup, Guid id, T obj) : base(id, obj)
        {
            Lookup = lookup;
        }

        public AFDeferredObjectLookup<T> Lookup { get; }
    }
}
