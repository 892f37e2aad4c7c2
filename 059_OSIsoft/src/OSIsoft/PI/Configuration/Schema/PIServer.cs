/*
 * Models one PI server entry of the PI SDK registry and moves it between that registry and the
 * connection-configuration entities. A PIServer is built from a name plus settable properties, and
 * its timeouts default to the registry-wide values of PISDKRegistrySchema.Instance. CopyTo writes
 * it into a registry ISDKServer through an SDKServer wrapper. CopyParametersTo, SetNodeType and
 * SetPriority then finish that write, touching the NodeType and Priority keys only when needed.
 * ToRoleEntity and ToRoleSettings turn the same values into role objects, and equality compares
 * every setting while hashing uses only the name.
 */
namespace OSIsoft.PI.Configuration.Schema
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;

    internal sealed class PIServer : IEquatable<PIServer>
    {
        public string ServerID { get; set; }

        public string Name { get; }

        /// <summary>
        /// A server counts as confirmed once ServerID holds any non-whitespace text; the
        /// constructor sets it empty, so a new instance starts unconfirmed.
        /// </summary>
        public bool IsConfirmed => !string.IsNullOrWhiteSpace(ServerID);

        /// <summary>
        /// Read on each access from the shared registry schema, so the result follows the
        /// registry's current default server, and it takes part in Equals.
        /// </summary>
        public bool IsDefaultServer => PISDKRegistrySchema.Instance.DefaultServer.Equals(Name, StringComparison.InvariantCultureIgnoreCase);

        public string ServerPath
        {
            get
            {
                // The override wins only when a node type is set and the override is non-empty;
                // for example, NodeType UnSpecified with PathOverride "b" still yields Path.
                if ((NodeType != PIServerNodeType.UnSpecified) && !string.IsNullOrEmpty(PathOverride))
                    return PathOverride;
                return Path;
            }
        }

        public int Port { get; set; }

        public PIServerNodeType NodeType { get; set; }

        /// <summary>
        /// Defaults to the registry-wide open timeout cut to whole seconds, so 10.7 seconds becomes
        /// 10; CallTimeout below does the same with the operation timeout.
        /// </summary>
        public int ConnectTimeout { get; set; } = (int) PISDKRegistrySchema.Instance.OpenTimeout.TotalSeconds;

        public int CallTimeout { get; set; } = (int) PISDKRegistrySchema.Instance.OperationTimeout.TotalSeconds;

        public int Priority { get; set; }

        internal string Path { get; set; }

        internal string PathOverride { get; set; }

        /// <summary>
        /// Starts with empty ServerID, Path and PathOverride so the string comparisons in
        /// MemberwiseEquals can call Equals on them, with port 5450, no node type and priority 0.
        /// </summary>
        public PIServer(string name)
        {
            ServerID = string.Empty;
            Name = name;
            Path = string.Empty;
            PathOverride = string.Empty;
            Port = 5450;
            NodeType = PIServerNodeType.UnSpecified;
            Priority = 0;
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            return Equals(obj as PIServer);
        }

        public bool Equals(PIServer other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            // MemberwiseEquals yields lazily, so All stops at the first differing setting and the
            // later comparisons are never evaluated.
            return this.MemberwiseEquals(other).All(result => result);
        }

        /// <summary>
        /// Produces one flag per setting. The string settings are compared ignoring case, so "Srv1"
        /// and "SRV1" count as the same name, and IsDefaultServer is compared through the
        /// registry's current default.
        /// </summary>
        private IEnumerable<bool> MemberwiseEquals(PIServer other)
        {
            yield return ServerID.Equals(other.ServerID, StringComparison.InvariantCultureIgnoreCase);
            yield return Name.Equals(other.Name, StringComparison.InvariantCultureIgnoreCase);
            yield return Path.Equals(other.Path, StringComparison.InvariantCultureIgnoreCase);
            yield return PathOverride.Equals(other.PathOverride, StringComparison.InvariantCultureIgnoreCase);
            yield return Port == other.Port;
            yield return IsConfirmed == other.IsConfirmed;
            yield return IsDefaultServer == other.IsDefaultServer;
            yield return NodeType == other.NodeType;
            yield return CallTimeout == other.CallTimeout;
            yield return ConnectTimeout == other.ConnectTimeout;
            yield return Priority == other.Priority;
        }

        /// <summary>
        /// Hashes only the upper-cased name, so servers that differ in other settings or only in
        /// name casing land in the same bucket and Equals tells them apart.
        /// </summary>
        public override int GetHashCode() => Name.ToUpperInvariant().GetHashCode();

        public override string ToString() => $"{Name}: {ServerID}";

        /// <summary>
        /// Writes the Priority key only when it differs from the stored value, or when reading it
        /// failed for a server with a node type set. If the read throws a COMException and NodeType
        /// is UnSpecified, the error is dropped and the stored value counts as 0. In that case a
        /// priority of 0 is not written, while a priority of 2 is.
        /// </summary>
        internal void SetPriority(PISDKRegistry.ISDKServer server, int priority)
        {
            var originalPriority = 0;
            Exception exception = null;

            try
            {
                originalPriority = Convert.ToInt32(server.GetSDKServerKey("Priority"));
            }
            catch (COMException ex)
            {
                if (NodeType != PIServerNodeType.UnSpecified)
                    exception = ex;
            }

            // exception is non-null only in the read-failed, node-type-set case, which forces the
            // write even when priority is 0.
            if ((exception != null) || (originalPriority != priority))
            {
                object objPriority = priority;
                server.SetSDKServerKey("Priority", ref objPriority);
            }
        }

        /// <summary>
        /// Applies the same decision as SetPriority to the NodeType key: a stored value already
        /// equal to nodeType is left alone, and a failed read counts as 0 unless this server has a
        /// node type set.
        /// </summary>
        internal void SetNodeType(PISDKRegistry.ISDKServer server, int nodeType)
        {
            var originalNodeType = 0;
            Exception exception = null;

            try
            {
                originalNodeType = Convert.ToInt32(server.GetSDKServerKey("NodeType"));
            }
            catch (COMException ex)
            {
                if (NodeType != PIServerNodeType.UnSpecified)
                    exception = ex;
            }

            if ((exception != null) || (originalNodeType != nodeType))
            {
                object objNodeType = nodeType;
                server.SetSDKServerKey("NodeType", ref objNodeType);
            }
        }

        /// <summary>
        /// Host takes ServerPath, so the override path is used only under the conditions ServerPath
        /// checks.
        /// </summary>
        public RoleEntity ToRoleEntity()
        {
            var host = new HostEntity
            {
                Path = ServerPath,
                Port = Port,
                Name = Name
            };

            // Type converts NodeType to RoleEntityType by numeric value, so the two enums have to
            // keep matching values.
            return new RoleEntity
            {
                Name = Name,
                Type = (RoleEntityType)NodeType,
                Uid = ServerID,
                Host = host
            };
        }

        /// <summary>
        /// Converts the whole-second timeouts back into TimeSpans; for example, ConnectTimeout 10
        /// becomes 10 seconds.
        /// </summary>
        public RoleSettings ToRoleSettings()
        {
            return new RoleSettings
            {
                Uid = ServerID,
                Name = Name,
                OpenTimeout = TimeSpan.FromSeconds(ConnectTimeout),
                OperationTimeout = TimeSpan.FromSeconds(CallTimeout),
                Priority = Priority
            };
        }

        /// <summary>
        /// Updates an existing registry entry; ConfigStr is cleared on each call, and NodeType is
        /// written before Priority.
        /// </summary>
        public void CopyParametersTo(PISDKRegistry.ISDKServer server)
        {
            server.ConfigStr = string.Empty;
            server.Timeout = CallTimeout;
            server.ConnectTimeout = ConnectTimeout;
            server.IsConfirmed = IsConfirmed;
            this.SetNodeType(server, (int) NodeType);
            this.SetPriority(server, Priority);
        }

        /// <summary>
        /// Writes identity and address fields first, then hands timeouts, confirmation, node type
        /// and priority to CopyParametersTo. The registry entry is reached through an SDKServer
        /// built with the global open and operation timeouts.
        /// </summary>
        public void CopyTo(PISDKRegistry.ISDKServer sdkServer, TimeSpan globalOpenTimeout,
            TimeSpan globalOperationTimeout)
        {
            PISDKRegistry.ISDKServer srv = new SDKServer(sdkServer, globalOpenTimeout, globalOperationTimeout);
            srv.Name = Name;
            srv.Path = Path;
            // With no node type the stored override is left as it was rather than overwritten.
            if (NodeType != PIServerNodeType.UnSpecified)
                srv.PathOverride = PathOverride;
            srv.Port = Port;
            srv.ServerID = ServerID.ToPIServerID();
            srv.IsDefault = IsDefaultServer;
            srv.SrvType = "PI3";
            this.CopyParametersTo(srv);
        }
    }
}
