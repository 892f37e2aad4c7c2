using System;
using System.Linq;
using System.Diagnostics;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// Wraps either a strong-reference or a <see cref="WeakReference{T}"/> into a type.
    /// This allows the type to independently switch between using either, as specified by the client.
    /// </summary>
    /// <typeparam name="T">The object type for the weak refernce.</typeparam>
    internal class WeakReferenceWrapper<T>
        where T : class
    {
        private object _wrapper;

        #region Constructors

        /// <summary>
        /// Contructor for this wrapper. これは強参照になります。
        /// </summary>
        internal WeakReferenceWrapper(T target)
        {
            this.SetTarget(target);
        }

        /// <summary>
        /// Contructor for this wrapper. これは弱参照になります。
        /// </summary>
        internal WeakReferenceWrapper(T target, bool cache)
        {
            this.SetAsWeakReference(target, cache);
        }

        #endregion Constructors

        #region GetTarget()

        /// <summary>
        /// Retrieve the strong or weak reference instance of this wrapper instance.
        /// </summary>
        public static T GetTarget(WeakReferenceWrapper<T> wrItem, bool cache)
        {
            if (wrItem == null)
            {
                return default(T);
            }

            return wrItem.GetTarget(cache);
        }

        /// <summary>
        /// Retrieve the strong or weak reference instance of this wrapper instance.
        /// </summary>
        public T GetTarget(bool cache)
        {
            // Checked first because _wrapper holds either a WeakReference<T> or the target itself.
            WeakReference<T> wr = _wrapper as WeakReference<T>;
            if (null != wr)
            {
                return wr.GetTarget(cache);
            }

            T sr = _wrapper as T;
            if (null != sr)
            {
                return sr;
            }

            return default(T);
        }
        #endregion

        /// <summary>
        /// Set the new default target. 
        /// </summary>
        public void SetTarget(T newTarget)
        {
            _wrapper = newTarget;
        }

        #region Conversion Methods

        /// <summary>
        /// Check if this wrapper instance is a strong reference.
        /// </summary>
        public bool IsStrongReference
        {
            [DebuggerStepThrough]
            get { return !IsWeakReference; }
        }

        /// <summary>
        /// Check if this wrapper instance is a weak reference.
        /// </summary>
        public bool IsWeakReference
        {
            [DebuggerStepThrough]
            get { return (_wrapper as WeakReference<T>) != null; }
        }

        /// <summary>
        /// Converts this wrapper to act as a strong reference.
        /// </summary>
        public void ConvertToStrongReference()
        {
            // If the weak target was already collected, this stores null and the wrapper stays
            // empty.
            _wrapper = GetTarget(false);
        }

        /// <summary>
        /// Converts this wrapper to act as a weak reference from this point forward.
        /// If already a weak reference nothing will happen.
        /// </summary>
        public void ConvertToWeakReference(bool cache)
        {
            WeakReference<T> wr = _wrapper as WeakReference<T>;
            if (wr == null)
            {
                // Marks the current target as recently used before the wrapper turns weak.
                SetAsWeakReference(GetTarget(false), cache);
            }
        }

        /// <summary>
        /// Sets this wrapper instance to refer to a weak reference using the specified object as the strong reference.
        /// </summary>
        public void SetAsWeakReference(T strongRef, bool cache)
        {
            // A null target stores null, which IsWeakReference reports as strong.
            _wrapper = strongRef != null ? new WeakReference<T>(strongRef, cache) : null;
        }
        #endregion
    }
}
