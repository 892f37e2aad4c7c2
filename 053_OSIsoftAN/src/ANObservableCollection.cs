using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;

namespace OSIsoft.AN
{
    /// <summary>
    /// An observable list of the analytics view models.
    /// </summary>
    public class ANObservableCollection<T> : ObservableCollection<T>, IList
    {
        private readonly SynchronizationContext _context;
        private readonly bool _isReadOnly;
        private bool _suspendNotifications;

        public ANObservableCollection()
            : this(false, false)
        {
        }

        /// <param name="notifyOnCreatingThread">
        /// Raise the change events on the thread (synchronization context) that created the
        /// collection, so that a list bound to a view may be filled from a worker thread.
        /// </param>
        /// <param name="isReadOnly">Tell bound views that they may not add or remove items.</param>
        public ANObservableCollection(bool notifyOnCreatingThread, bool isReadOnly = false)
        {
            _context = notifyOnCreatingThread ? SynchronizationContext.Current : null;
            _isReadOnly = isReadOnly;
        }

        public ANObservableCollection(IEnumerable<T> items, bool notifyOnCreatingThread, bool isReadOnly)
            : this(notifyOnCreatingThread, isReadOnly)
        {
            AddRange(items);
        }

        bool IList.IsReadOnly => _isReadOnly;

        /// <summary>
        /// Adds the items with one Reset notification.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
            {
                return;
            }
            _suspendNotifications = true;
            try
            {
                foreach (var item in items)
                {
                    Add(item);
                }
            }
            finally
            {
                _suspendNotifications = false;
            }
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (_suspendNotifications)
            {
                return;
            }
            if (_context != null && _context != SynchronizationContext.Current)
            {
                _context.Send(_ => base.OnCollectionChanged(e), null);
            }
            else
            {
                base.OnCollectionChanged(e);
            }
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (_suspendNotifications)
            {
                return;
            }
            if (_context != null && _context != SynchronizationContext.Current)
            {
                _context.Send(_ => base.OnPropertyChanged(e), null);
            }
            else
            {
                base.OnPropertyChanged(e);
            }
        }
    }
}
