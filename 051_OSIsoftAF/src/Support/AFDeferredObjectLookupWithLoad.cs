using System;
using OSIsoft.AF;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// A deferred object lookup that knows how to retrieve a list of AF objects by id. This list should have the option to be hydrated in optimized load operation.
    /// </summary>
    /// <typeparam name="T">The AF object type.</typeparam>
    internal sealed class AFDeferredObjectLookupWithLoad<T> : AFDeferredObjectLookupBase<T, AFDeferredObjectWithLoad<T>>
        where T : AFObject
    {
        /// <summary>
        /// Both delegates wrap the one lookup method given to the constructor: the base class
        /// receives the "false" form and this field keeps the "true" form, so the two differ only
        /// in the flag passed.
        /// </summary>
        private Func<Guid, T> _lookupInLoadMethod;
        private Func<T, Guid> _getId;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="lookupMethod">The lookup method, which if should attempt to get them from contexts, no load option.</param>
        /// <param name="getId">The method to retrieve an AF object's id.</param>
        /// <param name="isValidToCache">The predicate to determine if an instance is valid to store.</param>
        public AFDeferredObjectLookupWithLoad(Func<Guid, bool, T> lookupMethod, Func<T, Guid> getId, Predicate<T> isValidToCache)
            : base(id => lookupMethod(id, false), isValidToCache)
        {
            // The "true" flag selects the load path; the non-load form goes to the base
            // constructor and is used for plain lookups.
            this._lookupInLoadMethod = id => lookupMethod(id, true);
            this._getId = getId;
        }

        /// <summary>
        /// An object that appropriately represents a lack or an invalid value for the T object type.
        /// </summary>
        public override AFDeferredObjectWithLoad<T> Empty
        {
            get { return AFDeferredObjectWithLoad<T>.Empty; }
        }

        /// <summary>
        /// Used to get the id of the an object.
        /// </summary>
        /// <param name="obj">An instance.</param>
        /// <returns>The id of the instance.</returns>
        protected override Guid GetIdForObject(T obj)
        {
            return _getId(obj);
        }

        /// <summary>
        /// Creates a deferred object, whose type is a DeferredObject{T}.
        /// </summary>
        /// <param name="id">The object id.</param>
        /// <param name="lookupMethod">The Lookup method to include cache.</param>
        /// <returns>The new DeferredObject{T} instance.</returns>
        protected override AFDeferredObjectWithLoad<T> CreateDeferredObject(Guid id, Func<Guid, T> lookupMethod)
        {
            // Each deferred object receives both lookup forms, so it can resolve the id without
            // loading or as part of a load.
            return new AFDeferredObjectWithLoad<T>(id, lookupMethod, _lookupInLoadMethod);
        }

        /// <summary>
        /// Creates a deferred object from an id and an instance.
        /// </summary>
        /// <param name="id">The object id.</param>
        /// <param name="obj">The instance.</param>
        /// <returns>The DeferredObject{T} instance.</returns>
        protected override AFDeferredObjectWithLoad<T> CreateNonCachedObject(Guid id, T obj)
        {
            // Used when an instance already exists, so no lookup delegate is stored with it.
            return new AFDeferredObjectWithLoad<T>(id, obj);
        }
    }
}
