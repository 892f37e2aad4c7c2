using System;
using System.Reflection;

namespace OSIsoft.PINotifications.DuckTypes {
    /// <summary>
    /// Contains information about the invocation of a method that is not implemented
    /// </summary>
    internal class InvocationInfoEventArgs : EventArgs {

        /// <summary>
        /// Initializes a new instance of InvocationInfoEventArgs with the specified target and method
        /// </summary>
        public InvocationInfoEventArgs(object target, MethodInfo method) {
            // Target and Method are fixed here; handlers can read them but not replace them.
            Target = target;
            Method = method;
        }

        /// <summary>
        /// Gets the target of the method invocation
        /// </summary>
        public object Target {
            get;
        }

        /// <summary>
        /// gets the method that was invoked
        /// </summary>
        public MethodInfo Method {
            get;
        }

        /// <summary>
        /// Sets the returned value of the invocation
        /// </summary>
        public object ReturnValue {
            // Starts null; handlers set it to pass a result back to the raiser.
            get;
            set;
        }
    }
}
