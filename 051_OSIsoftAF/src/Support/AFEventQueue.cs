using System;
using System.Threading;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// Collects the change events of a PI System or PI Data Archive while a change is under way and
    /// raises them once it is done, merging repeats of the same event. Outside such a batch an event
    /// is raised at once. Each thread has a batch of its own.
    /// </summary>
    internal sealed class AFEventQueue : IDisposable
    {
        private sealed class Batch
        {
            public bool Active;
            public readonly AFEventItemList Items = new AFEventItemList();
        }

        private readonly ThreadLocal<Batch> _batch = new ThreadLocal<Batch>(() => new Batch());

        /// <summary>
        /// Events set aside by <see cref="CacheEventItems"/>, raised by the next
        /// <see cref="RaiseEventItems"/> on any thread.
        /// </summary>
        private readonly AFEventItemList _cached = new AFEventItemList();

        /// <summary>
        /// Gets or sets whether events are queued and raised at all.
        /// </summary>
        public bool EventsEnabled { get; set; } = true;

        /// <summary>
        /// Starts a batch on this thread.
        /// </summary>
        /// <returns>True if this call started it: the caller must then call
        /// <see cref="RaiseEventItems"/> with true when done. False inside a batch already
        /// started, or when events are disabled.</returns>
        public bool InitEventItems()
        {
            if (!EventsEnabled)
                return false;

            Batch batch = _batch.Value;
            if (batch.Active)
                return false;
            batch.Active = true;
            return true;
        }

        /// <summary>
        /// Queues an event in the batch of this thread, or raises it when no batch is open.
        /// </summary>
        public void AddEvent(object sender, AFEventArgs e)
        {
            if (!EventsEnabled || sender == null)
                return;

            AFEventItem item = new AFEventItem(sender, e);
            Batch batch = _batch.Value;
            if (batch.Active)
                batch.Items.Add(item);
            else
                Raise(item);
        }

        /// <summary>
        /// Ends the batch of this thread and raises its events, and any set aside, when the caller
        /// started the batch.
        /// </summary>
        public void RaiseEventItems(bool raiseEvents)
        {
            if (!raiseEvents)
                return;

            Batch batch = _batch.Value;
            batch.Active = false;
            foreach (AFEventItem item in _cached.CopyAndClear())
                Raise(item);
            foreach (AFEventItem item in batch.Items.CopyAndClear())
                Raise(item);
        }

        /// <summary>
        /// Ends the batch of this thread and sets its events aside, so another thread raises them.
        /// </summary>
        public void CacheEventItems()
        {
            Batch batch = _batch.Value;
            batch.Active = false;
            foreach (AFEventItem item in batch.Items.CopyAndClear())
                _cached.Add(item);
        }

        /// <summary>
        /// Raises the event and those chained after it (events of the same object that could not be
        /// merged).
        /// </summary>
        private static void Raise(AFEventItem item)
        {
            AFEventItem next;
            for (AFEventItem current = item; current != null; current = next)
            {
                next = current.Next;
                current.Next = null;
                current.RaiseEvent();
            }
        }
    
        /// <summary>
        /// Releases the per-thread batches; the queue raises no more events.
        /// </summary>
        public void Dispose()
        {
            EventsEnabled = false;
            _batch.Dispose();
        }
    }
}
