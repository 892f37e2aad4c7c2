using System.Diagnostics;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// This wrapper class for our weak references allows us to easily convert back and forth between strong and weak for
    /// performance optimization. We don't need to have two pointers to the same object when we can just have one.
    /// </summary>
    /// <typeparam name="T">The type when convert when retrieving the target.</typeparam>
    internal class AFWeakReferenceWrapper<T>
        where T : class
    {
        /// <summary>
        /// Starts out holding a strong reference.
        /// </summary>
        internal AFWeakReferenceWrapper(T target)
        {
            SetTarget(target);
        }

        /// <summary>
        /// Starts out holding a weak reference. A null target leaves the wrapper empty.
        /// </summary>
        internal AFWeakReferenceWrapper(T target, bool cache)
        {
            SetAsWeakReference(target, cache);
        }

        public static T GetTarget(AFWeakReferenceWrapper<T> wrItem, bool cache)
        {
            if (wrItem == null)
            {
                return null;
            }
            return wrItem.GetTarget(cache);
        }

        /// <summary>
        /// Retrieves the target object cast to the type T.
        /// </summary>
        /// <param name="cache">Sponsor object as most recently used.</param>
        /// <returns>Returns the T object, if the target is valid and castable to the type.</returns>
        public T GetTarget(bool cache)
        {
            // The single field holds either an AFWeakReference of T or the target itself; the type
            // test tells which.
            AFWeakReference<T> weakReference = _wrapper as AFWeakReference<T>;
            if (weakReference != null)
            {
                return weakReference.GetTarget(cache);
            }
            return _wrapper as T;
        }

        public void SetTarget(T newTarget)
        {
            _wrapper = newTarget;
        }

        public bool IsStrongReference
        {
            [DebuggerStepThrough]
            get
            {
                return !IsWeakReference;
            }
        }

        public bool IsWeakReference
        {
            [DebuggerStepThrough]
            get
            {
                return _wrapper is AFWeakReference<T>;
            }
        }

        /// <summary>
        /// Converts AFWeakReference stored to a strong reference.
        /// Does not touch the case where it is a null or a strong reference.
        /// </summary>
        public void ConvertToStrongReference()
        {
            // If the weak target has already been collected, this stores null, and the reference
            // is lost.
            _wrapper = GetTarget(false);
        }

        /// <summary>
        /// Converts the stored target to a weak reference, if it is not already.
        /// </summary>
        /// <param name="cache">Sponsor as most recently used.</param>
        public void ConvertToWeakReference(bool cache)
        {
            // Returning early here avoids wrapping an existing weak reference inside another one
            // and sponsoring it a second time.
            if (_wrapper is AFWeakReference<T>)
            {
                return;
            }
            SetAsWeakReference(GetTarget(false), cache);
        }

        /// <summary>
        /// Sets the internal to store a weak reference.
        /// </summary>
        /// <param name="strongRef">The strong reference to store as a weak reference.</param>
        /// <param name="cache">Description of if the object stored should be cached or not.</param>
        public void SetAsWeakReference(T strongRef, bool cache)
        {
            // Null is stored directly, so an empty wrapper reports IsWeakReference as false.
            _wrapper = strongRef != null ? new AFWeakReference<T>(strongRef, cache) : null;
        }

        /// <summary>
        /// Holds null, a strong T, or an AFWeakReference of T.
        /// </summary>
        private object _wrapper;
    }
}
