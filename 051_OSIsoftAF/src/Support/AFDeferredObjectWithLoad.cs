/*
 * A deferred object reference with two load paths: the normal lookup, and a separate lookup chosen
 * when GetObject is called with inLoad.
 */
using System;

namespace OSIsoft.AF.Support
{
    internal sealed class AFDeferredObjectWithLoad<T> : AFDeferredObjectBase<T> where T : AFObject
    {
        public AFDeferredObjectWithLoad(Guid id, Func<Guid, T> lookupMethod, Func<Guid, T> lookupInLoadMethod)
            : base(id, lookupMethod)
        {
            _lookupInLoadMethod = lookupInLoadMethod;
        }

        public AFDeferredObjectWithLoad(Guid id, T obj) : base(id, obj)
        {
        }

        /// <summary>
        /// Both paths go through TryUpdateObject. Whichever first returns a non-null object stores
        /// it and clears the base load method, and after that either path returns the stored
        /// instance.
        /// </summary>
        public T GetObject(bool inLoad)
        {
            if (inLoad)
            {
                return ObjectInLoad;
            }

            return Object;
        }

        private T ObjectInLoad => TryUpdateObject(_lookupInLoadMethod);

        private readonly Func<Guid, T> _lookupInLoadMethod;

        /// <summary>
        /// A shared sentinel with an empty ID and no object or load method, so Object and GetObject
        /// both return null for it.
        /// </summary>
        public static AFDeferredObjectWithLoad<T> Empty { get; } = new AFDeferredObjectWithLoad<T>(Guid.Empty, null);
    }
}
