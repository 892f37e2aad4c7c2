using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace OSIsoft.PISymbols.DataAccess
{
    /// <summary>
    /// The results a symbol shows and the thread their notifications belong to: the thread that
    /// made the shaper. Notifications raised on another thread, and all of them when
    /// UseTransactions is set, wait in EventList until FireEvents, so a batch of changes reaches
    /// the symbol at once.
    /// </summary>
    public abstract class ResultShaper : IResultShaper
    {
        private readonly int _threadId = Thread.CurrentThread.ManagedThreadId;
        private readonly EventItemList _eventList = new EventItemList();

        protected ResultShaper()
        {
            Results = new ObservableCollectionEx<ShaperResult>(this);
            Display = new ShaperDisplay();
            SymbolName = string.Empty;
        }

        public ObservableCollectionEx<ShaperResult> Results { get; private set; }

        public ShaperDisplay Display { get; private set; }

        public string SymbolName { get; set; }

        /// <summary>Queue every change until FireEvents, from any thread.</summary>
        public bool UseTransactions { get; set; }

        public EventItemList EventList
        {
            get { return _eventList; }
        }

        public bool IsValidThread()
        {
            return !UseTransactions && Thread.CurrentThread.ManagedThreadId == _threadId;
        }

        public bool IsPinned()
        {
            return Display.IsPinned;
        }

        /// <summary>Raises the queued notifications and applies the queued changes, in order.</summary>
        public void FireEvents()
        {
            _eventList.FireEvents();
        }

        public void RemoveItem(IList<int> indexes)
        {
            if (indexes == null)
            {
                return;
            }

            foreach (int index in indexes.Distinct().OrderByDescending(i => i))
            {
                if (index >= 0 && index < Results.Count)
                {
                    Results.RemoveAtAsTransaction(index);
                }
            }
        }
    }
}
