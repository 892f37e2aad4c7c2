/*
 * Runs a subclass's Poll on a timer and forwards its results to subscribers on the context
 * captured at construction. The timer is armed with a zero due time and no period, and after each
 * poll it is rearmed for the next tick 15 seconds later, so a new poll is scheduled from the end
 * of the previous one. Exceptions from Poll are logged, not rethrown, and polling goes on. Dispose
 * sets the _disposed flag that stops both polling and rearming, then unhooks and disposes the
 * timer.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace OSIsoft.AN.Management
{
    internal abstract class ANProgressPoller : IANProgressPoller, IDisposable
    {
        private readonly System.Threading.SynchronizationContext _syncContext;

        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
        private readonly TimeSpan _pollTime = TimeSpan.FromSeconds(15);

        /// <summary>
        /// Volatile because timer ticks read it on a thread other than the one calling Dispose.
        /// </summary>
        private volatile bool _disposed = false;
        private IANTimer _timer;

        internal ANProgressPoller(IANTimer timer)
        {
            this._syncContext = System.Threading.SynchronizationContext.Current ?? new System.Threading.SynchronizationContext();
            this._timer = timer;
            this._timer.Tick += PollImpl;
            // Fires the first poll at once and sets no period.
            this._timer.Change(TimeSpan.Zero, Timeout.InfiniteTimeSpan);
        }

        public event EventHandler<IEnumerable<ANProgressReport>> UpdatesReceived;

        public event EventHandler<IEnumerable<Guid>> ResponsesReceived;

        public void Dispose()
        {
            // Set before unhooking so a tick already running sees it and doesn't rearm the timer.
            this._disposed = true;
            this._timer.Tick -= PollImpl;
            if (this._timer is IDisposable disposableTimer)
            {
                disposableTimer.Dispose();
            }
        }

        protected abstract void Poll();

        /// <summary>
        /// Send runs handlers synchronously on the captured context, so the polling thread waits
        /// until UI handlers finish.
        /// </summary>
        protected void OnUpdatesReceived(IEnumerable<ANProgressReport> reports, IEnumerable<Guid> response)
        {
            // Copies the handler so a concurrent unsubscribe can't change it between the check and
            // the call.
            var updatesReceived = this.UpdatesReceived;
            if (reports.Any() && updatesReceived != null)
            {
                //update on the thread for the UI
                _syncContext.Send(_ => updatesReceived(this, reports), null);
            }

            // Unlike reports, the response list goes out even when it is empty.
            var responsesReceived = this.ResponsesReceived;
            //update on the thread for the UI
            _syncContext.Send(_ => responsesReceived(this, response), null);
        }

        private void PollImpl(object parameter, TimerEventArgs args)
        {
            if (this._disposed)
            {
                return;
            }

            try
            {
                try
                {
                    // Communication and timeout failures are logged at Debug level and any other
                    // exception at Error level; in each case the timer is still rearmed.
                    this.Poll();
                }
                catch (System.ServiceModel.CommunicationException ce)
                {
                    _Logger.Debug(ce, "Communication error when calling Poll");
                }
                catch (TimeoutException te)
                {
                    _Logger.Debug(te, "Timeout when calling Poll");
                }
                catch(Exception e)
                {
                    _Logger.Error(e);
                }

                if(!this._disposed)
                {
                    // One-shot rearm: with an infinite period there is no second tick until this
                    // call.
                    this._timer.Change(this._pollTime, Timeout.InfiniteTimeSpan);
                }
            }
            catch (ObjectDisposedException)
            {
                // Change on a timer disposed meanwhile throws this; the flag stops later ticks
                // from polling.
                this._disposed = true;
            }
            catch(Exception e)
            {
                _Logger.Error(e, "Timer disposal");
            }
        }
    }
}
