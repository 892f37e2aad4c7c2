/*
 * Keeps named connections and a default stored only as a server name, resolved by lookup in the
 * list on each read.
 */
using System;
namespace OSIsoft.PI.Configuration
{
    internal class PISDKRegistryConnectionTable : IConnectionTable
    {
        public string DefaultServer { get; set; }

        public ConnectionEntity Default {
            get {
                // A blank name or one missing from the list yields null.
                if (string.IsNullOrWhiteSpace(DefaultServer))
                    return null;
                ConnectionEntity e;
                if (!Connections.TryGetValue(DefaultServer, out e))
                    return null;
                return e;
            }
            // Null clears the name to empty; otherwise only the entity's name is kept.
            set { DefaultServer = ReferenceEquals(value, null) ? String.Empty : value.Name; }
        }

        public ConnectionList Connections { get; } = new ConnectionList();
    }
}
