using System;

namespace OSIsoft.AF.Support
{
    internal abstract class AFDeferredObjectBase<T> where T : AFObject
    {
        private readonly Guid _id;
        private Func<Guid, T> _loadMethod;
        private T _object;

        /// <summary>
        /// Lazy form: the object is loaded on first access to Object.
        /// </summary>
        public AFDeferredObjectBase(Guid id, Func<Guid, T> loadMethod)
        {
            _id = id;
            _loadMethod = loadMethod;
        }

        /// <summary>
        /// Eager form: with no load method, Object returns this instance and never loads.
        /// </summary>
        public AFDeferredObjectBase(Guid id, T obj)
        {
            _id = id;
            _object = obj;
        }

        public Guid ID => _id;

        /// <summary>
        /// An unresolved object never reports deleted.
        /// </summary>
        public bool IsDeleted => _object?.IsDeleted ?? false;

        public bool IsResolvedToInstance => _object != null; // don't try to resolve

        public T Object => TryUpdateObject(_loadMethod);

        protected T TryUpdateObject(Func<Guid, T> loadMethod)
        {
            // Once _loadMethod is cleared, callers pass null and just read _object, with no lock.
            if (loadMethod != null) // Here we only want to go through the take the lock and replace if we have the loadMethodToken
            {
                lock (this)
                {
                    if (_loadMethod == null) // someone else may have resolved the object while we wait on lock
                    {
                        return _object;
                    }
                    _object = loadMethod(_id);
                    // A failed load returns null and keeps the load method, so a later access
                    // retries.
                    if (_object != null)
                    {
                        _loadMethod = null; // once we get real instance, there is no need to lookup again.
                    }
                }
            }

            return _object;
        }
    }
}
