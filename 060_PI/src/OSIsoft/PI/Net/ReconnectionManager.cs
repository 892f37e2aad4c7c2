/*
 * Groups live connections by session ID and reconnects them when a session fails. The constructor
 * subscribes to the session manager's shutdown and collective events. Shutdowns and RPC errors go
 * through DisconnectAll, which detaches a session's set and closes its connections; the returned
 * list goes to ConnectionWorker for background reconnection. Collective notifications are
 * forwarded to the affected set on the thread pool. _lock guards _sessionConnections, and Cleanup
 * prunes empty sets on each Add and Remove.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using OSIsoft.PI.Diagnostics;

namespace OSIsoft.PI.Net
{
	internal class ReconnectionManager
	{
		private readonly SessionManager _sessionManager;

		private readonly object _lock = new object();

		/// <summary>
		/// One Connections set per session ID; an entry goes away once Cleanup finds it empty or
		/// DisconnectAll detaches it.
		/// </summary>
		private readonly SortedList<int, Connections> _sessionConnections = new SortedList<int, Connections>();

		public ReconnectionManager(SessionManager sessionManager)
		{
			_sessionManager = sessionManager;
			sessionManager.SessionShutdown += OnSessionShutdown;
			sessionManager.CollectiveAvailabilityChange += OnCollectiveStatusChange;
			sessionManager.CollectiveStructureChange += OnCollectiveStructureChange;
		}

		private void OnSessionShutdown(object sender, ShutdownEventArgs e)
		{
			int sessionID = e.SessionID;
			int producerID = e.ProducerID;
			ExecutionTrace.TraceReconnectionManagerOnSessionShutdownReconnectAllRequest(sessionID, producerID);
			// A producer ID of zero is passed as fromSessionShutdown. In that case CloseSession is
			// skipped and each connection is closed with that flag set.
			ReconnectAllBySessionShutdown(sessionID, producerID == 0);
			ExecutionTrace.TraceReconnectionManagerOnSessionShutdownReconnectAllResponse(sessionID, producerID);
		}

		private void OnCollectiveStatusChange(object sender, int sessionID)
		{
			bool found;
			Connections connections;
			// Only the lookup is locked. The notification runs on a thread-pool thread, so the
			// event's caller is not blocked by per-connection work and _lock is not held during
			// it.
			lock (_lock)
			{
				found = _sessionConnections.TryGetValue(sessionID, out connections);
			}

			if (!found)
			{
				ExecutionTrace.TraceReconnectionManagerOnCollectiveStatusChangeSessionIdNotFound(sessionID);
				return;
			}

			ExecutionTrace.TraceReconnectionManagerOnCollectiveStatusChangeStartCallback(sessionID);
			ThreadPool.UnsafeQueueUserWorkItem(delegate
			{
				connections.OnCollectiveStatusChange();
			}, null);
		}

		private void OnCollectiveStructureChange(object sender, int sessionID)
		{
			bool found;
			Connections connections;
			lock (_lock)
			{
				found = _sessionConnections.TryGetValue(sessionID, out connections);
			}

			if (!found)
			{
				ExecutionTrace.TraceReconnectionManagerOnCollectiveStructureChangeSessionIdNotFound(sessionID);
				return;
			}

			ExecutionTrace.TraceReconnectionManagerOnCollectiveStructureChangeStartCallback(sessionID);
			ThreadPool.UnsafeQueueUserWorkItem(delegate
			{
				connections.OnStructureChange();
			}, null);
		}

		private void Cleanup()
		{
			// Walks backward so removing a key does not shift indexes still to be visited; callers
			// must already hold _lock.
			for (int index = _sessionConnections.Count - 1; index >= 0; index--)
			{
				int key = _sessionConnections.Keys[index];
				Connections connections = _sessionConnections.Values[index];
				connections.Cleanup();
				if (connections.Count == 0)
				{
					_sessionConnections.Remove(key);
				}
			}
		}

		private List<Connection> DisconnectAll(int sessionID, bool fromSessionShutdownCallback)
		{
			Connections connections = null;
			ExecutionTrace.TraceReconnectionManagerEnterLock("DisconnectAll");
			try
			{
				lock (_lock)
				{
					if (!_sessionConnections.TryGetValue(sessionID, out connections))
					{
						return null;
					}

					// The set is detached under the lock, so a later Add for this session starts a
					// fresh set, while the closes below run without holding _lock.
					_sessionConnections.Remove(sessionID);
				}
			}
			finally
			{
				ExecutionTrace.TraceReconnectionManagerExitLock("DisconnectAll");
			}

			List<Connection> result = connections.DisconnectAll(fromSessionShutdownCallback);

			ExecutionTrace.TraceReconnectionManagerDisconnectAll_Response(connections.Count, sessionID, _sessionConnections.Count);

			return result;
		}

		public void Add(Connection connection)
		{
			ExecutionTrace.TraceReconnectionManagerAddRequest(connection.SessionID, connection.Uid);
			ExecutionTrace.TraceReconnectionManagerEnterLock("Add");
			lock (_lock)
			{
				Cleanup();

				int sessionID = connection.SessionID;
				if (!_sessionConnections.TryGetValue(sessionID, out var value))
				{
					value = new Connections(sessionID);
					_sessionConnections.Add(sessionID, value);
				}

				value.Add(connection);

				ExecutionTrace.TraceReconnectionManagerAddResponse(sessionID, connection.Uid);
			}
			ExecutionTrace.TraceReconnectionManagerExitLock("Add");
		}

		public void ReconnectAllByRPCError(Connection trigger)
		{
			int sessionID = trigger.SessionID;

			ExecutionTrace.TraceReconnectionManagerReconnectAllByRPCErrorEnter(sessionID);

			try
			{
				List<Connection> list = null;

				// Only a trigger that is still connected leads to tearing down the whole session;
				// otherwise list stays null and at most the trigger's own synchronous attempt
				// runs.
				if (trigger.Connected)
				{
					list = DisconnectAll(sessionID, false);
					_sessionManager.CloseSession(sessionID);
				}

				if (trigger.Behavior.ReconnectSynchronously)
				{
					try
					{
						// A synchronous reconnect that succeeds takes the trigger out of the list
						// so the worker does not connect it again; an AggregateException is
						// swallowed and leaves it in the list for the worker.
						trigger.Connect();
						list?.Remove(trigger);
					}
					catch (AggregateException)
					{
					}
				}

				if (list != null && list.Any())
				{
					ConnectionWorker.ExecuteAsync(list);
				}
			}
			catch (Exception ex)
			{
				// Exceptions are traced here rather than passed to the caller.
				ExecutionTrace.TraceAssert("ReconnectionManager.ReconnectAllByRPCError", "{0}", ex);
			}
			finally
			{
				ExecutionTrace.TraceReconnectionManagerReconnectAllByRPCErrorExit(sessionID);
			}
		}

		public void ReconnectAllBySessionShutdown(int sessionID, bool fromSessionShutdown)
		{
			ExecutionTrace.TraceReconnectionManagerReconnectAllBySessionShutdownEnter(sessionID);

			try
			{
				List<Connection> list = DisconnectAll(sessionID, fromSessionShutdown);
				if (!fromSessionShutdown)
				{
					_sessionManager.CloseSession(sessionID);
				}
				if (list != null && list.Any())
				{
					ConnectionWorker.ExecuteAsync(list);
				}
			}
			catch (Exception ex)
			{
				ExecutionTrace.TraceAssert("ReconnectionManager.ReconnectAllBySessionShutdown", "{0}", ex);
			}
			finally
			{
				ExecutionTrace.TraceReconnectionManagerReconnectAllBySessionShutdownExit(sessionID);
			}
		}

		public bool Remove(Connection connection)
		{
			ExecutionTrace.TraceReconnectionManagerRemoveEnter(connection.SessionID, connection.Uid);
			ExecutionTrace.TraceReconnectionManagerEnterLock("Remove");
			bool result = false;
			lock (_lock)
			{
				// Returns false when the session has no set or the Uid is not in it; pruning runs
				// either way.
				if (_sessionConnections.TryGetValue(connection.SessionID, out var value))
				{
					result = value.Remove(connection);
				}
				Cleanup();
			}

			ExecutionTrace.TraceReconnectionManagerExitLock("Remove");
			ExecutionTrace.TraceReconnectionManageRemoveExit(connection.SessionID, connection.Uid);
			return result;
		}

	}
}
