/*
 * Keeps a consumer registration with an update producer on a client channel and recovers it when
 * the connection fails. ConnectionOpened starts a background reconnection task.
 * WaitForReconnection, called on close and from reads, disposes that task under a lock and
 * rethrows any stored failure. ReregisterConsumer ignores failures reported with a stale consumer
 * ID and lets one thread at a time reconnect under a fresh consumer name while others wait. It
 * then raises LostData so subscribers learn that updates since the last successful read may be
 * missing.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.PI.Diagnostics;
using OSIsoft.PI.Resources;
using OSIsoft.PI.Threading;
namespace OSIsoft.PI.Net
{
	public partial class UpdateContext<T> : IUpdateContext<T>
	{
		/// <summary>
		/// ConnectionOpened sets this task, and WaitForReconnection disposes and clears it under
		/// lock(this).
		/// </summary>
		private SafeTask _reconnectTask;
		private static readonly TimeSpan MaxWaitTimeForReconnect;
		private static int MaxUpdateCount;
		private static readonly TimeSpan SubsystemResponseTimeout;
		private IUpdateCollectionDeserializer<T> _deserializer;
		private UpdateProducerInfo _producer;
		private ClientChannel _channel;
		private string _roleID;
		/// <summary>
		/// This ID is set to 0 while reconnecting. ReregisterConsumer compares it with the caller's
		/// ID to spot stale failure reports.
		/// </summary>
		private uint _consumerID;
		private readonly ushort _contextID;
		private bool _connected;
		/// <summary>
		/// This field acts as a 0/1 flag claimed with CompareExchange, so only one thread runs
		/// Reconnect at a time.
		/// </summary>
		private int _reconnecting;
		/// <summary>
		/// Any failure stored here is cleared before it is thrown, so it reaches exactly one caller
		/// of WaitForReconnection.
		/// </summary>
		private Exception _exception;
		private TimeSpan _timeout;
		private DateTime _lastSuccessfulRead;
		/// <summary>
		/// Reset when a reconnection starts; threads that lose the race to reconnect block on it.
		/// </summary>
		private ManualResetEventSlim _reconnected;
		private static readonly IdentifierGenerator _idGenerator;
		protected bool _disposed;
		protected DateTime LastSuccessfulReadTime
		{
			get
			{
				return _lastSuccessfulRead;
			}
		}
		protected TimeSpan Timeout
		{
			get
			{
				return _timeout;
			}
		}
		public virtual bool Connected
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return _connected;
			}
		}
		public virtual ClientChannel Channel
		{
			get
			{
				return _channel;
			}
		}
		public virtual event EventHandler<LostUpdateDataEventArgs> LostData;
		/// <summary>
		/// The handler is copied to a local so an unsubscribe between the null check and the call
		/// cannot cause a null invocation.
		/// </summary>
		protected virtual void raise_LostData(object sender, LostUpdateDataEventArgs e)
		{
			EventHandler<LostUpdateDataEventArgs> handler = LostData;
			if (handler != null)
			{
				handler(sender, e);
			}
		}
		internal uint ID
		{
			get
			{
				return _consumerID;
			}
		}
		internal UpdateProducerInfo Producer
		{
			get
			{
				return _producer;
			}
		}
		internal void RequestUpdate(Action waitForReconnection)
		{
			RequestUpdate(waitForReconnection, _consumerID);
		}
		/// <summary>
		/// The count 4096 matches MaxUpdateCount.
		/// </summary>
		public virtual T Read()
		{
			return this.Read(4096);
		}
		/// <summary>
		/// Locking on this serializes callers, so only one of them disposes the task and clears the
		/// field.
		/// </summary>
		internal void WaitForReconnection()
		{
			lock (this)
			{
				if (_reconnectTask != null)
				{
					ExecutionTrace.Trace(TracingResource.PINet, TracingResource.UpdateContextWaitForReconnection, "Wait for reconnection");
					SafeTask reconnectTask = _reconnectTask;
					if (reconnectTask != null)
					{
						((IDisposable)reconnectTask).Dispose();
					}
					_reconnectTask = null;
					ExecutionTrace.Trace(TracingResource.PINet, TracingResource.UpdateContextWaitForReconnection, "UpdateContext is reconnected");
				}
				Exception exception = _exception;
				if (exception != null)
				{
					ExecutionTrace.TracePINetException(exception);
					_exception = null;
					throw exception;
				}
			}
		}
		/// <summary>
		/// If the caller's ID differs from the current one, for example 7 against 8, the caller's
		/// ID is out of date and the call returns true at once. Status -15003 requests an update
		/// for the current ID. Statuses -12151 and -12150 reconnect, and any other status returns
		/// false.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		internal bool ReregisterConsumer(int statusCode, uint consumerID)
		{
			uint currentConsumerID = _consumerID;
			if (currentConsumerID != consumerID)
			{
				ExecutionTrace.TraceWarning("UpdateContext<T>::ReregisterConsumer", string.Format("Caller's consumer ID ({0}) is out of date. Current consumer ID is {1}", consumerID, currentConsumerID));
				return true;
			}
			if (statusCode == -15003)
			{
				RequestUpdate(null, currentConsumerID);
			}
			else if (statusCode == -12151 || statusCode == -12150)
			{
				// A thread that finds the flag already at 1 waits for the other reconnection and
				// returns true without raising LostData itself.
				if (Interlocked.CompareExchange(ref _reconnecting, 1, 0) == 1)
				{
					_reconnected.Wait();
					return true;
				}
				// _connected becomes true only if Reconnect returns normally. If Reconnect throws,
				// _connected stays false, _consumerID stays 0, and the exception propagates
				// without LostData being raised.
				try
				{
					_reconnected.Reset();
					_connected = false;
					_consumerID = 0u;
					Reconnect(GetConsumerName());
					_connected = true;
				}
				finally
				{
					// The flag is cleared in finally so a failed attempt does not stop a later
					// reconnection.
					_reconnecting = 0;
				}
			}
			else
			{
				return false;
			}
			// The status code is cast directly to the reason, so the reason values must equal
			// these status codes.
			raise_LostData(this, new LostUpdateDataEventArgs(_lastSuccessfulRead, (LostUpdateDataReason)statusCode));
			return true;
		}
		/// <summary>
		/// Starts OnConnectionOpened on a new task wrapped in a SafeTask limited to
		/// MaxWaitTimeForReconnect, which is two minutes. A task already in the field is traced as
		/// an assertion and disposed before the new one is stored.
		/// </summary>
		private void ConnectionOpened(object sender, EventArgs e)
		{
			object reconnectTask = _reconnectTask;
			object previousTask = Interlocked.Exchange(ref reconnectTask, null);
			if (previousTask != null)
			{
				ExecutionTrace.TraceAssert(TracingResource.UpdateContextConnectionOpened, TracingResource.MultipleEventHandlersRunningSimultaneously);
				var disposable = previousTask as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			_reconnectTask = new SafeTask(Task.Factory.StartNew(new Action(OnConnectionOpened)), UpdateContext<T>.MaxWaitTimeForReconnect);
			ExecutionTrace.Trace(TracingResource.PINet, TracingResource.UpdateContextConnectionOpened, "start reconnection task");
		}
		/// <summary>
		/// Any reconnection still pending is waited out first. A failure from it is only traced, so
		/// closing always ends with _connected false.
		/// </summary>
		private void ConnectionClosed(object sender, EventArgs e)
		{
			ExecutionTrace.Trace(TracingResource.PINet, TracingResource.UpdateContextConnectionClosed, "connection is closing");
			try
			{
				WaitForReconnection();
			}
			catch (Exception)
			{
				ExecutionTrace.Trace(TracingResource.PINet, TracingResource.UpdateContextConnectionClosed, "reconnection task is finished but encountering an error");
			}
			_connected = false;
			ExecutionTrace.Trace(TracingResource.PINet, TracingResource.UpdateContextConnectionClosed, "connection is closed");
		}
		/// <summary>
		/// Joins six parts with '|', for example "HOST|MyApp|1234|MyApp.exe|Display|5". The process
		/// ID gives two processes on one machine different names.
		/// </summary>
		private string GetConsumerName()
		{
			string[] obj = new string[]
			{
				Environment.MachineName,
				Process.GetCurrentProcess().ProcessName,
				Process.GetCurrentProcess().Id.ToString(),
				AppDomain.CurrentDomain.FriendlyName,
				_producer.GetDisplayName(),
				_contextID.ToString()
			};
			return string.Join("|", obj);
		}
		/// <summary>
		/// Resources are released only when disposing is true, so a call with false does nothing
		/// here.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				ReleaseResources();
			}
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Static fields of a generic class exist once per closed type, so each T gets its own
		/// copies of these values and its own generator.
		/// </summary>
		static UpdateContext()
		{
			UpdateContext<T>.MaxUpdateCount = 4096;
			UpdateContext<T>.MaxWaitTimeForReconnect = TimeSpan.FromMinutes(2.0);
			UpdateContext<T>.SubsystemResponseTimeout = TimeSpan.FromMinutes(1.0);
			_idGenerator = new IdentifierGenerator();
		}
	}
}
