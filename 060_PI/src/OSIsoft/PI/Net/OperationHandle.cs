using System;
using System.Diagnostics;
using System.Threading;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Diagnostics;
using OSIsoft.PI.Net.UnsafeNativeMethods;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// A handle on one operation against the server. It holds the channel, the request package
    /// (<see cref="Package"/>) and the status of the reply. <see cref="Invoke"/> sends the package
    /// and never throws for a server error: the error is kept in <see cref="Error"/> for the caller
    /// to throw.
    /// </summary>
    internal class OperationHandle : IDisposable
    {
        private static readonly IdentifierGenerator _idGenerator = new IdentifierGenerator();

        private ClientChannel _channel;
        private ClientChannel _originalChannel;
        private readonly bool _closeTemporaryChannel = true;
        private readonly OperationStatistics _statistics;
        private readonly Func<OperationHandle, PIException> _generateException;
        private OperationPackage _package;
        private bool _disposed;

        /// <summary>
        /// The native I/O block of the call in progress; subclasses may build their own.
        /// </summary>
        protected IntPtr _iob;

        /// <summary>
        /// A handle for a call on the local machine, with no channel; it waits one minute.
        /// </summary>
        public OperationHandle()
            : this(PIObjectType.Unknown)
        {
        }

        public OperationHandle(PIObjectType objectType)
            : this(null, null, TimeSpan.FromMinutes(1.0), GetException)
        {
            Status = new PIStatus(objectType);
        }

        public OperationHandle(ClientChannel channel)
            : this(Require(channel), channel.Statistics, channel.OperationTimeout, GetException)
        {
        }

        public OperationHandle(ClientChannel channel, PIObjectType objectType)
            : this(channel)
        {
            Status = new PIStatus(objectType);
        }

        /// <param name="isAuthenticationRequired">True when the operation runs on the channel's authenticated session.</param>
        public OperationHandle(ClientChannel channel, PIObjectType objectType, bool isAuthenticationRequired)
            : this(channel, objectType)
        {
            IsAuthenticationRequired = isAuthenticationRequired;
        }

        /// <param name="closeTemporaryChannel">False keeps open a channel to a collective's primary that
        /// the handle opened on its own; the caller then takes it over through <see cref="Channel"/>.</param>
        public OperationHandle(ClientChannel channel, bool closeTemporaryChannel)
            : this(channel)
        {
            _closeTemporaryChannel = closeTemporaryChannel;
        }

        /// <param name="timeout">A zero timeout takes the channel's operation timeout.</param>
        public OperationHandle(ClientChannel channel, TimeSpan timeout)
            : this(Require(channel), channel.Statistics, timeout == TimeSpan.Zero ? channel.OperationTimeout : timeout, GetException)
        {
        }

        /// <param name="asyncState">Caller data kept with the operation, handed back through <see cref="AsyncState"/>.</param>
        public OperationHandle(ClientChannel channel, object asyncState)
            : this(channel)
        {
            AsyncState = asyncState;
        }

        /// <param name="errorHandler">Builds the exception for a bad status in place of <see cref="GetException"/>.</param>
        public OperationHandle(ClientChannel channel, Func<OperationHandle, PIException> errorHandler)
            : this(Require(channel), channel.Statistics, channel.OperationTimeout, errorHandler)
        {
        }

        public OperationHandle(OperationStatistics statistics, TimeSpan timeout, Func<OperationHandle, PIException> errorHandler)
            : this(null, statistics, timeout, errorHandler)
        {
        }

        private OperationHandle(ClientChannel channel, OperationStatistics statistics, TimeSpan timeout, Func<OperationHandle, PIException> errorHandler)
        {
            _channel = channel;
            _statistics = statistics;
            _generateException = errorHandler;
            Timeout = timeout;
            Status = new PIStatus();
            ID = _idGenerator.GetNextIdentifier();
        }

        private static ClientChannel Require(ClientChannel channel)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(nameof(channel));
            }
            return channel;
        }

        public PIStatus Status { get; private set; }

        public ClientChannel Channel => _channel;

        public TimeSpan Timeout { get; private set; }

        public ushort ID { get; }

        public bool IsAuthenticationRequired { get; }

        public object AsyncState { get; }

        public bool IsCompleted { get; private set; }

        /// <summary>
        /// True while the operation is sent a second time (to a collective's primary).
        /// </summary>
        public bool IsRetry { get; set; }

        /// <summary>
        /// The exception for a failed operation; null while it succeeded or has not run.
        /// </summary>
        public Exception Error { get; set; }

        /// <summary>
        /// The context the operation is traced under; the package's context unless set.
        /// </summary>
        public ITraceContext TraceContext { get; set; }

        /// <summary>
        /// The request to send; setting a new package disposes the previous one.
        /// </summary>
        public OperationPackage Package
        {
            get { return _package; }
            set
            {
                if (!ReferenceEquals(_package, value))
                {
                    _package?.Dispose();
                }
                _package = value;
            }
        }

        /// <summary>
        /// Sends the package and completes the handle with the status the server returns.
        /// </summary>
        /// <returns>The status code of the call.</returns>
        public int Invoke()
        {
            if (_package == null)
            {
                throw new InvalidOperationException(Localizable.RPCNotDefined);
            }
            if (TraceContext == null)
            {
                TraceContext = _package.Context;
            }

            var stopwatch = Stopwatch.StartNew();
            string host = _channel == null ? TracingResource.LocalSession : _channel.Address?.Host;
            string principal = _channel == null ? Thread.CurrentPrincipal.Identity.Name : _channel.Principal;
            ExecutionTrace.TraceOperationRequest(TraceContext, host, principal, ID);

            int status;
            if (_channel == null)
            {
                status = SessionManager.Instance.LocalRPCSetupAndExecute(this);
            }
            else
            {
                status = _channel.Connection.Invoke(this, out RoleEntity principalRole);
                if (principalRole != null)
                {
                    // The operation changes data and this session is on a secondary: it runs once more
                    // on a channel to the collective's primary.
                    var connection = _channel.Connection;
                    ResetChannel(ClientChannel.Create(connection.Configuration, connection.Service,
                        connection.Directory, connection.Credential, new RequirePrimaryBehavior()));
                    IsRetry = true;
                    status = _channel.Connection.Invoke(this, out principalRole);
                }
            }

            status = Complete(status);
            _statistics?.Update(this, stopwatch.Elapsed);
            return status;
        }

        /// <summary>
        /// The native I/O block the call waits on; built on first use and freed with the handle.
        /// </summary>
        public virtual IntPtr GetIOB()
        {
            if (_iob == IntPtr.Zero)
            {
                _iob = PIiob.ConstructSync(Convert.ToInt32(Timeout.TotalSeconds));
            }
            return _iob;
        }

        /// <summary>
        /// Records the status of the reply; a bad status sets <see cref="Error"/>.
        /// </summary>
        public virtual int Complete(int statusCode)
        {
            Status.Code = statusCode;
            IsCompleted = true;
            if (TraceContext != null)
            {
                string host = _channel == null ? TracingResource.LocalSession : _channel.Address?.Host;
                string principal = _channel == null ? Thread.CurrentPrincipal.Identity.Name : _channel.Principal;
                ExecutionTrace.TraceOperationResponse(TraceContext, host, principal, ID, Status);
            }
            if (Error == null && !PIStatus.IsGood(statusCode))
            {
                Error = _generateException(this);
            }
            return statusCode;
        }

        /// <summary>
        /// Prepares the handle for another package on the same channel.
        /// </summary>
        public void Reset()
        {
            Package = null;
            Error = null;
            TraceContext = null;
            IsCompleted = false;
            Status.Code = 0;
            FreeIOB();
        }

        /// <summary>
        /// Runs the operation on another channel from now on; the handle closes that channel on
        /// dispose unless it was created to keep it open.
        /// </summary>
        public void ResetChannel(ClientChannel channel)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(nameof(channel));
            }
            if (_originalChannel == null)
            {
                _originalChannel = _channel;
            }
            _channel = channel;
            Timeout = channel.OperationTimeout;
        }

        /// <summary>
        /// The exception a bad status stands for, with the channel's details.
        /// </summary>
        public static PIException GetException(OperationHandle handle)
        {
            return handle.Status.ToException(handle);
        }

        private void FreeIOB()
        {
            var iob = _iob;
            _iob = IntPtr.Zero;
            if (iob != IntPtr.Zero)
            {
                PIiob.Destruct(iob);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            if (disposing)
            {
                _package?.Dispose();
                _package = null;
                if (_closeTemporaryChannel && _originalChannel != null && !ReferenceEquals(_originalChannel, _channel))
                {
                    _channel.Dispose();
                }
            }
            FreeIOB();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~OperationHandle()
        {
            Dispose(false);
        }
    }
}
