using System;
using System.Diagnostics;
using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// A typesafe weak-reference wrapper.
    /// </summary>
    /// <typeparam name="T">The object type for the weak refernce.</typeparam>
    internal class WeakReference<T>
        :  WeakReference
        where T : class
    {
        internal WeakReference(T target, bool cache)
            : base(target)
        {
            if (cache)
            {
                // Registers the target with AFCache at creation when cache is true; otherwise the
                // object is tracked only weakly.
                AFCache.SponsorCreated(target);
            }
        }

        /// <summary>
        /// Use this instead of the instance member call if you don't know whether or not the wrItem is null.
        /// Returns the target of the weak refernce.
        /// </summary>
        /// <param name="wrItem">The WeakReference'T' that is being evaluated.</param>
        /// <param name="cache">If TRUE this will automatically call AFCache.SponsorMostRecentlyUsed()</param>
        /// <returns>The target if wrItem is a weak refrence otherwise null</returns>
        public static T GetTarget(WeakReference<T> wrItem, bool cache)
        {
            // An IsAlive check does not keep the target alive, so GetTarget can still return null.
            if (wrItem == null || !wrItem.IsAlive)
            {
                return default(T);
            }

            return wrItem.GetTarget(cache);
        }

        /// <summary>
        /// Returns the target object of this WeakReference with the same type as T.
        /// If cache is TRUE the target is passed to AFCache.SponsorMostRecentlyUsed(...).
        /// </summary>
        public T GetTarget(bool cache)
        {
            // Reads Target once into a local, which keeps the object alive for the rest of this
            // call.
            object target = this.Target;
            if (target != null)
            {
                if (cache)
                {
                    AFCache.SponsorMostRecentlyUsed(target);
                }
                // Returns null if the target is not a T.
                return target as T;
            }
            return default(T);
        }

        [DebuggerStepThrough]
        public override string ToString()
        {
            object o = this.GetTarget(false);
            if (o == null)
                return "<null>";
            else
                return o.ToString();
        }
    }
}
