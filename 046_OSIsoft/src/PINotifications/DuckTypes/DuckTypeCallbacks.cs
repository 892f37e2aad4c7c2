using System;
using System.Reflection;

namespace OSIsoft.PINotifications.DuckTypes {
    /// <summary>
    /// A central point for handling undefined behaviors and dynamic selection of implementation
    /// </summary>
    internal class DuckTypeCallbacks {

        /// <summary>
        /// Invoked when a method is called that is not implemented
        /// </summary>
        public event EventHandler<InvocationInfoEventArgs> MethodNotImplemented;

        /// <summary>
        /// Invoked when a the library needs to know which implementation of a method to call
        /// </summary>
        public event EventHandler<InvocationInfoEventArgs> SelectImplementation;

        /// <summary>
        /// Raises a method not implemented event
        /// </summary>
        internal object RaiseMethodNotImplemented(object target, System.Reflection.MethodInfo method) {
            // Copied first so a handler removed between the null check and the call cannot cause a
            // null reference.
            EventHandler<InvocationInfoEventArgs> mni = MethodNotImplemented;
            if (mni != null) {
                InvocationInfoEventArgs args = new InvocationInfoEventArgs(target, method);
                // All handlers share one args object, so the last one to set ReturnValue wins.
                mni(this, args);
                return args.ReturnValue;
            }
            return null;
        }

        /// <summary>
        /// Raises the select implementation event
        /// </summary>
        internal MethodInfo RaiseSelectImplementation(object target, System.Reflection.MethodInfo method) {
            EventHandler<InvocationInfoEventArgs> si = SelectImplementation;
            if (si != null) {
                InvocationInfoEventArgs args = new InvocationInfoEventArgs(target, method);
                si(this, args);
                // A ReturnValue that is not a MethodInfo throws InvalidCastException; one left
                // unset gives null.
                return (MethodInfo)args.ReturnValue;
            }
            // Null when nobody subscribes.
            return null;
        }

    }
}
