using System;
using System.Threading;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Support
{
    /// <summary>
    ///     An abstrace class the represents a serialized event that may be set
    ///     to occur.  The anction may be scheduled to occur frequenctly, but
    ///     the schedule event time may be alert, there by creating a heart
    ///     rate monitor effect (useful for watchdog timers to guarentree (loose)
    ///     that problems may be detected in a certain period).
    /// </summary>
    internal abstract class PeriodicAction : IDisposable
    {
        //only used in the constructor to create a timer that doesn't start running
        private readonly static TimeSpan DisableTimer = TimeSpan.FromMilliseconds(-1.0);

        private readonly Timer _timer;
        private TimeSpan _currentPeriod;
        private TimeSpan _currentCheckPeriod;
        private AFTime _lastActionTime;
        private bool _isDisposed;

        /// <summary>
        /// A flag that indicates the OnPeriodElapsed method is currently
        /// being executed. This should protect against reentrancy if the
        /// call takes longer than the CheckPeriod.
        /// </summary>
        private bool _isExecutingAction;

        /// <summary>
        ///     Gets the period of the action.
        /// </summary>
        protected abstract TimeSpan Period { get; }

        /// <summary>
        ///     Periodic method that is called when the Period has been elapsed (or exceeded).
        ///     This methods is executed on a timer thread.
        /// </summary>
        protected abstract void OnPeriodElapsed();

        /// <summary>
        /// Initializes a new instance of the PeriodicAction class.
        /// </summary>
        public PeriodicAction()
        {
            _lastActionTime = AFTime.MinValue;

            // The timer is created stopped (infinite due time and period) and only begins ticking
            // once Start is called.
            _timer = new Timer(OnTimerTicked, null, DisableTimer, DisableTimer);
        }

        /// <summary>
        ///     Method to dispose of the PeriodicAction instance.
        /// </summary>
        public void Dispose()
        {
            bool callWithDisposeFalse;

            // The flag is tested and set under the same lock used by the timer callback, so the
            // timer is disposed only once and no tick starts its action once the flag is set.
            lock (this)
            {
                callWithDisposeFalse = !_isDisposed;
                _isDisposed = true;
            }

            if (callWithDisposeFalse)
            {
                _timer?.Dispose();

                // do not set the timer to null
                // It is possible for the timer event procedure to fire while the timer is
                // being disposed, but before it knows that it is disposed.  OnTimerTicked can
                // handle a disposed timer, but OnTimerTicked expects the timer to not be set to null.

                // The virtual Dispose(bool) runs once, after the flag stops further ticks.
                this.Dispose(true);
            }
        }

        /// <summary>
        ///     Gets the check period for for a given period
        ///     The timer may be triggered more frequently that the ouput period to
        ///      (1) catch bursty behavior in input processing
        ///      (2) "spread load" in the sense the output processing doesn't happen all at once,
        ///          but spread over time.
        /// </summary>
        protected virtual TimeSpan GetCheckPeriodForPeriod(TimeSpan period)
        {
            return period;
        }

        /// <summary>
        ///     Internal dispose.
        /// </summary>
        /// <param name="disposing">The disposing flag.</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        ///     Method to be called when the period has changed.
        /// </summary>
        /// <param name="newPeriod">The new period.</param>
        protected virtual void OnPeriodUpdated(TimeSpan newPeriod)
        {
        }

        /// <summary>
        /// Method that starts the Check Period timer.
        /// </summary>
        protected void Start()
        {
            TimeSpan period = this.Period;
            TimeSpan checkPeriod = this.GetCheckPeriodForPeriod(period);
            AFTime now = AFTime.Now;

            lock (this)
            {
                // The last-action time is reset to now, so the first action runs one full Period
                // after Start rather than on the first tick.
                _lastActionTime = now;
                _currentPeriod = period;
                _currentCheckPeriod = checkPeriod;
                UpdateTimer(checkPeriod);
            }
        }

        /// <summary>
        ///     A method that starts the timer at the new check period.
        /// </summary>
        /// <param name="newPeriod">The new check period(for the timer).</param>
        private void UpdateTimer(TimeSpan newPeriod)
        {
            // Change on a disposed Timer throws ObjectDisposedException, so it is skipped once
            // disposed; callers hold the lock.
            if (!_isDisposed)
            {
                _timer.Change(newPeriod, newPeriod);
            }
        }

        /// <summary>
        ///     A timer callback for timer tick events that will result in
        ///     (1) Checking if the action period has elapsed
        ///     (2) Checking if the action period has been changed.
        /// </summary>
        /// <param name="state">The callback state, never used.</param>
        private void OnTimerTicked(object state)
        {
            AFTime now = AFTime.Now;
            // Period is read outside the lock on every tick, so subclasses can change it at any
            // time and the change is picked up on the next tick.
            TimeSpan newPeriod = this.Period;
            bool periodChanged = false;
            bool periodElapsed = false;
            TimeSpan newCheckPeriod;

            lock (this)
            {
                // This skips a tick instead of queuing it, because thread-pool timer callbacks can
                // overlap when the action runs longer than the check period.
                if (_isExecutingAction || _isDisposed)
                {
                    // The previous timer thread is still executing
                    return;
                }

                // AddWithClamping keeps MinValue plus a period from overflowing; for example, with
                // a 10 s period and the last action at 12:00:00, a tick at 12:00:10 fires the
                // action.
                periodElapsed = now >= _lastActionTime.AddWithClamping(newPeriod);
                periodChanged = newPeriod != _currentPeriod;
                _isExecutingAction = true;
            }

            // NOTE: call this with the lock released
            newCheckPeriod = this.GetCheckPeriodForPeriod(newPeriod);

            try
            {
                if (periodChanged)
                {
                    this.OnPeriodUpdated(newPeriod);
                }

                if (periodElapsed)
                {
                    this.OnPeriodElapsed();
                }
            }
            finally
            {
                // reacquire the lock to update state before allowing the next
                // timer thread to execute
                lock (this)
                {
                    // This is done in finally, so an exception from the action still clears the
                    // reentrancy flag and records the new state; otherwise every later tick would
                    // be skipped.
                    _isExecutingAction = false;

                    if (periodChanged)
                    {
                        _currentPeriod = newPeriod;
                    }

                    if (periodElapsed)
                    {
                        // The next period is measured from this tick's start time, not from when
                        // the action finished.
                        _lastActionTime = now;
                    }

                    // The timer is rescheduled only when the check period actually changes, so the
                    // running schedule is not reset on every tick.
                    if (_currentCheckPeriod != newCheckPeriod)
                    {
                        this.UpdateTimer(newCheckPeriod);
                        _currentCheckPeriod = newCheckPeriod;
                    }
                }
            }
        }
    }
}
