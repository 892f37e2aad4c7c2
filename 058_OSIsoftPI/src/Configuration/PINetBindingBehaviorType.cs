using System;
using System.Security.Permissions;

namespace OSIsoft.PI.Configuration
{
    /// <summary>
    /// PINET Binding Behavior Type
    /// </summary>
    public enum PINetBindingBehaviorType
    {
        /// <summary>
        /// No PI Net Behavior.
        /// </summary>
        None,
        /// <summary>
        /// The Failover behavior.
        /// </summary>
        Failover,
        /// <summary>
        /// The Reconnect behavior.
        /// </summary>
        Reconnect,
        /// <summary>
        /// The Custom behavior.
        /// </summary>
        Custom
    } // PINetBindingBehaviorType
}
