/*
 * Tracks connections by their Uid through weak references, so the registry itself does not keep a
 * connection alive. Add ignores a second connection whose Uid is already present, and Remove drops
 * an entry by Uid. Every bulk operation goes through ForEachConnection, which walks the keys,
 * removes entries whose target has been collected and runs the action on the rest. Cleanup passes
 * no action, so it only removes collected entries.
 */
namespace OSIsoft.PI.Net
{
    using OSIsoft.PI.Resources;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;

    internal class Connections
    {
        private readonly ConcurrentDictionary<Guid, WeakReference<IConnection>> _connections =
            new ConcurrentDictionary<Guid, WeakReference<IConnection>>();

        /// <summary>
        /// Includes entries whose connection was collected but has not yet been removed by a pass
        /// through ForEachConnection.
        /// </summary>
        public int Count
        {
            get
            {
                return _connections.Count;
            }
        }

        public void Add(IConnection connection)
        {
            _connections.TryAdd(connection.Uid, new WeakReference<IConnection>(connection));
        }

        public bool Remove(IConnection connection)
        {
            WeakReference<IConnection> weakRef;
            return _connections.TryRemove(connection.Uid, out weakRef);
        }

        public void Cleanup()
        {
            ForEachConnection(null);
        }

        public List<IConnection> Disconnect(bool withBlock)
        {
            var connections = new List<IConnection>();
            // Each live connection is closed, blocking or not as withBlock says, and returned to
            // the caller; the entries themselves stay in the registry.
            ForEachConnection(
                connection =>
                    {
                        if (withBlock)
                            connection.CloseWithBlock();
                        else
                            connection.Close();

                        connections.Add(connection);
                    });

            return connections;
        }

        public void OnStructureChange()
        {
            ForEachConnection(connection => connection.OnStructureChange());
        }

        public void OnCollectiveStatusChange()
        {
            ForEachConnection(connection => connection.OnCollectiveStatusChange());
        }

        private void ForEachConnection(Action<IConnection> action)
        {
            // Keys on a ConcurrentDictionary is a copy, so adds and removes during the loop do not
            // disturb it, and TryGetValue skips any uid removed in the meantime.
            var uids = _connections.Keys;
            foreach (var uid in uids)
            {
                WeakReference<IConnection> weakRef;
                if (_connections.TryGetValue(uid, out weakRef))
                {
                    IConnection connection;
                    if (!weakRef.TryGetTarget(out connection))
                        _connections.TryRemove(uid, out weakRef);
                    else if (action != null)
                        action(connection);
                }
            }
        }
    }
}
