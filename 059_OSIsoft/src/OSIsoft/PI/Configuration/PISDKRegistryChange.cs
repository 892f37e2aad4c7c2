/*
 * Polls the PI-SDK registry watcher on a one-shot timer and raises Changed when the watcher's
 * change counter has moved past the last value seen. Turning EnableRaisingEvents on takes a
 * snapshot of the counter and arms the timer. Each tick compares the counters, refreshes all hives
 * when the counter has risen, fires the event, then arms the timer again. The timer field is
 * guarded by _sync and shared by the tick, disabling and disposal; setting it to null is what
 * stops further ticks.
 */
using System;
using System.Threading;
using System.Configuration;
using PISDKRegistryLib;

namespace OSIsoft.PI.Configuration
{
    public class PISDKRegistryChange : IDirectoryChange, IDisposable
    {
        private int _regEventCounter;
        private object _sync = new object();
        /// <summary>
        /// The watcher is created on first use. When the calling thread is not in the multithreaded
        /// apartment, the COM object is built on a short-lived MTA thread that is joined before
        /// returning, so the caller blocks until the object exists.
        /// </summary>
        private Lazy<PISDKReg> _registryWatcher
            = new Lazy<PISDKReg>(() =>
                {
                    var lazyMode = ApartmentState.MTA;
                    if (Thread.CurrentThread.GetApartmentState() == lazyMode)
                    {
                        return new PISDKReg();
                    }

                    PISDKReg watcher = null;
                    Thread SendToHostInStaThread =
                        new Thread(() =>
                        {
                            watcher = new PISDKReg();
                        });

                    SendToHostInStaThread.SetApartmentState(lazyMode);
                    SendToHostInStaThread.Start();
                    SendToHostInStaThread.Join();
                    return watcher;
                });
        private System.Threading.Timer _timer;
        private bool _disposed = false;
        private bool _enableRaisingEvents;
        public PISDKRegistryChange()
        {
            // Milliseconds between checks; the default of 30000 is 30 seconds.
            this.CheckPeriod = 30000;
        }
        public int CheckPeriod
        {
            get;
            set;
        }
        public event EventHandler<EventArgs> Changed;

        public bool EnableRaisingEvents
        {
            get
            {
                return this._enableRaisingEvents;
            }
            set
            {
                if (value)
                {
                    // Enabling throws InvalidOperationException when the watcher reports no
                    // servers.
                    if (_registryWatcher.Value.Servers.Count > 0)
                    {
                        InitializeWatcher();
                    }
                    else
                    {
                        throw new InvalidOperationException("PI-SDK not installed");
                    }
                }
                else
                {
                    lock (_sync)
                    {
                        if (_timer != null)
                        {
                            _timer.Dispose();
                            _timer = null;
                        }
                    }
                }
                this._enableRaisingEvents = value;
            }
        }
        private void InitializeWatcher()
        {
            _regEventCounter = _registryWatcher.Value.RegChangedCtr;
            // One-shot: the period is Infinite, so only the tick's own Change call schedules the
            // next check.
            _timer = new System.Threading.Timer(CheckSDKRegistry, null, this.CheckPeriod, Timeout.Infinite);
        }
        private void CheckSDKRegistry(object state)
        {
            lock (_sync)
            {
                // A tick that was already queued when the timer was disposed finds null here and
                // exits.
                if (_timer == null)
                {
                    return;
                }

                int tempCounter;
                _registryWatcher.Value.GetRegDirtyStatus(out tempCounter);
                // Example: a snapshot of 4 and a status of 6 mean a change; the snapshot becomes
                // 6, so the next event fires only after a further rise.
                if (_regEventCounter < tempCounter)
                {
                    _regEventCounter = tempCounter;
                    _registryWatcher.Value.Refresh(HiveTypeConstants.RegTypeAllHives);
                    var local = Changed;
                    if (local != null)
                    {
                        // Handlers run on a timer thread while _sync is held.
                        local(this, EventArgs.Empty);
                    }
                }
                if (_timer != null)
                {
                    _timer.Change(this.CheckPeriod, Timeout.Infinite);
                }
            }
        }

        #region IDisposable members
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Release managed objects held
                // by this instance.
                lock (_sync)
                {
                    if (_timer != null)
                    {
                        _timer.Dispose();
                        _timer = null;
                    }
                }
            }

            _disposed = true;
        }
        ~PISDKRegistryChange()
        {
            // The finalizer path leaves the timer alone, since disposing is false.
            Dispose(false);
        } 
        #endregion
    }
}
