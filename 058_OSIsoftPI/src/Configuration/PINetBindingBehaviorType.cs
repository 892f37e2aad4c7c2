using System;
using System.Security.Permissions;

namespace OSIsoft.PI.Configuration
{
    /// <summary>
    /// PINET Binding Behavior Type
    /// </summary>
    public enum BindingBehaviorType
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
        Custom,
        /// <summary>
        /// The highest-priority member of a collective is used, falling over to the next.
        /// </summary>
        HighestPriority,
        /// <summary>
        /// The connection is retried in the background until it opens.
        /// </summary>
        Retry,
        /// <summary>
        /// A single connection without redundancy.
        /// </summary>
        NonRedundant,
        /// <summary>
        /// A collective entry: bound by member priority.
        /// </summary>
        Collective = HighestPriority,
        /// <summary>
        /// A server entry: reconnects to its one server.
        /// </summary>
        Basic = Reconnect,
        /// <summary>
        /// A server entry: reconnects to its one server.
        /// </summary>
        Independent = Reconnect,
        /// <summary>
        /// A server entry: reconnects to its one server.
        /// </summary>
        SingleServer = Reconnect
    } // BindingBehaviorType
}
