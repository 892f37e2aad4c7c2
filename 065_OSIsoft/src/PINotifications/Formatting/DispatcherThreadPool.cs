/*
 * Runs work on a fixed set of background STA threads, each pumping its own WPF Dispatcher. The
 * constructor only creates the threads. Start launches them and blocks until every thread has
 * stored its Dispatcher, so Start must finish before Invoke is called. Each Invoke picks the next
 * dispatcher in round-robin order and runs the delegate synchronously on it, blocking the caller
 * until the delegate returns.
 */
using System;
using System.Threading;
using System.Windows.Threading;

namespace OSIsoft.PINotifications.Formatting
{
    public class DispatcherThreadPool
    {
        /// <summary>
        /// Clears the sign bit so the counter stays non-negative after it wraps: int.MaxValue + 1
        /// becomes int.MinValue, and masking that gives 0.
        /// </summary>
        private const int Mask = 0x7FFFFFFF;

        private readonly ThreadInfo[] _threadInfo;
        private int _index;

        private class ThreadInfo
        {
            public CountdownEvent DispatcherSignal { get; set; }
            public Thread Thread { get; set; }
            public Dispatcher Dispatcher { get; set; }
        }

        public DispatcherThreadPool(int size, string identifier = "")
        {
            _threadInfo = new ThreadInfo[size];

            for (var i = 0; i < size; i++)
            {
                var thread = new Thread(RunDispatcher)
                {
                    Name = string.Format("DispatcherThreadPoolThread {0}", identifier).Trim() + string.Format(" {0}", i),
                    IsBackground = true
                };
                thread.SetApartmentState(ApartmentState.STA);

                var ti = new ThreadInfo { Thread = thread };
                _threadInfo[i] = ti;
            }
        }

        public void Start()
        {
            // Start each thread, and wait until each thread has registered its Dispatcher

            using (var countdownEvent = new CountdownEvent(_threadInfo.Length))
            {
                foreach (var ti in _threadInfo)
                {
                    ti.DispatcherSignal = countdownEvent;
                    ti.Thread.Start(ti);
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
            return GetNextDispatcher().Invoke<T>(func);
        }

        private Dispatcher GetNextDispatcher()
        {
            // With size 3, successive increments 1, 2, 3, 4 map to threads 1, 2, 0, 1, and a size
            // of 0 would divide by zero.
            var index = (Interlocked.Increment(ref _index) & Mask) % _threadInfo.Length;

            var ti = _threadInfo[index];

            // Locking the same ThreadInfo that RunDispatcher writes under makes the stored
            // Dispatcher visible to this thread.
            lock (ti)
            {
                return ti.Dispatcher;
            }
        }

        private static void RunDispatcher(object state)
        {
            var ti = (ThreadInfo)state;

            lock (ti)
            {
                ti.Dispatcher = Dispatcher.CurrentDispatcher;

                ti.DispatcherSignal.Signal();
            }

            Dispatcher.Run();
        }
    }
}
