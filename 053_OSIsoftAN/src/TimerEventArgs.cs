using System;

namespace OSIsoft.AN
{
    /// <summary>
    /// Specialized event args for timer elapsed event.
    /// </summary>
    internal class TimerEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor for the timer event args.
        /// </summary>
        /// <param name="state">Expected state when invoking the callback (i.e. token for cancellation).</param>
        public TimerEventArgs(object state)
        {
            // Stored as given; null is allowed.
            State = state;
        }

        /// <summary>
        /// Event state. The state is used as a cancellation token by the contracts.
        /// </summary>
        public object State { get; private set; }
    }
}
