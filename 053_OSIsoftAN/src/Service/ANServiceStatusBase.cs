/*
 * Polls a service on a self-rescheduling one-shot timer and reports the results to three kinds of
 * subscribers: connection-status handlers, service-status handlers, and weakly held per-object
 * listeners. Each poll calls only the abstract Check methods that some subscriber needs. Any
 * failure marks the service Disconnected and stretches the poll interval, while success shrinks it
 * toward the minimum. Notifications are posted to a captured SynchronizationContext rather than
 * raised on the polling thread. RequestUpdate runs a poll at once on the thread pool and first
 * lifts any deferral of object-state checks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace OSIsoft.AN.Service
{
    /// <summary>
    /// Provides for registering callbacks or events for state changes for the service
    /// and for specific objects.
    /// </summary>
    /// <remarks>We only guarantee sending state updates upon polling operations. Attempting
    /// to resend changed state if our register information is expired (because we could not
    /// communicate with the service) is not currently supported (though it could be).
    /// </remarks>
    internal abstract class ANServiceStatusBase<T> : IANServiceStatus<T>, IDisposable
        where T : class
    {
        internal ANServiceStatusBase(IANClock clock, IANTimer timer, SynchronizationContext callbackSyncContext = null)
        {
            _waitTime = MinimumWaitTime;

            // Uses the given context, else the constructing thread's current one, else a plain
            // SynchronizationContext, whose Post queues work to the thread pool.
            CallbackSyncContext = callbackSyncContext ?? SynchronizationContext.Current ?? new SynchronizationContext();
            _clock = clock;
            _updateTimer = timer;
            _updateTimer.Tick += QueryTimerElapsed;
            // The first poll is requested at once with no repeat period. QueryForUpdates re-arms
            // the timer at the end of each poll with the current wait time, so timer-driven polls
            // follow one another rather than running on a fixed period.
            _updateTimer.Change(TimeSpan.Zero, TimeSpan.FromMilliseconds(-1));
        }

        public void Dispose()
        {
            // Only detaches and disposes the timer. A poll that has already passed its _disposed
            // check keeps running, and its later Change on the disposed timer is caught as
            // ObjectDisposedException.
            if (!_disposed)
            {
                _disposed = true;
                _updateTimer.Tick -= QueryTimerElapsed;
                DisposeIfSupported(_updateTimer);
            }
        }

        #region IANServiceStatus Members

        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate", Justification = @"Method call which will update status.")]
        public Task RequestUpdate(CancellationToken cancelToken)
        {
            // Clears the deferral before polling so this poll includes object-state checks. The
            // returned task completes when the poll ends. The poll also re-arms the timer, which
            // moves the next timer-driven poll to _waitTime from now.
            return Task.Run(() =>
            {
                DeferObjectStateUpdates(cancelToken, false);

                QueryForUpdates(cancelToken);
            });
        }

        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate", Justification = @"Method call which will update status.")]
        public void DeferObjectStateUpdates(CancellationToken cancelToken)
        {
            // Stays in effect until the next RequestUpdate. Meanwhile, timer polls still check
            // service status and details.
            DeferObjectStateUpdates(cancelToken, true);
        }

        public event EventHandler<ANServiceConnectionStatusUpdatedEventArgs> ServiceConnectionStatusUpdated;
        public event EventHandler ServiceStatusChanged;
        
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Cannot add events of a null listener.")]
        public void AddWeakStateChangedListener(IANObjectStateChangeListener<T> listener)
        {
            lock (_listeners)
            {
                // Held weakly so a listener no longer referenced elsewhere can be collected.
                // Collected or no-longer-alive entries are pruned at the start of each poll.
                _listeners.Add(new WeakReference(listener));
            }
        }

        public IANServiceConnectionInfo ServiceConnectionStatus
        {
            get { return _currentConnectionStatus; }
        }
        
        public void RemoveAllStateListeners()
        {
            lock (_listeners)
            {
                _listeners.Clear();
            }
        }

        #endregion

        #region Public Properties

        internal bool DeferObjectStatusUpdate
        {
            get { return _deferObjectStateUpdate; }
        }

        #endregion

        #region Private Objects

        // The timing object
        private readonly IANTimer _updateTimer;

        // If true, we will not query for data updates. 
        private bool _deferObjectStateUpdate;

        // Do not release unmanaged resources if true.
        private bool _disposed;

        // The time to wait before querying the service again.
        // This value will update based on connection status.
        private TimeSpan _waitTime;
        
        // Lock on usage of this object.
        private readonly List<WeakReference> _listeners = new List<WeakReference>();

        // Used to efficiently determine when to send notifications.
        private volatile IANServiceConnectionInfo _currentConnectionStatus = ANServiceConnectionInfo.UnknownConnectionState;

        // Provides the timestamp for connection status updates.
        private readonly IANClock _clock;

        // The two different wait times for update polling.
        public static readonly TimeSpan MinimumWaitTime = TimeSpan.FromSeconds(3);
        /// <summary>
        /// UpdateWaitTime multiplies or divides the interval by 10 and clamps it to these bounds.
        /// From 3 s, one failure gives 30 s and a second gives 60 s; from 60 s, one success gives 6
        /// s and another gives 3 s.
        /// </summary>
        public static readonly TimeSpan MaximumWaitTime = TimeSpan.FromSeconds(60);

        #endregion

        protected SynchronizationContext CallbackSyncContext {get; private set;}
        /// <summary>
        /// Each Check method returns true when its call failed, not when something changed. Any
        /// true result makes the poll report Disconnected.
        /// </summary>
        protected abstract bool CheckForServiceDetailChanges();

        protected abstract bool CheckForServiceStatusChanges();

        /// <summary>
        /// Receives only live, unsuspended listeners, and is not called at all while object-state
        /// updates are deferred.
        /// </summary>
        protected abstract bool CheckForObjectStateChanges(IEnumerable<IANObjectStateChangeListener<T>> listeners);
        
        #region Protected/Private Methods

        protected void RaiseServiceStatusChange()
        {
            ANEventHelper.Raise(ServiceStatusChanged, this);
        }

        private static bool IsInvalidListenerReference(WeakReference weakReference)
        {
            // A collected target or one whose IsAlive is false is dropped. Suspended listeners are
            // kept registered but left out of the copy handed to subclasses.
            var reference = weakReference.Target as IANObjectStateChangeListener<T>;
            if (reference == null)
            {
                return true;
            }

            if (!reference.IsAlive)
            {
                return true;
            }

            return false;
        }

        private static void DisposeIfSupported(object obj)
        {
            var disposableObj = obj as IDisposable;
            if (disposableObj != null)
            {
                disposableObj.Dispose();
            }
        }

        private static int GetSignupCount(Delegate del)
        {
            if (del == null)
            {
                return 0;
            }

            // A multicast delegate has one invocation-list entry per subscription, so this counts
            // handlers; the counts decide which Check calls a poll makes.
            return del.GetInvocationList().Length;
        }

        /// <summary>
        /// Timer callback. It passes no cancellation token, so only disposal can stop this poll
        /// early.
        /// </summary>
        private void QueryTimerElapsed(object sender, TimerEventArgs e)
        {
            // Fire and forget
            QueryForUpdates();
        }

        private void DeferObjectStateUpdates(CancellationToken cancelToken, bool isDefer)
        {
            try
            {
                if (_disposed  || cancelToken.IsCancellationRequested)
                {
                    return;
                }
                // A plain field write, read without locking by polls on other threads; a poll
                // already past its deferral check still uses the old value.
                _deferObjectStateUpdate = isDefer;
            }
            catch (OperationCanceledException)
            {
                // We'll break out of operation of canceled
            }
        }

        private void QueryForUpdates(CancellationToken cancelToken = default(CancellationToken))
        {
            try
            {
                if (_disposed || cancelToken.IsCancellationRequested)
                {
                    return;
                }

                // Query the number of signups
                int connectionCount = GetSignupCount(ServiceConnectionStatusUpdated);
                // Handler counts are read once up front; a handler added during the poll is first
                // considered on the next one.
                int statusCount = GetSignupCount(ServiceStatusChanged);

                cancelToken.ThrowIfCancellationRequested();
                
                List<IANObjectStateChangeListener<T>> objectListeners;
                lock (_listeners)
                {
                    // Clear all invalid listeners
                    _listeners.RemoveAll(IsInvalidListenerReference);
                    // The copy is taken under the lock so the Check calls and the posted callbacks
                    // work on a stable list while other threads add or clear listeners.
                    objectListeners = GetCopyOfCurrentListenersUnsafe();
                }

                bool continueToUpdate = true;
                // With no subscribers of any kind, no service call is made and the stored status
                // is left unchanged. The timer is still re-armed below with the current wait time.
                if (statusCount > 0 || connectionCount > 0 || objectListeners.Count > 0)
                {
                    // If there are listeners...
                    bool serviceStatusCallFailed = false;
                    bool serviceDetailsCallFailed = false;
                    bool analysesStateCallFailed = false;
                    try
                    {
                        cancelToken.ThrowIfCancellationRequested();
                        // Service status is checked for every kind of subscriber, details only for
                        // ServiceStatusChanged handlers, and object states only for object
                        // listeners when not deferred.
                        if (connectionCount  > 0 || statusCount > 0 || objectListeners.Any())
                        {
                            serviceStatusCallFailed = CheckForServiceStatusChanges();
                        }

                        cancelToken.ThrowIfCancellationRequested();
                        if (statusCount > 0)
                        {
                            serviceDetailsCallFailed = CheckForServiceDetailChanges();
                        }
                        
                        cancelToken.ThrowIfCancellationRequested();
                        if (objectListeners.Any() && !_deferObjectStateUpdate)
                        {
                            analysesStateCallFailed = CheckForObjectStateChanges(objectListeners);
                        }
                    }
                    catch(InvalidOperationException)
                    {
                        // This exception was thrown because we attempted to perform an operation that is no longer allowed
                        // (e.g. calling into WCF after service connection has been closed).
                        serviceStatusCallFailed = true;
                        // Ends polling: the wait time is not stretched and the timer is not
                        // re-armed below, so only RequestUpdate can start another poll.
                        continueToUpdate = false;
                    }

                    cancelToken.ThrowIfCancellationRequested();

                    // If a status change has occurred determine whether to send a notification...
                    var serviceConnectionStatus = UpdateWaitTime(continueToUpdate,
                        serviceStatusCallFailed,
                        serviceDetailsCallFailed,
                        analysesStateCallFailed);

                    // Timestamped with the injected clock.
                    var connectionStatus = new ANServiceConnectionInfo(serviceConnectionStatus, _clock.Now);
                    var eventArgs = new ANServiceConnectionStatusUpdatedEventArgs(connectionStatus);

                    // Compares the connected state before and after replacing the volatile field.
                    // The connection event is posted on every poll, but listeners are told only
                    // when IsConnected flips.
                    var prevStatus = ServiceConnectionStatus.IsConnected;
                    _currentConnectionStatus = connectionStatus;
                    var curStatus = connectionStatus.IsConnected;
                    cancelToken.ThrowIfCancellationRequested();
                    // Posted rather than raised inline, so handlers run on CallbackSyncContext and
                    // the polling thread doesn't wait for them.
                    CallbackSyncContext.SafePost(() =>
                    {
                        ANEventHelper.Raise(ServiceConnectionStatusUpdated, this, eventArgs);
                    });

                    if (prevStatus != curStatus)
                    {
                        CallbackSyncContext.SafePost(() =>
                        {
                            foreach (var listener in objectListeners)
                            {
                                // Each listener receives the new connected state. Cancellation is
                                // checked between listeners, so a cancelled request can stop the
                                // loop partway through the list.
                                listener.UpdateState(curStatus);
                                if (cancelToken.IsCancellationRequested)
                                {
                                    return;
                                }
                            }
                        });
                    }
                }

                try
                {
                    if (continueToUpdate)
                    {
                        // Re-armed as one-shot with the wait time just computed, so the next timer
                        // poll starts _waitTime after this one finishes.
                        _updateTimer.Change(_waitTime, Timeout.InfiniteTimeSpan);
                    }
                }
                catch (ObjectDisposedException)
                {
                    //some other thread disposed the timer.
                }
            }
            catch (OperationCanceledException)
            {
                // We'll break out of operation of canceled
            }
        }

        private ANServiceConnectionStatus UpdateWaitTime(bool retry,
                                                         bool serviceStatusCallFailed,
                                                         bool serviceDetailsCallFailed,
                                                         bool analysesStateCallFailed)
        {
            ANServiceConnectionStatus status;
            // retry is false only after an InvalidOperationException, in which case the interval
            // is left as it was.
            if (serviceStatusCallFailed || analysesStateCallFailed || serviceDetailsCallFailed)
            {
                status = ANServiceConnectionStatus.Disconnected;
                if (retry)
                {
                    _waitTime = TimeSpan.FromSeconds(Math.Min(_waitTime.TotalSeconds * 10, MaximumWaitTime.TotalSeconds));
                }
            }
            else
            {
                status = ANServiceConnectionStatus.Connected;
                // A fully successful poll divides the interval by 10, floored at the minimum.
                _waitTime = TimeSpan.FromSeconds(Math.Max(_waitTime.TotalSeconds / 10, MinimumWaitTime.TotalSeconds));
            }
            return status;
        }

        //caller must hold the _listeners lock.
        private List<IANObjectStateChangeListener<T>> GetCopyOfCurrentListenersUnsafe()
        {
            // Suspended listeners are filtered out here but stay registered, so they are included
            // again once IsSuspended turns false.
            return
                _listeners
                    .Select(wr => wr.Target as IANObjectStateChangeListener<T>)
                    .Where(l => l != null && l.IsAlive && !l.IsSuspended)
                    .ToList();
        }
        #endregion
    }
}
