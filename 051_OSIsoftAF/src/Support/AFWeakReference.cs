using System;
using System.Diagnostics;

namespace OSIsoft.AF.Support
{
    using OSIsoft.AF.Diagnostics;

    /// <summary>
    /// A generic version of WeakReference, which provides some necessary caching methods.
    /// </summary>
    /// <typeparam name="T">The type to store using a WeakReference.</typeparam>
    internal class AFWeakReference<T> : WeakReference
        where T : class
    {
        /// <summary>
        /// Constructor for AFWeakReference
        /// </summary>
        /// <param name="target">The object to store as a WeakReference.</param>
        /// <param name="cache">True to create a sponsor for the target object.</param>
        internal AFWeakReference(T target, bool cache)
            : base(target)
        {
            // When cache is set, the target is handed to AFCache as a sponsor at the moment the
            // weak reference is created.
            if (cache)
            {
                AFCache.SponsorCreated(target);
            }
        }

        /// <summary>
        /// Retrieves a typed target for a typed AFWeakReference.
        /// Handles an AFWeakReference = null, getting null.
        /// </summary>
        /// <param name="wrItem">The AFWeakReference.</param>
        /// <param name="cache">Sponsor object most recently used.</param>
        /// <returns>Returns the target of the reference typed as T.</returns>
        public static T GetTarget(AFWeakReference<T> wrItem, bool cache = false)
        {
            // A null wrapper or a dead reference gives null without any call into AFCache.
            if (wrItem == null || !wrItem.IsAlive)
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
            // Target is read once into a local, because the collector may clear it between the
            // check and later use.
            object target = Target;
            if (target != null)
            {
                if (cache)
                {
                    // Only a live target is marked as most recently used.
                    AFCache.SponsorMostRecentlyUsed(target);
                }
                // A live target that is not of type T gives null.
                return target as T;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Get the target's string without ensuring it is a strong reference.
        /// </summary>
        /// <returns>A string representing the object.</returns>
        [DebuggerStepThrough]
        public override String ToString()
        {
            // Passing false keeps ToString from touching the sponsor cache.
            object target = GetTarget(false);
            return target == null ? "<null>" : target.ToString();
        }
    }
}
