#pragma warning disable 1591

namespace OSIsoft.PI.Net
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using OSIsoft.PI.Configuration;
    using OSIsoft.PI.Diagnostics;
    using OSIsoft.PI.Net.ServiceOperations;
    using OSIsoft.PI.Net.UnsafeNativeMethods;
    using OSIsoft.PI.Resources;

    /// <summary>
    /// Represent the PI service client side update receiver.
    /// </summary>
    internal sealed class UpdateConsumer : IDisposable
    {
        /// <summary>
        /// Generator for legacy consumer name.
        /// </summary>
        private static readonly IdentifierGenerator _idGenerator = new IdentifierGenerator();
        /// <summary>
        /// This code is passed on the legacy unregister path, used when the consumer was not
        /// registered with a GUID.
        /// </summary>
        internal const ushort UnregisterCode = 0;

        /// <summary>
        /// The max time period to wait for connection recover.
        /// </summary>
        private static TimeSpan MaxWaitTimeForReconnect;

        /// <summary>
        /// Indicates whether there is an ongoing reconnect process.
        /// 0 - inactive, 1 - active.
        /// </summary>
        private int _reconnecting;

        /// <summary>
        /// Containers error messages during the reconnect process.
        /// </summary>
        private Exception _exception;

        /// <summary>
        /// The task for reconnecting this consumer.
        /// </summary>
        private Task _reregistrationTask;

        /// <summary>
        /// The persistence flag of this consumer.
        /// </summary>
        private readonly PIUpdateManagerConsumerPersistence _persistFlag;

        /// <summary>
        /// The registration data.
        /// </summary>
        private UpdateRegistration _registrationInfo;

        /// <summary>
        /// The server session id.
        /// </summary>
        private int _sessionID;

        /// <summary>
        /// The client context id.
        /// </summary>
        private int _contextID;

        /// <summary>
        /// The uid of the role associated with this consumer instance.
        /// </summary>
        private string _currentRoleUid;

        /// <summary>
        /// The place holder for the native name.
        /// </summary>
        private IntPtr _nativeName;

        /// <summary>
        /// A flag that indicates whether the server supports persistence or not.
        /// </summary>
        private readonly bool _supportPersistence;

        /// <summary>
        /// Gets a value indicating whether this consumer instance is disposed or not.
        /// </summary>
        private bool IsDisposed
        {
            // _reconnected is set to null only at the end of Dispose(true), so a null value
            // doubles as the disposed marker.
            get { return _reconnected == null; }
        }

        /// <summary>
        /// Occurs when this consumer recovered from a bad connection state.
        /// </summary>
        public event EventHandler<RecoveredFromBadStateEventArgs> RecoveredFromBadState;

        /// <summary>
        /// Signals when reconnection is finished and consumer is connected again.
        /// </summary>
        private ManualResetEventSlim _reconnected = new ManualResetEventSlim(false);

        /// <summary>
        /// Signal a successful connection when this event has been set.
        /// </summary>
        internal ManualResetEventSlim IsRegistered = new ManualResetEventSlim(true);

        /// <summary>
        /// Synchronization object for this instance.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateConsumer"/> class for the specified producer.
        /// </summary>
        /// <param name="channel">The client channel to use.</param>
        /// <param name="timeout">The timeout to use in executing remote operations.</param>
        /// <param name="producer">The producer to consume.</param>
        /// <param name="isPersistent">True if this consumer requires persistence; otherwise, false.</param>
        /// <param name="contextUID">The context uid to use for registration.</param>
        public UpdateConsumer(ClientChannel channel, TimeSpan timeout, UpdateProducerInfo producer, bool isPersistent = false, Guid contextUID = default(Guid))
        {
            // Registration needs a live server at construction time; only later reconnects are
            // handled by the Opened and Closed events.
            if (!channel.Connected)
            {
                throw new PIConnectionException(Localizable.UpdateContextNoInitialConnection)
                {
                    StatusCode = -10723
                };
            }

            this.Channel = channel;
            this.Producer = producer;
            this.Timeout = timeout;
            // The value is static, so every new consumer overwrites it for all instances. Example:
            // a 30 s operation timeout and a 10 s Timeout give 70 s.
            MaxWaitTimeForReconnect = TimeSpan.FromTicks(this.Channel.OperationTimeout.Ticks * 2) + this.Timeout;

            // Fill in the misc data.
            _persistFlag = isPersistent ? PIUpdateManagerConsumerPersistence.PIUpdateManagerRootMMQConsumer : PIUpdateManagerConsumerPersistence.Normal;

            Version supportedVersion;
            // supportedVersion is only used to report the minimum version when a persistent
            // consumer is refused.
            _supportPersistence = channel.ServerVersion.SupportPersistentUpdate(out supportedVersion);
            if (_supportPersistence)
            {
                // Try find a name for this update consumer and use that for the name
                if (isPersistent && channel.Connection.Behavior.IsCollectiveAware)
                {
                    // Persistent consumers cannot be combined with collective-aware (failover)
                    // connections.
                    throw new InvalidOperationException(Localizable.PersistentUpdateNoFailover);
                }

                // This name has no per-instance counter, so two consumers of the same producer in
                // one process get the same name.
                this.Name = this.GenerateName();
                _registrationInfo = new UpdateRegistration(this.Name, contextUID, 0);
                // MovePointer takes the native buffer out of the wrapper, so disposing the wrapper
                // does not free it; Dispose(true) frees it with PIString.Destroy.
                using (var temporaryName = new PIString(this.Name))
                {
                    // Pin the memory so no one can move it.
                    _nativeName = temporaryName.MovePointer();
                }
            }
            else
            {
                // Legacy servers can only take non-persistent consumers.
                if (isPersistent)
                {
                    throw new PIVersionNotSupportedException(Localizable.PersistentUpdateNotSupported, supportedVersion);
                }

                // The legacy name adds the process id and a counter, so each instance has its own
                // name.
                this.Name = this.GenerateLegacyName();
                _registrationInfo = new UpdateRegistration(this.Name, 0);
                // A zero native name later selects the legacy release path in the finalizer.
                _nativeName = IntPtr.Zero;
            }

            // Establish the consumer and get some more data from the server.
            using (OperationHandle operation = new OperationHandle(channel, PIObjectType.User, true))
            {
                // The registration call fills in the consumer key and id inside _registrationInfo,
                // which are read right after.
                ServiceOperationFactory.Operations.RegisterConsumer(operation, this.RegistrationKey, this.Timeout, (ushort)_persistFlag);
                if (operation.Error != null)
                {
                    throw operation.Error;
                }
            }

            // These copies are what Unregister and Connected check; a ConsumerID of zero means not
            // registered.
            this.ConsumerUid = _registrationInfo.ConsumerKey;
            this.ConsumerID = _registrationInfo.ConsumerId;

            // Add the eventing support.
            channel.Opened += this.ConnectionOpened;
            // Event handlers are attached only after a successful registration, so a constructor
            // failure leaves no handlers on the channel.
            channel.Closed += this.ConnectionClosed;

            // Need to capture it here It may be changed after the connection was opened
            _sessionID = this.Channel.Connection.SessionID;
            // These ids are kept so the finalizer can release the server consumer without touching
            // the channel.
            _contextID = this.Channel.Connection.ContextID;
            _currentRoleUid = this.Channel.CurrentRole.Uid;
        }

        /// <summary>
        /// Gets a value indicating whether the update consumer is connected or not.
        /// </summary>
        public bool Connected
        {
            // Both conditions are needed: an open channel whose consumer was reset, with
            // ConsumerID 0, still counts as not connected.
            get { return this.Channel.Connected && this.ConsumerID != 0; }
        }

        /// <summary>
        /// Gets the client channel used to connect to the server.
        /// </summary>
        public ClientChannel Channel { get; }

        /// <summary>
        /// Gets the update registration.
        /// </summary>
        public UpdateRegistration RegistrationKey
        {
            get { return _registrationInfo; }
        }

        /// <summary>
        /// Gets the consumer ID.
        /// </summary>
        public uint ConsumerID { get; private set; }

        /// <summary>
        /// Gets the name of this consumer.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the time period for invoking a remote operation.
        /// </summary>
        public TimeSpan Timeout { get; }

        /// <summary>
        /// Gets the producer.
        /// </summary>
        public UpdateProducerInfo Producer { get; }

        /// <summary>
        /// Gets the server-side consumer key.
        /// </summary>
        public Guid ConsumerUid { get; private set; }

        /// <summary>
        /// Gets whether this consumer is persistent.
        /// </summary>
        internal bool IsPersistent
        {
            // The constructor only ever assigns Normal or RootMMQConsumer, so RootMMQConsumer marks
            // a persistent consumer.
            get { return _persistFlag == PIUpdateManagerConsumerPersistence.PIUpdateManagerRootMMQConsumer; }
        }

        /// <summary>
        /// Wait for the registration task to be finished.
        /// </summary>
        public void WaitForRegistration()
        {
            // Taking the lock here serialises with ConnectionOpened, which replaces
            // _reregistrationTask under the same lock.
            lock (_lock)
            {
                if (_reregistrationTask == null)
                {
                    return;
                }

                // Check whether the registration task is finished or
                // not. If not, wait for the registration to be finished
                ExecutionTrace.TraceUpdateConsumerWaitForReconnection(ToString);
                try
                {
                    // The background task records its own failures in _exception, so anything this
                    // wait throws is only traced.
                    _reregistrationTask.Wait();
                }
                catch (Exception ex)
                {
                    ExecutionTrace.TracePINetException(ex);
                }
                finally
                {
                    // Cleanup the registration task
                    _reregistrationTask.Dispose();
                    // Clearing the task field lets the next ConnectionOpened start a fresh task.
                    _reregistrationTask = null;
                }

                if (_exception == null)
                {
                    // The registration finished successfully, return; otherwise throw the exception
                    ExecutionTrace.TraceUpdateConsumerReconnected(ToString);
                }
                else
                {
                    // There is something goes wrong in the background thread, use the last recorded error to represent this situation
                    ExecutionTrace.TracePINetException(_exception);
                    // The error is cleared before it is rethrown so it is reported only once.
                    var lastException = _exception;
                    _exception = null;
                    throw lastException;
                }
            }
        }

        /// <summary>
        /// Reregister this consumer up to the current client channel.
        /// </summary>
        public void Reregister()
        {
            // Abort the concurrent call by forcing the other thread to wait until the ongoing reconnection finished
            int reconnecting = Interlocked.CompareExchange(ref _reconnecting, 1, 0);

            // This thread failed to claim the lock, wait until the ReconnectWorkItem finished
            if (reconnecting == 1)
            {
                // Wait on the client channel recovering event, which signal the ReconnectWorkItem completion
                _reconnected.Wait();
                // Losing callers do not see the winner's exception.
                return;
            }

            // The flag is cleared in finally, so a failed reregistration does not block later
            // calls.
            try
            {
                // Reset the event to let others threads wait for the connection recovery.
                _reconnected.Reset();

                // A instance reconnect reuses the consumer instead of the original one. This used to get around
                // the deadlock issue, which prevents the main thread from closing an original update consumer.
                this.ResetRegistrationKey();
                // A separate short-lived connection is used, so the registration does not run on
                // the shared channel; it is closed when registration ends.
                using (ClientChannel channel = this.GetDirectConnection(this.Channel.CurrentRole, this.Channel.OperationTimeout, this.Channel.OperationTimeout))
                {
                    // ReregisterInternal sets _reconnected in its finally block; if it returns
                    // early because the consumer is disposed, the event is not set.
                    this.ReregisterInternal(channel);
                }
            }

            // Release the lock, wait for further operations
            finally
            {
                _reconnecting = 0;
            }
        }

        /// <summary>
        /// Gets the status of the consumer identified by this consumer ID.
        /// </summary>
        /// <param name="channel">The channel used to send the RPC.</param>
        /// <returns>The connection status.</returns>
        public PIUpdateManagerConnectionStatus GetConnectionStatus(ClientChannel channel)
        {
            Version supportedVersion;
            if (!this.Channel.ServerVersion.SupportPIUpdateManagerStatistics(out supportedVersion))
            {
                // Servers without statistics support give Unknown, which counts as neither
                // connected nor timed out.
                return PIUpdateManagerConnectionStatus.Unknown;
            }

            // SingleOrDefault throws if the server lists more than one consumer with this name.
            PIUpdateManagerConsumerStatistic result = PIUpdateManagerConsumerStatistic.Get(channel, this.ToString()).SingleOrDefault();
            if (result == null)
            {
                ExecutionTrace.TraceUpdateConsumerRemoved(this.ToString);
                // No entry means the server no longer knows this consumer.
                return PIUpdateManagerConnectionStatus.NotConnected;
            }

            var status = result.Status;
            ExecutionTrace.TraceUpdateConsumerStatus(() => Tuple.Create(this.ToString(), status.ToString()));
            return status;
        }

        /// <summary>
        /// Create a direct <see cref="ClientChannel"/> to the current server.
        /// </summary>
        /// <param name="currentRole">The role associated with the server URL.</param>
        /// <param name="openTimeout">The timeout period to open the connection.</param>
        /// <param name="operationTimeout">The timeout period to wait for the operation to be finished.</param>
        /// <returns>The direct <see cref="ClientChannel"/> to the server.</returns>
        public ClientChannel GetDirectConnection(RoleEntity currentRole, TimeSpan openTimeout, TimeSpan operationTimeout)
        {
            // Only the directory and credential come from the current connection; the host and
            // port come from the role that is passed in.
            Connection connection = this.Channel.Connection;

            // Old connection behavior was based on channel default behavior so we will keep it for update.
            return ClientChannel.BindToServer(
                                 currentRole.Host.Path,
                                 currentRole.Host.Port,
                                 connection.Directory,
                                 openTimeout,
                                 operationTimeout,
                                 connection.Credential,
                                 new BasicBehavior(),
                                 false);
        }

        /// <summary>
        /// Synchronously register this update consumer to the primary server.
        /// </summary>
        /// <param name="channel">The channel used to connect to the PI update service.</param>
        private void ReregisterInternal(ClientChannel channel)
        {
            // Hold subsequent reconnection after disposing.
            if (this.IsDisposed)
            {
                // Returning here skips the finally block, so _reconnected is not set.
                return;
            }

            ExecutionTrace.TraceUpdateConsumerReconnecting(this.ConsumerID);
            using (OperationHandle operation = new OperationHandle(channel, PIObjectType.User, true))
            {
                try
                {
                    ServiceOperationFactory.Operations.RegisterConsumer(operation, this.RegistrationKey, this.Timeout, (ushort)_persistFlag);
                    if (operation.Error != null)
                    {
                        // The error is thrown before the ids are copied, so a failed registration
                        // leaves ConsumerID at 0 after the earlier reset.
                        throw operation.Error;
                    }

                    // Avoid sending an unregister for a key that is invalid
                    this.ConsumerUid = _registrationInfo.ConsumerKey;
                    // The ids are copied only after a successful register, so Unregister never
                    // sends a key the server rejected.
                    this.ConsumerID = _registrationInfo.ConsumerId;

                    // Notify others that this consumer finished reconnecting.
                    PIUpdateManagerConnectionStatus lastStatus = PIUpdateManagerConnectionStatus.NotConnected;
                    // A plain reregistration always reports NotConnected as the last status.
                    ExecutionTrace.TraceUpdateConsumerRecoveredFromBadState(this.ConsumerID, lastStatus.ToString);
                    // Handlers receive the previous role uid, which is updated only after they
                    // have been notified.
                    RecoveredFromBadState?.Invoke(this, new RecoveredFromBadStateEventArgs(channel, _currentRoleUid, lastStatus));
                    // The stored role uid is moved to the new channel's role so the next failover
                    // check compares against it.
                    _currentRoleUid = channel.CurrentRole.Uid;
                }

                // Notify other threads waiting for this instance reconnecting if an exception occurs on current thread.
                finally
                {
                    // The event is set even if registration throws, so threads blocked in
                    // Reregister are always released.
                    _reconnected.Set();
                }
            }
        }

        /// <summary>
        /// Reconnects this update consumer to the server if it is possible.
        /// </summary>
        /// <param name="sender">The client channel that requires updating.</param>
        /// <param name="e">The empty event args.</param>
        private void ConnectionOpened(object sender, EventArgs e)
        {
            lock (_lock)
            {
                // The task is taken out of the field under the lock, so only this handler waits on
                // it and disposes it.
                Task task = _reregistrationTask;
                _reregistrationTask = null;

                // Wait until the last reconnect timeout
                if (task != null)
                {
                    try
                    {
                        ExecutionTrace.TraceUpdateConsumerConnectionOpenWaitForTask(this.ToString);
                        if (task.IsFaulted)
                        {
                            ExecutionTrace.TraceAssert(
                               TracingResource.UpdateConsumerConnectionOpened,
                               "Previous Task in a faulted state: " + task.Exception?.Message);
                        }

                        // Waiting can block the channel's Opened event for up to
                        // MaxWaitTimeForReconnect.
                        if (task.Wait(MaxWaitTimeForReconnect))
                        {
                            ExecutionTrace.TraceUpdateConsumerConnectionOpenTaskFinishes(this.ToString);
                        }
                        else
                        {
                            // On timeout the task is not disposed below, and a new task is
                            // started for this connection.
                            ExecutionTrace.TraceAssert(
                               TracingResource.UpdateConsumerConnectionOpened,
                               "Unable to finish reconnection task in {0} seconds",
                               MaxWaitTimeForReconnect.TotalSeconds);
                        }
                    }
                    finally
                    {
                        // Clean Task once it has completed.
                        if (task.IsCompleted)
                        {
                            task.Dispose();
                        }
                    }
                }

                // Either no previous reconnection task, or last reconnection task was unsuccessful, so create a new one
                if (task == null || !task.IsCompleted || _exception != null)
                {
                    // IsRegistered stays reset until the background task finishes, whatever the
                    // outcome.
                    IsRegistered.Reset();
                    if (_exception != null)
                    {
                        ExecutionTrace.TracePINetException(_exception);
                    }

                    var connection = this.Channel.Connection;
                    // The ids are refreshed from the newly opened connection so the finalizer
                    // targets the current session.
                    _sessionID = connection.SessionID;
                    _contextID = connection.ContextID;

                    // Let server detect if connection is opened.
                    _reregistrationTask = Task.Run(() =>
                    {
                        this.OnConnectionOpened(Tuple.Create(connection.CurrentRole, connection.OpenTimeout, connection.OperationTimeout));
                    });

                    ExecutionTrace.TraceUpdateConsumerStartReconnectionTask(this.ToString, _sessionID, _contextID);
                }
            }
        }

        /// <summary>
        /// Try to execute a function until time out.
        /// </summary>
        /// <typeparam name="T">The type of return value.</typeparam>
        /// <param name="func">The function to be executed.</param>
        /// <param name="waitTime">The time to wait after an operation times out.</param>
        /// <param name="maxWaitTime">The maximum time to execute the function.</param>
        /// <param name="value">The return value as an out parameter.</param>
        /// <returns>True if function succedes without times out.</returns>
        private bool TryExecute<T>(Func<T> func, TimeSpan waitTime, TimeSpan maxWaitTime, out T value)
        {
            // Wait until server connection is established.
            TimeSpan totalWaitTime = TimeSpan.Zero;
            // The loop always runs at least once. Example: a 1 s wait with a 3 min limit gives at
            // most about 180 retries for general PIException failures.
            do
            {
                try
                {
                    value = func();
                    return true;
                }
                catch (PIConnectionException e)
                {
                    ExecutionTrace.TraceAssert(
                       TracingResource.UpdateConsumerOnConnectionOpened,
                       "Disconnected while running {0}: {1}. The network may be in a very bad state",
                       TracingResource.UpdateConsumerOnConnectionOpened,
                       e.Message);

                    // Unrecoverable, stop and leave.
                    _exception = e;
                    break;
                }
                catch (PISecurityException e)
                {
                    ExecutionTrace.TraceAssert(
                       TracingResource.UpdateConsumerOnConnectionOpened,
                       "Cannot connect to the server due to security issue: {0}",
                       e.Message);

                    // Unrecoverable, stop and leave.
                    _exception = e;
                    break;
                }
                catch (PIException e)
                {
                    // Every retry overwrites _exception, so after the limit is reached only the
                    // last failure is kept.
                    _exception = e;

                    // Wait for wait_time_period seconds and retry
                    Thread.Sleep(waitTime);
                    totalWaitTime += waitTime;
                }
            }
            while (totalWaitTime < maxWaitTime);

            // Exceptions that are not PIException are not caught here; they reach the caller's
            // handler.
            value = default(T);
            return false;
        }

        /// <summary>
        /// Handles the background reconnection work item.
        /// </summary>
        /// <param name="state">The state of ChannelOpenArgs.</param>
        private void OnConnectionOpened(object state)
        {
            // Get the arguments.
            var data = (Tuple<RoleEntity, TimeSpan, TimeSpan>)state;
            var currentRole = data.Item1;
            var openTimeout = data.Item2;
            var operationTimeout = data.Item3;

            // This check only covers disposal that happened before the task started.
            if (this.IsDisposed)
            {
                return;
            }

            try
            {
                // Old errors are cleared first, so _exception afterwards reflects only this
                // attempt.
                _exception = null;

                // Try to reregister the async update consumer to the new server.
                ExecutionTrace.TraceUpdateConsumerOnConnectionOpenedReconnectRequest(this.ToString);

                TimeSpan sessionValidateMaxWaitTime = TimeSpan.FromMinutes(3);
                using (ClientChannel channel = this.GetDirectConnection(currentRole, openTimeout, operationTimeout))
                {
                    // Check whether the consumer is still valid in the server without connect to avoid triggering producer events.
                    PIUpdateManagerConnectionStatus lastStatus;
                    // If the status cannot be read, the task ends and leaves _exception set, and
                    // the next ConnectionOpened starts another task.
                    if (!this.TryExecute(() => this.GetConnectionStatus(channel), TimeSpan.FromSeconds(1), sessionValidateMaxWaitTime, out lastStatus))
                    {
                        return;
                    }

                    // Clear the errors recorded while querying the status.
                    _exception = null;

                    // Check if the consumer is connected to the producer.
                    using (OperationHandle operation = new OperationHandle(channel, PIObjectType.User, true))
                    {
                        // Reestablish the consumer and get some more data from the server.
                        ServiceOperationFactory.Operations.RegisterConsumer(operation, RegistrationKey, Timeout, (ushort)_persistFlag);
                        PIStatus status = operation.Status;
                        try
                        {
                            // Consumer states not handled below fall through with no action.
                            switch (status.GetUpdateConsumerState())
                            {
                                case UpdateConsumerState.Normal:
                                    {
                                        // Avoid sending an unregister for a key that is invalid.
                                        this.ConsumerUid = _registrationInfo.ConsumerKey;
                                        this.ConsumerID = _registrationInfo.ConsumerId;

                                        if (this.RecoveredFromBadState != null)
                                        {
                                            RecoveredFromBadStateEventArgs args = new RecoveredFromBadStateEventArgs(
                                                channel,
                                                _currentRoleUid,
                                                lastStatus);

                                            // Notify others that this consumer finished reconnecting if context has changed.
                                            if (args.Failover)
                                            {
                                                // The role uid is updated before handlers run,
                                                // unlike in ReregisterInternal.
                                                _currentRoleUid = channel.CurrentRole.Uid;
                                                this.RecoveredFromBadState(this, args);
                                            }

                                            // If the previous connection timed out, notify others so that the data
                                            // can be retrieved again after the consumer was registered again.
                                            else
                                            {
                                                if (lastStatus == PIUpdateManagerConnectionStatus.TimedOut)
                                                {
                                                    this.RecoveredFromBadState(this, args);
                                                }
                                            }
                                        }

                                        break;
                                    }

                                case UpdateConsumerState.SessionLost:
                                case UpdateConsumerState.Disconnected:
                                    {
                                        // Register the consumer again, retrying until the session is valid.
                                        TimeSpan sessionTimeout = TimeSpan.FromSeconds(5);
                                        // The registration must be reset before registering again,
                                        // or the old key would be sent.
                                        ResetRegistrationKey();
                                        object temporaryParameter;
                                        if (this.TryExecute(
                                            () =>
                                            {
                                                // ReregisterInternal returns early if the consumer
                                                // was disposed in the meantime, and TryExecute
                                                // counts that as success.
                                                this.ReregisterInternal(channel);
                                                return (object)null;
                                            },
                                            sessionTimeout,
                                            sessionValidateMaxWaitTime,
                                            out temporaryParameter))
                                        {
                                            _exception = null;
                                        }

                                        break;
                                    }
                            }
                        }

                        // Trace exit status
                        finally
                        {
                            // The trace shows the error if one was recorded, and a normal status
                            // otherwise.
                            ExecutionTrace.TraceUpdateConsumerOnConnectionOpenedReconnectResponse(() => Tuple.Create(
                                this.ToString(),
                                _exception?.Message ?? PIStatus.NormalStatus.ToString()));
                        }
                    }
                }
            }

            // Monitor unexpected error for debugging.
            catch (Exception exception)
            {
                // Any exception is kept and not rethrown, so the caller learns of it only through
                // WaitForRegistration.
                _exception = exception;
            }
            finally
            {
                // IsRegistered is always set again, so waiters are released even when registration
                // failed.
                IsRegistered.Set();
            }
        }

        /// <summary>
        /// This event handler is used to recocnile the server consumer with the one on this client side connection, if needed.
        /// The event indicates that the connection will be closed.
        /// When this method is called the <see cref="Channel"/> may be considered static, not in use and no longer accessible.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void ConnectionClosed(object sender, EventArgs e)
        {
            // By the time this handler runs, the channel can no longer be used; only its
            // connection ids and behaviour are read.
            ExecutionTrace.TraceEnterUpdateConsumerConnnectionClosed(this.ToString);

            // Wait until last reconnection task is complete if a task is running
            try
            {
                // A running registration must end first, or it could race with the unregister
                // below.
                this.WaitForRegistration();
            }
            catch (Exception exception)
            {
                // Any exception that may occur when interacting with the server is logged but ignored, the expectation at this point,
                // is: a) Connection is closed immedately. b) Connection is closed normally (no exception raised). c)
                // System.Threading.ThreadAbortException may be one expected exception, triggered when reconnection is on going during program termination
                ExecutionTrace.TraceUpdateConsumerConnectionClosedTaskFinishedInException(this.ToString, exception);
            }

            // The lock keeps ConnectionOpened from starting a new task while the ids are captured.
            lock (_lock)
            {
                // The last Working session, such as a session that Update Mangaer was able to connect via RPC.
                _sessionID = this.Channel.Connection.SessionID;
                // The ids of this last working session are what the finalizer uses to release the
                // server consumer.
                _contextID = this.Channel.Connection.ContextID;

                // Gate notifications.
                _reconnected.Reset();

                // If this update consumer is a collective member, regular unregister will not be approved by the server, so unregister it before
                // closing the connection.
                if (this.Channel.Connection.Behavior.IsCollectiveAware)
                {
                    // A collective member must unregister before the connection closes, because
                    // afterwards the server would refuse the normal unregister.
                    this.Unregister(false);
                }
            }

            ExecutionTrace.TraceExitUpdateConsumerConnectionClosed(this.ToString);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="UpdateConsumer"/> and - optionaly - releases the managed resources.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        /// <param name="disconnecting">True if the consumer is disconnecting during an expiration.</param>
        private void Dispose(bool disposing, bool disconnecting = false)
        {
            // disposing is true for Dispose and Disconnect, and false only for the finalizer.
            if (disposing)
            {
                // The second and later calls return here, because _reconnected is already null.
                if (this.IsDisposed)
                {
                    return;
                }

                if (_exception != null)
                {
                    ExecutionTrace.TracePINetException(_exception);
                }

                // The handlers are removed first so no reconnect can start while the consumer is
                // being torn down.
                this.Channel.Closed -= this.ConnectionClosed;
                this.Channel.Opened -= this.ConnectionOpened;
                if (_reregistrationTask != null)
                {
                    try
                    {
                        // Wait until last reconnection task is complete if a task is running.
                        _reregistrationTask.Wait(MaxWaitTimeForReconnect);
                        _reregistrationTask.Dispose();
                    }
                    catch (Exception ex)
                    {
                        ExecutionTrace.TracePINetException(ex);
                    }
                }

                // Unregistering comes before the native name and registration are released,
                // because it uses RegistrationKey.
                this.Unregister(disconnecting);

                _reconnected.Dispose();
                // Setting this to null marks the instance as disposed for IsDisposed.
                _reconnected = null;
                // This frees the name buffer that was moved out of the wrapper in the constructor.
                PIString.Destroy(_nativeName);
                _nativeName = IntPtr.Zero;
                _registrationInfo.Dispose();
                _registrationInfo = null;
                // Clearing the ids makes any later Unregister a no-op.
                this.ConsumerUid = Guid.Empty;
                this.ConsumerID = 0;
            }
            else
            {
                // Finalizer only. Release the server side consumer.
                if (_nativeName != IntPtr.Zero)
                {
                    using (var byteArray = PIVariant.FromGuid(this.ConsumerUid))
                    using (PIString name = new PIString(_nativeName))
                    {
                        // Only the saved session and context ids are used, because the finalizer
                        // cannot rely on the channel.
                        var status = UnsafeNativeMethods.SessionManager.FinalizeUpdateConsumer2(_sessionID, _contextID, _nativeName, byteArray.Pointer, Thread.CurrentThread.ManagedThreadId);
                        ExecutionTrace.TraceUpdateConsumerFinalize(() => Tuple.Create(
                            string.Format("{0}-{1}", name, this.ConsumerUid), new PIStatus(status, PIObjectType.Unknown).ToString()));
                    }
                }
                else
                {
                    // Legacy Update Manager
                    if (!_supportPersistence)
                    {
                        // The legacy server identifies the consumer by its numeric id.
                        var status = UnsafeNativeMethods.SessionManager.FinalizeUpdateConsumer(_sessionID, _contextID, this.ConsumerID, Thread.CurrentThread.ManagedThreadId);
                        ExecutionTrace.TraceUpdateConsumerFinalize(() =>
                            Tuple.Create(this.ConsumerID.ToString(), new PIStatus(status, PIObjectType.Unknown).ToString()));
                    }
                }
            }
        }

        /// <summary>
        /// Releases unmanaged resources before an instance of this class is reclaimed by garbage collection.
        /// </summary>
        ~UpdateConsumer()
        {
            this.Dispose(false, false);
        }

        /// <summary>
        /// Releases all the resources used by the <see cref="UpdateConsumer"/>.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true, false);
            // This suppresses the finalizer, so the finalizer's server-side release runs only when
            // Dispose was never called.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Frees the update consumer from releasing any network resources.
        /// </summary>
        public void Disconnect()
        {
            // A disconnect does not delete a persistent consumer's queue on the server; the
            // finalizer is not suppressed here.
            this.Dispose(true, true);
        }

        /// <summary>
        /// Unregister this consumer from the server and release all resources.
        /// </summary>
        /// <param name="disconnect">True if the consumer is disconnecting during an expiration.</param>
        private void Unregister(bool disconnect)
        {
            // Check if the context is registered.
            if (this.ConsumerID == 0)
            {
                return;
            }

            // Send the detach command to the network.
            try
            {
                // The unregister runs on a new direct connection; the shared channel may already
                // be closing.
                using (var channel = this.GetDirectConnection(this.Channel.CurrentRole, this.Channel.OpenTimeout, this.Channel.OperationTimeout))
                using (OperationHandle operation = new OperationHandle(channel, PIObjectType.User, true))
                {
                    // Using GUID to unregister teh consumer.
                    if (_registrationInfo.RegisteredWithGUID)
                    {
                        // The queue is deleted only when a persistent consumer is disposed
                        // normally, not when it is disconnected.
                        var persistFlag = this.IsPersistent && !disconnect
                            ? PIUpdateManagerConsumerPersistence.PIUpdateManagerDeleteConsumerFromMMQ
                            : PIUpdateManagerConsumerPersistence.Normal;
                        ServiceOperationFactory.Operations.UnregisterConsumer(operation, this.Producer.GetDisplayName(), this.RegistrationKey, (ushort)persistFlag);
                    }
                    else
                    {
                        ServiceOperationFactory.Operations.UnregisterConsumer(operation, this.Producer.GetDisplayName(), this.RegistrationKey, 0, UnregisterCode);
                    }

                    if (operation.Error != null)
                    {
                        // A server-side failure is only traced; the local key is still reset
                        // below.
                        ExecutionTrace.TraceWarning("UpdateConsumer.Unregister", "Unable to unregister update consumer {0}", this.ToString());
                    }

                    // Clean after operation.
                    this.ResetRegistrationKey();
                }
            }
            catch (PIConnectionException)
            {
                // Connection failures are only traced, so disposal always continues.
                ExecutionTrace.TraceWarning("UpdateConsumer.Unregister", "Unable to unregister update consumer {0}", this.ToString());
            }

            // Monitor unexpected error for debugging.
            catch (Exception e)
            {
                ExecutionTrace.TraceAssert("UpdateConsumer.Unregister", "Unable to unregister updateconsumer {0}. {1}", this.ToString(), e);
            }
        }

        /// <summary>
        /// Reset registration key and server identifier.
        /// </summary>
        private void ResetRegistrationKey()
        {
            // The key and id are cleared together so Connected and Unregister see a consistent
            // unregistered state.
            _registrationInfo.Reset();
            this.ConsumerUid = Guid.Empty;
            this.ConsumerID = 0;
        }

        /// <summary>
        /// Generates a unique legacy name for this consumer.
        /// The name must be unique across all the consumers running on the remote server.
        /// </summary>
        /// <returns>The generated legacy name.</returns>
        private string GenerateLegacyName()
        {
            using (Process process = Process.GetCurrentProcess())
            {
                var temporaryIdentifier = _idGenerator.GetNextIdentifier();
                // Example of the format: the machine name, process name, process id, producer
                // display name and counter, joined with "|".
                return string.Join("|", Environment.MachineName, process.ProcessName, process.Id.ToString(), this.Producer.GetDisplayName(), temporaryIdentifier.ToString());
            }
        }

        /// <summary>
        /// Generates a name for this consumer.
        /// Name is generated from the producer name and current process.
        /// The name must be unique across all the consumers running on the remote server.
        /// </summary>
        /// <returns>The generated name.</returns>
        private string GenerateName()
        {
            using (Process process = Process.GetCurrentProcess())
            {
                // This name has no per-instance counter, so a persistent consumer gets the same
                // name in every run of the same process name.
                return string.Join("-", Environment.MachineName, process.ProcessName, this.Producer.GetDisplayName());
            }
        }

        /// <summary>
        /// Format this instance to human readable string.
        /// </summary>
        /// <returns>This instance as a string.</returns>
        public override string ToString()
        {
            // The server statistics are looked up by this exact string, so changing the format
            // changes GetConnectionStatus.
            return $"{this.Name}|{this.ConsumerID}";
        }
    }
}
