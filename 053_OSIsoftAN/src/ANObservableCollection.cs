using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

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

        /// <summary>
        /// Property changes (Count, IsLoading) for callers that hold the collection by its own type.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged
        {
            add { base.PropertyChanged += value; }
            remove { base.PropertyChanged -= value; }
        }

        /// <summary>
        /// True while AddRangeAsync or ReplaceAsync is loading items.
        /// </summary>
        public bool IsLoading { get; private set; }

        public T ItemAt(int index)
        {
            return this[index];
        }

        /// <summary>
        /// Loads the items on a worker thread, then adds them on the caller's thread (its
        /// synchronization context, if any) and runs completed.
        /// </summary>
        public void AddRangeAsync(Func<IEnumerable<T>> load, Action completed)
        {
            LoadAsync(load, completed, false);
        }

        /// <summary>
        /// As AddRangeAsync, but the loaded items replace the current ones.
        /// </summary>
        public void ReplaceAsync(Func<IEnumerable<T>> load, Action completed)
        {
            LoadAsync(load, completed, true);
        }

        private void LoadAsync(Func<IEnumerable<T>> load, Action completed, bool replace)
        {
            var context = SynchronizationContext.Current;
            SetIsLoading(true);
            Task.Run(load).ContinueWith(task =>
            {
                SendOrPostCallback finish = _ =>
                {
                    SetIsLoading(false);
                    if (replace)
                    {
                        Clear();
                    }
                    AddRange(task.Result);
                    completed?.Invoke();
                };
                if (context != null)
                {
                    context.Post(finish, null);
                }
                else
                {
                    finish(null);
                }
            });
        }

        private void SetIsLoading(bool isLoading)
        {
            IsLoading = isLoading;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsLoading)));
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
