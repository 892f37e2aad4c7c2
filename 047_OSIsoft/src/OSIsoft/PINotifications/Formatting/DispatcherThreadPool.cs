/*
 * Runs a fixed number of background STA threads, each pumping its own WPF Dispatcher, and spreads
 * synchronous Invoke calls over them in round-robin order. The constructor only creates the
 * threads; Start launches them and blocks until each has stored its Dispatcher, so Invoke must not
 * be called before Start returns. Each pool registers a weak reference in a static bag, and on
 * AppDomain unload every pool still alive has its dispatchers shut down.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;

namespace OSIsoft.PINotifications.Formatting
{
    internal class DispatcherThreadPool
    {
        /// <summary>
        /// Clears the sign bit so the index stays non-negative after Interlocked.Increment wraps
        /// from int.MaxValue to int.MinValue; int.MinValue &amp; Mask is 0.
        /// </summary>
        private const int Mask = 0x7FFFFFFF;

        /// <summary>
        /// Weak references let pools be garbage collected while still letting the unload handler
        /// reach those that are alive.
        /// </summary>
        private static readonly ConcurrentBag<WeakReference<DispatcherThreadPool>> Pools
            = new ConcurrentBag<WeakReference<DispatcherThreadPool>>();

        private readonly ThreadInfo[] _threadInfo;

        /// <summary>
        /// Round-robin counter shared by all callers; it is changed only through Interlocked.
        /// </summary>
        private int _index;

        static DispatcherThreadPool()
        {
            AppDomain.CurrentDomain.DomainUnload += CurrentDomain_DomainUnload;
        }

        public DispatcherThreadPool(int size, string identifier = "")
        {
            _threadInfo = new ThreadInfo[size];
            for (var i = 0; i < size; i++)
            {
                // Example: identifier "Mail" and i = 2 give "DispatcherThreadPoolThread Mail 2";
                // an empty identifier leaves no double space, because of Trim.
                var fullDispatcherThreadIdentifier = ("DispatcherThreadPoolThread " + identifier).Trim();
                var thread = new Thread(RunDispatcher)
                {
                    Name = string.Format(
                        "{0} {1}",
                        fullDispatcherThreadIdentifier, i),
                    IsBackground = true
                };
                // A WPF Dispatcher thread that creates UI objects must be STA; IsBackground keeps
                // these threads from holding the process open.
                thread.SetApartmentState(ApartmentState.STA);

                var threadInfo = new ThreadInfo
                {
                    Thread = thread
                };
                _threadInfo[i] = threadInfo;
            }
            Pools.Add(new WeakReference<DispatcherThreadPool>(this));
        }

        public void Start()
        {
            // Each thread signals once after storing its Dispatcher, and Wait returns only after
            // all have signalled, so no thread touches the event after the using block disposes
            // it.
            using (var countdownEvent = new CountdownEvent(_threadInfo.Length))
            {
                foreach (var threadInfo in _threadInfo)
                {
                    threadInfo.DispatcherSignal = countdownEvent;
                    threadInfo.Thread.Start(threadInfo);
                }
                countdownEvent.Wait();
            }
        }

        public void Invoke(Action action)
        {
            GetNextDispatcher().Invoke(action);
        }

        public T Invoke<T>(Func<T> func)
        {
            return GetNextDispatcher().Invoke(func);
        }

        private static void RunDispatcher(object state)
        {
            var threadInfo = (ThreadInfo)state;
            // This lock pairs with the locks in Shutdown and GetNextDispatcher so other threads
            // read the stored Dispatcher.
            lock (threadInfo)
            {
                threadInfo.Dispatcher = Dispatcher.CurrentDispatcher;
                threadInfo.DispatcherSignal.Signal();
            }
            // Blocks, running queued work, until the dispatcher is shut down.
            Dispatcher.Run();
        }

        private static void CurrentDomain_DomainUnload(object sender, EventArgs e)
        {
            foreach (var weakReference in Pools)
            {
                DispatcherThreadPool pool;
                if (weakReference.TryGetTarget(out pool))
                {
                    pool.Shutdown();
                }
            }
        }


        /// <summary>
        /// Requests shutdown at Send priority on each dispatcher that was started, then polls every
        /// 50 ms. The 5-second limit is one budget for all dispatchers together, not for each one;
        /// threads never started have a null Dispatcher and are skipped.
        /// </summary>
        private void Shutdown()
        {
            var dispatchers = new List<Dispatcher>(_threadInfo.Length);
            foreach (var threadInfo in _threadInfo)
            {
                Dispatcher dispatcher;
                lock (threadInfo)
                {
                    dispatcher = threadInfo.Dispatcher;
                }
                if (dispatcher != null)
                {
                    dispatcher.BeginInvokeShutdown(DispatcherPriority.Send);
                    dispatchers.Add(dispatcher);
                }
            }
            var stopwatch = Stopwatch.StartNew();
            foreach (var dispatcher in dispatchers)
            {
                while (!dispatcher.HasShutdownFinished && stopwatch.Elapsed < TimeSpan.FromSeconds(5))
                {
                    Thread.Sleep(50);
                }
            }
        }

        private Dispatcher GetNextDispatcher()
        {
            // Example with 3 threads: the first call raises _index to 1 and uses thread 1, the
            // next calls use 2, then 0, then 1 again.
            var index = (Interlocked.Increment(ref _index) & Mask) % _threadInfo.Length;
            var threadInfo = _threadInfo[index];
            lock (threadInfo)
            {
                return threadInfo.Dispatcher;
            }
        }

        private class ThreadInfo
        {
            public CountdownEvent DispatcherSignal { get; set; }
            public Thread Thread { get; set; }
            public Dispatcher Dispatcher { get; set; }
        }
    }
}
