using NLog;
using System;
using System.Diagnostics;
using System.Threading;

namespace OSIsoft.AN
{
    /// <summary>
    /// Provides a base implementation for a service thread that has a control workflow.
    /// </summary>
    /// <exclude />
    abstract class ANServiceThread : IANServiceThread
    {
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
        private readonly object _lock = new object();
        /// <summary>
        /// Auto-reset: Stop signals it to cut the current wait short. A signal sent while nobody
        /// waits stays set until the next wait.
        /// </summary>
        private readonly AutoResetEvent _waitHandle = new AutoResetEvent(false);
        private volatile bool _running = false;
        private volatile int _loopCount = 0;
        private volatile Thread _thread;

        ~ANServiceThread()
        {
            Dispose(false);
        }

        /// <summary>
        /// Gets a value indicating whether the server is running.
        /// </summary>
        public bool IsRunning
        {
            get { return _running; }
        }

        /// <summary>
        /// Starts the service.
        /// </summary>
        /// <exception cref="InvalidOperationException">Service is already running</exception>
        public void Start()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("ANServiceThread");
            }

            lock (_lock)
            {
                if (_running)
                {
                    throw new InvalidOperationException("Service is already running");
                }

                // Set before the thread starts; otherwise the loop could read false, skip OnDoWork
                // and go straight to OnStop.
                _running = true;

                _thread = new Thread(RunControlWorkflow);
                _thread.Name = ServiceThreadName;
                // A foreground thread keeps the process alive until the loop exits.
                _thread.IsBackground = false;

                // start the thread, _running *must* be true before this
                _thread.Start();
            }
        }

        /// <summary>
        /// Stops the service.
        /// </summary>
        /// <param name="waitForFullStop">Wait for the full stop of the service (also stop all worker threads).</param>
        /// <exception cref="InvalidOperationException">Service is not running</exception>
        public void Stop(bool waitForFullStop)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("ANServiceThread");
            }

            _Logger.Debug("Stopping thread, waitForFullStop = {0}", waitForFullStop);
            lock (_lock)
            {
                if (!_running)
                {
                    throw new InvalidOperationException("Service is not running");
                }

                _running = false;

                // Wakes a pending OnWait so the loop sees _running as false without waiting out
                // the full wait time.
                _waitHandle.Set();

                if (waitForFullStop)
                {
                    // Joins while holding the lock, so a concurrent Start or Stop waits until the
                    // thread has exited. Without a full stop, the thread finishes its current
                    // OnDoWork on its own.
                    _thread.Join();
                }

                _thread = null;
            }
        }

        /// <summary>
        /// Blocks until the thread made it through at least one complete loop from OnDoWork to the start of the next OnDoWork execution.
        /// </summary>
        public void WaitForOneCycle()
        {
            var startCount = _loopCount;

            // Two increments are needed: the first may close a cycle already under way, while the
            // second proves one full pass from OnDoWork to OnDoWork. Returns only while the loop
            // keeps running.
            while (_loopCount < (startCount + 2))
            {
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Called when starting the service.
        /// </summary>
        protected virtual void OnStart()
        {}

        /// <summary>
        /// Called when the service is working normally.
        /// </summary>
       protected virtual void OnDoWork()
        {}

        /// <summary>
        /// Called when the service is stopping normally.
        /// </summary>
        protected virtual void OnStop()
        {}

        /// <summary>
        /// Called after the <see cref="OnDoWork"/> to wait for the specified time.
        /// </summary>
        /// <param name="waitTime">The wait time.</param>
        protected virtual void OnWait(TimeSpan waitTime)
        {
            // A zero or negative wait skips waiting, so the next OnDoWork starts at once.
            if (waitTime > TimeSpan.Zero)
            {
                _waitHandle.WaitOne(waitTime);
            }
        }

        /// <summary>
        /// Called when an exception occurs and the service is shutting down as a result.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <param name="terminateWithoutCallingOnStop">If <c>true</c>, the service thread exits without calling <see cref="OnStop"/>.</param>
        protected virtual void OnAbort(Exception exception, out bool terminateWithoutCallingOnStop)
        {
            terminateWithoutCallingOnStop = false;
        }

        /// <summary>
        /// Called when an error occurs or is requested and the service is shutting down as a result.
        /// </summary>
        protected virtual void OnError()
        { }

        /// <summary>
        /// Called when the <see cref="ANServiceThread"/> is being disposed.
        /// </summary>
        /// <param name="isDisposing">
        /// If <c>true</c>, the <see cref="ANServiceThread"/> is being actively disposed by calls to <see cref="IDisposable.Dispose"/>;
        /// Otherwise, it is being disposed by calls to the destructor (<see cref="object.Finalize"/>.
        /// </param>
        protected virtual void OnDispose(Boolean isDisposing)
        {
        }

        /// <summary>
        /// Called after <see cref="OnDoWork"/> to determine the <see cref="TimeSpan">wait time</see> to pass into <see cref="OnWait"/>.
        /// </summary>
        /// <returns>
        /// The wait time.
        /// </returns>
        protected virtual TimeSpan GetWaitTime()
        {
            return TimeSpan.FromSeconds(1);
        }

        /// <summary>
        /// Runs the control workflow.
        /// </summary>
        private void RunControlWorkflow()
        {
            bool aborting = false;
            try
            {
                _Logger.Debug("Started Service Thread: {0}", this.ServiceThreadName);

                // call start
                this.OnStart();

                // loop until thread should exit
                while (_running && _thread == Thread.CurrentThread)
                {
                    // call do work
                    this.OnDoWork();

                    // Only the worker thread writes the counter, so the non-atomic increment loses
                    // no counts.
                    _loopCount++;

                    // get wait time
                    var waitTime = this.GetWaitTime();
                    
                    // call wait
                    this.OnWait(waitTime);
                }
            }
            catch (ThreadAbortException)
            {
                // stop and prevent calling OnStop
                _running = false;
                
                // OnStop is skipped after an abort; the runtime rethrows ThreadAbortException at
                // the end of this block.
                aborting = true;

                // handle error
                this.OnError();
            }
            catch (Exception ex)
            {
                //stop
                _running = false;

                // Any other exception, including one from OnStart, stops the loop. IsRunning then
                // reports false, and a later Stop throws InvalidOperationException. OnAbort
                // decides whether OnStop still runs; by default it does.
                _Logger.Error(ex);

                // handle error
                this.OnError();

                // handle errors
                this.OnAbort(ex, out aborting);
            }
            finally
            {
                _Logger.Debug("Service Thread is preparing to exit: {0}", this.ServiceThreadName);
                if (!aborting)
                {
                    _Logger.Debug("Service Thread is stopping: {0}", this.ServiceThreadName);
                    // call stop
                    this.OnStop();
                }
            }
        }

        /// <summary>
        /// Gets a human readable name for the thread.
        /// </summary>
        protected virtual string ServiceThreadName
        {
            get
            {
                // Example: a subclass named Foo gets the thread name "Foo Process Controller
                // Thread".
                return this.GetType().Name + " Process Controller Thread"; 
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; false to release only unmanaged resources.
        /// </param>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (_running)
                {
                    // When called from the finalizer, the thread is not joined.
                    Stop(disposing);
                }
                this.OnDispose(disposing);
                if (disposing)
                {
                    // The wait handle is released only on explicit dispose, since from the
                    // finalizer it may already be finalized.
                    _waitHandle.Dispose();
                }
                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _disposed;
    }
}
