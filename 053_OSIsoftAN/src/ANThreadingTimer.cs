using System.Threading;

namespace OSIsoft.AN
{
    /// <summary>
    /// See <see cref="IANTimer"/>.
    /// </summary>
    internal class ANThreadingTimer : IANTimer
    {
        private Timer _timer;

        /// <summary>
        /// Initializes a new instance of the <see cref="ANThreadingTimer"/> class.
        /// </summary>
        public ANThreadingTimer()
            : this(null, System.TimeSpan.FromMilliseconds(-1), System.TimeSpan.FromMilliseconds(-1))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ANThreadingTimer"/> class.
        /// </summary>
        /// <param name="state">An object containing information to be used by the callback method, or <c>null</c>.</param>
        /// <param name="dueTime">The amount of time to delay before the <see cref="Tick"/> callback is invoked. Specify <c>TimeSpan.FromMilliseconds(-1)</c> to prevent the timer from starting. Specify <see cref="TimeSpan.Zero" /> to start the timer immediately.</param>
        /// <param name="period">The time interval between invocations of the <see cref="Tick"/> callback. Specify <c>TimeSpan.FromMilliseconds(-1)</c> to disable periodic signaling.</param>
        public ANThreadingTimer(object state, System.TimeSpan dueTime, System.TimeSpan period)
        {
            // A dueTime and period of -1 ms, as in the parameterless constructor, create the timer
            // stopped until Change is called. A period of -1 ms fires only once.
            _timer = new Timer(TimerCallback, state, dueTime, period);
        }

        /// <summary>
        /// See <see cref="IANTimer"/>.
        /// </summary>
        public event System.EventHandler<TimerEventArgs> Tick;

        /// <summary>
        /// See <see cref="IANTimer"/>.
        /// </summary>
        /// <param name="dueTime">The amount of time to delay before the <see cref="Tick" />. Specify <c>TimeSpan.FromMilliseconds(-1)</c> to prevent the timer from starting. Specify <see cref="TimeSpan.Zero" /> to start the timer immediately.</param>
        /// <param name="period">The time interval between invocations of the <see cref="Tick" />. Specify <c>TimeSpan.FromMilliseconds(-1)</c> to disable periodic signaling.</param>
        public void Change(System.TimeSpan dueTime, System.TimeSpan period)
        {
            _timer.Change(dueTime, period);
        }

        /// <summary>
        /// See <see cref="IANTimer"/>.
        /// </summary>
        public void Dispose()
        {
            _timer.Dispose();
        }

        private void TimerCallback(object state)
        {
            // Copied to a local because the callback runs on a thread-pool thread; a handler
            // removed between the null check and the call cannot cause a NullReferenceException.
            var tick = Tick;
            if (tick != null)
            {
                // The state given to the constructor is passed on every tick; with no handlers,
                // the tick is dropped.
                tick(this, new TimerEventArgs(state));
            }
        }
    }
}
