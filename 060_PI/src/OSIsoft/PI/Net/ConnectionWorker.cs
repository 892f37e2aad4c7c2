using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using OSIsoft.PI.Diagnostics;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
	/// <summary>
	/// One worker per service key retries a queued set of connections on a five-second timer until
	/// all connect, then stops and removes itself from the registry.
	/// </summary>
	internal sealed class ConnectionWorker : IDisposable
	{
		/// <summary>
		/// Case-insensitive keys, so configuration names differing only in case share one worker.
		/// </summary>
		private static readonly Dictionary<string, ConnectionWorker> _workers = new Dictionary<string, ConnectionWorker>(StringComparer.OrdinalIgnoreCase);

		private readonly string _configName;

		private readonly object _lock = new object();

		private List<WeakReference<Connection>> _connectionReferences = new List<WeakReference<Connection>>();

		/// <summary>
		/// Zero when idle, one while an attempt runs; guards against overlapping timer callbacks.
		/// </summary>
		private int _syncPoint;

		private List<Exception> _exceptions;

		private Timer _reconnectionTimer;

		private ConnectionWorker(string configName)
		{
			_configName = configName;
		}

		public void Dispose()
		{
			if (_reconnectionTimer != null)
			{
				_reconnectionTimer.Dispose();
				_reconnectionTimer = null;
			}
		}

		/// <summary>
		/// Used by ReconnectAll to reconnect all connections.
		/// </summary>
		/// <remarks>
		/// This method will create the appropriate worker for the connections, push them on the
		/// worker and then, if the worker is not currently busy, start it.
		/// If the worker is busy, it will reconnect your connections after the other connections.
		/// </remarks>
		/// <param name="connections">A list of connections to be reconnected.</param>
		public static void ExecuteAsync(IReadOnlyList<Connection> connections)
		{
			//this method assumes that All connections in this list are from the same service
			Connection connection = connections[0];
			// Collective-aware connections group by configuration name, others by the path of
			// their current role, so each worker serves one service.
			string workerKey = (connection.Behavior.IsCollectiveAware ? connection.Configuration.Name : connection.Behavior.CurrentRole.GetPath());

			ExecutionTrace.TraceConnectionWorkerEnterExecLock("ExecuteAsync(IReadOnlyList<Connection>)");
			// The registry lock also covers Stop's removal, so a worker cannot be removed while
			// connections are being queued on it.
			lock (_workers)
			{
				if (!_workers.TryGetValue(workerKey, out var worker))
				{
					worker = new ConnectionWorker(workerKey);
					_workers.Add(workerKey, worker);
				}
				worker.Add(connections);
			}
			ExecutionTrace.TraceConnectionWorkerExitExecLock("ExecuteAsync(IReadOnlyList<Connection>)");
		}

		/// <summary>
		/// Called by the SDK when it needs a worker and each Connection only needs a one-time connect attempt.
		/// It will have to reconnect this connection itself again if this connection fails to connect.
		/// </summary>
		/// <remarks>
		/// This method is called when a node of a collective fails or an RPC_E_TIMEOUT or RPC_E_SERVER_DIED exception is thrown.
		/// It will connect the specified connection after the last worker is done connecting... unless the worker was idle,
		/// then it will start the worker.
		/// If the specified connection is not really part of the specified worker, this method will connect the specified connection
		/// after all connections are connected. Then, if not all of the workers' connections are connected, the worker will retry
		/// connecting to its connections.
		/// </remarks>
		/// <param name="connection">The only connection to be reconnected. Other connections on this connection's worker should not be
		/// reconnected when this connection has a fatal exception.</param>
		public static void ExecuteAsync(Connection connection)
		{
			ExecutionTrace.TraceConnectionWorkerEnterExecLock("ExecuteAsync(Connection)");
			// We want to use CurrentRole instead of CurrentHost 
			// in order to prevent the case where a connection
			// with L.B. is in the same worker as in a regular one
			string workerKey = (connection.Behavior.IsCollectiveAware ? connection.Configuration.Name : connection.Behavior.CurrentRole.GetPath());
			lock (ConnectionWorker._workers)
			{
				// Falls back to a shared worker under NoInitialConnection when no worker exists
				// for this connection's key, so a lone connection joins that queue instead of
				// creating a keyed worker.
				if (!_workers.TryGetValue(workerKey, out var worker) && !ConnectionWorker._workers.TryGetValue(Nonlocalizable.NoInitialConnection, out worker))
				{
					worker = new ConnectionWorker(Nonlocalizable.NoInitialConnection);
					ConnectionWorker._workers.Add(Nonlocalizable.NoInitialConnection, worker);
				}
				worker.Add(connection);
			}
			ExecutionTrace.TraceConnectionWorkerExitExecLock("ExecuteAsync(Connection)");
		}

		private void Add(IReadOnlyCollection<Connection> connections)
		{
			// An empty batch queues nothing and does not start the timer.
			if (!connections.Any())
			{
				return;
			}

			ExecutionTrace.TraceConnectionWorkerEnterAddRemoveLock("Add");
			lock (_lock)
			{
				foreach (Connection connection in connections)
				{
					// Connections the user disconnected are never queued for reconnection.
					if (!connection.DisconnectedByUser)
					{
						var weakReference = new WeakReference<Connection>(connection);
						_connectionReferences.Add(weakReference);
						ExecutionTrace.TraceAddToConnectionWorker(_configName, connection.Uid, _connectionReferences.Count);
					}
				}
				// Called while holding the lock; only creates a timer when none is running, so
				// repeated adds do not stack timers.
				Start();
			}
			ExecutionTrace.TraceConnectionWorkerExitAddRemoveLock("Add");
		}

		private void Add(Connection connection)
		{
			Add(new[] { connection });
		}

		private void ConnectionAttempt(object sender, ElapsedEventArgs e)
		{
			//this is a defensive measure to prevent possible dead-locks. this should be very hard to reproduce and may not even be possible.
			if (System.Threading.Interlocked.CompareExchange(ref _syncPoint, 1, 0) != 0)
			{
				return;
			}
			try
			{
				// Swaps in an empty list so Add can keep queuing during this attempt without the
				// lock being held across network calls.
				List<WeakReference<Connection>> pending;
				lock (_lock)
				{
					pending = System.Threading.Interlocked.Exchange(ref _connectionReferences, new List<WeakReference<Connection>>());
				}

				ExecutionTrace.TraceConnectionWorkerConnectionAttemptStart(_configName, pending.Count);

				var requeued = new List<WeakReference<Connection>>();
				bool skipRest = false;
				foreach (WeakReference<Connection> reference in pending)
				{
					if (!reference.TryGetTarget(out Connection connection) || connection.DisconnectedByUser)
					{
						continue;
					}
					// Once an attempt fails with several connection errors, the remaining entries
					// are requeued without trying them, since the service is treated as
					// unreachable this round.
					if (requeued.Any() && skipRest)
					{
						requeued.Add(reference);
						continue;
					}
					try
					{
						connection.ConnectIfNotDisconnectedByUser();
					}
					catch (AggregateException ex)
					{
						// The skip flag is set only for a failure made entirely of more than one
						// PIConnectionException; any other aggregate failure resets it.
						skipRest = ex.InnerExceptions.Count > 1 && ex.InnerExceptions.All((Exception innerEx) => innerEx is PIConnectionException);
						// Failed connections are requeued for the next tick; other exception types
						// are traced and dropped.
						requeued.Add(reference);
					}
					catch (Exception ex)
					{
						ExecutionTrace.TraceAssert("Connectionworker.ConnectionAttempt", "Unexpected exception: {0}", ex);
					}
				}
				if (requeued.Any())
				{
					ExecutionTrace.TraceConnectionWorkerEnterAddRemoveLock("ConnectionAttempt");
					lock (_lock)
					{
						// Merged with anything added during the attempt rather than replacing it.
						_connectionReferences.AddRange(requeued);
						ExecutionTrace.TraceConnectionWorkerExitAddRemoveLock("ConnectionAttempt");
					}
				}

				ExecutionTrace.TraceConnectionWorkerConnectionAttemptFinish(_configName, _connectionReferences.Count);
				ExecutionTrace.TraceConnectionWorkerEnterExecLock("ConnectionAttempt");
				lock (_workers)
				{
					// Checked under the registry lock so a concurrent ExecuteAsync cannot queue
					// onto a worker that is about to be removed.
					if (_connectionReferences.Count == 0)
					{
						Stop();
					}
				}
				ExecutionTrace.TraceConnectionWorkerExitExecLock("ConnectionAttempt");
			}
			catch (Exception ex)
			{
				if (_exceptions == null)
				{
					_exceptions = new List<Exception>();
				}
				_exceptions.Add(ex);
			}
			finally
			{
				// Released in finally so an exception never leaves the worker permanently blocked.
				_syncPoint = 0;
			}
		}

		private void Start()
		{
			if (_reconnectionTimer == null)
			{
				// Fires every 5000 ms, repeating by default until stopped.
				_reconnectionTimer = new Timer(5000.0);
				_reconnectionTimer.Elapsed += ConnectionAttempt;

				ExecutionTrace.TraceConnectionWorkerStart(_configName);

				_reconnectionTimer.Start();
			}
		}

		private void Stop()
		{
			// Exchange makes Stop idempotent: only the caller that takes the timer tears it down.
			var timer = System.Threading.Interlocked.Exchange(ref _reconnectionTimer, null);
			if (timer == null)
			{
				return;
			}

			ExecutionTrace.TraceConnectionWorkerStop(_configName);
			// Unhooks the handler before disposing so a queued tick does not run against a worker
			// already removed.
			timer.Elapsed -= ConnectionAttempt;
			timer.Stop();
			timer.Dispose();

			// Removes this worker so the next ExecuteAsync for the key creates a fresh one.
			_workers.Remove(_configName);

			if (_exceptions != null)
			{
				foreach (Exception ex in _exceptions)
				{
					ExecutionTrace.TracePINetException(ex);
				}
			}
		}
	}
}
