/*
 * Lets callers supply, through two events, a substitute method or a fallback return value when a
 * duck-typed target lacks a matching method.
 */
using System;
using System.Reflection;

namespace OSIsoft.PINotifications.DuckTypes
{
    internal class DuckTypeCallbacks
    {
        public event EventHandler<InvocationInfoEventArgs> MethodNotImplemented;
        public event EventHandler<InvocationInfoEventArgs> SelectImplementation;

        internal object RaiseMethodNotImplemented(object target, MethodInfo method)
        {
            // The handler is copied to a local before the null check, so a concurrent unsubscribe
            // cannot null it between the check and the call.
            var eventHandler = MethodNotImplemented;
            if (eventHandler != null)
            {
                var eventArgs = new InvocationInfoEventArgs(target, method);
                eventHandler(this, eventArgs);
                return eventArgs.ReturnValue;
            }

            return null;
        }

        internal MethodInfo RaiseSelectImplementation(object target, MethodInfo method)
        {
            var eventHandler = SelectImplementation;
            if (eventHandler != null)
            {
                var eventArgs = new InvocationInfoEventArgs(target, method);
                eventHandler(this, eventArgs);
                // All subscribers share one args object, so the last one to set ReturnValue wins.
                // A value that is not a MethodInfo throws InvalidCastException.
                return (MethodInfo)eventArgs.ReturnValue;
            }
            return null;
        }
    }
}
