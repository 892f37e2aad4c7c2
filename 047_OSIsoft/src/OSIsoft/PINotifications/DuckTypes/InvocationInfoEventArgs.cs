/*
 * Carries the target and the interface method to event handlers, which answer by setting
 * ReturnValue.
 */
using System;
using System.Reflection;

namespace OSIsoft.PINotifications.DuckTypes
{
    internal class InvocationInfoEventArgs : EventArgs
    {
        public InvocationInfoEventArgs(object target, MethodInfo method)
        {
            Target = target;
            Method = method;
        }

        public object Target { get; }
        public MethodInfo Method { get; }
        public object ReturnValue { get; set; }
    }
}
