/*
 * Keeps one session's connections as weak references keyed by Uid, so the set never keeps a
 * connection alive. ForEachConnection is the shared walk that Cleanup, DisconnectAll and the
 * change notifications build on: it drops entries that were collected or disconnected by the user
 * and passes the rest to a callback.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using OSIsoft.PI.Diagnostics;

namespace OSIsoft.PI.Net
{
	internal class Connections : IEnumerable<Connection>
	{
		private readonly ConcurrentDictionary<Guid, WeakReference<Connection>> _connections = new ConcurrentDictionary<Guid, WeakReference<Connection>>();
		private int _sessionID;

		public int Count => _connections.Count;

		private void ForEachConnection(Action<Connection> action)
		{
			// Keys is a snapshot copy; keys that other threads remove meanwhile fail TryGetValue
			// below and are skipped.
			var keys = _connections.Keys;

			foreach (var key in keys)
			{
				if (_connections.TryGetValue(key, out var value))
				{
					if (!value.TryGetTarget(out var result) || result.DisconnectedByUser)
					{
						// the weak reference used to point to a Connection instance, but it has been GC'ed
						// or the user has disconnected this connection
						// we'll try to remove this item from the dictionary
						// if we fail, don't worry... we'll clean it up the next time Cleanup is called
						_connections.TryRemove(key, out value);
						continue;
					}
					action?.Invoke(result);
				}
			}
		}

		public Connections(int sessionID)
		{
			_sessionID = sessionID;
		}

		public void Add(Connection connection)
		{
			// TryAdd leaves an existing entry in place, so adding a second connection with the
			// same Uid has no effect.
			bool value = _connections.TryAdd(connection.Uid, new WeakReference<Connection>(connection));
		}

		public bool Remove(Connection connection)
		{
			return _connections.TryRemove(connection.Uid, out var _);
		}

		public void Cleanup()
		{
			ExecutionTrace.TraceConnectionsCleanupBefore(_sessionID, _connections.Count);
			// A null action turns the walk into a pure prune of dead and user-disconnected
			// entries.
			ForEachConnection(null);
			ExecutionTrace.TraceConnectionCleanupAfter(_sessionID, _connections.Count);
		}

		public List<Connection> DisconnectAll(bool fromSessionShutdownCallback)
		{
			var connections = new List<Connection>();

			ForEachConnection(delegate(Connection c)
			{
				// Only connections still on this session are closed, but every live one is
				// returned so the caller can reconnect them all.
				if (c.SessionID == _sessionID)
				{
					c.Close(fromSessionShutdownCallback);
				}
				connections.Add(c);
			});

			return connections;
		}

		public void OnStructureChange()
		{
			ForEachConnection(delegate(Connection connection)
			{
				connection.OnStructureChange();
			});
		}

		public void OnCollectiveStatusChange()
		{
			ForEachConnection(delegate(Connection connection)
			{
				connection.OnCollectiveStatusChange();
			});
		}

		/// <summary>
		/// Unlike ForEachConnection, this yields user-disconnected connections too and prunes
		/// nothing.
		/// </summary>
		public IEnumerator<Connection> GetEnumerator()
		{
			foreach (var value in _connections.Values)
			{
				if (value.TryGetTarget(out var result))
				{
					yield return result;
				}
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
